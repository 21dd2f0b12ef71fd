/*
 * Shows or hides a trail by tweening its start width with iTween. Showing grows it to 0.3 over 2 s
 * with an elastic ease, hiding shrinks it to 0 over 0.15 s, and instant mode jumps at once.
 */
using UnityEngine;

public class BallTrail : MonoBehaviour
{
	[SerializeField]
	private TrailRenderer m_trail;
	private bool m_bShown;
	private float WIDTH_WIDE = 0.3f;
	
	private void Awake()
	{
		m_trail.startWidth = 0f;
		iTween.Init(gameObject);
	}
	
	public void Show(bool p_bShow, bool p_bInstant = false)
	{
		// Repeat calls with the same state return early, so a running tween is not restarted.
		// m_bShown starts false, matching the zero width set in Awake.
		if (m_bShown == p_bShow)
		{
			return;
		}
		
		m_bShown = p_bShow;
		
		float prevWidth = m_trail.startWidth;
		float width = p_bShow ? WIDTH_WIDE : 0f;
		
		// Instant mode sets the width at once and skips the tween below.
		if (p_bInstant)
		{
			iTween.Stop(gameObject);
			m_trail.startWidth = width;
			m_trail.enabled = p_bShow;
			return;
		}
		
		iTween.Stop(gameObject);
		if (p_bShow)
		{
			m_trail.enabled = true;
			iTween.ValueTo(gameObject, iTween.Hash("from", prevWidth, "to", width,
				"time", 2f, "onupdatetarget", gameObject,
				"onupdate", "TweenWidthUpdate", "easetype", iTween.EaseType.easeOutElastic));
		}
		else
		{
			m_trail.enabled = true; //@tweak: fix weird linecast hit 00 bug
			
			iTween.ValueTo(gameObject, iTween.Hash("from", prevWidth, "to", width,
					"time", 0.15f, "onupdatetarget", gameObject,
					"onupdate", "TweenWidthUpdate", "easetype", iTween.EaseType.easeOutSine));
		}
	}
	
	/// <summary>
	/// Called by iTween on each step through the "onupdate" method name.
	/// </summary>
	private void TweenWidthUpdate(float p_value)
	{
		m_trail.startWidth = p_value;
	}
}
