/*
 * Copies the serialized speed onto this object's Animator once on Awake, if it has one.
 */
using UnityEngine;

public class AnimSpeed : MonoBehaviour 
{
	[SerializeField]
	private float m_speed;
	
	void Reset()
	{
		m_speed = 1f;
	}
	
	void Awake()
	{
		Animator anim = GetComponent<Animator>();
		if(anim == null)
			return;
		
		anim.speed = m_speed;
	}
}
