// The start: does the Unity player's part. It registers the scenes, loads the first one, runs frames, takes the typed
// commands as the mouse and keyboard would, and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BriveNex.UI;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Runs the game without a window by driving EngineHost. The constructor resets the host, hooks
	/// its log, registers the scenes, loads the first one and runs two frames. Execute turns one
	/// typed line into mouse, keyboard or reflection calls on the host. Every input is followed by
	/// EngineHost.Step, so its effect has run before Screen reads the scene back as text. Click,
	/// Drag and Slide search the same place Screen lists: the first child of each shown
	/// UIController.
	/// </summary>
	public class Player
	{
		readonly TextWriter m_log;

		/// <summary>Starts the game: the scenes are registered and the first one ("Main Game") is loaded. In the editor's
		/// play mode (a designer's tool or a scene started directly) Application.isEditor is true and the working folder is
		/// the project's, as the Unity editor has it.</summary>
		public Player(TextWriter log, string firstScene = Scenes.First, bool editor = false)
		{
			m_log = log;
			// The host is reset before anything else is set on it; the editor flag, the working
			// folder and the log handler all come after the reset.
			EngineHost.Reset();
			EngineHost.PlayInEditor = editor;
			// The working folder becomes the parent of the data folder, so a data path ending in
			// "Project/Assets" makes "Project" the current directory.
			if (editor) Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.dataPath));
			EngineHost.LogMessage += (type, message) =>
			{
				// Plain Log messages are dropped; every other type is written with its type in
				// brackets, such as "[Warning] ...".
				if (type != LogType.Log) m_log.WriteLine("[" + type + "] " + message);
			};
			Scenes.Register();
			EngineHost.LoadScene(firstScene);
			// Two frames run here so the loaded scene has already stepped before the first command
			// or screen.
			EngineHost.Step(2);
		}

		public bool Quit { get; private set; }

		/// <summary>Runs one typed command and returns the screen after it.</summary>
		public string Execute(string line)
		{
			// The line is cut into at most two parts, the command and the rest: "click Read it"
			// gives "click" and "Read it". A blank line only returns the screen and runs no frame.
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return Screen();
			string argument = words.Length > 1 ? words[1].Trim() : "";
			string error = null;
			string command = words[0].ToLowerInvariant();
			var held = new List<KeyCode>();
			// Each prefix before a '+' becomes a held key: "shift" is LeftShift and any other
			// prefix is LeftControl. For example, "ctrl+shift+click" holds LeftControl and
			// LeftShift, then runs "click". The test is > 0, so a leading '+' stays in the
			// command.
			for (int plus; (plus = command.IndexOf('+')) > 0; command = command.Substring(plus + 1))
				held.Add(command.Substring(0, plus) == "shift" ? KeyCode.LeftShift : KeyCode.LeftControl);
			// Held keys go down before the command runs and come up after it. One extra frame runs
			// after the release only if any key was held.
			foreach (KeyCode key in held) EngineHost.KeyDown(key);
			switch (command)
			{
				case "click":
					error = Click(argument);
					break;
				case "rclick":
					error = Click(argument, 1);
					break;
				case "drag":
					error = Drag(argument);
					break;
				case "scroll":
					if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float notches)) { error = "not a number: " + argument; break; }
					EngineHost.Scroll(new Vector2(0f, notches));
					EngineHost.Step();
					break;
				case "gizmos":
					// The gizmo lines go out through the error text, so they print above the
					// screen. An empty list still adds one blank line.
					error = string.Join("\n", EngineHost.DrawGizmos().Select(g => "gizmo " + g));
					break;
				case "key":
					if (!Enum.TryParse(argument, true, out KeyCode key)) { error = "unknown key: " + argument; break; }
					// A one-letter key name also sends its lower-case character, so "key A" sends
					// KeyCode.A with 'a'; longer names send '\0'. Down and up get a frame each, so
					// the scene sees them in separate frames.
					EngineHost.KeyDown(key, argument.Length == 1 ? char.ToLowerInvariant(argument[0]) : '\0');
					EngineHost.Step();
					EngineHost.KeyUp(key);
					EngineHost.Step();
					break;
				case "type":
					EngineHost.TypeText(argument);
					EngineHost.Step();
					break;
				case "wait":
					if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { error = "not a number: " + argument; break; }
					EngineHost.Run(seconds);
					break;
				case "call":
					error = Call(argument);
					break;
				case "slide":
					error = Slide(argument);
					break;
				case "quit":
					Quit = true;
					break;
				default:
					// The message repeats the first word as typed, modifiers and case included.
					error = "unknown command: " + words[0];
					break;
			}
			foreach (KeyCode key in held) EngineHost.KeyUp(key);
			if (held.Count > 0) EngineHost.Step();
			// This runs after every command, so a quit that the game itself asks for also ends the
			// session.
			if (EngineHost.QuitRequested) Quit = true;
			return (error != null ? error + "\n" : "") + Screen();
		}

		// ------------------------------------------------------------------------------------------------ commands

		/// <summary>NAME#N picks the Nth of several with that name (the screen shows them in that order).</summary>
		static string Pick<T>(IEnumerable<T> found, string name, out T picked) where T : class
		{
			// Callers have already filtered by the base name, so the name here matters only for
			// the error. For example, "Save#2" skips one match and takes the second. A suffix that
			// is not a number leaves index at 0, and Skip(-1) skips nothing, so the first match is
			// taken.
			int index = 1;
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
			picked = found.Skip(index - 1).FirstOrDefault();
			return picked == null ? "nothing to click named " + name : null;
		}

		static string BaseName(string name)
		{
			int hash = name.LastIndexOf('#');
			// This uses the same rule as Pick for where a "#N" suffix starts, so the filter and
			// the pick agree.
			return hash > 0 && int.TryParse(name.Substring(hash + 1), out _) ? name.Substring(0, hash) : name;
		}

		/// <summary>A UI button or toggle by its name or label, else an IMGUI control by its label, else a world object with a
		/// collider, else a conversation editor node or peg, else a screen point "x,y".</summary>
		string Click(string name, int button = 0)
		{
			string wanted = BaseName(name);
			// Buttons, toggles and sliders are matched by object name or by visible label, with
			// case and outer spaces ignored.
			IEnumerable<Selectable> widgets = ShownControllers().SelectMany(c => Widgets(c.transform.GetChild(0))).OfType<Selectable>()
				.Where(s => Same(s.name, wanted) || Same(LabelOf(s), wanted));
			if (widgets.Any())
			{
				string error = Pick(widgets, name, out Selectable widget);
				if (error != null) return error;
				EngineHost.ClickUI(widget.gameObject);
				EngineHost.Step();
				return null;
			}
			// A drawn toggle's text is compared from its fifth character on; other drawn controls
			// are compared whole.
			var controls = EngineHost.DrawnControls.Where(d => Same(d.text, wanted) || d.kind == "Toggle" && Same(d.text.Substring(4), wanted)).Select(d => (object)d).ToList();
			if (controls.Count > 0)
			{
				string error = Pick(controls, name, out object picked);
				if (error != null) return error;
				Rect rect = (((string kind, Rect rect, string text))picked).rect;
				// Drawn control rects count y from the top, so it is flipped. On a 600-pixel
				// screen, a centre at y 100 puts the mouse at y 500. The mouse gets a frame to
				// arrive before the press.
				EngineHost.MousePosition = new Vector2(rect.center.x, UnityEngine.Screen.height - rect.center.y);
				EngineHost.Step();
				Press(button);
				return null;
			}
			// Only enabled colliders count, and they need a main camera. The mouse goes to the
			// centre of the collider's bounds as seen from that camera.
			IEnumerable<Collider> colliders = UnityEngine.Object.FindObjectsOfType<Collider>().Where(c => c.enabled && Same(c.name, wanted));
			if (colliders.Any() && Camera.main != null)
			{
				string error = Pick(colliders, name, out Collider collider);
				if (error != null) return error;
				EngineHost.MousePosition = Camera.main.WorldToScreenPoint(collider.bounds.center);
				Press(button);
				return null;
			}
			if (!Locate(name, out Vector2 point)) return "nothing to click named " + name;
			EngineHost.MousePosition = point;
			EngineHost.Step();
			Press(button);
			return null;
		}

		/// <summary>
		/// Down and up each get their own frame, so a click is seen as two separate events.
		/// </summary>
		static void Press(int button = 0)
		{
			EngineHost.MouseDown(button);
			EngineHost.Step();
			EngineHost.MouseUp(button);
			EngineHost.Step();
		}

		/// <summary>A conversation editor node or peg by its name, or a screen point "x,y" (pixels, y from the bottom). The
		/// mouse moves there a frame before it presses, as a hand does.</summary>
		static bool Locate(string name, out Vector2 point)
		{
			// "320,240" is taken as a literal screen point. Anything else is looked up by
			// EditorScene.Find and projected through the main camera; with no main camera this
			// fails.
			string[] xy = name.Split(',');
			if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			{
				point = new Vector2(x, y);
				return true;
			}
			point = Vector2.zero;
			if (Camera.main == null || !EditorScene.Find(name, out Vector3 world)) return false;
			point = Camera.main.WorldToScreenPoint(world);
			return true;
		}

		/// <summary>drag FROM to TO: presses the left button on one place (a shown UI object by its name, or as Locate finds it),
		/// moves the mouse over a few frames and releases it on the other.</summary>
		string Drag(string argument)
		{
			// The last " to " splits the line, so "Note to self to 10,10" drags "Note to self" to
			// "10,10". Adding 4 skips the separator.
			int to = argument.LastIndexOf(" to ", StringComparison.OrdinalIgnoreCase);
			if (to < 0) return "drag FROM to TO";
			string name = argument.Substring(0, to).Trim();
			// A UI object is found by name anywhere under a shown controller's root, and its
			// transform position is used as the start point.
			GameObject ui = ShownControllers().SelectMany(c => c.transform.GetChild(0).GetComponentsInChildren<Transform>()).FirstOrDefault(t => Same(t.name, name))?.gameObject;
			Vector2 from = ui != null ? (Vector2)ui.transform.position : Vector2.zero;
			// This fails if the start is neither a UI object nor locatable, or if the destination
			// cannot be located.
			if (ui == null && !Locate(name, out from) || !Locate(argument.Substring(to + 4).Trim(), out Vector2 dest)) return "nothing to drag in " + argument;
			EngineHost.MousePosition = from;
			EngineHost.Step();
			if (ui != null) EngineHost.PressUI(ui);
			else EngineHost.MouseDown(0);
			EngineHost.Step();
			// Ten steps, at i/10, end exactly on the destination. From (0,0) to (100,50) the mouse
			// passes (10,5), (20,10) and so on up to (100,50).
			for (int i = 1; i <= 10; i++)
			{
				EngineHost.MousePosition = Vector2.Lerp(from, dest, i / 10f);
				EngineHost.Step();
			}
			EngineHost.MouseUp(0);
			EngineHost.Step();
			return null;
		}

		/// <summary>call TYPE.METHOD [ARGUMENT]: runs a public method of a component in the scene, as a button wired to it in
		/// the inspector would (for the handlers this edition's menus hide). The argument is a number, text or enum name.</summary>
		string Call(string argument)
		{
			// "UIController.Show 3" gives the type "UIController", the method "Show" and the
			// argument "3". The type is compared with the runtime type's simple name.
			string[] parts = argument.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			int dot = parts.Length > 0 ? parts[0].LastIndexOf('.') : -1;
			if (dot < 0) return "call TYPE.METHOD [ARGUMENT]";
			string typeName = parts[0].Substring(0, dot), methodName = parts[0].Substring(dot + 1);
			Component target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name == typeName);
			if (target == null) return "no " + typeName + " in the scene";
			// Overloads are tried in reflection order. The first one wins if its parameter count
			// matches the argument count (zero or one) and the argument converts. A static method
			// is invoked without a target.
			foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == methodName && !m.IsGenericMethodDefinition))
			{
				ParameterInfo[] p = method.GetParameters();
				object[] args;
				if (p.Length == 0 && parts.Length == 1) args = new object[0];
				else if (p.Length == 1 && parts.Length == 2 && TryConvert(parts[1], p[0].ParameterType, out object value)) args = new[] { value };
				else continue;
				try { method.Invoke(method.IsStatic ? null : target, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				EngineHost.Step();
				return null;
			}
			return "no method " + methodName + " on " + typeName + " taking that";
		}

		/// <summary>slide NAME VALUE: drags a shown slider to the value.</summary>
		static string Slide(string argument)
		{
			// The last space splits the name from the value, so "Music Volume 0.5" sets the slider
			// "Music Volume" to 0.5. The value is assigned directly, and only interactable sliders
			// match.
			int space = argument.LastIndexOf(' ');
			if (space < 0 || !float.TryParse(argument.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return "slide NAME VALUE";
			string name = argument.Substring(0, space);
			Slider slider = ShownControllers().SelectMany(c => Widgets(c.transform.GetChild(0))).OfType<Slider>().FirstOrDefault(s => s.interactable && Same(s.name, name));
			if (slider == null) return "nothing to click named " + name;
			slider.value = value;
			EngineHost.Step();
			return null;
		}

		/// <summary>
		/// Only string, enum (case-insensitive), int, float (invariant culture) and bool convert;
		/// any other parameter type fails. Boxing keeps a parsed 0 or false non-null.
		/// </summary>
		static bool TryConvert(string text, Type type, out object value)
		{
			value = null;
			if (type == typeof(string)) value = text;
			else if (type.IsEnum && Enum.TryParse(type, text, true, out object e)) value = e;
			else if (type == typeof(int) && int.TryParse(text, out int i)) value = i;
			else if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) value = f;
			else if (type == typeof(bool) && bool.TryParse(text, out bool b)) value = b;
			return value != null;
		}

		/// <summary>
		/// Outer spaces and case are ignored, and two nulls count as equal.
		/// </summary>
		static bool Same(string a, string b) { return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase); }

		// ------------------------------------------------------------------------------------------------ screen

		static IEnumerable<UIController> ShownControllers()
		{
			// A controller counts as shown when it is active and its first child is active in the
			// hierarchy; that first child is the root that every search here reads.
			return UnityEngine.Object.FindObjectsOfType<UIController>().Where(c => c.IsActive && c.transform.childCount > 0 && c.transform.GetChild(0).gameObject.activeInHierarchy);
		}

		static bool Visible(Graphic g) { return g.enabled && g.color.a > 0f; }

		static string LabelOf(Selectable s)
		{
			// The first text under the control, itself included, is its label, but only while that
			// text is visible. Otherwise the label is empty.
			TMP_Text label = s.GetComponentsInChildren<TMP_Text>().FirstOrDefault();
			return label != null && Visible(label) ? label.text : "";
		}

		/// <summary>The visible texts and the buttons, toggles and sliders under a UI object, in hierarchy order.</summary>
		static IEnumerable<Component> Widgets(Transform t)
		{
			// The walk is depth-first in hierarchy order. An inactive object hides its whole
			// subtree, and a selectable ends the descent, so its own label is not listed again.
			if (!t.gameObject.activeInHierarchy) yield break;
			Selectable selectable = t.GetComponent<Selectable>();
			if (selectable != null)
			{
				// A control that is neither interactable nor has a visible label is left out.
				if (selectable.interactable || LabelOf(selectable) != "") yield return selectable;
				yield break;
			}
			TMP_Text text = t.GetComponent<TMP_Text>();
			if (text != null && Visible(text) && text.text != "") yield return text;
			SVGImage icon = t.GetComponent<SVGImage>();
			if (icon != null && Visible(icon) && icon.vectorGraphics != null && icon.vectorGraphics.name != "") yield return icon;
			foreach (Transform child in t)
				foreach (Component c in Widgets(child)) yield return c;
		}

		static string Describe(Component widget)
		{
			switch (widget)
			{
				// Slider and Toggle must come before Selectable, since both are selectables.
				// Examples of the output are "[Volume: 0.5]", "[x] Subtitles" and "<Play>
				// (disabled)".
				case Slider slider: return string.Format(CultureInfo.InvariantCulture, "[{0}: {1:0.##}]", slider.name, slider.value);
				case Toggle toggle: return "[" + (toggle.isOn ? "x" : " ") + "] " + (LabelOf(toggle) != "" ? LabelOf(toggle) : toggle.name) + (toggle.interactable ? "" : " (disabled)");
				case Selectable s: return "<" + (LabelOf(s) != "" ? LabelOf(s) : s.name) + ">" + (s.interactable ? "" : " (disabled)");
				case TMP_Text text: return "\"" + text.text + "\"";
				case SVGImage icon: return "(" + icon.vectorGraphics.name + ")";
			}
			return widget.name;
		}

		public string Screen()
		{
			var sb = new StringBuilder();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "== scene: {0}   time: {1:F2}s", SceneManager.GetActiveScene().name ?? "(none)", Time.time));
			MusicManager music = UnityEngine.Object.FindObjectOfType<MusicManager>();
			if (music != null)
			{
				// Every audio source on the music manager's object is asked what is sounding, and
				// each clip is listed with its volume.
				string[] playing = music.GetComponents<AudioSource>().SelectMany(EngineHost.Sounding)
					.Select(p => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##})", p.clip.name, p.volume)).ToArray();
				if (playing.Length > 0) sb.AppendLine("playing: " + string.Join(", ", playing));
			}
			foreach (UIController controller in ShownControllers())
			{
				// The fade overlay and the cutscene overlay each become one status line instead of
				// a widget list.
				if (controller is InGameFadeOverlayUIController fade)
				{
					sb.AppendLine("[fade: " + InGameFadeOverlayUIController.CurrentFadeState + "]");
					continue;
				}
				if (controller is CutsceneOverlayUIController overlay)
				{
					if (overlay.IsOverlayOn()) sb.AppendLine("[cutscene bars]");
					continue;
				}
				sb.AppendLine("[" + controller.GetType().Name + "]");
				foreach (Component widget in Widgets(controller.transform.GetChild(0)))
					sb.AppendLine("  " + Describe(widget));
			}
			foreach (Character character in UnityEngine.Object.FindObjectsOfType<Character>())
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.#}, {2:0.#}) {3}", character.name, character.transform.position.x, character.transform.position.z, character.GetCharacterState()));
			// Objects tagged "Prop" are listed, with their y angle added when it is not zero, such
			// as "Door turned 90".
			string[] props = GameObject.FindGameObjectsWithTag("Prop").Select(p => p.name + (p.transform.eulerAngles.y != 0 ? string.Format(CultureInfo.InvariantCulture, " turned {0:0}", p.transform.eulerAngles.y) : "")).ToArray();
			if (props.Length > 0) sb.AppendLine("props: " + string.Join(", ", props));
			int dots = UnityEngine.Object.FindObjectsOfType<PathDot>().Length;
			if (dots > 0) sb.AppendLine("path: " + dots + " dots");
			// Every TextMesh and every UI Text in the scene is listed as a bubble. Its lines are
			// trimmed and joined with spaces.
			foreach (Component bubble in UnityEngine.Object.FindObjectsOfType<TextMesh>().Cast<Component>().Concat(UnityEngine.Object.FindObjectsOfType<Text>()))
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "bubble at ({0:0.#}, {1:0.#}): \"{2}\"", bubble.transform.position.x, bubble.transform.position.z,
					string.Join(" ", ((bubble is TextMesh mesh ? mesh.text : ((Text)bubble).text) ?? "").Split('\n').Select(line => line.Trim()))));
			foreach ((string kind, Rect rect, string text) in EngineHost.DrawnControls)
				sb.AppendLine("gui " + kind + ": " + text);
			sb.Append(EditorScene.Screen());
			// The quest section appears only when a quest manager exists and has an active quest.
			if (QuestManager.m_singleton != null && QuestManager.GetActiveQuest() != null)
			{
				Quest quest = QuestManager.GetActiveQuest();
				sb.AppendLine("quest: " + quest.questName);
				foreach (QuestObjective objective in quest.objectives)
					sb.AppendLine("  - " + objective.name + ": " + objective.state);
			}
			return sb.ToString();
		}
	}
}
