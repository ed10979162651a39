// Stand-in for Unity's UnityEngine.EventSystems: EventSystem (current, selection), event data and the drag/pointer
// handler interfaces. No UI geometry is laid out here, so no pointer is ever over a UI object: IsPointerOverGameObject
// answers false, and (as Unity's input module does for a press over nothing) a press clears the selection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		public static EventSystem current { get; set; }

		static EventSystem()
		{
			Host.Resetting += () => { systems.Clear(); current = null; };
		}

		GameObject selected;
		public GameObject currentSelectedGameObject => selected;

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { this.selected = selected; }

		public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
		public bool IsPointerOverGameObject(int pointerId) => false;

		protected virtual void OnEnable()
		{
			systems.Add(this);
			current = this;
		}

		protected virtual void OnDisable()
		{
			systems.Remove(this);
			if (current == this) current = systems.Count > 0 ? systems[systems.Count - 1] : null;
		}

		protected virtual void Update()
		{
			if (current == this && Input.GetMouseButtonDown(0)) selected = null;
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
