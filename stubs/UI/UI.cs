// Stand-in for Unity's UnityEngine.UI: graphics (colour, sprite, texture, text), selectables (Button, Toggle, Slider),
// ScrollRect and the layout components. Nothing is drawn or laid out: the host's `screen` command prints the
// active labels, images and buttons instead, and the layout components only carry their enabled switch.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public RectTransform rectTransform => transform as RectTransform;

		// How a partly transparent graphic shows on the text screen, e.g. " 60%".
		internal string opacity => color.a < 1f ? $" {Math.Round(color.a * 100f)}%" : "";
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

		internal override string screenLine() => enabled && m_Sprite != null && color.a > 0f ? $"image {gameObject.name} ({m_Sprite.name}){opacity}" : null;
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get => m_Texture; set => m_Texture = value; }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public Font font { get => m_Font; set => m_Font = value; }

		internal override string screenLine() => enabled && color.a > 0f ? $"label {gameObject.name}: \"{m_Text}\"{opacity}" : null;
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }

		internal string disabledSuffix => m_Interactable ? "" : " (disabled)";
	}

	/// <summary>
	/// Unlike Unity's Button, this one implements none of the pointer or submit handler interfaces.
	/// </summary>
	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		internal override string screenLine() => enabled ? $"button {gameObject.name}{disabledSuffix}" : null;
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;

		public bool isOn
		{
			get => m_IsOn;
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}

		internal override string screenLine() => enabled ? $"toggle {gameObject.name} {(m_IsOn ? "on" : "off")}{disabledSuffix}" : null;
	}

	public class Slider : Selectable
	{
		[SerializeField] float m_MinValue = 0f;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		/// <summary>
		/// Setting the value only clamps and stores it, and no event fires. Unity's Slider invokes
		/// its onValueChanged each time the value changes.
		/// </summary>
		public virtual float value { get => m_Value; set => m_Value = Math.Clamp(value, m_MinValue, m_MaxValue); }
	}

	// Scrolls its content (a direct child of this RectTransform) by dragging and by the normalized position; screen
	// pixels count as canvas units.
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] bool m_Inertia = true;
		public RectTransform content { get => m_Content; set => m_Content = value; }
		public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
		public bool vertical { get => m_Vertical; set => m_Vertical = value; }
		public bool inertia { get => m_Inertia; set => m_Inertia = value; }

		Vector3 contentStart;
		Vector2 pointerStart;

		// 0 puts the content's left edge on the view's left edge, 1 its right edge on the view's right edge.
		public float horizontalNormalizedPosition
		{
			get {
				if (m_Content == null) return 0f;
				float hidden = hiddenWidth(), view = viewRect().rect.xMin;
				float left = m_Content.localPosition.x + m_Content.rect.xMin * m_Content.localScale.x;
				if (Math.Abs(hidden) < 0.0001f) return view > left ? 1f : 0f;
				return (view - left) / hidden;
			}
			set {
				if (m_Content == null) return;
				var p = m_Content.localPosition;
				p.x = viewRect().rect.xMin - value * hiddenWidth() - m_Content.rect.xMin * m_Content.localScale.x;
				m_Content.localPosition = p;
			}
		}

		RectTransform viewRect() => (RectTransform)transform;
		float hiddenWidth() => m_Content.rect.width * m_Content.localScale.x - viewRect().rect.width;

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (m_Content == null) return;
			contentStart = m_Content.localPosition;
			pointerStart = eventData.position;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (m_Content == null) return;
			var p = contentStart;
			if (m_Horizontal) p.x += eventData.position.x - pointerStart.x;
			if (m_Vertical) p.y += eventData.position.y - pointerStart.y;
			m_Content.localPosition = p;
		}

		/// <summary>
		/// Ending a drag does nothing, so the content stays exactly where the drag left it. Unity's
		/// ScrollRect goes on with inertia and elastic snap-back, and the drag itself is not
		/// clamped to the view here either.
		/// </summary>
		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class ContentSizeFitter : UIBehaviour
	{
	}
}
