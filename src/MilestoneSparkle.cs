/*
 * Each call randomizes the sparkle's animation speed and rotation and moves it to a random
 * anchored point inside its parent's rect, whose size is cached on the first call.
 */
using UnityEngine;

public class MilestoneSparkle : MonoBehaviour 
{
	private RectTransform m_rTransform;
	private Animator m_animator;
	private Vector2 m_v2ParentSize;
	
	public void RandomizeSparkleSettings()
	{
		if(m_animator == null)	m_animator = GetComponent<Animator>();
		if(m_rTransform == null)
		{
			m_rTransform = GetComponent<RectTransform>();
			m_v2ParentSize = transform.parent.GetComponent<RectTransform>().rect.size;
		}

		m_animator.speed = Random.Range(0.8f, 1.3f);
		// The integer Range excludes 45, so each call adds 0 to 44 degrees, and the turns add up
		// over calls.
		m_rTransform.Rotate(0, 0, Random.Range(0, 45));
		
		float x = Random.Range(0, m_v2ParentSize.x);
		float y = Random.Range(0, m_v2ParentSize.y);
		m_rTransform.anchoredPosition = new Vector2(x, y);
	}
}
