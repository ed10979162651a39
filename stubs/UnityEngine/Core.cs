// Stand-in for Unity's core object model (UnityEngine): Object with Unity's null semantics, GameObject (SendMessage), Component,
// Behaviour, MonoBehaviour (messages found by reflection, coroutines, Invoke), Instantiate/Destroy, tags, editor attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objName = "";
		internal bool destroyed;

		internal static void resetIds() => nextId = 0;

		public string name {
			get => this is Component c ? c.gameObject.objName : objName;
			set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
		}

		public int GetInstanceID() => id;
		public override string ToString() => $"{name} ({GetType().FullName})";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;

		public static bool operator ==(Object x, Object y)
		{
			if (x is null) return y is null || y.destroyed;
			if (y is null) return x.destroyed;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);

		public static Object Instantiate(Object original) => World.instantiate(original);
		public static T Instantiate<T>(T original) where T : Object => (T)World.instantiate(original);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (obj != null) World.pendingDestroys.Add((obj, Time.timeD + t)); }
		public static void DontDestroyOnLoad(Object target) { } // nothing here ever unloads a scene

		public static Object FindObjectOfType(Type type) => World.liveComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);

		// A memberwise copy with its own id (for assets such as sprites and textures).
		internal Object copyAsset() { var o = (Object)MemberwiseClone(); o.id = ++nextId; o.destroyed = false; return o; }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class GameObject : Object
	{
		[ThreadStatic] internal static GameObject constructing;
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;           // a prefab made by Host.Prefab (not in the scene)
		bool active = true;
		/// <summary>
		/// Any string is accepted as a tag, and searching for a tag no object carries returns null
		/// or an empty array. Unity throws for a tag that is not defined in the Tag Manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset, bool rect = false)
		{
			this.name = name; this.asset = asset;
			addRaw(rect ? typeof(RectTransform) : typeof(Transform));
			World.gameObjects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool inScene => !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.inScene);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			World.sync(this);
		}

		internal Component addRaw(Type type)
		{
			var outer = constructing; constructing = this;
			try {
				var c = (Component)Activator.CreateInstance(type, true);
				components.Add(c);
				if (c is MonoBehaviour mb) World.behaviours.Add(mb);
				return c;
			} finally { constructing = outer; }
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { r.m_Type0, r.m_Type1 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			if (type == typeof(RectTransform)) return transform is RectTransform ? transform : transform.toRect();
			if (type == typeof(Transform)) return transform;
			var c = addRaw(type);
			World.syncComponent(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).destroyed);
		public T[] GetComponents<T>() => components.OfType<T>().Where(c => !((Component)(object)c).destroyed).ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
			=> World.subtree(this, !includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}

		/// <summary>
		/// The whole name is compared, so a name containing '/' matches only an object with that
		/// exact name. Unity reads such a name as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => World.gameObjects.FirstOrDefault(g => g.inScene && g.activeInHierarchy && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag)
			=> World.gameObjects.Where(g => g.inScene && g.activeInHierarchy && g.tag == tag).ToArray();

		public void SendMessage(string methodName) => World.send(this, methodName, false, null, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string methodName, object value) => World.send(this, methodName, true, value, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string methodName, SendMessageOptions options) => World.send(this, methodName, false, null, options, false);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => World.send(this, methodName, true, value, options, false);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => World.send(this, methodName, false, null, options, true);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => World.send(this, methodName, true, parameter, options, true);
	}

	public class Component : Object
	{
		GameObject go;
		protected Component() { go = GameObject.constructing; }

		public GameObject gameObject => go;
		public Transform transform => go.transform;

		// One line for the console host's `screen` command, or null when this component shows nothing.
		internal virtual string screenLine() => null;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled {
			get => isEnabled;
			set { if (isEnabled == value) return; isEnabled = value; World.syncComponent(this); }
		}
		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// engine bookkeeping
		internal bool awoken, onEnabled, started;
		Action[] messages;

		internal enum Msg { Awake, OnEnable, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy }
		internal Action message(Msg m)
		{
			if (messages == null) {
				messages = new Action[7];
				for (int i = 0; i < 7; i++) {
					var mi = World.findMethod(GetType(), ((Msg)i).ToString(), 0);
					if (mi != null && mi.ReturnType == typeof(void)) messages[i] = (Action)mi.CreateDelegate(typeof(Action), this);
				}
			}
			return messages[(int)m];
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy || !gameObject.inScene) {
				Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			World.coroutines.Add(c);
			c.step();
			return c;
		}

		public void Invoke(string methodName, float time) => World.invokes.Add((this, methodName, Time.timeD + time));
	}

	// Editor attributes: they only annotate fields and classes (SerializeField also marks a field for Instantiate's copy).
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		/// <summary>
		/// This stub has only the one-type constructor, so m_Type1 is never set by it. Unity's
		/// RequireComponent also has two- and three-type constructors, including a third field
		/// m_Type2.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
