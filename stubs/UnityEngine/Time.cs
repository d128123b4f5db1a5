// Stand-in for the Unity engine (UnityEngine): game time, advanced by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		internal const float k_frameStep = 0.02f;
		static float s_time;
		static int s_frameCount;

		public static float time { get { return s_time; } }
		public static float deltaTime { get { return k_frameStep; } }
		public static float fixedDeltaTime { get { return k_frameStep; } }
		public static int frameCount { get { return s_frameCount; } }

		internal static void BeginFrame() { s_time += k_frameStep; s_frameCount++; }
		internal static void Reset() { s_time = 0f; s_frameCount = 0; }
	}
}
