// Stands in for Unity's engine API: AndroidJavaObject and AndroidJavaClass. There is no Java here: each
// call is only logged through Debug.Log, and Call<T> answers default(T).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			Log("new", args);
		}

		protected AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Log(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Log(methodName, args);
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Log(methodName, args);
		}

		void Log(string methodName, object[] args)
		{
			string[] texts = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				texts[i] = args[i] == null ? "null" : args[i].ToString();
			}
			Debug.Log(GetType().Name + " " + className + "." + methodName + "(" + String.Join(", ", texts) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
