// Stand-in for Unity's Resources and TextAsset (UnityEngine): assets the start registers by path (prefabs), text files and
// PNG art under Host.ResourcesRoot; art that is missing is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
		static readonly Dictionary<string, Sprite[]> folders = new Dictionary<string, Sprite[]>();

		internal static void clear() { registered.Clear(); loaded.Clear(); folders.Clear(); }

		public static void Register(string path, Object asset) => registered[path] = asset;

		public static Object Load(string path) => Load<Object>(path);

		public static T Load<T>(string path) where T : Object
		{
			if (registered.TryGetValue(path, out var r) && r is T) return (T)r;
			if (loaded.TryGetValue((path, typeof(T)), out var l)) return (T)l;
			Object found = null;
			var file = Path.Combine(Host.ResourcesRoot, path);
			if (typeof(T).IsAssignableFrom(typeof(TextAsset))) {
				var text = new[] { ".txt", ".json", ".csv" }.Select(e => file + e).FirstOrDefault(File.Exists);
				if (text != null) found = new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
			}
			// A missing PNG still yields a blank 1x1 Texture or Sprite named after the path,
			// unlike Unity, which returns null for an asset it can't find.
			if (found == null && typeof(T) == typeof(Sprite)) found = sprite(file + ".png", Path.GetFileName(path));
			else if (found == null && (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture))) found = texture(file + ".png", Path.GetFileName(path));
			if (found != null) loaded[(path, typeof(T))] = found;
			return (T)found;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var prefix = path.TrimEnd('/') + "/";
			var mine = registered.Where(kv => kv.Key.StartsWith(prefix) && kv.Value is T).Select(kv => (T)kv.Value).ToArray();
			if (mine.Length > 0 || typeof(T) != typeof(Sprite)) return mine;
			if (!folders.TryGetValue(path, out var sprites)) {
				var dir = Path.Combine(Host.ResourcesRoot, path);
				var pngs = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.png").OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
				var last = Path.GetFileName(path.TrimEnd('/'));
				sprites = pngs.Length > 0 ? pngs.Select(f => sprite(f, Path.GetFileNameWithoutExtension(f))).ToArray()
					: Enumerable.Range(0, 5).Select(i => sprite(null, last + "_" + i)).ToArray();
				folders[path] = sprites;
			}
			return sprites.Cast<T>().ToArray();
		}

		static Texture2D texture(string png, string name)
		{
			var t = new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = name };
			if (png != null && File.Exists(png)) t.LoadImage(File.ReadAllBytes(png));
			return t;
		}

		static Sprite sprite(string png, string name)
		{
			var t = texture(png, name);
			var s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
			s.name = name;
			return s;
		}
	}
}
