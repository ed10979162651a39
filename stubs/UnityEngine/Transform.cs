// Stand-in for Unity's Transform and RectTransform (UnityEngine): the hierarchy (parent, ordered children), local and world
// position/rotation/scale, and the RectTransform anchor layout (anchoredPosition, sizeDelta, rect) without a layout engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentT; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here, unlike Unity, which reorders root objects
			// within the scene.
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(System.Math.Clamp(index, 0, parentT.children.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			// A parent that is this transform or one of its descendants is not refused here,
			// unlike Unity, which rejects it.
			if (p == parentT) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
			}
			World.sync(gameObject);
		}

		static float div(float a, float b) => b == 0 ? 0 : a / b;

		public Vector3 TransformPoint(Vector3 v)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, v);
			return parentT == null ? p : parentT.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			var p = Quaternion.Inverse(localRotation) * ((parentT == null ? w : parentT.InverseTransformPoint(w)) - localPosition);
			return new Vector3(div(p.x, localScale.x), div(p.y, localScale.y), div(p.z, localScale.z));
		}

		public Vector3 position {
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		// Replaces this plain Transform by a RectTransform in place (as Unity does when a UI component is added).
		internal RectTransform toRect()
		{
			var go = gameObject;
			var outer = GameObject.constructing; GameObject.constructing = go;
			var r = new RectTransform();
			GameObject.constructing = outer;
			r.localPosition = localPosition; r.localRotation = localRotation; r.localScale = localScale;
			r.parentT = parentT; r.children = children;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
			foreach (var c in children) c.parentT = r;
			go.components[0] = r;
			destroyed = true;
			return r;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);

		// The rectangle in local space: the size follows the anchors' share of the parent's rect plus sizeDelta.
		public Rect rect {
			get {
				// A root RectTransform gets its size from sizeDelta alone, because no canvas
				// drives it to the screen size here.
				var pr = parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
				float w = pr.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = pr.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		// The point in the parent's space that anchoredPosition is measured from.
		Vector2 anchorReference {
			get {
				if (!(parent is RectTransform p)) return Vector2.zero;
				var pr = p.rect;
				return new Vector2(pr.x + pr.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
					pr.y + pr.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
			}
		}
		public Vector2 anchoredPosition {
			get { var a = anchorReference; return new Vector2(localPosition.x - a.x, localPosition.y - a.y); }
			set { var a = anchorReference; localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
		}
	}
}
