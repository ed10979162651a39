// Stand-in for Unity's Animator, StateMachineBehaviour and ParticleSystem (UnityEngine). No clips play: the Animator keeps its
// parameters, and a state reached by a trigger is modelled as "the trigger's state": behaviours that the scene attaches to a
// trigger (AddBehaviour) get OnStateEnter when it is set and OnStateExit when another trigger leads elsewhere.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		[Serializable]
		class Binding { public string trigger; public StateMachineBehaviour behaviour; }

		// The attached behaviours are templates; each Animator (and each Instantiate'd copy) makes its own instances on first use.
		List<Binding> bindings = new List<Binding>();
		[NonSerialized] Dictionary<string, List<StateMachineBehaviour>> live;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] string state;

		public void AddBehaviour(string trigger, StateMachineBehaviour b)
		{
			bindings.Add(new Binding { trigger = trigger, behaviour = b });
			live = null;
		}

		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;

		// Any other trigger leaves the current trigger's state (OnStateExit); a trigger with behaviours is consumed by its
		// transition at once and enters its state again (OnStateEnter), even when already there. Other triggers stay set.
		public void SetTrigger(string name)
		{
			parameters[name] = true;
			if (!enabled || !gameObject.activeInHierarchy) return;
			if (live == null)
			{
				live = new Dictionary<string, List<StateMachineBehaviour>>();
				foreach (Binding b in bindings)
				{
					if (!live.TryGetValue(b.trigger, out var list)) live[b.trigger] = list = new List<StateMachineBehaviour>();
					list.Add(copy(b.behaviour));
				}
			}
			if (state != null && state != name)
				foreach (var b in live[state]) b.OnStateExit(this, new AnimatorStateInfo(), 0);
			state = null;
			if (!live.TryGetValue(name, out var entered)) return;
			parameters[name] = false;
			state = name;
			foreach (var b in entered) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
		}

		// A fresh instance of the behaviour's type with the template's public fields.
		static StateMachineBehaviour copy(StateMachineBehaviour t)
		{
			var c = (StateMachineBehaviour)Activator.CreateInstance(t.GetType());
			foreach (FieldInfo f in t.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(c, f.GetValue(t));
			c.name = t.name;
			return c;
		}
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;

		public void Play(bool withChildren = true) { foreach (var p in systems(withChildren)) p.playing = true; }
		public void Stop(bool withChildren = true) { foreach (var p in systems(withChildren)) p.playing = false; }

		IEnumerable<ParticleSystem> systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
	}
}
