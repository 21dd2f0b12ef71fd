// Stands in for Unity's ParticleSystem: nothing is emitted or drawn. Play emits for one duration
// (1 second of scaled time, not looping); the system stays alive until the last particle it could have
// emitted has lived its startLifetime. GetParticles hands back what SetParticles last stored.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private const float DURATION = 1f;

		private bool m_played;
		private float m_emitEndTime;
		private Particle[] m_particles = new Particle[0];

		public float startLifetime { get; set; } = 1f;

		public bool isPlaying
		{
			get { return m_played && Time.time < m_emitEndTime; }
		}

		public int particleCount
		{
			get { return m_particles.Length; }
		}

		public void Play(bool p_withChildren = true)
		{
			foreach (ParticleSystem system in Systems(p_withChildren))
			{
				system.m_played = true;
				system.m_emitEndTime = Time.time + DURATION;
			}
		}

		public void Stop(bool p_withChildren = true)
		{
			foreach (ParticleSystem system in Systems(p_withChildren))
			{
				system.m_emitEndTime = Mathf.Min(system.m_emitEndTime, Time.time);
			}
		}

		public bool IsAlive(bool p_withChildren = true)
		{
			foreach (ParticleSystem system in Systems(p_withChildren))
			{
				if (system.m_played && Time.time < system.m_emitEndTime + system.startLifetime)
				{
					return true;
				}
			}
			return false;
		}

		private ParticleSystem[] Systems(bool p_withChildren)
		{
			return p_withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}

		public int GetParticles(Particle[] p_particles)
		{
			int count = Mathf.Min(p_particles.Length, m_particles.Length);
			System.Array.Copy(m_particles, p_particles, count);
			return count;
		}

		public void SetParticles(Particle[] p_particles, int p_size)
		{
			m_particles = new Particle[p_size];
			System.Array.Copy(p_particles, m_particles, p_size);
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			// Remaining lifetime in seconds.
			public float lifetime { get; set; }
		}
	}
}
