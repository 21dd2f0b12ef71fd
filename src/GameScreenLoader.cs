using UnityEngine;
using System.Collections;


public class GameScreenLoader : MonoBehaviour
{
	private Transform m_transform;

	// Cache
	private CamLookAtBall m_camLookAtBall;
	private PinchCamera m_pinchCamera;
	private CamZoomFromScore m_camZoomFromScore;

	protected void Awake()
	{
		m_transform = transform;
		m_camLookAtBall = Camera.main.GetComponent<CamLookAtBall>();
		m_pinchCamera = Camera.main.GetComponent<PinchCamera>();
		m_camZoomFromScore = Camera.main.GetComponent<CamZoomFromScore>();
	}

	protected void Start()
	{
		CheckMultiplayerAnalytics();

		StartCoroutine(AsyncLoadResources());
	}

	private void LoadStadium(int p_eStadiumID)
	{
		string strStadiumPath = "Prefabs/Stadiums/Level" + Constants.STADIUMS[p_eStadiumID];

		GameObject goStadium = Utilities.InstantiateResource(strStadiumPath, m_transform);
		goStadium.transform.position = Vector3.zero;

		string strPath = Constants.LVL_STAGE[PlayerPrefs.GetInt("CurrentStadium", 0), PlayerPrefs.GetInt("CurrentMapLevel", 0)];
		MonoManager<StadiumObjectMngr>.Create(m_transform);
		MonoManager<StadiumObjectMngr>.Instance.LoadLevelFromXml(strPath);
	}

	private IEnumerator AsyncLoadResources()
	{
		GameLoopMngr.Instance.SetLoadingProgress(0f);
		MonoManager<BgmGameMngr>.Create(transform);

		BaseCanvas<BlockerCanvas>.Create(m_transform);

		BaseEventListener<InGameEventListener>.Create(m_transform);

		MonoManager<OverlayMngr>.Create(m_transform);
		BaseCanvas<TopBarHud>.Create(m_transform);
		MonoManager<PfxPoolMngr>.Create(m_transform);

		BaseCanvas<PromptOverlay>.Create(m_transform);
		BaseCanvas<ConfirmationOverlay>.Create(m_transform);
		if(Profile.HasRated() == false)
		{
			BaseCanvas<RateOverlay>.Create(m_transform);
		}

		BaseCanvas<PlayOverlay>.Create(m_transform);
		BaseCanvas<EquippedCardCanvas>.Create(m_transform);
		BaseCanvas<CountdownOverlay>.Create(m_transform);
		BaseCanvas<ContinueOverlay>.Create(m_transform);
		BaseCanvas<AchievementsOverlay>.Create(m_transform);
		BaseCanvas<EndGameOverlay>.Create(m_transform);
		BaseCanvas<StadiumNotifOverlay>.Create(m_transform);
		BaseCanvas<BestDistanceCanvas>.Create(m_transform);
		BaseCanvas<ChallengeNotifCanvas>.Create(m_transform);
		BaseCanvas<EndGameRewardOverlay>.Create(m_transform);
		BaseCanvas<MPEndGameOverlay>.Create(m_transform);
		BaseCanvas<MPRewardsOverlay>.Create(m_transform);

		BaseCanvas<LoadingOverlay>.Create(m_transform);
		BaseCanvas<BuyMorePitchOverlay>.Create(m_transform);
		BaseCanvas<EventRewardOverlay>.Create(m_transform);

		BaseCanvas<CardsAndBoostsOverlay>.Create(m_transform);
		BaseCanvas<CardCollectionOverlay>.Create(m_transform);
		BaseCanvas<SelectBoostsOverlay>.Create(m_transform);
		BaseCanvas<CardPackShopOverlay>.Create(m_transform);
		BaseCanvas<PackRewardOverlay>.Create(m_transform);
		BaseCanvas<ShopOverlay>.Create(m_transform);
		BaseCanvas<PurchaseBoosterOverlay>.Create(m_transform);
		BaseCanvas<BoughtBoosterOverlay>.Create(m_transform);
		BaseCanvas<LevelUpCardOverlay>.Create(m_transform);
		BaseCanvas<CardPackOpenOverlay>.Create(m_transform);
		BaseCanvas<CardBackInfoOverlay>.Create(m_transform);

		if(Utilities.IsSinglePlayer() == true)
		{
			BaseCanvas<StarMeterCanvas>.Create(m_transform);
		}
		BaseCanvas<HitFeedbackCanvas>.Create(m_transform);
		BaseCanvas<UnlockStadiumCanvas>.Create(m_transform);

		// Add GameUiController
		this.gameObject.AddComponent<GameUiController>();

		LoadStadium(PlayerPrefs.GetInt("CurrentStadium", 0));

		Utilities.InstantiateResource("Prefabs/GameScreen/ScoreBoard", m_transform);
		Utilities.InstantiateResource("Prefabs/GameScreen/TimeScaleController", m_transform);
		Utilities.InstantiateResource("Prefabs/GameScreen/LevelBounds", m_transform);

		Utilities.InstantiateResource("Prefabs/GameScreen/Ball", m_transform);

		Utilities.InstantiateResource("Prefabs/GameScreen/DistanceDisplay", m_transform);

		Utilities.InstantiateResource("Prefabs/GameScreen/SwipeLine", m_transform);


		m_camLookAtBall.enabled = true;
		m_pinchCamera.enabled = true;
		m_camZoomFromScore.enabled = true;
        
		yield return new WaitForSeconds(1.0f);
		
		GameLoopMngr.Instance.SetLoadingProgress(1f);
        
		m_camLookAtBall.ResetCamera();
		m_camZoomFromScore.SetDefaultCamPos(Camera.main.transform.localPosition);

		BaseEventListener<InGameEventListener>.Instance.RestartGame();

		UserSettingsManager.Instance.IsOnboardingDone = true;
		SaveMngr.Instance.SaveUserSettings();

		#if !UNITY_EDITOR
		if(Utilities.IsSinglePlayer() == true)
		{
			if(UserSettingsManager.Instance.IsTutorialDone == false)
			{
				BaseCanvas<TutorialOverlay>.Create(m_transform);
				
				Profile.SetInGameTutorialCurrentPage(1);
				BaseCanvas<TutorialOverlay>.Instance.Open(2);
			}
		}
		#endif
	}

	private void CheckMultiplayerAnalytics()
	{
		switch(Profile.GetGameMode())
		{
			case GameMode.MPChallenger:
			case GameMode.MPFriends:
			case GameMode.MPRandom:
				Analytics.MultiplayerGameStarted(Constants.STADIUM_NAME[PlayerPrefs.GetInt("CurrentStadium", 0)], Profile.GetGameMode());
				break;
		}
	}
}
