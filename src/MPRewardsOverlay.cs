/*
 * Shows and grants the coin rewards for a multiplayer result, either right after a match or from a
 * stored challenge shown elsewhere. Both Open overloads hide every reward panel, set counts
 * through SetRewards and then show only the panels with a positive count. Claiming checks the
 * connection, marks a stored challenge as read, adds and saves the currency, records analytics,
 * and then either returns to the main menu after a prompt or closes this overlay.
 */
using UnityEngine;

public class MPRewardsOverlay : BaseAnimatedOverlay<MPRewardsOverlay>
{
	#region Properties
	[SerializeField]
	private GameObject m_objBucks;
	[SerializeField]
	private GameObject m_objCoins;
	[SerializeField]
	private GameObject m_objCard1;
	[SerializeField]
	private GameObject m_objCard2;
	[SerializeField]
	private GameObject m_objContentCard1;
	[SerializeField]
	private GameObject m_objContentCard2;
	[SerializeField]
	private GameObject m_objBtnEquip;
	[SerializeField]
	private GameObject m_objBtnClaim;

	private UnityEngine.UI.Text m_txtCoins;
	private UnityEngine.UI.Text m_txtBucks;
	private UnityEngine.UI.Text m_txtCard1;
	private UnityEngine.UI.Text m_txtCard2;
	private int m_iCoinCount;
	private int m_iBuckCount;
	private int m_iCardCount;
	private bool m_bInGame;
	private ChallengerDataDisplay m_challengeData = null;
	#endregion

	#region Unity
	protected override void Awake()
	{
		base.Awake();

		// Each panel must have a direct child named desc with a Text component; the labels are
		// looked up once here.
		m_txtBucks = m_objBucks.transform.FindChild("desc").GetComponent<UnityEngine.UI.Text>();
		m_txtCoins = m_objCoins.transform.FindChild("desc").GetComponent<UnityEngine.UI.Text>();
		m_txtCard1 = m_objCard1.transform.FindChild("desc").GetComponent<UnityEngine.UI.Text>();
		m_txtCard2 = m_objCard2.transform.FindChild("desc").GetComponent<UnityEngine.UI.Text>();
		m_iCoinCount = m_iBuckCount = m_iCardCount = 0;
	}
	#endregion

	#region Own Functionalities
	public void Open(MPResult p_result)
	{
		base.Open();

		// m_bInGame decides in OnClickClaim whether claiming leads back to the main menu or just
		// closes this overlay.
		m_bInGame = true;
		m_challengeData = null;

		// Deactivate all sub Overlays
		m_objBucks.SetActive(false);
		m_objCoins.SetActive(false);
		m_objCard1.SetActive(false);
		m_objCard2.SetActive(false);
		m_objBtnEquip.SetActive(false);

		SetRewards(p_result);

		// Update the view to display new given rewards
		UpdateRewardView();
	}

	public void Open(ChallengerDataDisplay p_challengeData)
	{
		base.Open();

		m_bInGame = false;
		m_challengeData = p_challengeData;
		
		// Deactivate all sub Overlays
		m_objBucks.SetActive(false);
		m_objCoins.SetActive(false);
		m_objCard1.SetActive(false);
		m_objCard2.SetActive(false);
		m_objBtnEquip.SetActive(false);

		// The result is derived the same way as in the end-game overlay: for example 800 against
		// 1000 gives -200, divided by 200 gives -1, and equal scores give Draw.
		int iResult = m_challengeData.MPChallenge.GetUserScore() - m_challengeData.MPChallenge.GetOpponentScore();

		if (iResult == 0)
		{
			SetRewards(MPResult.Draw);
		}
		else
		{
			SetRewards((MPResult) (iResult / Mathf.Abs(iResult)));
		}

		// Update the view to display new given rewards
		UpdateRewardView();
	}

	/// <summary>
	/// Sets the amount of rewards to be given based on win or lost.
	/// </summary>
	/// <param name="p_result">Match result.</param>
	private void SetRewards(MPResult p_result)
	{
		// Win gives 150 coins, lose 20 and draw 50; bucks are 0 in every case, so the bucks panel
		// stays hidden and no bucks are granted.
		switch (p_result)
		{
		case MPResult.Win:
			m_iCoinCount = 150;
			m_iBuckCount = 0;
			break;
		case MPResult.Lose:
			m_iCoinCount = 20;
			m_iBuckCount = 0;
			break;
		case MPResult.Draw:
			m_iCoinCount = 50;
			m_iBuckCount = 0;
			break;
		default:
			m_iCoinCount = 0;
			m_iBuckCount = 0;
			break;
		}
	}

	/// <summary>
	/// Updates the subOverlays to display the rewards given
	/// </summary>
	private void UpdateRewardView()
	{
		if (m_iCardCount > 0)
		{
		}
		else
		{
			if (m_iCoinCount > 0)
			{
				m_objCoins.SetActive(true);
				m_txtCoins.text = m_iCoinCount.ToString();
			}
			if (m_iBuckCount > 0)
			{
				m_objBucks.SetActive(true);
				m_txtBucks.text = m_iBuckCount.ToString();
			}
		}
	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// Claim and Save all the rewards given.
	/// </summary>
	public void OnClickClaim()
	{
		if (!Utilities.CheckForInternet())
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.");
			return;
		}

		// The challenge row is hidden only when ReadChallenge returns true; rewards are granted
		// either way.
		if (m_challengeData != null)
		{
			if (CYVERAServer.ReadChallenge(m_challengeData.ChallengeID, true))
			{
				m_challengeData.gameObject.SetActive(false);
			}
		}

		// Coins and bucks are each added, registered with the save manager and saved separately,
		// only when their count is above zero.
		if (m_iCoinCount > 0)
		{
			NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(m_iCoinCount, true);
			SaveMngr.Instance.AddCurrency(Currency.eCOINS);
			SaveMngr.Instance.SavePlayerData();
		}

		if (m_iBuckCount > 0)
		{
			NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(m_iBuckCount);
			SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
			SaveMngr.Instance.SavePlayerData();
		}

		Analytics.RecordRewards(Analytics.RewardType.RewardMultiplayer);

		if (m_bInGame)
		{
			string title = "Congratulations";
			string description = "The rewards have been added to your inventory.";

			//Reset gameoverlay to main menu
			if (BaseCanvas<MPEndGameOverlay>.Instance != null)
			{
				// Closing the prompt runs the end-game overlay's ExitToMainMenu when that overlay
				// exists; this overlay itself is not closed here.
				BaseCanvas<PromptOverlay>.Instance.Open(title, description, BaseCanvas<MPEndGameOverlay>.Instance.ExitToMainMenu);
			}
			else
			{
				BaseCanvas<PromptOverlay>.Instance.Open(title, description);
			}
		}
		else
		{
			Close();
		}
	}

	public void OnClickEquip()
	{
	}
	#endregion
}
