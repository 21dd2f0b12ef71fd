/*
 * Steps a horizontal UI container left or right by a fixed distance when arrow buttons are
 * clicked, and eases it there over several frames. It also keeps each button's interactable state
 * in line with where the container sits between minPos and maxPos. Awake copies the serialized
 * references through SetUpNavigation and then hooks the clicks. A click records a start and a
 * clamped end position and switches the slider's ScrollRect off. Update advances the eased move
 * and turns the ScrollRect back on once the move is done. SetUpPosition has to run to derive the
 * bounds from the container's child count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NavigationHandler : MonoBehaviour
{

	[SerializeField]
	private Transform TSlider;
	[SerializeField]
	private Transform TContainer;
	[SerializeField]
	private Transform BtnScrollLeft;
	[SerializeField]
	private Transform BtnScrollRight;
	[SerializeField]
	private ScrollRect scrollRect;

	/// <summary>
	/// Right-hand stepping subtracts distanceToMove, so maxPos is the more negative x bound and
	/// minPos the less negative one. SetUpPosition overwrites all three values.
	/// </summary>
	[SerializeField]
	private float maxPos;
	[SerializeField]
	private float minPos;
	[SerializeField]
	private float distanceToMove;

	private float timeTakenDuringLerp = 0.5f;
	private float speed = 100f;

	Button m_btnScrollLeft;
	Button m_btnScrollRight;

	private Transform m_tSlider;
	private Transform m_tContainer;

	RectTransform m_rtSlider;
	RectTransform m_rtContainer;

	private bool m_bButtonPressed = false;

	private Vector3 m_startPosition;
	private Vector3 m_endPosition;
	private float m_timeStartedLerping;
	public bool m_enableNavigation = true;

	private float m_sliderWidth;
	private float m_containerWidth;

	private ScrollRect m_scrollRect;

	private float
		percentageComplete;

	void Awake()
	{
		// This has to come first, because the two lines below read m_tSlider and m_tContainer,
		// which it assigns.
		SetUpNavigation ();

		m_rtSlider = m_tSlider.GetComponent<RectTransform> ();
		m_rtContainer = m_tContainer.GetComponent<RectTransform> ();

		// Both buttons are re-enabled before the step, so a side disabled earlier comes back.
		// StartLerping then disables only the side whose bound the step reaches.
		m_btnScrollLeft.onClick.AddListener (() => 
		{
			EnableNavigationButtons ();
			StartLerpingLeft ();
		});

		m_btnScrollRight.onClick.AddListener (() =>
		{
			EnableNavigationButtons ();
			StartLerpingRight ();
		});
	}

	void EnableNavigationButtons()
	{
		m_btnScrollLeft.interactable = true;
		m_btnScrollRight.interactable = true;
	}

	void DisableNavigationButtons()
	{	
		scrollRect.horizontal = false;
		m_btnScrollLeft.interactable = false;
		m_btnScrollRight.interactable = false;
	}

	void StartLerpingRight()
	{
		// Zeroing the velocity stops any leftover inertial scroll from moving the container
		// alongside the eased step.
		m_tSlider.GetComponent<ScrollRect> ().velocity = Vector2.zero;
		m_bButtonPressed = true;
		m_timeStartedLerping = Time.time;

		m_startPosition = m_tContainer.localPosition;
		m_endPosition = m_tContainer.localPosition + new Vector3(-distanceToMove,0,0);

		// Example: the container is at x -1726, the step is 1200 and maxPos is -2446. The end
		// would be -2926, so it is clamped to -2446 and the right button goes inactive.
		if(m_endPosition.x <= maxPos)
		{
			m_endPosition.x = maxPos;
			m_btnScrollRight.interactable = false;
		}

		// With the ScrollRect disabled, dragging can't move the container mid-step. Update
		// re-enables it when percentageComplete reaches 1.
		m_tSlider.GetComponent<ScrollRect>().enabled = false;

	}

	void StartLerpingLeft()
	{
		m_tSlider.GetComponent<ScrollRect> ().velocity = Vector2.zero;
		m_bButtonPressed = true;
		m_timeStartedLerping = Time.time;

		m_startPosition = m_tContainer.localPosition;
		m_endPosition = m_tContainer.localPosition + new Vector3(distanceToMove,0,0);

		// This mirrors the right-hand clamp: a step that would pass minPos stops exactly at minPos
		// and disables the left button.
		if(m_endPosition.x >= minPos)
		{
			m_endPosition.x = minPos;
			m_btnScrollLeft.interactable = false;
		}

		m_tSlider.GetComponent<ScrollRect>().enabled = false;

	}
		// Update is called once per frame
		void Update ()
	{


		// Both widths are re-read every frame, so a layout change to either rect takes effect on
		// the next frame.
		m_sliderWidth = m_rtSlider.rect.size.x;
		m_containerWidth = m_rtContainer.rect.size.x;
		if(m_tSlider!= null && m_tContainer != null)
		{
			if(m_sliderWidth >= m_containerWidth)
			{
				
				// When the content is no wider than the slider, nothing can scroll. This branch
				// also turns off horizontal dragging, which SetUpPosition turns back on.
				DisableNavigationButtons();
			}
			else
			{
				if (m_bButtonPressed)
				{
					// Progress grows by a fixed 0.05 per frame, not by elapsed time, so a step
					// lasts about 20 frames at any frame rate. The value is eased through
					// Utilities.SmoothStep01 before it is used as the lerp factor.
					percentageComplete += 0.05f;
					m_tContainer.localPosition = Vector3.Lerp(m_startPosition,m_endPosition,Utilities.SmoothStep01(percentageComplete));
					if(percentageComplete >= 1)
					{
						// Resetting to 0 lets the next click start a fresh step from the
						// container's current position.
						percentageComplete =0;
						m_bButtonPressed =false;
						m_tSlider.GetComponent<ScrollRect>().enabled = true;
					}
				}
				else
				{
					// While idle, the buttons follow the position: left is usable only while x is
					// below minPos, and right only while x is above maxPos.
					if(m_tContainer.localPosition.x < minPos)
					{
						m_btnScrollLeft.interactable =true;
					}
					else
					{
						m_btnScrollLeft.interactable =false;
					}
					if(m_tContainer.localPosition.x > maxPos)
					{
						m_btnScrollRight.interactable =true;
					}
					else
					{
						m_btnScrollRight.interactable =false;
					}
				}
			}

		}


	}

	void SetUpNavigation()
	{
		m_tSlider = TSlider;
		m_tContainer = TContainer;
		m_btnScrollLeft = BtnScrollLeft.GetComponent<Button> ();
		m_btnScrollRight = BtnScrollRight.GetComponent<Button> ();
	}

	/// <summary>
	/// Example with 5 children: Max(5-3,0)*400 is 800, so maxPos = -526 - 800 - 120 = -1446. With 3
	/// or fewer children, maxPos is -646. distanceToMove always works out to 1200.
	/// </summary>
	public void SetUpPosition()
	{
		scrollRect.horizontal = true;
		minPos = -526f;
		maxPos = minPos - ((Mathf.Max(TContainer.childCount - 3,0))* 400) - 120f;
		distanceToMove = minPos- (minPos - 1200f);
		StartCoroutine (ResetPosition());
	}

	IEnumerator ResetPosition()
	{
		// The wait defers the reset to a later frame. Setting the normalized position to 0 then
		// puts the scroll view at its left end.
		yield return new WaitForSeconds(.01f);
		scrollRect.horizontalNormalizedPosition = 0f;
	}
}
