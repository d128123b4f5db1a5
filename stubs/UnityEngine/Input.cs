// Stand-in for the Unity engine (UnityEngine): Input. The host sets the mouse, keys, scroll and touches through
// EngineHost; what it queues takes effect at the start of the next frame, as a device's events would.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
		A = 97, B = 98, C = 99, D = 100, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, bool>> s_queued = new List<KeyValuePair<KeyCode, bool>>();
		static Vector2 s_scroll, s_queuedScroll;
		static Touch[] s_touches = new Touch[0];
		internal static Touch[] s_queuedTouches = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }
		public static Vector2 mouseScrollDelta { get { return s_scroll; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool anyKeyDown { get { return s_down.Count > 0; } }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		/// <summary>Only the mouse wheel axis is set up in this project's input settings.</summary>
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? s_scroll.y * 0.1f : 0f; }

		internal static void Queue(KeyCode key, bool down) { s_queued.Add(new KeyValuePair<KeyCode, bool>(key, down)); }
		internal static void QueueScroll(Vector2 delta) { s_queuedScroll += delta; }

		internal static void BeginFrame()
		{
			s_down.Clear();
			s_up.Clear();
			foreach (KeyValuePair<KeyCode, bool> e in s_queued)
			{
				if (e.Value && s_held.Add(e.Key)) s_down.Add(e.Key);
				if (!e.Value && s_held.Remove(e.Key)) s_up.Add(e.Key);
			}
			s_queued.Clear();
			s_scroll = s_queuedScroll;
			s_queuedScroll = Vector2.zero;
			s_touches = s_queuedTouches;
			s_queuedTouches = s_touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}

		internal static void Reset()
		{
			s_held.Clear(); s_down.Clear(); s_up.Clear(); s_queued.Clear();
			s_scroll = s_queuedScroll = Vector2.zero;
			s_touches = s_queuedTouches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
