// Stands in for Unity's audio (AudioClip, AudioSource, AudioListener): nothing is heard; a source keeps
// its settings and plays its clip in real (unscaled) time, as Unity's audio does, so isPlaying and time
// follow the clip length. A blank clip (missing sound) is 1 second long.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float m_length = 1f;

		public float length { get { return m_length; } }
	}

	public class AudioSource : Behaviour
	{
		private bool m_playing;
		// Real time at which the clip was at time 0.
		private float m_startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool ignoreListenerVolume { get; set; }

		private float Elapsed
		{
			get { return Time.realtimeSinceStartup - m_startTime; }
		}

		public bool isPlaying
		{
			get { return m_playing && clip != null && (loop || Elapsed < clip.length); }
		}

		// Playback position in seconds within the clip.
		public float time
		{
			get
			{
				if (!isPlaying)
				{
					return 0f;
				}
				return loop ? Elapsed % clip.length : Elapsed;
			}
			set { m_startTime = Time.realtimeSinceStartup - value; }
		}

		public void Play()
		{
			m_playing = true;
			m_startTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			m_playing = false;
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}
}
