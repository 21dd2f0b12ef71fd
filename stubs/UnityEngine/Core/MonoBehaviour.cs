// Stand-in for UnityEngine.MonoBehaviour (coroutines, Invoke) and the yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator p_routine) { return StartRoutine(p_routine, null); }
		public Coroutine StartCoroutine(string p_methodName) { return StartCoroutine(p_methodName, null); }
		public Coroutine StartCoroutine(string p_methodName, object p_value)
		{
			MethodInfo m = Player.FindMethod(GetType(), p_methodName, p_value == null ? 0 : 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + p_methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e = Player.Invoke(this, m, p_value) as IEnumerator;
			return e == null ? null : StartRoutine(e, p_methodName);
		}

		private Coroutine StartRoutine(IEnumerator p_routine, string p_name)
		{
			if (p_routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, p_routine, p_name);
			Player.s_coroutines.Add(c);
			Player.Advance(c);
			return c;
		}

		public void StopCoroutine(IEnumerator p_routine) { StopWhere(c => c.m_root == p_routine); }
		public void StopCoroutine(string p_methodName) { StopWhere(c => c.m_name == p_methodName); }
		public void StopCoroutine(Coroutine p_routine) { StopWhere(c => c == p_routine); }
		public void StopAllCoroutines() { StopWhere(c => true); }
		private void StopWhere(Predicate<Coroutine> p_match)
		{
			foreach (Coroutine c in Player.s_coroutines.ToArray())
				if (c.m_owner == this && !c.m_done && p_match(c)) c.Finish();
		}

		public void Invoke(string p_methodName, float p_time) { InvokeRepeating(p_methodName, p_time, -1f); }
		public void InvokeRepeating(string p_methodName, float p_time, float p_repeatRate)
		{
			Player.s_invokes.Add(new Player.Invocation { m_owner = this, m_name = p_methodName, m_at = Time.time + p_time, m_rate = p_repeatRate });
		}
		public void CancelInvoke() { Player.CancelInvokes(this, null); }
		public void CancelInvoke(string p_methodName) { Player.CancelInvokes(this, p_methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_name;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;           // what the routine waits on
		internal float m_resumeAt;        // for WaitForSeconds (scaled time)
		internal int m_yieldFrame;        // frame of the last yield: a routine resumes at most once per frame phase
		internal bool m_yieldAtEnd;       // the last yield happened in the end-of-frame phase
		internal bool m_done;

		internal Coroutine(MonoBehaviour p_owner, IEnumerator p_routine, string p_name)
		{
			m_owner = p_owner;
			m_root = p_routine;
			m_name = p_name;
			m_stack.Push(p_routine);
		}

		internal void Finish() { m_done = true; m_stack.Clear(); m_wait = null; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float p_seconds) { m_seconds = p_seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		public bool isDone { get { return m_done; } }
	}
}
