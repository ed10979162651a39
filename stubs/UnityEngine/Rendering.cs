// Stand-in for Unity's rendering types (UnityEngine): Camera, Renderer/SpriteRenderer, Material, Shader, Sprite, textures, Gizmos.
// Nothing is drawn: a camera's Render fills its target with the background colour; PNG encode/decode is done by BigGustave.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture { get; set; }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

		// Half extents of the view at distance z in front of the camera.
		Vector2 halfView(float z)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
			return new Vector2(h * aspect, h);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector2 half = halfView(p.z);
			Vector3 local = new Vector3((p.x / pixelWidth * 2 - 1) * half.x, (p.y / pixelHeight * 2 - 1) * half.y, p.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray(near, dir);
		}

		// Nothing renders here, so a render clears the target to the background colour.
		public void Render()
		{
			if (targetTexture != null) Array.Fill(targetTexture.pixels, backgroundColor);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		Material m_Material;
		[NonSerialized] bool instanced;

		// As Unity: the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					m_Material = m_Material != null ? new Material(m_Material) : new Material(new Shader("Sprites/Default"));
					m_Material.name += " (Instance)";
					instanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; instanced = true; }
		}

		internal virtual Bounds localBounds => new Bounds(Vector3.zero, Vector3.zero);
		public Bounds bounds => worldBounds(transform, localBounds.center, localBounds.size);

		// World axis-aligned box around a local box of a transform.
		internal static Bounds worldBounds(Transform t, Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		internal override Bounds localBounds => sprite != null ? sprite.bounds : base.localBounds;

		internal override string screenLine()
		{
			if (!enabled || sprite == null || color.a <= 0f) return null;
			Vector3 p = transform.position;
			return string.Format(CultureInfo.InvariantCulture, "sprite {0} ({1}) at {2:0.##},{3:0.##}", gameObject.name, sprite.name, p.x, p.y);
		}
	}

	public class Shader : Object
	{
		public Shader(string name) { this.name = name; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetColor(string name, Color value) => colors[name] = value;
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		// pivot is given normalised (0..1 of rect), as Unity's Create takes it; the pivot property is in pixels.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };

		public Bounds bounds => new Bounds(
			new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
			new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int w, h;
		internal Color[] pixels = new Color[0];
		public virtual int width => w;
		public virtual int height => h;
		internal void resize(int width, int height) { w = width; h = height; pixels = new Color[width * height]; }
	}

	public class RenderTexture : Texture
	{
		static RenderTexture() { Host.Resetting += () => active = null; }
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { resize(width, height); }
		public override int width => w;
		public override int height => h;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { resize(width, height); format = textureFormat; }

		void setPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
		public void Apply() { }

		// Copies the source rectangle of the active render texture (rows count from the bottom, as in Unity).
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			Texture src = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y;
					Color c = src != null && sx < src.w && sy < src.h ? src.pixels[sy * src.w + sx] : Color.black;
					setPixel(destX + x, destY + y, c);
				}
		}

		// Always written with an alpha channel (opaque for RGB24): BigGustave writes small opaque images as palettes it cannot read back.
		public byte[] EncodeToPNG()
		{
			var b = BigGustave.PngBuilder.Create(w, h, true);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color c = pixels[y * w + x];
					b.SetPixel(new BigGustave.Pixel(to8(c.r), to8(c.g), to8(c.b), format == TextureFormat.RGB24 ? (byte)255 : to8(c.a), false), x, h - 1 - y);
				}
			return b.Save(new BigGustave.PngBuilder.SaveOptions());
		}
		static byte to8(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255);

		// Replaces size and contents with the PNG image; false if the data is not a PNG.
		public bool LoadImage(byte[] data)
		{
			Color[] read;
			int pw, ph;
			try
			{
				var png = BigGustave.Png.Open(data, (BigGustave.IChunkVisitor)null);
				pw = png.Width; ph = png.Height; read = new Color[pw * ph];
				for (int y = 0; y < ph; y++)
					for (int x = 0; x < pw; x++)
					{
						BigGustave.Pixel p = png.GetPixel(x, ph - 1 - y);
						read[y * pw + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
					}
			}
			catch (Exception) { return false; }
			w = pw; h = ph; pixels = read;
			format = TextureFormat.RGBA32;
			return true;
		}
	}

	// Nothing is drawn, so gizmos only keep their colour.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
