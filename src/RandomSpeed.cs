/*
 * Sets the Animator's speed once on Awake to 1 plus a random offset within plus or minus range,
 * after making range non-negative.
 */
using UnityEngine;

public class RandomSpeed : MonoBehaviour 
{
	[SerializeField]
	private float m_range;
	
	void Reset()
	{
		m_range = 0.5f;
	}
	
	void Awake()
	{
		m_range = Mathf.Abs(m_range);
		
		Animator anim = GetComponent<Animator>();
		if(anim == null)
			return;
		
		anim.speed = 1f + UnityEngine.Random.Range(-m_range, m_range);
	}
}
