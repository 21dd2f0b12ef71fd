using UnityEngine;
using System.Collections.Generic;

public class RandomMatchOverlay : BaseAnimatedOverlay<RandomMatchOverlay>
{
	//--------------------------------------------------------------------------------------------------
	// INSPECTOR X MEMBER VARIABLES
	//--------------------------------------------------------------------------------------------------

	[SerializeField]
	UnityEngine.UI.Text m_stadiumName;
	[SerializeField]
	UnityEngine.UI.Image m_stadiumIcon;
	[SerializeField]
	UnityEngine.UI.Image m_stadiumImage;
	[SerializeField]
	UnityEngine.UI.Button m_btnNext;
	[SerializeField]
	UnityEngine.UI.Button m_btnPrev;

	/// <summary>
	/// Zero-based page index. It is used directly for the logo, banner and name arrays and as a
	/// value in Constants.STADIUM_ID.
	/// </summary>
	int		m_iCurrPage;

	//--------------------------------------------------------------------------------------------------
	// OVERRIDES
	//--------------------------------------------------------------------------------------------------

	protected override void Awake()
	{
		base.Awake();

		m_iCurrPage = 0;
		m_stadiumIcon.sprite = Resources.Load<Sprite>(Constants.STADIUM_LOGO_PATH[m_iCurrPage]);
		m_stadiumImage.sprite = Resources.Load<Sprite>(Constants.STADIUM_BANNER_PATH[m_iCurrPage]);
		m_stadiumName.text = Constants.STADIUM_NAME[m_iCurrPage];
	}

	public override void Open()
	{
		base.Open();

		Analytics.MultiplayerSelectRandom();

		// Paging is enabled only when more than one stadium is unlocked.
		bool bToggleButton = BaseCanvas<MultiplayerOverlay>.Instance.CountUnlockedStadium > 1;

		m_btnPrev.interactable = bToggleButton;
		m_btnNext.interactable = bToggleButton;
	}

	//--------------------------------------------------------------------------------------------------
	// BUTTON HANDLERS
	//--------------------------------------------------------------------------------------------------

	public override void OnClickBack()
	{
		base.OnClickBack();
		BaseCanvas<MultiplayerOverlay>.Instance.Open();
	}

	public void OnClickStart()
	{
		string strUID = string.Empty;

		// A reverse lookup that takes the first key whose value equals the current page.
		foreach (KeyValuePair<string, int> kvp in Constants.STADIUM_ID)
		{
			if (kvp.Value == m_iCurrPage)
			{
				strUID = kvp.Key;
				break;
			}
		}

		Profile.SetGameMode(GameMode.MPRandom);

		FacebookFriend challenger = new FacebookFriend();
		challenger.SetLevelUID(strUID); // Placeholder value
		challenger.SetUserID(-1); // Placeholder value

		CYVERAFacebookMngr.Instance().ClearSelectedFriend();
		CYVERAFacebookMngr.Instance().SetSelectedFriend(challenger);

		BaseEventListener<MainMenuEventListener>.Instance.SetLevel(19);
		// The stored "CurrentGame" value plus one, so a missing key (default 0) gives 1.
		NonMonoManager<GameMngr>.Instance.CurrentGamePerStage = PlayerPrefs.GetInt("CurrentGame", 0) + 1;
		BaseEventListener<MainMenuEventListener>.Instance.SetStadium(Constants.STADIUM_ID[strUID]);

		Close();
	}

	//--------------------------------------------------------------------------------------------------
	// NAVIGATION
	//--------------------------------------------------------------------------------------------------

	public void OnClickNavigation(int p_iPageOffset)
	{
		// The wrap handles single steps; e.g. with 3 unlocked stadiums, -1 from page 0 gives page
		// 2, and +1 from page 2 reaches 3 and becomes 0.
		m_iCurrPage += p_iPageOffset;
		if (m_iCurrPage == -1)
		{
			m_iCurrPage = BaseCanvas<MultiplayerOverlay>.Instance.CountUnlockedStadium - 1;
		}
		if (m_iCurrPage == BaseCanvas<MultiplayerOverlay>.Instance.CountUnlockedStadium)
		{
			m_iCurrPage = 0;
		}

		m_stadiumIcon.sprite = Resources.Load<Sprite>(Constants.STADIUM_LOGO_PATH[m_iCurrPage]);
		m_stadiumImage.sprite = Resources.Load<Sprite>(Constants.STADIUM_BANNER_PATH[m_iCurrPage]);
		m_stadiumName.text = Constants.STADIUM_NAME[m_iCurrPage];
	}
}
