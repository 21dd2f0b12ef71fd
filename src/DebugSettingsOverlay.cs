/*
 * Debug panel whose buttons edit saved progress, tutorial state, currencies, cards and boosts
 * directly. Most actions save through SaveMngr or PlayerPrefs, and several reload the screen
 * afterward. A second panel for tutorial actions is swapped in and out with the main one.
 */
using challenge;
using UnityEngine;

public class DebugSettingsOverlay : BaseOverlay<DebugSettingsOverlay>
{
	[SerializeField]
	private GameObject m_objMainPanel = null;

	[SerializeField]
	private GameObject m_objTutsPanel = null;

#region FUNCTIONS
	public void OnClickUnlockAllLevels()
	{
		// Progress is reset first, then every game of every stadium is set through SetStadium with
		// its last argument true, before everything is saved.
		SaveMngr.Instance.ResetProgress();

		for (int index = 1; index <= Constants.MAX_STADIUM; ++index)
		{
			for (int jIndex = 1; jIndex <= Constants.MAX_GAME_PER_STADIUM; ++jIndex)
			{
				SaveMngr.Instance.SetStadium(index, jIndex, 0, 0, 0, true);
			}

			// The PlayerPrefs key is zero-based while the stadium loop counts from 1, so stadium 1
			// writes CurrentGame0.
			PlayerPrefs.SetInt("CurrentGame" + (index - 1), 19);
		}

		SaveMngr.Instance.StadiumClaimed = 6;
		SaveMngr.Instance.StadiumNotified = 6;
		SaveMngr.Instance.SaveMiscData();

		SaveMngr.Instance.SaveProgress();
		GameLoopMngr.Instance.ReloadScreen();
	}

	public void OnClickResetProgress()
	{
		SaveMngr.Instance.ResetProgress();
		SaveMngr.Instance.SaveProgress();
		GameLoopMngr.Instance.ReloadScreen();
	}

	public void OnClickResetRate()
	{
		Profile.ResetRated();
		Profile.ResetRateTickCount();
	}

	public void OnClickDebugTutorial()
	{
		m_objMainPanel.SetActive(false);
		m_objTutsPanel.SetActive(true);
	}

	public void OnCloseTutsPanel()
	{
		m_objMainPanel.SetActive(true);
		m_objTutsPanel.SetActive(false);
	}

	public void OnResetInGameTuts()
	{
		Profile.ResetInGameTutorialCurrentPage();
		UserSettingsManager.Instance.IsTutorialDone = false;
		SaveMngr.Instance.SaveUserSettings();
		OnCloseTutsPanel();
	}

	public void OnForceCompleteInGameTuts()
	{
		Profile.SetInGameTutorialCurrentPage(100);
		PlayerPrefs.SetInt("OpenOnStartUpEventsOverlay", 0);
		UserSettingsManager.Instance.IsTutorialDone = true;
		SaveMngr.Instance.SaveUserSettings();
		PlayerPrefs.Save();
		OnCloseTutsPanel();
	}

	public void OnResetCardsTuts()
	{
		Profile.ResetPreGameTutCurrPage();
		UserSettingsManager.Instance.IsOnboardingDone = false;
		SaveMngr.Instance.SaveUserSettings();
		GameLoopMngr.Instance.ReloadScreen();
	}

	public void OnForceCompleteCardsTuts()
	{
		Profile.SetPreGameTutCurrPage((int)CardsBoostsTutorialSteps.End);
		UserSettingsManager.Instance.IsOnboardingDone = true;
		PlayerPrefs.Save();
		SaveMngr.Instance.SaveUserSettings();
		GameLoopMngr.Instance.ReloadScreen();
	}

	public void OnClickAddBucks()
	{
		NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(1000);
		// The bucks are added to the manager, then recorded and saved. TopBarHud is refreshed
		// afterward so it shows the new amount.
		SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
		SaveMngr.Instance.SavePlayerData();

		BaseCanvas<TopBarHud>.Instance.UpdateBucks();
	}

	public void OnClickAddCoins()
	{
		NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(1000, true);
		SaveMngr.Instance.AddCurrency(Currency.eCOINS);
		SaveMngr.Instance.SavePlayerData();
	}

	public void OnClickUnlockCards(int p_iLevel)
	{
		card.Database.Instance().ClearCards();
		// p_iLevel selects the copies per card: 1 gives 1, 2 gives 4 and 3 gives 9, for each card
		// id from 1 to 24. Any other level throws IndexOutOfRangeException. The collection is
		// cleared first, so the result replaces it.
		int[] iNoOfCopies = { 1, 4, 9 };
		for (int i = 1; i < 25; ++i)
		{
			for (int j = 0; j < iNoOfCopies[p_iLevel - 1]; ++j)
			{
				card.Database.Instance().AddCard(i);
			}
		}

		// At level 3, WasPreviouslyLevelMax is cleared on each of the 24 cards.
		if (p_iLevel >= 3)
		{
			for (int i = 1; i < 25; ++i)
			{
				card.Database.Instance().GetCard(i).WasPreviouslyLevelMax = false;
			}
		}
		BaseCanvas<TopBarHud>.Instance.UpdateCards();
	}

	public void OnClickAddBoosts()
	{
		// Adds 5 copies of each boost id from 1 to 13.
		for (int i = 1; i < 14; ++i)
		{
			boost.Database.Instance().AddAnotherCopy(i, 5);
		}
	}
#endregion FUNCTIONS
}
