// Stand-in for the Unity editor API (UnityEditor): what the game calls (AssetDatabase.Refresh, which has nothing to
// refresh here) and UnityEventTools, with which the host wires UnityEvents as the inspector does.
using UnityEngine.Events;

namespace UnityEditor
{
	public static class AssetDatabase
	{
		public static void Refresh() { }
	}
}

namespace UnityEditor.Events
{
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
		{
			unityEvent.AddPersistent((UnityEngine.Object)call.Target, call.Method.Name);
		}
		/// <summary>A call to a method without parameters, on an event that passes an argument (an EventTrigger entry).</summary>
		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
		{
			unityEvent.AddPersistent((UnityEngine.Object)call.Target, call.Method.Name);
		}
		/// <summary>A call with an int argument set in the inspector, such as UIController.ShowController(int).</summary>
		public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
		{
			unityEvent.AddPersistent((UnityEngine.Object)call.Target, call.Method.Name, argument);
		}
		public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
		{
			unityEvent.AddPersistent((UnityEngine.Object)call.Target, call.Method.Name);
		}
	}
}
