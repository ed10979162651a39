// Stand-in for the Unity player loop and the device (UnityEngine): the frame loop at a fixed 1/60 s of simulated time,
// world reset, prefabs and scene loading, and the console host that reads typed input commands and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 60f;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static event Action Resetting;
		public static event Action Updating;

		public static void Reset(string persistentDataPath)
		{
			World.clear();
			Resources.clear();
			Time.reset();
			Input.reset();
			Object.resetIds();
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = Application.dataPath = persistentDataPath;
			PlayerPrefs.load();
			Resetting?.Invoke();
		}

		public static GameObject Prefab(string name) => new GameObject(name, true);

		public static void LoadScene(GameObject root)
		{
			foreach (var g in World.subtree(root, false)) g.asset = false;
			Time.levelLoadD = Time.timeD;
			World.sync(root);
		}

		public static void Frame()
		{
			// Every frame advances time by exactly FrameTime, while a Unity frame's length varies
			// with the device.
			Time.advance();
			foreach (var mb in World.behaviours.ToArray()) if (!mb.started && mb.onEnabled && !mb.destroyed) World.start(mb);
			// FixedUpdate runs exactly once per frame here, whatever Time.fixedDeltaTime holds,
			// unlike Unity, which runs it zero or more times a frame to keep a fixed step of
			// fixedDeltaTime.
			World.each(MonoBehaviour.Msg.FixedUpdate);
			World.each(MonoBehaviour.Msg.Update);
			World.runInvokes();
			World.runCoroutines(false);
			if (Updating != null) foreach (Action a in Updating.GetInvocationList()) World.call(a);
			World.each(MonoBehaviour.Msg.LateUpdate);
			World.runCoroutines(true);
			World.runDestroys();
			Input.endFrame();
			World.cleanup();
		}

		public static void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Run(TextReader input)
		{
			string line;
			while ((line = input.ReadLine()) != null) if (!Command(line)) break;
		}

		const string usage = "usage: key Fire1|Fire2|Fire3 | touch X Y | click NAME | drag NAME DX | back | wait SECONDS | screen | quit";

		public static bool Command(string line)
		{
			var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			string rest = string.Join(" ", words.Skip(1));
			float f(string s) => float.Parse(s, CultureInfo.InvariantCulture);
			try {
				switch (words[0]) {
					case "quit": return false;
					case "screen": screen(); return true;
					case "wait" when words.Length == 2: Wait(f(words[1])); return true;
					case "key" when words.Length == 2: Input.pressButton(words[1]); Frame(); Frame(); return true;
					case "back" when words.Length == 1: Input.pressKey(KeyCode.Escape); Frame(); Frame(); return true;
					case "touch" when words.Length == 3:
						var at = new Vector2(f(words[1]), f(words[2]));
						Input.touch(at, TouchPhase.Began); Frame();
						Input.touch(at, TouchPhase.Ended); Frame();
						return true;
					case "click" when words.Length >= 2: click(rest); Frame(); Frame(); return true;
					case "drag" when words.Length >= 3: drag(string.Join(" ", words.Skip(1).Take(words.Length - 2)), f(words[words.Length - 1])); return true;
				}
			} catch (FormatException) { }
			Console.Out.WriteLine(usage);
			return true;
		}

		static void click(string name)
		{
			var shown = shownObjects().ToHashSet();
			var g = World.gameObjects.LastOrDefault(x => shown.Contains(x) && x.name == name
				&& (x.GetComponent<Button>() != null || x.GetComponent<Toggle>() != null));
			var button = g?.GetComponent<Button>(); var toggle = g?.GetComponent<Toggle>();
			if (g == null) { Console.Out.WriteLine("no button " + name); return; }
			Selectable s = button != null ? button : toggle;
			if (!s.enabled || !s.interactable) { Console.Out.WriteLine("button " + name + " (disabled)"); return; }
			// The button's onClick is invoked directly, with none of the pointer events through
			// the EventSystem that a real tap sends in Unity; a toggle is flipped the same way.
			if (button != null) World.call(() => button.onClick.Invoke());
			else World.call(() => toggle.isOn = !toggle.isOn);
		}

		static void drag(string name, float dx)
		{
			bool handles(Component c) => (c is IBeginDragHandler || c is IDragHandler || c is IEndDragHandler) && (!(c is Behaviour b) || b.isActiveAndEnabled);
			var g = World.gameObjects.LastOrDefault(x => x.inScene && x.activeInHierarchy && x.name == name && x.components.Any(handles));
			if (g == null) { Console.Out.WriteLine("no draggable " + name); return; }
			var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
			var data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start, delta = Vector2.zero };
			// Handlers are called straight on the named object, with no raycast, drag threshold or
			// search up through parents, unlike Unity's EventSystem.
			void send<T>(Action<T> a) { foreach (var h in g.components.Where(handles).OfType<T>().ToArray()) World.call(() => a(h)); }
			send<IBeginDragHandler>(h => h.OnBeginDrag(data));
			Frame();
			const int steps = 5;
			for (int i = 1; i <= steps; i++) {
				data.delta = new Vector2(dx / steps, 0);
				data.position = new Vector2(start.x + dx * i / steps, start.y);
				send<IDragHandler>(h => h.OnDrag(data));
				Frame();
			}
			send<IEndDragHandler>(h => h.OnEndDrag(data));
			Frame();
		}

		// The text screen: every shown object in hierarchy order (roots in creation order), each component's line.
		static void screen()
		{
			foreach (var g in shownObjects())
				foreach (var c in g.components.ToArray()) {
					if (c.destroyed || c is Behaviour b && !b.enabled) continue;
					var line = c.screenLine();
					if (line != null) Console.Out.WriteLine(line);
				}
		}

		// The active scene objects under no fully faded canvas group, less the UI elements wholly outside the screen.
		static List<GameObject> shownObjects()
		{
			var shown = new List<GameObject>();
			void walk(GameObject g) {
				if (!g.activeSelf || g.GetComponent<CanvasGroup>() is CanvasGroup cg && cg.alpha <= 0f) return;
				if (!(g.transform is RectTransform rt) || onScreen(rt)) shown.Add(g);
				foreach (var t in g.transform.children.ToArray()) walk(t.gameObject);
			}
			foreach (var root in World.gameObjects.Where(g => g.inScene && g.transform.parent == null).ToArray()) walk(root);
			return shown;
		}

		// Whether the element's rect meets the screen, a screen-sized rect centred on its topmost RectTransform (canvas units are pixels).
		static bool onScreen(RectTransform rt)
		{
			Transform top = rt;
			while (top.parent is RectTransform p) top = p;
			var r = rt.rect;
			float x0 = float.MaxValue, x1 = float.MinValue, y0 = float.MaxValue, y1 = float.MinValue;
			foreach (var corner in new[] { new Vector3(r.x, r.y, 0), new Vector3(r.x + r.width, r.y, 0), new Vector3(r.x, r.y + r.height, 0), new Vector3(r.x + r.width, r.y + r.height, 0) }) {
				var c = top.InverseTransformPoint(rt.TransformPoint(corner));
				x0 = Math.Min(x0, c.x); x1 = Math.Max(x1, c.x); y0 = Math.Min(y0, c.y); y1 = Math.Max(y1, c.y);
			}
			return x0 < Screen.width / 2f && x1 > -Screen.width / 2f && y0 < Screen.height / 2f && y1 > -Screen.height / 2f;
		}
	}
}
