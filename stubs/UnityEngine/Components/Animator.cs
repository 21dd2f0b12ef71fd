// Stands in for Unity's Animator (no controller or clips here): it keeps its parameters and current state;
// the state's normalizedTime runs from 0 to 1 over one clip length (1 second of scaled time at speed 1)
// and on past 1, restarting on Play and on SetTrigger. Animation events are calls by name that the host
// or a test makes; Player.AnimationEvents lets the host say which parameter's clip ends in which
// "Component.Method" call on the animator's object, made when that clip has played once.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private const float CLIP_LENGTH = 1f;

		private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		private string m_stateName = "";
		// The state's normalized time at m_baseTime (scaled time).
		private float m_baseNormalizedTime;
		private float m_baseTime = Time.time;
		private float m_speed = 1f;

		public float speed
		{
			get { return m_speed; }
			set
			{
				Restart(NormalizedTime);
				m_speed = value;
			}
		}

		private float NormalizedTime
		{
			get { return m_baseNormalizedTime + (Time.time - m_baseTime) * m_speed / CLIP_LENGTH; }
		}

		private void Restart(float p_normalizedTime)
		{
			m_baseNormalizedTime = p_normalizedTime;
			m_baseTime = Time.time;
		}

		private readonly List<KeyValuePair<float, string>> m_events = new List<KeyValuePair<float, string>>();

		public void SetBool(string p_name, bool p_value)
		{
			if (p_value && !GetBool(p_name)) QueueEvent(p_name);
			m_bools[p_name] = p_value;
		}

		private void QueueEvent(string p_name)
		{
			string call;
			if (Player.AnimationEvents.TryGetValue(p_name, out call)) m_events.Add(new KeyValuePair<float, string>(Time.time + CLIP_LENGTH / m_speed, call));
		}

		private void Update()
		{
			for (int i = 0; i < m_events.Count; i++)
			{
				if (m_events[i].Key > Time.time) continue;
				string[] call = m_events[i].Value.Split('.');
				m_events.RemoveAt(i--);
				if (gameObject.GetComponent(Player.FindType(call[0])) != null) gameObject.SendMessage(call[1]);
			}
		}

		// Triggers read as bools too, as in Unity.
		public bool GetBool(string p_name)
		{
			bool value;
			return m_bools.TryGetValue(p_name, out value) && value;
		}

		public void SetTrigger(string p_name)
		{
			QueueEvent(p_name);
			m_bools[p_name] = true;
			Restart(0f);
		}

		public void ResetTrigger(string p_name)
		{
			m_bools[p_name] = false;
		}

		// Without a normalized time, a state already playing goes on and another one starts at 0.
		public void Play(string p_stateName, int p_layer = -1, float p_normalizedTime = float.NegativeInfinity)
		{
			if (float.IsNegativeInfinity(p_normalizedTime))
			{
				if (p_stateName == m_stateName)
				{
					return;
				}
				p_normalizedTime = 0f;
			}
			m_stateName = p_stateName;
			Restart(p_normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int p_layerIndex)
		{
			return new AnimatorStateInfo(m_stateName, NormalizedTime, CLIP_LENGTH);
		}
	}

	public struct AnimatorStateInfo
	{
		private readonly string m_name;
		private readonly float m_normalizedTime;
		private readonly float m_length;

		public AnimatorStateInfo(string p_name, float p_normalizedTime, float p_length)
		{
			m_name = p_name;
			m_normalizedTime = p_normalizedTime;
			m_length = p_length;
		}

		public float normalizedTime { get { return m_normalizedTime; } }
		public float length { get { return m_length; } }

		public bool IsName(string p_name)
		{
			return p_name == m_name;
		}
	}
}
