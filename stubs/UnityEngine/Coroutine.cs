// Stands in for Unity's engine API: Coroutine, YieldInstruction and WaitForSeconds, what a coroutine can
// yield; Engine.cs resumes the coroutines every frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>Resumes the coroutine once this much scaled game time has passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>A running coroutine; yielding it waits for its end.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		/// <summary>The method name it was started by, for StopCoroutine(string); otherwise null.</summary>
		internal readonly string methodName;
		/// <summary>Finished or stopped.</summary>
		internal bool done;
		/// <summary>What it yielded last, the frame it did and, for WaitForSeconds, the game time to wait for.</summary>
		internal object waitingFor;
		internal int yieldFrame;
		internal float until;
		/// <summary>Coroutines that yielded this one: they resume as soon as it finishes.</summary>
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}
	}
}
