/*
 * Keeps the Animator off from Awake and switches it on after m_delay seconds.
 */
#pragma warning disable 0414

using UnityEngine;

public class DelayAnimation : MonoBehaviour {

	[SerializeField] float m_delay;
	Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		if(m_animator != null)
		{
			m_animator.enabled = false;
		}

		// Invoke finds Animate by its name string, so renaming that method silently stops the
		// animation from starting.
		Invoke("Animate", m_delay);
	}

	void Animate()
	{
		if(m_animator != null)
		{
			m_animator.enabled = true;
		}
	}

}
