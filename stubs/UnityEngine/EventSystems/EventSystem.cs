// Stand-in for the Unity engine (UnityEngine.EventSystems): the EventSystem, pointer events and their handler interfaces.
// There is no UI geometry: the pointer is over a UI object in the frame the host clicks it (EngineHost.ClickUI),
// and the click reaches its IPointerClickHandlers at the start of that frame.
using System.Linq;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		internal static GameObject s_pointerOver, s_queuedClick;

		internal static void BeginFrame()
		{
			s_pointerOver = s_queuedClick;
			s_queuedClick = null;
			if (s_pointerOver == null || !s_pointerOver.activeInHierarchy) return;
			var data = new PointerEventData(current) { position = Input.mousePosition };
			foreach (IPointerClickHandler handler in s_pointerOver.GetComponents<IPointerClickHandler>().ToArray())
				try { handler.OnPointerClick(data); }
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
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}
