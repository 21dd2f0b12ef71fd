/*
 * Auto-scrolls a ScrollRect downward while it is not pressed, wrapping back to the top at the
 * bottom. Pressing the pointer pauses the scroll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CreditsRolling : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private bool m_bIsDragged;
	private float m_fSpeed = 0.00055f;
	private ScrollRect m_ScrollRect;

	private void Awake()
	{
		m_ScrollRect = GetComponent<ScrollRect>();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (!m_bIsDragged)
		{
			// The step is applied per frame, so the speed follows the frame rate. 1 / 0.00055 is
			// about 1818 frames, roughly 30 seconds per pass at 60 fps.
			m_ScrollRect.verticalNormalizedPosition -= m_fSpeed;
			
			if (m_ScrollRect.verticalNormalizedPosition <= 0f)
			{
				m_ScrollRect.verticalNormalizedPosition = 1f;
			}
		}
		
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		m_bIsDragged = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_bIsDragged = false;
	}
}
