// Stands in for Unity's engine API: Time. The clock is the host's: Host.Frame advances it, so runs do not
// depend on the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static float frameDelta;
		internal static float realTime;
		/// <summary>Scaled game time since the start, which WaitForSeconds counts in.</summary>
		internal static float gameTime;

		/// <summary>This frame's real time, at most maximumDeltaTime, times timeScale.</summary>
		public static float deltaTime
		{
			get { return frameDelta; }
		}

		public static float timeScale { get; set; } = 1f;

		/// <summary>Real seconds of the host clock since the start.</summary>
		public static float realtimeSinceStartup
		{
			get { return realTime; }
		}

		public static float maximumDeltaTime
		{
			get { return 0.3333333f; }
		}
	}
}
