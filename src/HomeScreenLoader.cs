/*
 * Builds the home screen in one coroutine started from Awake. It creates the title music manager,
 * the main-menu event listener, the overlay manager and the menu canvases under this object's
 * transform, then opens the title overlay. Before the title logo zooms in, it either starts the
 * cards-and-boosts tutorial or marks onboarding finished. Loading progress goes to 0 at the start
 * and to 1 only at the very end, after any automatic skip to stadium select, when the title music
 * starts.
 */
using UnityEngine;
using System.Collections;


public class HomeScreenLoader : MonoBehaviour
{
    private Transform m_transform;
    string SAVE_RESOURCES_PATH;
	protected void Awake()
	{
		SAVE_RESOURCES_PATH = Application.persistentDataPath;
		m_transform = transform;
		StartCoroutine(AsyncLoadResources());
	}

	private IEnumerator AsyncLoadResources()
	{
		GameLoopMngr.Instance.SetLoadingProgress(0f);
        MonoManager<BgmTitleMngr>.Create(m_transform);

		BaseEventListener<MainMenuEventListener>.Create(m_transform);
		MainMenuEventListener mainMenuListener = BaseEventListener<MainMenuEventListener>.Instance;
		BaseCanvas<BlockerCanvas>.Create(m_transform);

		// MonoManager
		MonoManager<OverlayMngr>.Create(m_transform);
        
		// BaseCanvas
		BaseCanvas<MainMenuBGCanvas>.Create(m_transform);


		BaseCanvas<TopBarHud>.Create(m_transform);

		// PromptOverlay
		
		BaseCanvas<PromptOverlay>.Create(m_transform);
        BaseCanvas<ConfirmationOverlay>.Create(m_transform);

		// Menu Title
		BaseCanvas<TitleOverlay>.Create(m_transform);
		
		// Menu Leaderboard
		BaseCanvas<LeaderboardOverlay>.Create(m_transform);
		
		// Menu Settings
		BaseCanvas<SettingsOverlay>.Create(m_transform);
		
		// Menu Cloud
		BaseCanvas<CloudOverlay>.Create(m_transform);
		
		// Menu Credits
		BaseCanvas<CreditsOverlay>.Create(m_transform);

		// Cloud Conflict
		BaseCanvas<CloudConflictOverlay>.Create(m_transform);

		// CYVERA Login
		BaseCanvas<CYVERALoginOverlay>.Create(m_transform);

		//Menu Stadium Selection
		BaseCanvas<StadiumSelectOverlay>.Create(m_transform);
		BaseCanvas<StadiumSelectOverlay>.Instance.Open();
		// Keeps stadium select open for 120 times the current frame's delta time before closing
		// it, e.g. about 2 seconds at 60 fps.
		yield return new WaitForSeconds(Time.deltaTime * 6f * 20f);
		BaseCanvas<StadiumSelectOverlay>.Instance.Close();

		//Menu_ Unlock Canvas Stadium
		BaseCanvas<UnlockStadiumCanvas>.Create(m_transform);

		// Menu Cards & Boosters
		BaseCanvas<CardsAndBoostsOverlay>.Create(m_transform);
		
		// Menu Select Boosts
		BaseCanvas<SelectBoostsOverlay>.Create(m_transform);
		
		// Menu Card Collection
		BaseCanvas<CardCollectionOverlay>.Create(m_transform);

		// Shop Overlay
		BaseCanvas<ShopOverlay>.Create(m_transform);

		// Shop Portal Overlay
		BaseCanvas<ShopPortalOverlay>.Create(m_transform);

		// Loading Overlay
		BaseCanvas<LoadingOverlay>.Create(m_transform);
		
		// Card Pack Shop
		BaseCanvas<CardPackShopOverlay>.Create(m_transform);

		// EventChallengeOverlay
		BaseCanvas<EventChallengeOverlay>.Create(m_transform);

		// EventChallenge Canvas
		BaseCanvas<EventChallengeCanvas>.Create(m_transform);
        
		BaseCanvas<CardPackOpenOverlay>.Create(m_transform);

		BaseCanvas<TopBarHud>.Instance.AnimSetup();

		BaseCanvas<TitleOverlay>.Instance.Open();

		BaseCanvas<MPLogoutCloudSyncOverlay>.Create(m_transform);

		BaseCanvas<PurchaseBoosterOverlay>.Create(m_transform);
		BaseCanvas<BoughtBoosterOverlay>.Create(m_transform);
		BaseCanvas<LevelUpCardOverlay>.Create(m_transform);
		BaseCanvas<CardBackInfoOverlay>.Create(m_transform);
		BaseCanvas<ConnectOverlay>.Create(m_transform);
		BaseCanvas<GiftOverlay>.Create(m_transform);
		BaseCanvas<MultiplayerOverlay>.Create(m_transform);
		BaseCanvas<FBFriendsOverlay>.Create(m_transform);
		BaseCanvas<RandomMatchOverlay>.Create(m_transform);
		BaseCanvas<MPRewardsOverlay>.Create(m_transform);

		// The tutorial runs only while the saved pre-game tutorial page is before Ongoing and
		// onboarding is not done; it restarts the page, resets cards, creates the tutorial manager
		// and saves both settings and player data.
		if(Profile.GetPreGameTutCurrPage() < (int)CardsBoostsTutorialSteps.Ongoing && UserSettingsManager.Instance.IsOnboardingDone == false)
		{
			Profile.ResetPreGameTutCurrPage();
			SaveMngr.Instance.ResetCards();
			MonoManager<CardsBoostsTutorialMngr>.Create(m_transform);
			BaseCanvas<TopBarHud>.Instance.UpdateCards();
            SaveMngr.Instance.SaveUserSettings();
            SaveMngr.Instance.SavePlayerData();
		}
		else
		{
			// Otherwise the tutorial is parked at its End step and onboarding is set done, so
			// later loads take this branch; PlayerPrefs is flushed alongside the settings save.
			Profile.SetPreGameTutCurrPage((int)CardsBoostsTutorialSteps.End);
			UserSettingsManager.Instance.IsOnboardingDone = true;
			PlayerPrefs.Save();
			SaveMngr.Instance.SaveUserSettings();
		}
		yield return new WaitForSeconds(1f);

		BaseCanvas<TitleOverlay>.Instance.TitleLogoZoomIn();
		
		// When GameLoopMngr requests a skip, Play is pressed on the title overlay after 1.3
		// seconds, and another 1.3 seconds pass before loading progress reaches 1.
		if(GameLoopMngr.Instance.SkiptoStadiumSelect == true)
		{
			yield return new WaitForSeconds(1.3f);
			BaseCanvas<TitleOverlay>.Instance.OnClickPlay();
			yield return new WaitForSeconds(1.3f);
		}

		GameLoopMngr.Instance.SetLoadingProgress(1f);
        MonoManager<BgmTitleMngr>.Instance.PlayTitleMusic();

	}
}
