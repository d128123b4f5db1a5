// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn. Each frame OnGUI runs once for
// each mouse or key event the host queued and once more to repaint; the repaint pass records every control drawn
// (kind, screen rect, text), which EngineHost.DrawnControls hands on; GUI.changed starts each pass false, as in Unity.
// Buttons, toggles and selection grids answer a press and release inside them; a text field takes keyboard focus when
// clicked, with its text selected (as Unity's text editor selects a one-line field's text on focus), and then takes
// typed characters: the first replaces the selection.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, Repaint = 7, Layout = 8, Used = 12 }

	public sealed class Event
	{
		internal static readonly List<Event> s_queue = new List<Event>();
		internal Vector2 m_screenMouse;

		public static Event current { get; internal set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public int button { get; set; }
		public Vector2 mousePosition { get { return m_screenMouse - GUI.s_offset; } }
		public void Use() { type = EventType.Used; }
	}

	public sealed class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public sealed class GUIStyle
	{
		public Font font;
		public bool richText;
		/// <summary>A plain measure: 7 pixels a character, 16 pixels a line.</summary>
		public Vector2 CalcSize(GUIContent content) { return new Vector2((content.text ?? "").Length * 7f, 16f); }
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle textField = new GUIStyle();
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		internal static Vector2 s_offset;
		static readonly Stack<Vector2> s_offsets = new Stack<Vector2>();
		static int s_controlId, s_hotControl, s_keyboardControl;
		static bool s_selectAll;
		static bool s_recording;
		internal static List<(string kind, Rect rect, string text)> s_drawn = new List<(string, Rect, string)>();
		static List<(string kind, Rect rect, string text)> s_drawing = new List<(string, Rect, string)>();
		static GUISkin s_skin;
		static readonly List<(int id, Rect rect, WindowFunction func, string text)> s_windows = new List<(int, Rect, WindowFunction, string)>();

		public static GUISkin skin { get { return s_skin ?? (s_skin = ScriptableObject.CreateInstance<GUISkin>()); } set { s_skin = value; } }
		/// <summary>
		/// depth is stored but never read here, so it orders nothing, unlike Unity, where it sets
		/// the order in which scripts' GUIs are drawn.
		/// </summary>
		public static int depth { get; set; }
		public static bool changed { get; set; }

		static Rect Screen(Rect r) { return new Rect(r.x + s_offset.x, r.y + s_offset.y, r.width, r.height); }

		static void Record(string kind, Rect r, string text)
		{
			if (s_recording) s_drawing.Add((kind, Screen(r), text ?? ""));
		}

		static bool Pressed(Rect r, out bool released)
		{
			int id = ++s_controlId;
			released = false;
			Event e = Event.current;
			if (e == null) return false;
			bool inside = Screen(r).Contains(e.m_screenMouse);
			if (e.type == EventType.MouseDown && inside) { s_hotControl = id; e.Use(); return true; }
			if (e.type == EventType.MouseUp && s_hotControl == id)
			{
				s_hotControl = 0;
				e.Use();
				released = inside;
				if (inside) changed = true;
			}
			return false;
		}

		public static void Label(Rect position, string text) { Record("Label", position, text); }
		public static void Box(Rect position, string text) { Record("Box", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, image != null ? image.name : ""); }

		public static bool Button(Rect position, string text)
		{
			Record("Button", position, text);
			Pressed(position, out bool clicked);
			return clicked;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			Record("Toggle", position, (value ? "[x] " : "[ ] ") + text);
			Pressed(position, out bool clicked);
			return clicked ? !value : value;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int rows = Mathf.Max(1, (texts.Length + xCount - 1) / xCount);
			float w = position.width / xCount, h = position.height / rows;
			for (int i = 0; i < texts.Length; i++)
			{
				var cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
				Record(i == selected ? "Selected" : "Choice", cell, texts[i]);
				Pressed(cell, out bool clicked);
				if (clicked) selected = i;
			}
			return selected;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			string result = TextField(position, text);
			return result.Length > maxLength ? result.Substring(0, maxLength) : result;
		}

		public static string TextField(Rect position, string text)
		{
			text = text ?? "";
			Record("TextField", position, text);
			int id = s_controlId + 1;
			if (Pressed(position, out _)) { s_keyboardControl = id; s_selectAll = true; }
			Event e = Event.current;
			if (e != null && e.type == EventType.KeyDown && s_keyboardControl == id)
			{
				if (e.keyCode == KeyCode.Backspace || e.character != '\0' && e.character != '\n')
				{
					if (s_selectAll) text = "";
					s_selectAll = false;
				}
				if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
				else if (e.character != '\0' && e.character != '\n') text += e.character;
				e.Use();
				changed = true;
			}
			return text;
		}

		/// <summary>As in Unity, a window is drawn after the OnGUI calls of the pass, and a later window of the same id in the
		/// same pass takes the place of an earlier one.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			s_windows.RemoveAll(w => w.id == id);
			s_windows.Add((id, clientRect, func, text));
			return clientRect;
		}

		static void DrawWindows()
		{
			var windows = new List<(int id, Rect rect, WindowFunction func, string text)>(s_windows);
			s_windows.Clear();
			foreach ((int id, Rect rect, WindowFunction func, string text) in windows)
			{
				s_offset = Vector2.zero;
				s_offsets.Clear();
				Record("Window", rect, text);
				s_offset = rect.position;
				try { func(id); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}

		/// <summary>
		/// The returned scroll position is the one passed in, and nothing is clipped to position;
		/// unlike Unity, the wheel and scrollbars never move it.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			s_offsets.Push(s_offset);
			s_offset += position.position - scrollPosition;
			return scrollPosition;
		}

		public static void EndScrollView() { if (s_offsets.Count > 0) s_offset = s_offsets.Pop(); }

		/// <summary>Runs OnGUI once for each queued event, then once to repaint, recording what is drawn.</summary>
		internal static void RunFrame(System.Action onGUI)
		{
			// No Layout event is sent, unlike Unity, which calls OnGUI with a Layout event before
			// each other event.
			var events = new List<Event>(Event.s_queue);
			Event.s_queue.Clear();
			events.Add(new Event { type = EventType.Repaint, m_screenMouse = new Vector2(Input.mousePosition.x, UnityEngine.Screen.height - Input.mousePosition.y) });
			foreach (Event e in events)
			{
				Event.current = e;
				s_recording = e.type == EventType.Repaint;
				s_controlId = 0;
				s_offset = Vector2.zero;
				s_offsets.Clear();
				if (s_recording) s_drawing = new List<(string, Rect, string)>();
				s_windows.Clear();
				changed = false;
				onGUI();
				DrawWindows();
			}
			s_drawn = s_drawing;
			Event.current = null;
			s_recording = false;
		}

		internal static void Reset()
		{
			s_hotControl = s_keyboardControl = 0;
			s_selectAll = false;
			s_drawn = new List<(string, Rect, string)>();
			Event.s_queue.Clear();
			s_skin = null;
		}
	}
}
