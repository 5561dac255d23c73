// Stands in for Unity's engine API: Debug and LogType; every message goes to Host.Log.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object message)
		{
			Host.Log(LogType.Log, Text(message));
		}

		public static void LogWarning(object message)
		{
			Host.Log(LogType.Warning, Text(message));
		}

		public static void LogError(object message)
		{
			Host.Log(LogType.Error, Text(message));
		}

		public static void LogException(Exception exception)
		{
			Host.Log(LogType.Exception, exception.ToString());
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
