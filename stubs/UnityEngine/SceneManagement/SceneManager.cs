// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by the builders the host registered;
// LoadScene takes effect at the end of the frame, as in Unity.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly Runtime.SceneData m_data;
		internal Scene(Runtime.SceneData data) { m_data = data; }
		public string name { get { return m_data?.name; } }
		public int buildIndex { get { return m_data?.buildIndex ?? -1; } }
		public bool isLoaded { get { return m_data != null && m_data.loaded; } }
		public GameObject[] GetRootGameObjects() { return m_data == null ? new GameObject[0] : m_data.roots.ToArray(); }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(Runtime.s_activeScene); }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Runtime.RequestSceneLoad(sceneName, mode); }

		// Like Unity, an exception in one handler is logged and the others still run.
		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new System.Delegate[0])
			{
				try { handler(scene, mode); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}
		internal static void ClearEvents() { sceneLoaded = null; }
	}
}
