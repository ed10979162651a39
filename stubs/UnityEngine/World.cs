// Stand-in for Unity's engine internals (UnityEngine): the scene's objects, message dispatch in Unity's order, SendMessage,
// Instantiate's hierarchy copy with reference remapping, and end-of-frame destruction. Driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();      // creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void clear()
		{
			// Objects are only flagged destroyed and no OnDisable or OnDestroy is sent, whereas
			// Unity sends both to enabled, awoken behaviours whenever it destroys their objects.
			foreach (var g in gameObjects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			gameObjects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
		}

		// The most derived instance method of that name and parameter count, private ones included, below MonoBehaviour.
		internal static MethodInfo findMethod(Type type, string name, int parameters)
		{
			if (methods.TryGetValue((type, name, parameters), out var found)) return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod);
			return methods[(type, name, parameters)] = found;
		}

		internal static void call(Action a)
		{
			if (a == null) return;
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}
		internal static object call(MethodInfo m, object target, params object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		internal static List<GameObject> subtree(GameObject g, bool activeOnly)
		{
			var list = new List<GameObject>();
			void walk(GameObject x) {
				if (x.destroyed || activeOnly && !x.activeInHierarchy) return;
				list.Add(x);
				foreach (var c in x.transform.children.ToArray()) walk(c.gameObject);
			}
			walk(g);
			return list;
		}

		internal static IEnumerable<Component> liveComponents()
			=> gameObjects.Where(g => g.inScene).SelectMany(g => g.components).Where(c => !c.destroyed);

		// Brings every MonoBehaviour under g in line with its state: Awake on first activation in the scene,
		// OnEnable/OnDisable when active-and-enabled changes, coroutines stopped when the object goes inactive.
		internal static void sync(GameObject g) { foreach (var x in subtree(g, false)) foreach (var c in x.components.ToArray()) syncComponent(c); }

		internal static void syncComponent(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed) return;
			var go = mb.gameObject;
			if (!mb.awoken && go.inScene && go.activeInHierarchy) {
				mb.awoken = true;
				call(mb.message(MonoBehaviour.Msg.Awake));
				if (mb.destroyed) return;
			}
			bool want = mb.awoken && go.inScene && go.activeInHierarchy && mb.enabled;
			if (want && !mb.onEnabled) { mb.onEnabled = true; call(mb.message(MonoBehaviour.Msg.OnEnable)); }
			else if (!want && mb.onEnabled) { mb.onEnabled = false; call(mb.message(MonoBehaviour.Msg.OnDisable)); }
			if (!go.activeInHierarchy) foreach (var co in coroutines) if (co.owner == mb) co.done = true;
		}

		internal static void start(MonoBehaviour mb)
		{
			mb.started = true;
			var m = findMethod(mb.GetType(), "Start", 0);
			if (m == null) return;
			var r = call(m, mb);
			if (r is IEnumerator e && mb.onEnabled) mb.StartCoroutine(e);
		}

		internal static void each(MonoBehaviour.Msg msg)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.onEnabled && !mb.destroyed) call(mb.message(msg));
		}

		internal static void runInvokes()
		{
			var now = Time.timeD + 1e-9;
			var due = invokes.FindAll(i => i.at <= now).OrderBy(i => i.at).ToList();
			invokes.RemoveAll(i => i.at <= now);
			foreach (var (owner, method, _) in due) {
				if (owner.destroyed) continue;
				var m = findMethod(owner.GetType(), method, 0);
				if (m == null) Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{method} couldn't be called.");
				else call(m, owner);
			}
		}

		internal static void runCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (endOfFrame ? c.wait is WaitForEndOfFrame : c.stepFrame != Time.frameCount && c.ready()) c.step();
			}
		}

		internal static void runDestroys()
		{
			while (true) {
				var now = Time.timeD + 1e-9;
				var due = pendingDestroys.FindAll(p => p.at <= now);
				if (due.Count == 0) break;
				pendingDestroys.RemoveAll(p => p.at <= now);
				foreach (var (obj, _) in due) destroyNow(obj);
			}
		}

		internal static void cleanup()
		{
			gameObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		internal static void destroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) {
				var all = subtree(g, false);
				var mbs = all.SelectMany(x => x.components).OfType<MonoBehaviour>().ToList();
				foreach (var mb in mbs) if (mb.onEnabled && !mb.destroyed) { mb.onEnabled = false; call(mb.message(MonoBehaviour.Msg.OnDisable)); }
				foreach (var mb in mbs) if (mb.awoken && !mb.destroyed) call(mb.message(MonoBehaviour.Msg.OnDestroy));
				foreach (var x in all) { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; }
				g.transform.parent?.children.Remove(g.transform);
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (o is Component c) {
				if (c is MonoBehaviour mb) {
					if (mb.onEnabled) { mb.onEnabled = false; call(mb.message(MonoBehaviour.Msg.OnDisable)); }
					if (mb.awoken) call(mb.message(MonoBehaviour.Msg.OnDestroy));
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else o.destroyed = true;
		}

		internal static void send(GameObject g, string name, bool hasArg, object arg, SendMessageOptions options, bool broadcast)
		{
			bool received = false;
			foreach (var x in broadcast ? subtree(g, true) : new List<GameObject> { g }) {
				if (!x.inScene || !x.activeInHierarchy) continue;
				foreach (var mb in x.components.OfType<MonoBehaviour>().ToArray()) {
					if (mb.destroyed) continue;
					var m = hasArg ? findMethod(mb.GetType(), name, 1) : null;
					if (m != null) {
						var p = m.GetParameters()[0].ParameterType;
						if (arg == null ? p.IsValueType : !p.IsInstanceOfType(arg)) m = null;
					}
					if (m != null) { received = true; call(m, mb, arg); continue; }
					m = findMethod(mb.GetType(), name, 0);
					if (m != null) { received = true; call(m, mb); }
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
		}

		// Instantiate: copies the hierarchy (or the asset), then wakes the clone as a live scene object.
		internal static Object instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original is Component oc ? oc.gameObject : original as GameObject;
			if (src == null) { var a = original.copyAsset(); a.name = original.name + "(Clone)"; return a; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clone = cloneTree(src, map);
			clone.name = src.name + "(Clone)";
			object remap(object x) => x != null && map.TryGetValue(x, out var y) ? y : x;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) copyFields(c, pair.Value, remap);
			var t = clone.transform;
			if (src.transform.parent != null) {
				t.position = src.transform.position; t.rotation = src.transform.rotation; t.localScale = src.transform.lossyScale;
			}
			foreach (var x in subtree(clone, false)) x.asset = false;
			sync(clone);
			return (Object)map[original];
		}

		static GameObject cloneTree(GameObject src, Dictionary<object, object> map)
		{
			var st = src.transform;
			var g = new GameObject(src.name, true, st is RectTransform) { tag = src.tag, layer = src.layer };
			if (!src.activeSelf) g.SetActive(false);
			var t = g.transform;
			map[src] = g; map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (st is RectTransform sr && t is RectTransform r) {
				r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
			}
			foreach (var c in src.components.Skip(1).Where(c => !c.destroyed).ToArray()) {
				var cc = g.addRaw(c.GetType());
				map[c] = cc;
				if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
			}
			foreach (var child in st.children.ToArray())
				if (!child.destroyed) cloneTree(child.gameObject, map).transform.SetParent(t, false);
			return g;
		}

		// Unity's serialization copy: for the game's classes public fields and [SerializeField] ones; for stand-in classes
		// (UnityEngine*, TMPro) every field, since their serialized state sits in private fields. Engine bookkeeping lives
		// in Object/Component/Behaviour/MonoBehaviour and is never copied.
		static void copyFields(object src, object dst, Func<object, object> remap)
		{
			for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool standIn = isStandIn(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || !serializable(f.FieldType)) continue;
					if (!standIn && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					f.SetValue(dst, copyValue(f.GetValue(src), remap));
				}
			}
		}

		static bool isStandIn(Type t) { var ns = t.Namespace ?? ""; return ns.StartsWith("UnityEngine") || ns == "TMPro"; }

		static bool serializable(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !isList(t.GetElementType()) && serializable(t.GetElementType());
			if (isList(t)) { var e = t.GetGenericArguments()[0]; return !e.IsArray && !isList(e) && serializable(e); }
			if (t.IsValueType && isStandIn(t)) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !(t.Namespace ?? "").StartsWith("System");
		}

		static bool isList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		static object copyValue(object v, Func<object, object> remap)
		{
			switch (v) {
				case null: return null;
				case Object o: return remap(o);
				case UnityEventBase e: return e.cloneRemapped(remap);
				case string _: return v;
				case Array a: {
					var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(copyValue(a.GetValue(i), remap), i);
					return n;
				}
				case IList l when isList(v.GetType()): {
					var n = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) n.Add(copyValue(x, remap));
					return n;
				}
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && isStandIn(t))) return v;
			var copy = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) { var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null); if (ctor != null) copy = ctor.Invoke(null); }
			for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && serializable(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || isStandIn(bt)))
						f.SetValue(copy, copyValue(f.GetValue(v), remap));
			return copy;
		}
	}
}
