// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions the game uses.
// A coroutine runs at once up to its first yield; null or any plain value waits one frame (resumed after Update),
// WaitForSeconds waits game time, WaitForEndOfFrame resumes at the end of the frame, and a nested IEnumerator
// or Coroutine is waited for until it ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> s_running = new List<Coroutine>();

		readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		Coroutine m_waitingOn;
		float m_resumeTime;
		internal bool m_endOfFrame;
		internal bool m_done;

		Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			owner.m_coroutines.Add(c);
			s_running.Add(c);
			try { c.Advance(); }
			catch (System.Exception e) { c.Stop(); Debug.LogException(e); }
			return c;
		}

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
			s_running.Remove(this);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (m_done || m_endOfFrame != endOfFrame) return false;
			if (m_waitingOn != null && !m_waitingOn.m_done) return false;
			return Time.time >= m_resumeTime;
		}

		internal void Advance()
		{
			m_waitingOn = null;
			m_endOfFrame = false;
			m_resumeTime = 0f;
			while (m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				if (!top.MoveNext()) { m_stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
				if (current is Coroutine other) m_waitingOn = other;
				else if (current is WaitForSeconds wait) m_resumeTime = Time.time + wait.m_seconds;
				else if (current is WaitForEndOfFrame) m_endOfFrame = true;
				else m_resumeTime = Time.time + Time.deltaTime * 0.5f;
				return;
			}
			Stop();
		}
	}
}
