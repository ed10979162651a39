// Stand-in for Unity's physics queries (UnityEngine): 2D point overlap against box colliders; 3D rays, with no 3D colliders to hit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal static readonly List<Collider2D> all = new List<Collider2D>();
		static Collider2D() { Host.Resetting += () => all.Clear(); }
		public Collider2D() { all.Add(this); }

		public Vector2 offset { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public virtual bool OverlapPoint(Vector2 point) => false;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);

		public override Bounds bounds => Renderer.worldBounds(transform, offset, size);

		// The point taken into the collider's own frame (position, rotation, scale) and tested against the box.
		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 s = transform.lossyScale;
			if (s.x == 0 || s.y == 0) return false;
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Mathf.Abs(local.x - offset.x) <= size.x / 2 && Mathf.Abs(local.y - offset.y) <= size.y / 2;
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly Vector2 defaultGravity = new Vector2(0, -9.81f);
		static Physics2D() { Host.Resetting += () => gravity = defaultGravity; }
		public static Vector2 gravity { get; set; } = defaultGravity;

		// Active, enabled colliders on layers in the mask that contain the point, in order of increasing z; fills results up to its length.
		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask = DefaultRaycastLayers)
		{
			Collider2D.all.RemoveAll(c => c == null);
			var hits = Collider2D.all.Where(c => c.isActiveAndEnabled && c.gameObject.inScene && (layerMask & (1 << c.gameObject.layer)) != 0
				&& c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToList();
			int n = System.Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = hits[i];
			return n;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		// Only a 3D collider could be hit, and there are none here.
		public Transform transform => null;
	}

	public static class Physics
	{
		// No 3D collider types exist in this stand-in, so a ray never hits anything.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			return false;
		}
	}
}
