/*
 * Drives one UI row for the challenge at a given slot index: it shows the challenge's description,
 * progress bar, reward amount and icon, and a claim button. SetupInitial must run first, because
 * the stored index picks which challenge UpdateDisplay fetches from Database. UpdateDisplay also
 * caches the reward type and value that OnClickClaim later grants. After a claim, the row plays
 * its out animation. Animation events then call OnAnimOutEndedEvent, which redraws the row, and
 * OnAnimInEndedEvent, which asks the overlay whether it can close.
 */
using UnityEngine;
using UnityEngine.UI;
using challenge;

public class AchievementItem : MonoBehaviour
{
	//inspector
	[SerializeField]
	private Sprite m_spriteNormal;
	[SerializeField]
	private Sprite m_spriteCompleted;
	[SerializeField]
	private Color m_colorNormal;
	[SerializeField]
	private Color m_colorBar;
	[SerializeField]
	private Color m_colorCollected;
	[SerializeField]
	private Text m_txtNum;
	[SerializeField]
	private Text m_txtDesc;
	[SerializeField]
	private Text m_txtLabel;
	[SerializeField]
	private Text m_txtReward;
	[SerializeField]
	private Text m_txtProgress;
	[SerializeField]
	private Image m_imgBg;
	[SerializeField]
	private Image m_imgFill;
	[SerializeField]
	private GameObject[] m_iconReward;
	[SerializeField]
	private Slider m_slider;
	[SerializeField]
	private Button m_btnClaim;

	private bool m_bCompleted;
	private Animator m_animator;
	private int m_index;
	private int m_rewardValue;
	private int m_rewardType;
	private ButtonMutator m_btnClaimMutator;

	/// <summary>
	/// Reflects the last UpdateDisplay result; OnClickClaim resets it to false.
	/// </summary>
	public bool IsCompleted {   get {   return m_bCompleted;    }   }

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		m_btnClaimMutator = m_btnClaim.GetComponent<ButtonMutator>();
	}

	public void SetupInitial(int p_index)
	{
		m_index = p_index;
		// The label is one-based, so index 0 shows "1".
		m_txtNum.text = (m_index + 1).ToString();
	}

	public void UpdateDisplay(bool p_bAnimIn, bool p_bEnableClaim, bool p_bNeverShowClaim, bool p_bOffset = false)
	{
		if(m_animator != null)
		{
			m_animator.Play(p_bAnimIn ? "AchievementIn" : "Idle");
		}
		
		m_bCompleted = false;
		int iId = 0;
		string strDesc = string.Empty;
		int iProgress = 0;
		int iTarget = 0;
		if( Database.Instance().GetCurrentChallengeData(m_index, out iId, out strDesc, out iProgress, out iTarget, out m_rewardType, out m_rewardValue))
		{		
			// A challenge counts as complete once progress reaches or passes the target; 10 of 10
			// and 12 of 10 both qualify.
			m_bCompleted = iProgress >= iTarget;
			if(m_bCompleted)
			{
				m_imgBg.sprite = m_spriteCompleted;
				m_txtDesc.color = m_colorCollected;
				m_txtProgress.color = Color.white;
				m_txtLabel.color = m_colorCollected;
				m_imgFill.color = m_colorCollected;
			}
			else
			{
				m_imgBg.sprite = m_spriteNormal;
				m_txtDesc.color = m_colorNormal;
				m_txtProgress.color = m_colorNormal;
				m_txtLabel.color = m_colorNormal;
				m_imgFill.color = m_colorBar;
			}
			m_txtDesc.text = strDesc;
			m_txtProgress.text = m_bCompleted ? "Completed" : iProgress + "/" + iTarget;
			// Fills the bar as a fraction of the target; progress 3 with target 10 gives 0.3,
			// shown next to the text "3/10".
			m_slider.value = (float)iProgress/(float)iTarget;
			m_txtReward.text = m_rewardValue.ToString();
			for(int i=0; i<m_iconReward.Length; ++i)
			{
				// Only the icon whose array position equals the reward type is shown; reward type
				// 1 enables the second icon and hides the rest.
				m_iconReward[i].SetActive(i == m_rewardType);
			}
			m_btnClaim.interactable = p_bEnableClaim && m_bCompleted;
			m_btnClaim.gameObject.SetActive(p_bEnableClaim && m_bCompleted);
			// The background slides to x = 0 only when an offset is requested and the claim button
			// is both enabled and completed; every other case places it at 140.
			m_imgBg.rectTransform.anchoredPosition = new Vector2(p_bOffset && p_bEnableClaim && m_bCompleted ? 0 : 140, 0);
			if(m_btnClaimMutator != null)
			{
				m_btnClaimMutator.ChangeToNormal(m_btnClaim.interactable);
			}
			
			// This runs after the button state and mutator have been set, so it hides the button
			// without changing its interactable flag.
			if(p_bNeverShowClaim)
			{
				m_btnClaim.gameObject.SetActive(false);
			}
		}
	}

	public void OnClickClaim()
	{
		m_bCompleted = false;
		// Writes -1 under a key built from the slot index, such as "ChallengeNotifDisplay2" for
		// index 2.
		PlayerPrefs.SetInt("ChallengeNotifDisplay" + m_index, -1);
		// Uses the reward type and value cached by the last UpdateDisplay, so claiming before any
		// display grants the default zeros.
		NonMonoManager<PlayerDataMngr>.Instance.ProcessRewards((Currency)m_rewardType, m_rewardValue);
		Database.Instance().UpdateChallenges(m_index);
		m_btnClaim.interactable = false;
		if(m_btnClaimMutator != null)
		{
			m_btnClaimMutator.ChangeToNormal(m_btnClaim.interactable);
		}
		
		if(m_animator != null)
		{
			m_animator.Play("AchievementOut");
		}
	}

	public void DelayedClaim(float p_delay)
	{
		// Calls OnClickClaim by name after p_delay seconds.
		Invoke("OnClickClaim", p_delay);
	}

	//anim callbacks

	public void OnAnimOutEndedEvent()
	{
		// Redraws with the in animation and claim disabled; because claim is off, the offset
		// condition fails and the background returns to x = 140.
		UpdateDisplay(true, false, false, true);
	}

	public void OnAnimInEndedEvent()
	{
		BaseCanvas<AchievementsOverlay>.Instance.CheckForDismissal();
	}
}
