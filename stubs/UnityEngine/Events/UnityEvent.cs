// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent. Runtime listeners (AddListener) are not copied by
// Instantiate; persistent calls (what the inspector wires, see UnityEditor.Events.UnityEventTools) are, with their
// target pointed at the clone.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[Serializable]
		internal class PersistentCall
		{
			public Object target;
			public string methodName;
			public object argument;
		}

		internal List<PersistentCall> m_persistentCalls = new List<PersistentCall>();
		[NonSerialized] List<Delegate> m_runtimeCalls;
		internal List<Delegate> RuntimeCalls { get { return m_runtimeCalls ?? (m_runtimeCalls = new List<Delegate>()); } }

		internal void AddPersistent(Object target, string methodName, object argument = null) { m_persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument }); }

		public void RemoveAllListeners() { RuntimeCalls.Clear(); }

		/// <summary>
		/// Both loops call listeners through reflection, so an exception from one reaches the
		/// caller wrapped in a TargetInvocationException and the later listeners do not run; Unity
		/// calls them as delegates, so the original exception surfaces there.
		/// </summary>
		protected void InvokeAll(object[] args)
		{
			foreach (PersistentCall call in m_persistentCalls.ToArray())
			{
				if (call.target == null) continue;
				if (call.argument != null)
				{
					call.target.GetType().GetMethod(call.methodName, new[] { call.argument.GetType() }).Invoke(call.target, new[] { call.argument });
					continue;
				}
				MethodInfo m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Array.ConvertAll(args, a => a.GetType()), null)
					?? call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args);
			}
			foreach (Delegate d in RuntimeCalls.ToArray()) d.DynamicInvoke(args);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { RuntimeCalls.Add(call); }
		public void RemoveListener(UnityAction call) { RuntimeCalls.Remove(call); }
		public void Invoke() { InvokeAll(new object[0]); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { RuntimeCalls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { RuntimeCalls.Remove(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}
}
