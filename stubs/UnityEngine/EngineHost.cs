// Stand-in for the Unity engine: the one class that faces the host (Host/ and the tests), not part of Unity's API.
// It plays the part of the Unity player: it registers scenes and assets, loads the first scene, steps frames and
// hands on what the engine logged.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Each message the game logs through Debug.</summary>
		public static event Action<LogType, string> LogMessage;

		/// <summary>True once the game called Application.Quit.</summary>
		public static bool QuitRequested { get { return Application.s_quitRequested; } }

		/// <summary>Seconds of game time one frame lasts.</summary>
		public static float FrameTime { get { return Time.k_frameStep; } }

		/// <summary>Empties the engine: scenes, objects, registrations, time, and the PlayerPrefs read so far (the file stays).</summary>
		public static void Reset()
		{
			Runtime.Reset();
			Resources.s_registered.Clear();
			Time.Reset();
			PlayerPrefs.Unload();
			Application.s_quitRequested = false;
			LogMessage = null;
		}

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

		/// <summary>Runs frames.</summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Runtime.Frame();
		}

		/// <summary>Runs frames until this many seconds of game time have passed.</summary>
		public static void Run(float seconds) { Step(Math.Max(1, (int)Math.Ceiling(seconds / Time.k_frameStep - 1e-4))); }

		internal static void RaiseLog(LogType type, object message)
		{
			LogMessage?.Invoke(type, message == null ? "Null" : message.ToString());
		}
	}
}
