/*
 * Starts or stops one serialized particle system on request.
 */
using UnityEngine;

public class BallParticles : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem m_particles;
	
	public void Show(bool p_bShow)
	{
		if (p_bShow)
		{
			m_particles.Play();
		}
		else
		{
			m_particles.Stop();
		}
	}
}
