using UnityEngine;

/// <summary>
/// Mirrors the trail particle system onto a fixed set of sprite transforms, one per live particle.
/// </summary>
public class BallTrail2 : MonoBehaviour {
	private const float kTRAIL_IMAGE_SIZE = 128f;
	
	private const int kMAX_NUM_PARTICLES = 8;
	
	private ParticleSystem m_System;
	
	/// <summary>
	/// Start size is 24 units of the 128 trail image, so the scale is 24/128 = 0.1875; end size is
	/// 1/128.
	/// </summary>
	private Vector3 vStartScale = new Vector3(24f, 24f, 1f) / kTRAIL_IMAGE_SIZE;
	
	private Vector3 vEndScale= Vector3.one / kTRAIL_IMAGE_SIZE;
	
	private ParticleSystem.Particle[] m_Particles = new ParticleSystem.Particle[kMAX_NUM_PARTICLES];
	private Transform[] m_GParticles = new Transform[kMAX_NUM_PARTICLES];



	void Start()
	{
		Transform parentTransform = transform.parent;
		// Both "ParTrail" and "GParticle" must be siblings under the parent, or Start throws.
		Transform particleTrail = parentTransform.FindChild ("ParTrail");
		particleTrail.renderer.enabled = false;
	
		Transform particleGs = parentTransform.FindChild ("GParticle");
		particleGs.renderer.enabled = false;
		// trail_particle values..
		for ( int i = 0; i < (kMAX_NUM_PARTICLES - 1); i++){
			Transform newParticle = Instantiate(particleGs) as Transform;
			newParticle.parent = parentTransform;
			newParticle.position = Vector3.zero;
	
			m_GParticles[i] = newParticle;
		}
		// The template itself becomes slot 7, so its renderer is toggled like the clones.
		m_GParticles[kMAX_NUM_PARTICLES - 1] = particleGs;
	}
	

	
	void LateUpdate()
	{
		InitializeIfNeeded();
		
		// GetParticles is allocation free because it reuses the m_Particles buffer between updates
		int numParticlesAlive = m_System.GetParticles(m_Particles);
		// Remaining lifetime divided by this start lifetime runs from 1 at birth to 0 at death.
		float lifeTime = m_System.startLifetime;
		
		// disable all the particles and transforms so that the ones not updated
		// (those that have died) will not be displayed
		for ( int i = 0; i < kMAX_NUM_PARTICLES; i++ )
		{
			m_GParticles[i].renderer.enabled = false;
		}
		
		for ( int i = 0; i < numParticlesAlive; i++)
		{
			
			ParticleSystem.Particle particle = m_Particles[i];
			
			Transform t = m_GParticles[i];
			t.position = particle.position;
			// A fresh particle gets the start scale and shrinks towards the end scale as its
			// remaining lifetime reaches zero.
			t.localScale = Vector3.Lerp(vEndScale, vStartScale, particle.lifetime / lifeTime);
			
			t.renderer.enabled = true;
		}
		
		// Writes back the same live count so the system keeps no more than kMAX_NUM_PARTICLES
		// particles in play.
		m_System.SetParticles(m_Particles, numParticlesAlive);		
	}
	
	void InitializeIfNeeded()
	{
		// particleSystem is expensive so cache it 
		if (m_System == null)
			m_System = GetComponent<ParticleSystem>();
	}
}
