// Stand-in for the Unity engine (UnityEngine.EventSystems): the EventSystem, pointer events and their handler interfaces,
// and the EventTrigger. There is no UI geometry: the pointer is over a UI object in the frame the host clicks it
// (EngineHost.ClickUI), and the click reaches its IPointerClickHandlers at the start of that frame; or from the frame the
// host presses the left button on it (EngineHost.PressUI) to the frame it releases it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		internal static GameObject s_pointerOver, s_queuedClick, s_queuedPress, s_pressed;
		static Vector2 s_lastPosition;
		static bool s_dragging;

		internal static void BeginFrame()
		{
			s_pointerOver = s_queuedClick;
			s_queuedClick = null;
			if (s_queuedPress != null || s_pressed != null)
			{
				Press();
				return;
			}
			if (s_pointerOver == null || !s_pointerOver.activeInHierarchy) return;
			var data = new PointerEventData(current) { position = Input.mousePosition };
			foreach (IPointerClickHandler handler in s_pointerOver.GetComponents<IPointerClickHandler>().ToArray())
				try { handler.OnPointerClick(data); }
				catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				catch (System.Exception e) { Debug.LogException(e); }
		}

		/// <summary>The press on a UI object as the EventSystem follows it: pointer down, then at each move of the mouse while
		/// the button is held drag (begin drag first), and pointer up at the release. Each goes to the nearest object up from
		/// the pressed one that handles it.</summary>
		static void Press()
		{
			var data = new PointerEventData(current) { position = Input.mousePosition };
			if (s_queuedPress != null)
			{
				s_pressed = s_queuedPress;
				s_queuedPress = null;
				s_dragging = false;
				Send<IPointerDownHandler>(h => h.OnPointerDown(data));
			}
			else if (Input.GetMouseButtonUp(0))
			{
				s_pointerOver = s_pressed;
				Send<IPointerUpHandler>(h => h.OnPointerUp(data));
				s_pressed = null;
				return;
			}
			else if (data.position != s_lastPosition)
			{
				if (!s_dragging) Send<IBeginDragHandler>(h => h.OnBeginDrag(data));
				s_dragging = true;
				Send<IDragHandler>(h => h.OnDrag(data));
			}
			s_lastPosition = data.position;
			s_pointerOver = s_pressed;
		}

		static void Send<T>(System.Action<T> send) where T : class
		{
			var handler = s_pressed.GetComponentInParent<T>() as Component;
			if (handler == null) return;
			foreach (T h in handler.GetComponents<T>())
				try { send(h); }
				catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				catch (System.Exception e) { Debug.LogException(e); }
		}

		void OnEnable() { if (current == null) current = this; }
		void OnDisable() { if (current == this) current = null; }

		public bool IsPointerOverGameObject() { return s_pointerOver != null; }
		public bool IsPointerOverGameObject(int pointerId) { return s_pointerOver != null; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Camera pressEventCamera { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public enum EventTriggerType { Drag, BeginDrag }

	/// <summary>Raises the callbacks of its entries for the events it gets.</summary>
	public class EventTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler
	{
		[System.Serializable]
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

		[System.Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.Where(e => e.eventID == id)) entry.callback.Invoke(eventData);
		}

		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
	}
}
