// Stand-in for Unity's coroutines (UnityEngine): Coroutine and the yield instructions (null, WaitForSeconds scaled,
// WaitForSecondsRealtime, WaitUntil, WaitForEndOfFrame, nested IEnumerator or Coroutine), stepped by the frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-6f;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal object wait;
		internal bool done;
		internal int stepFrame = -1;
		double resumeAt;
		Coroutine waiter; // the coroutine that yielded this one

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal bool ready()
		{
			switch (wait) {
				case WaitForSeconds _: return Time.timeD >= resumeAt - 1e-9;
				case CustomYieldInstruction c: return !c.keepWaiting;
				case Coroutine c: return c.done;
				case WaitForEndOfFrame _: return false;
				default: return true;
			}
		}

		internal void step()
		{
			stepFrame = Time.frameCount;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) {
				done = true;
				// the parent goes on as soon as its nested coroutine ends, as in Unity
				if (waiter != null && !waiter.done && waiter.wait == this && !waiter.owner.destroyed && waiter.owner.gameObject.activeInHierarchy) waiter.step();
				return;
			}
			wait = routine.Current;
			if (wait is WaitForSeconds w) resumeAt = Time.timeD + w.seconds;
			else if (wait is IEnumerator e && !(wait is CustomYieldInstruction)) {
				var nested = owner.StartCoroutine(e);
				wait = nested;
				if (nested != null) nested.waiter = this;
			}
			else if (wait is Coroutine c) c.waiter = this;
		}
	}
}
