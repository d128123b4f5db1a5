// Stand-in for the Unity engine (UnityEngine): the running application. dataPath is the build output's Assets folder;
// isEditor is true when the host plays a scene as the Unity editor's play mode does (EngineHost.PlayInEditor).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer = 13 }

	public static class Application
	{
		internal static bool s_quitRequested;
		internal static bool s_isEditor;

		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/'); } }
		public static bool isEditor { get { return s_isEditor; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void Quit() { s_quitRequested = true; }
	}
}
