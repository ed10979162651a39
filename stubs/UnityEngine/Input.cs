// Stand-in for Unity's Input (UnityEngine): touches, the simulated mouse, virtual buttons and keys, fed by the console host
// (Host.Command); "down"/"up" states last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] touchList = new Touch[0];
		static bool mouseHeld, mouseDown, mouseUp;
		static readonly HashSet<string> buttonsDown = new HashSet<string>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => (Touch[])touchList.Clone();
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		/// <summary>
		/// A button name that was never set up gives false here, unlike Unity, which throws.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		// Host side: one finger (id 0) that also drives mouse button 0, as on a phone.
		internal static void touch(Vector2 position, TouchPhase phase)
		{
			// The touch's deltaPosition stays zero, unlike Unity, which reports the movement since
			// the last frame.
			touchList = new[] { new Touch { fingerId = 0, position = position, phase = phase } };
			mousePosition = position;
			if (phase == TouchPhase.Began) { mouseHeld = true; mouseDown = true; }
			else if (phase == TouchPhase.Ended) { mouseHeld = false; mouseUp = true; }
		}
		internal static void pressButton(string name) => buttonsDown.Add(name);
		internal static void pressKey(KeyCode key) => keysDown.Add(key);

		internal static void endFrame()
		{
			touchList = new Touch[0]; mouseDown = mouseUp = false; buttonsDown.Clear(); keysDown.Clear();
		}
		internal static void reset() { endFrame(); mouseHeld = false; mousePosition = Vector3.zero; multiTouchEnabled = true; }
	}
}
