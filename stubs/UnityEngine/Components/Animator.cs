// Stands in for Unity's Animator (no controller or clips here): it keeps its parameters and current state;
// the state's normalizedTime runs from 0 to 1 over one clip length (1 second of scaled time at speed 1)
// and on past 1, restarting on Play and on SetTrigger. Enabling it plays its controller's entry state
// (m_defaultState, set by the host's tables) and disabling it stops its clip. Animation events are calls
// by name: Player.AnimationEvents says which clip (a state played, or a parameter set) holds which
// "Component.Method" calls on the animator's object, each at its time into the clip ("@seconds") or at
// the clip's end, made as the clip plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private const float CLIP_LENGTH = 1f;

		private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		[SerializeField] private string m_defaultState = "";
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

		private void QueueEvent(string p_name, float p_from = 0f)
		{
			string calls;
			if (!Player.AnimationEvents.TryGetValue(p_name, out calls)) return;
			foreach (string call in calls.Split(','))
			{
				string[] at = call.Split('@');
				float t = at.Length > 1 ? float.Parse(at[1], System.Globalization.CultureInfo.InvariantCulture) : CLIP_LENGTH;
				if (t >= p_from) m_events.Add(new KeyValuePair<float, string>(Time.time + (t - p_from) / m_speed, at[0]));
			}
		}

		private void OnEnable()
		{
			if (m_defaultState.Length > 0) Play(m_defaultState, 0, 0f);
		}

		private void OnDisable()
		{
			m_events.Clear();
			m_stateName = "";
		}

		// Due events are made in their clip's order; one may start another clip, which drops the rest of this one.
		private void Update()
		{
			for (int i = NextDue(); i >= 0; i = NextDue())
			{
				string[] call = m_events[i].Value.Split('.');
				m_events.RemoveAt(i);
				if (gameObject.GetComponent(Player.FindType(call[0])) != null) gameObject.SendMessage(call[1]);
			}
		}

		private int NextDue()
		{
			int due = -1;
			for (int i = 0; i < m_events.Count; i++)
				if (m_events[i].Key <= Time.time && (due < 0 || m_events[i].Key < m_events[due].Key)) due = i;
			return due;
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
			m_events.Clear();
			QueueEvent(p_stateName, p_normalizedTime * CLIP_LENGTH);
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
