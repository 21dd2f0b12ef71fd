/*
 * Steps a card panel left or right by 1600 units per button click and eases it there over about 20
 * frames. The panel's x stays between fixed bounds of -812 and -4388. Awake caches the slider's
 * ScrollRect and Start hooks the buttons. A click sets the start and a clamped end position and
 * disables the ScrollRect. Update animates the step and, once idle, sets each button's
 * interactable state from the panel's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSlider : MonoBehaviour
{
	#region Private Fields
	[SerializeField]
	private Button m_btnScrollLeft;

	[SerializeField]
	private Button m_btnScrollRight;

	[SerializeField]
	private Transform m_tCardsSlider;

	[SerializeField]
	private Transform m_tSliderPanel;

	private ScrollRect m_cardSliderScrollRect;

	private bool m_bButtonPressed = false;

	private Vector3 m_startPosition;
	private Vector3 m_endPosition;
	private float m_timeStartedLerping;
	
	private float timeTakenDuringLerp = 0.5f;
	/// <summary>
	/// Moving right lowers x, so maxPos (-4388) is the far bound and minPos (-812) the
	/// starting-side bound.
	/// </summary>
	private float distanceToMove = 1600f;
	private float maxPos = -4388;
	private float minPos = -812;

	#endregion Private Fields

	#region Unity Methods
	protected void Awake()
	{
		// Awake runs before Start, so the ScrollRect is cached before any click listener can use
		// it.
		m_cardSliderScrollRect = m_tCardsSlider.GetComponent<ScrollRect> ();
	}

	// Use this for initialization
	protected void Start ()
	{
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

	#endregion Unity Methods

	#region Private Methods

	void EnableNavigationButtons()
	{
		m_btnScrollLeft.interactable = true;
		m_btnScrollRight.interactable = true;
	}

	void StartLerpingRight()
	{
		m_cardSliderScrollRect.velocity = Vector2.zero;
		m_bButtonPressed = true;
		m_timeStartedLerping = Time.time;

		m_startPosition = m_tSliderPanel.localPosition;
		m_endPosition = m_tSliderPanel.localPosition + new Vector3(-distanceToMove,0,0);

		// Example: the panel is at -3600. A right step gives -5200, which is clamped to -4388, and
		// the right button is disabled.
		if(m_endPosition.x <= maxPos)
		{
			m_endPosition.x = maxPos;
			m_btnScrollRight.interactable = false;
		}

		// The ScrollRect stays disabled until Update finishes the step, so a drag can't fight the
		// eased move.
		m_cardSliderScrollRect.enabled = false;

	}

	void StartLerpingLeft()
	{
		m_cardSliderScrollRect.velocity = Vector2.zero;
		m_bButtonPressed = true;
		m_timeStartedLerping = Time.time;

		m_startPosition = m_tSliderPanel.localPosition;
		m_endPosition = m_tSliderPanel.localPosition + new Vector3(distanceToMove,0,0);

		if(m_endPosition.x >= minPos)
		{
			m_endPosition.x = minPos;
			m_btnScrollLeft.interactable = false;
		}

		m_cardSliderScrollRect.enabled = false;
	}
	#endregion Private Methods
	#region Event Handlers
	private float percentageComplete;
	void Update ()
	{
		if (m_bButtonPressed) 
		{
			// Progress grows by 0.05 per frame and is eased through Utilities.SmoothStep01, so a
			// step takes about 20 frames at any frame rate.
			percentageComplete += 0.05f;
			m_tSliderPanel.localPosition = Vector3.Lerp (m_startPosition, m_endPosition, Utilities.SmoothStep01(percentageComplete));
			if(percentageComplete >= 1)
			{
				percentageComplete =0;
				m_bButtonPressed =false;
				m_cardSliderScrollRect.enabled = true;
			}
		}
		else
		{
			// While idle, left is usable only while x is below -812, and right only while x is
			// above -4388.
			if(m_tSliderPanel.localPosition.x < minPos)
			{
				m_btnScrollLeft.interactable =true;
			}
			else
			{
				m_btnScrollLeft.interactable =false;
			}
			if(m_tSliderPanel.localPosition.x > maxPos)
			{
				m_btnScrollRight.interactable =true;
			}
			else
			{
				m_btnScrollRight.interactable =false;
			}
		}

	}

	/// <summary>
	/// This looks up parts by child name: CardsSlider/Container and Navigation/ButtonLeft and
	/// ButtonRight. If any child is missing, the chained calls throw.
	/// </summary>
	void SetUpNavigation()
	{
		m_tCardsSlider = transform.FindChild ("CardsSlider");
		m_tSliderPanel = m_tCardsSlider.FindChild ("Container");
		var NavigationPanel = transform.FindChild ("Navigation");
		m_btnScrollLeft = NavigationPanel.transform.FindChild ("ButtonLeft").GetComponent<Button> ();
		m_btnScrollRight = NavigationPanel.transform.FindChild ("ButtonRight").GetComponent<Button> ();
	}

	void EnableButtons()
	{
		m_btnScrollLeft.interactable = true;
		m_btnScrollRight.interactable = true;
	}
	#endregion Event Handlers
}
