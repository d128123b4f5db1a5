// Stand-in for the Unity engine (UnityEngine): Animator, the legacy Animation, clips, curves and StateMachineBehaviour.
// An Animator keeps its parameters. Its states are the ones the host gave it (EngineHost.AddAnimatorState): each has a
// length, StateMachineBehaviours and animation events (methods the clip calls on the object), and is entered by the
// trigger of its name (or another trigger the host named), or held while the bool parameter tied to it is true. A
// triggered state lasts its length, then the layer goes back to a held state or to its first state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public sealed class AnimationClip : Object
	{
		public float length;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public sealed class Animation : Behaviour, IEngineUpdate
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		float m_time = -1f;

		public bool isPlaying { get { return m_time >= 0f; } }
		public bool Play() { m_time = 0f; return clip != null; }

		void IEngineUpdate.EngineFixedUpdate() { }
		void IEngineUpdate.EngineUpdate()
		{
			if (m_time < 0f) return;
			m_time += Time.deltaTime;
			if (clip == null || m_time >= clip.length && wrapMode != WrapMode.Loop) m_time = -1f;
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>A curve from (timeStart, valueStart) to (timeEnd, valueEnd) that eases in and out (flat tangents).</summary>
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time > keys[i].time) continue;
				Keyframe a = keys[i - 1], b = keys[i];
				float t = (time - a.time) / (b.time - a.time);
				return a.value + (b.value - a.value) * t * t * (3f - 2f * t);
			}
			return keys[keys.Length - 1].value;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_name;
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return m_name == name; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public sealed class Animator : Behaviour, IEngineUpdate
	{
		internal class State
		{
			public string name, trigger, whileBool;
			public int layer;
			public float length;
			public Type[] behaviours = new Type[0];
			public AnimationEvent[] events = new AnimationEvent[0];
		}

		internal List<State> m_states = new List<State>();
		Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		HashSet<string> m_triggers = new HashSet<string>();
		Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();
		Dictionary<int, State> m_current = new Dictionary<int, State>();
		Dictionary<int, float> m_stateTime = new Dictionary<int, float>();
		[NonSerialized] Dictionary<State, StateMachineBehaviour[]> m_behaviourInstances;
		public float speed = 1f;
		public bool applyRootMotion;

		public void SetTrigger(string name) { m_triggers.Add(name); }
		public void ResetTrigger(string name) { m_triggers.Remove(name); }
		public void SetBool(string name, bool value) { m_parameters[name] = value; }
		public bool GetBool(string name) { return m_parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetFloat(string name, float value) { m_parameters[name] = value; }
		public float GetFloat(string name) { return m_parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public int layerCount { get { return m_states.Select(s => s.layer + 1).DefaultIfEmpty(1).Max(); } }
		public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return m_layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f; }
		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			State s = Current(layerIndex);
			if (s == null) return new AnimatorStateInfo();
			float t = m_stateTime.TryGetValue(layerIndex, out float time) ? time : 0f;
			return Info(s, t);
		}

		static AnimatorStateInfo Info(State s, float time)
		{
			return new AnimatorStateInfo { m_name = s.name, length = s.length, normalizedTime = s.length > 0f ? time / s.length : 0f };
		}

		State Current(int layer)
		{
			if (!m_current.TryGetValue(layer, out State s) || s == null)
			{
				s = m_states.FirstOrDefault(x => x.layer == layer);
				m_current[layer] = s;
			}
			return s;
		}

		StateMachineBehaviour[] Behaviours(State s)
		{
			if (m_behaviourInstances == null) m_behaviourInstances = new Dictionary<State, StateMachineBehaviour[]>();
			if (!m_behaviourInstances.TryGetValue(s, out StateMachineBehaviour[] list))
				m_behaviourInstances[s] = list = s.behaviours.Select(ScriptableObject.CreateInstance).Cast<StateMachineBehaviour>().ToArray();
			return list;
		}

		void Enter(int layer, State next)
		{
			State previous = Current(layer);
			if (previous != null)
				foreach (StateMachineBehaviour b in Behaviours(previous)) b.OnStateExit(this, Info(previous, m_stateTime.TryGetValue(layer, out float t) ? t : 0f), layer);
			m_current[layer] = next;
			m_stateTime[layer] = 0f;
			if (next != null)
			{
				foreach (StateMachineBehaviour b in Behaviours(next)) b.OnStateEnter(this, Info(next, 0f), layer);
				FireEvents(next, -1f, 0f);
			}
		}

		void FireEvents(State s, float from, float to)
		{
			foreach (AnimationEvent e in s.events.Where(e => e.time > from && e.time <= to))
				foreach (MonoBehaviour mb in gameObject.m_components.OfType<MonoBehaviour>().ToArray())
				{
					MethodInfo m = Runtime.FindMessage(mb.GetType(), e.functionName);
					if (m == null) continue;
					ParameterInfo[] p = m.GetParameters();
					Runtime.Send(mb, e.functionName, p.Length == 1 && p[0].ParameterType == typeof(string) ? (object)e.stringParameter : e);
				}
		}

		void IEngineUpdate.EngineFixedUpdate() { }
		void IEngineUpdate.EngineUpdate()
		{
			foreach (int layer in m_states.Select(s => s.layer).Distinct().ToArray())
			{
				State triggered = m_states.FirstOrDefault(s => s.layer == layer && m_triggers.Contains(s.trigger));
				if (triggered != null)
				{
					m_triggers.Remove(triggered.trigger);
					Enter(layer, triggered);
					continue;
				}
				State current = Current(layer), first = m_states.First(s => s.layer == layer);
				float before = m_stateTime.TryGetValue(layer, out float t) ? t : 0f, after = before + Time.deltaTime * speed;
				m_stateTime[layer] = after;
				FireEvents(current, before, after);
				State held = m_states.FirstOrDefault(s => s.layer == layer && s.whileBool != null && GetBool(s.whileBool));
				if (current.whileBool != null ? !GetBool(current.whileBool) : current != first ? after >= current.length : held != null)
					Enter(layer, held ?? first);
			}
		}
	}
}
