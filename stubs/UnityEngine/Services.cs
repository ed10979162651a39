// Stand-in for Unity's engine services (UnityEngine): Time (simulated, advanced by Host's frames), Debug (console), PlayerPrefs
// (a file under Application.persistentDataPath), Application (an Android build), Screen (a 1080x1920 portrait phone).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD, levelLoadD;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime => (float)unscaledD;
		/// <summary>
		/// This is simulated unscaled time, not wall-clock time as in Unity, so it moves only with
		/// Host's frames.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaledD;
		public static float timeSinceLevelLoad => (float)(timeD - levelLoadD);
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void advance()
		{
			frameCount++;
			unscaledDeltaTime = Host.FrameTime;
			deltaTime = Host.FrameTime * timeScale;
			timeD += deltaTime; unscaledD += unscaledDeltaTime;
		}
		internal static void reset()
		{
			timeD = unscaledD = levelLoadD = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
		public static void LogWarning(object message) => Console.Out.WriteLine("warning: " + (message ?? "Null"));
		public static void LogError(object message) => Console.Out.WriteLine("error: " + (message ?? "Null"));
		public static void LogException(Exception exception) => LogError(exception);
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		// One entry a line: type letter, key and value, escaped.
		internal static void load()
		{
			values.Clear();
			if (!File.Exists(file)) return;
			foreach (var line in File.ReadAllLines(file)) {
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, values.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key)
				+ "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		/// <summary>
		/// Every set writes the whole file at once, while Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void set(string key, object value) { values[key] = value; Save(); }
		static T get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

		public static void SetString(string key, string value) => set(key, value ?? "");
		public static string GetString(string key, string defaultValue = "") => get(key, defaultValue);
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static string productName => "Game"; // the player setting; the program is src/Game
		public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
		/// <summary>
		/// Host.Reset points this at the same folder as persistentDataPath, unlike Unity, where it
		/// is the game's data folder.
		/// </summary>
		public static string dataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
		/// <summary>
		/// This prints the URL instead of opening it.
		/// </summary>
		public static void OpenURL(string url) => Console.Out.WriteLine("open url: " + url);
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}
}
