/*
 * Moves a horizontal card panel by one viewport width per button press, easing its local x from a
 * start point to an end point over successive Update frames. The button listeners set up each
 * move. Update then advances the move and, when idle, turns each button on or off from the panel's
 * distance to that edge. The ScrollRect is off during a move, so dragging cannot fight the
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardCollectionScrollSnap :MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one Instance returns.
	/// </summary>
	static CardCollectionScrollSnap m_instance;
	public static CardCollectionScrollSnap Instance{
		get { return m_instance;}
	}

	[SerializeField]
	Transform m_pnlContents;
	[SerializeField]
	ScrollRect m_scrollRect;

	[SerializeField]
	Button m_btnScrollLeft;
	[SerializeField]
	Button m_btnScrollRight;
	[SerializeField]
	Transform m_tCardsSlider;
	[SerializeField]
	Transform m_tSliderPanel;

	RectTransform m_rtCardSlider;
	RectTransform m_rtSliderPanel;
	bool m_bButtonPressed = false;
	float distanceToMove;
	float maxPos; //the minimum x position of the content
	float minPos; //the maximum x position of the content

	Vector3 m_startPosition;
	Vector3 m_endPosition;
	float m_timeStartedLerping;
	float timeTakenDuringLerp = 0.5f;
	float m_sliderWidth;
	float m_containerWidth;

	float CLAMP_PAD = 10.0f;
	public bool m_enableNavigation = true;

	void Awake()
	{
		m_instance = this;
		m_rtCardSlider = m_tCardsSlider.GetComponent<RectTransform>();
		m_rtSliderPanel = m_tSliderPanel.GetComponent<RectTransform>();

		
	}

	void Start()
	{
		// Both buttons are re-enabled first, and the start method may then switch one back off if
		// its target was clamped to an edge.
		m_btnScrollLeft.onClick.AddListener(() => 
		                                    {
												EnableNavigationButtons();
			                                	StartLerpingLeft();
			
		                                    });
		
		m_btnScrollRight.onClick.AddListener(() => 
											  {
												EnableNavigationButtons();
												StartLerpingRight();
												
											 });
	}

	private float percentageComplete;

	void EnableNavigationButtons()
	{
		m_btnScrollLeft.interactable = true;
		m_btnScrollRight.interactable = true;
	}
	void DisableNavigationButtons()
	{
		m_btnScrollLeft.interactable = false;
		m_btnScrollRight.interactable = false;
	}
	void StartLerpingRight()
	{
		distanceToMove = m_sliderWidth;

		// Zeroing velocity stops any inertia before the ScrollRect is turned off for the move.
		m_tCardsSlider.GetComponent<ScrollRect>().velocity = Vector2.zero;
		m_bButtonPressed = true;
		m_timeStartedLerping = Time.time;
		m_startPosition = m_tSliderPanel.localPosition;
		// Moving right shifts the panel left by one viewport width. For example, from x 0 with
		// width 800 and maxPos -1200 the end is -800. A second press gives -1600, which is clamped
		// to -1200 and disables the right button.
		m_endPosition = m_tSliderPanel.localPosition + new Vector3(-distanceToMove, 0, 0);

		if( m_endPosition.x <= maxPos )
		{
			m_endPosition.x = maxPos;
			m_btnScrollRight.interactable = false;
		}

		m_tCardsSlider.GetComponent<ScrollRect>().enabled = false;
	}

	void StartLerpingLeft()
	{
		m_tCardsSlider.GetComponent<ScrollRect>().velocity = Vector2.zero;
		m_bButtonPressed = true;
		m_timeStartedLerping = Time.time;
		m_startPosition = m_tSliderPanel.localPosition;
		m_endPosition = m_tSliderPanel.localPosition + new Vector3(distanceToMove, 0, 0);

		if( m_endPosition.x >= minPos )
		{
			m_endPosition.x = minPos;
			m_btnScrollLeft.interactable = false;
		}

		m_tCardsSlider.GetComponent<ScrollRect>().enabled = false;
	}

	public void UpdateMaxPos()
	{
		int l_activeCount = 0;
		int l_maxCardPerView = 4;
		foreach(Transform itemTrans in m_pnlContents)
		{
			if(itemTrans.gameObject.activeSelf)
			{
				l_activeCount++;
			}

		}

		// Horizontal dragging is allowed only with more than four active cards, so exactly four
		// active cards leaves it off.
		m_scrollRect.horizontal = l_activeCount > l_maxCardPerView;
		m_scrollRect.horizontalNormalizedPosition = -0.1f;
		m_pnlContents.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

	}

	void Update ()
	{
		if(!m_enableNavigation)
		{
			DisableNavigationButtons();
			return;
		}

		m_sliderWidth = m_rtCardSlider.rect.size.x;
		m_containerWidth = m_rtSliderPanel.rect.size.x;
		// This is negative when the panel is wider than the viewport, for example 800 - 2000 =
		// -1200, and it is the furthest-left x a right move may reach.
		maxPos = m_sliderWidth - m_containerWidth;

		if( m_tCardsSlider != null && m_tSliderPanel != null)
		{
			if(m_sliderWidth >= m_containerWidth)
			{
				DisableNavigationButtons();
				return;
			}

			if(m_bButtonPressed)
			{
				// Progress is counted per frame, not per second, so at LERP_DELTA 0.05 a move
				// lasts about 20 frames whatever the frame rate.
				percentageComplete += Constants.LERP_DELTA;
				
				m_tSliderPanel.localPosition = Vector3.Lerp(m_startPosition, m_endPosition, Utilities.SmoothStep01(percentageComplete));
				
				if(percentageComplete >= 1.0f)
				{
					percentageComplete = 0.0f;
					m_bButtonPressed = false;
					m_tCardsSlider.GetComponent<ScrollRect>().enabled = true;
				}
			}
			else
			{
				// CLAMP_PAD keeps each button off while the panel is within 10 units of that edge.
				if(m_tSliderPanel.localPosition.x < minPos - CLAMP_PAD )
				{
					m_btnScrollLeft.interactable = true;
				}
				else
				{
					m_btnScrollLeft.interactable = false;
				}

				if(m_tSliderPanel.localPosition.x > maxPos + CLAMP_PAD)
				{

					m_btnScrollRight.interactable = true;
				}
				else
				{
					m_btnScrollRight.interactable = false;
				}

			}



		}	
		
	}
}
