// Stands in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): the runtime listener
// lists that UI components raise. Only runtime listeners exist here (no inspector-wired persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized, so a copy made by Instantiate starts without them (as in Unity).
		[NonSerialized]
		protected List<Delegate> m_calls = new List<Delegate>();

		protected List<Delegate> Calls
		{
			get { return m_calls ?? (m_calls = new List<Delegate>()); }
		}

		public void RemoveAllListeners()
		{
			Calls.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction p_call)
		{
			Calls.Add(p_call);
		}

		public void RemoveListener(UnityAction p_call)
		{
			Calls.Remove(p_call);
		}

		public void Invoke()
		{
			// A copy, so a listener may add or remove listeners while the event runs.
			foreach (UnityAction call in Calls.ToArray())
			{
				call();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> p_call)
		{
			Calls.Add(p_call);
		}

		public void RemoveListener(UnityAction<T0> p_call)
		{
			Calls.Remove(p_call);
		}

		public void Invoke(T0 p_arg0)
		{
			foreach (UnityAction<T0> call in Calls.ToArray())
			{
				call(p_arg0);
			}
		}
	}
}
