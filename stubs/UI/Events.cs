// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent listener lists (runtime listeners only;
// listeners the scene wires are re-targeted on Instantiate through cloneRemapped, as Unity's persistent listeners are).
using System;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		protected Delegate calls;


		// A copy whose listeners that target remapped objects call the same method on remap(target).
		internal UnityEventBase cloneRemapped(Func<object, object> remap)
		{
			var copy = (UnityEventBase)MemberwiseClone();
			copy.calls = null;
			if (calls == null) return copy;
			foreach (var d in calls.GetInvocationList()) {
				var target = d.Target == null ? null : remap(d.Target);
				copy.calls = Delegate.Combine(copy.calls, target != null && !ReferenceEquals(target, d.Target)
					? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
			}
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { calls = Delegate.Combine(calls, call); }
		public void Invoke() { ((UnityAction)calls)?.Invoke(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { calls = Delegate.Combine(calls, call); }
		public void Invoke(T0 arg0) { ((UnityAction<T0>)calls)?.Invoke(arg0); }
	}
}
