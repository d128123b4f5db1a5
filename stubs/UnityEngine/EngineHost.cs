// Stand-in for the Unity engine: the one class that faces the host (Host/ and the tests), not part of Unity's API.
// It plays the part of the Unity player and of the project's settings: it registers scenes, assets, layers and
// animator states, loads the first scene, steps frames, queues the mouse, keys and touches as a device would, and
// hands on what the engine logged and what the GUI drew.
using System;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Each message the game logs through Debug.</summary>
		public static event Action<LogType, string> LogMessage;

		/// <summary>True once the game called Application.Quit.</summary>
		public static bool QuitRequested { get { return Application.s_quitRequested; } }

		/// <summary>Empties the engine, as a player shutting down: scenes, objects, registrations, time, input, and the PlayerPrefs
		/// (what changed is written to their file first).</summary>
		public static void Reset()
		{
			Runtime.Reset();
			Resources.s_registered.Clear();
			Time.Reset();
			PlayerPrefs.Unload();
			Application.s_quitRequested = false;
			Application.s_isEditor = false;
			Gizmos.s_drawn.Clear();
			LogMessage = null;
		}

		/// <summary>Plays the scenes as the Unity editor's play mode does (Application.isEditor), not as a built player.</summary>
		public static bool PlayInEditor { get { return Application.s_isEditor; } set { Application.s_isEditor = value; } }

		/// <summary>Registers the builder of a scene, in build order: it creates the scene's objects as the scene file would.</summary>
		public static void RegisterScene(string name, Action build)
		{
			Runtime.s_sceneBuilders[name] = build;
			if (!Runtime.s_sceneOrder.Contains(name)) Runtime.s_sceneOrder.Add(name);
		}

		/// <summary>Loads a scene now (the player's first scene); the game's own loads wait for the end of the frame.</summary>
		public static void LoadScene(string name) { Runtime.LoadSceneNow(name, LoadSceneMode.Single); }

		/// <summary>Builds a prefab: an asset outside every scene that gets no messages until it is instantiated.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			Runtime.s_assetMode++;
			try
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				return go;
			}
			finally { Runtime.s_assetMode--; }
		}

		/// <summary>Makes an asset loadable through Resources under a path such as "BiasEvents/Event1".</summary>
		public static void RegisterResource(string path, Object asset) { Resources.s_registered[path.Replace('\\', '/').Trim('/')] = asset; }

		/// <summary>Names a user layer (8-31) or a navigation area, as the project's settings do.</summary>
		public static void DefineLayer(int index, string name) { LayerMask.s_names[index] = name; }
		public static void DefineNavMeshArea(int index, string name) { NavMesh.s_areas[index] = name; }

		/// <summary>Gives an Animator a state: entered by the trigger of its name, or of the name given as trigger (or held while
		/// the bool whileBool is true), lasting length seconds.</summary>
		public static void AddAnimatorState(Animator animator, string state, float length, int layer = 0, string whileBool = null,
			AnimationEvent[] events = null, string trigger = null, params Type[] behaviours)
		{
			animator.m_states.Add(new Animator.State { name = state, trigger = trigger ?? state, length = length, layer = layer, whileBool = whileBool, events = events ?? new AnimationEvent[0], behaviours = behaviours });
			if (whileBool != null) animator.SetBool(whileBool, animator.GetBool(whileBool));
		}

		/// <summary>Runs frames.</summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Runtime.Frame();
		}

		/// <summary>Runs frames until this many seconds of game time have passed.</summary>
		public static void Run(float seconds) { Step(Math.Max(1, (int)Math.Ceiling(seconds / Time.k_frameStep - 1e-4))); }

		// ------------------------------------------------------------- input, taking effect at the next frame
		public static Vector2 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }

		static Vector2 GuiMouse { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

		public static void MouseDown(int button)
		{
			Input.Queue(KeyCode.Mouse0 + button, true);
			Event.s_queue.Add(new Event { type = EventType.MouseDown, button = button, m_screenMouse = GuiMouse });
		}
		public static void MouseUp(int button)
		{
			Input.Queue(KeyCode.Mouse0 + button, false);
			Event.s_queue.Add(new Event { type = EventType.MouseUp, button = button, m_screenMouse = GuiMouse });
		}
		public static void KeyDown(KeyCode key, char character = '\0')
		{
			Input.Queue(key, true);
			Event.s_queue.Add(new Event { type = EventType.KeyDown, keyCode = key, character = character, m_screenMouse = GuiMouse });
		}
		public static void KeyUp(KeyCode key) { Input.Queue(key, false); }
		/// <summary>Typed text: a GUI key event for each character.</summary>
		public static void TypeText(string text)
		{
			foreach (char c in text) Event.s_queue.Add(new Event { type = EventType.KeyDown, character = c, m_screenMouse = GuiMouse });
		}
		public static void Scroll(Vector2 delta) { Input.QueueScroll(delta); }
		public static void SetTouches(params Touch[] touches) { Input.s_queuedTouches = touches; }

		/// <summary>Clicks a UI object: the pointer is over it in the next frame, and its IPointerClickHandlers get the click.</summary>
		public static void ClickUI(GameObject target) { EventSystem.s_queuedClick = target; }

		/// <summary>Presses the left button on a UI object: it gets pointer down in the next frame, drag as the mouse moves while
		/// the button is held, and pointer up at the release (MouseUp).</summary>
		public static void PressUI(GameObject target)
		{
			EventSystem.s_queuedPress = target;
			MouseDown(0);
		}

		/// <summary>The clips an audio source plays now (its clip and its one-shot sounds), each with its volume.</summary>
		public static IEnumerable<(AudioClip clip, float volume)> Sounding(AudioSource source) { return source.Sounding(); }

		/// <summary>The IMGUI controls drawn in the last frame's repaint: kind, screen rect (y from the top) and text.</summary>
		public static IReadOnlyList<(string kind, Rect rect, string text)> DrawnControls { get { return GUI.s_drawn; } }

		/// <summary>A gizmo pass of the scene view: OnDrawGizmos of every behaviour on an active object, and what they drew.</summary>
		public static IReadOnlyList<string> DrawGizmos()
		{
			Gizmos.s_drawn.Clear();
			Gizmos.color = Color.white;
			foreach (GameObject go in Runtime.SceneObjects())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Runtime.Send(mb, "OnDrawGizmos");
			return Gizmos.s_drawn.ToArray();
		}

		internal static void RaiseLog(LogType type, object message)
		{
			LogMessage?.Invoke(type, message == null ? "Null" : message.ToString());
		}
	}
}
