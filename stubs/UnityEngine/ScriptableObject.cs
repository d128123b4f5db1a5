// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a data object outside the scenes.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal bool m_enableCalled;

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Runtime.SerializedDefaults(so);
			Register(so);
			return so;
		}

		internal static void Register(ScriptableObject so)
		{
			Runtime.s_scriptableObjects.Add(so);
			Runtime.SendScriptable(so, "Awake");
			so.m_enableCalled = true;
			Runtime.SendScriptable(so, "OnEnable");
		}
	}
}
