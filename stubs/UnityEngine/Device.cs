// Stand-in for Unity's device bridges (UnityEngine): WWW reads file:// addresses only (there is no network here);
// AndroidJavaClass answers the calls the game's native helper class gets, as this device would.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public byte[] bytes { get; } = new byte[0];
		public string error { get; }

		// Reading a local file finishes at once.
		public WWW(string url)
		{
			if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { error = "Cannot connect to destination host"; return; }
			string path = new Uri(url).LocalPath;
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Couldn't open file " + path;
		}

		public bool isDone => true;
		public override bool keepWaiting => false;

		// A new texture on each read, as Unity; null when the data is not an image.
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				return error == null && t.LoadImage(bytes) ? t : null;
			}
		}

		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
		public void Dispose() { }
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }

		// The game's native helper: no other app is installed here, and both storage paths are the app's data folder.
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			if (className == "com.drarivo.palantir.Palantir")
				switch (methodName)
				{
					case "isAppPackageFound": return (ReturnType)(object)false;
					case "getExternalStoragePath":
					case "getInternalStoragePath": return (ReturnType)(object)Application.persistentDataPath;
				}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + className + "." + methodName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
