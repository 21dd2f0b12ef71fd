// The start: builds the game scene as the Unity editor would have laid it out (flow.md, "What the
// first scene must contain"), only with what the code looks for. Tests build it the same way.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
	/// <summary>The host's --debug switch: the developer's debug overlay and scripts are placed in the scene.</summary>
	public static bool DebugTools;

	// Sizes of the serialized lists and arrays that the code indexes by position (flow.md, section 4).
	static readonly (string, int)[] s_placeholderSizes =
	{
		("ScoreBoard.m_listStars", 3), ("Ball.m_ballSprites", 3), ("TutorialOverlay.m_sprites", 10),
		("CardsAndBoostsOverlay.m_lCardView", 3), ("CardPackOpenOverlay.m_cards", 3),
		("CardPackOpenOverlay.m_cardPacks", 3), ("CardPackOpenOverlay.m_cardBacks", 3), ("CardPackOpenOverlay.m_lBIsCardLevelUp", 3),
		("CardBackInfoOverlay.m_hightLightPositions", 3), ("HitFeedbackCanvas.m_listBatGood", 4),
		("HitFeedbackCanvas.m_listBatBad", 4), ("AchievementItem.m_iconReward", 2),
		("ChallengeNotifCanvas.m_listObjChallenges", 4), ("StarDisplayMngr.m_listStarImages", 3),
		("BgmTitleMngr/AudioSource", 2), ("BgmTitleMngr.m_listMusic", 2),
		("BgmGameMngr/AudioSource", 3), ("BgmGameMngr.m_listMusic", 3), ("ImageRefMngr.m_references", 4),
		("SfxMngr.m_listHit", 9), ("SfxMngr.m_listPitch", 3), ("SfxMngr.m_listCountdown", 2),
		("SfxMngr.m_listFireworks", 2),
		("CardPackOpenOverlay.m_lBIsCardLevelUp", 3), ("StarMeterCanvas.m_listStars", 3),
	};

	/// <summary>Registers the game scene as the one scene every load asks for, and loads it.</summary>
	public static void Start()
	{
		foreach (var (key, size) in s_placeholderSizes)
			Player.PlaceholderSizes[key] = size;
		// The stadium strip scrolls the stadium panels.
		Player.PlaceholderLinks["ScrollRect.m_content"] = "StadiumSelectMngr";
		// The clips' animation events, by the parameter or state that plays the clip (at the clip's end unless "@seconds").
		Player.AnimationEvents["LogoZoomIn"] = "TitleAnimEventTrigger.TitleLogoZoomInEnd";
		Player.AnimationEvents["Countdown"] = "CountdownEventTrigger.CountdownThree@0,CountdownEventTrigger.CountdownTwo@1,CountdownEventTrigger.CountdownOne@2,CountdownEventTrigger.CountdownEnd@3";
		Player.AnimationEvents["UnlockStadium"] = "UnlockStadiumCanvas.OnEventUnlock@0.5,UnlockStadiumCanvas.OnEventClose@1.5";
		Player.AnimationEvents["AchievementOut"] = "AchievementItem.OnAnimOutEndedEvent";
		Player.AnimationEvents["AchievementIn"] = "AchievementItem.OnAnimInEndedEvent";
		Player.AnimationEvents["GroupIn"] = "EndGameRewardGroup.OnAnimateInEvent";
		// The countdown and the stadium unlock canvases play their clip whenever they are shown.
		Player.PlaceholderParts["CountdownOverlay"] = "Animator,CountdownEventTrigger";
		Player.PlaceholderValues["CountdownOverlay/Animator.m_defaultState"] = "Countdown";
		Player.PlaceholderParts["UnlockStadiumCanvas"] = "Animator";
		Player.PlaceholderValues["UnlockStadiumCanvas/Animator.m_defaultState"] = "UnlockStadium";
		// Templates that the prefabs hold inside their containers (flow.md, "Templates cloned").
		Player.PlaceholderLayout["StadiumSelectMngr.m_objStadium"] = "/STADIUM";
		Player.PlaceholderLayout["GameSelectMngr.m_tglSelectGame"] = "m_gameSelectContainer/1";
		Player.PlaceholderLayout["MultiplayerOverlay.m_objChallengerData"] = "m_challengerListContainer/ChallengerData";
		Player.PlaceholderLayout["FBFriendsOverlay.m_objFriendData"] = "m_friendListContainer/FriendData";
		// The project's 2D physics setting: the pitch arcs are worked out for this gravity (Ball.SetParabolicVelocity).
		Physics2D.gravity = new Vector2(0f, -Constants.GRAVITY);
		// What the game screen's prefabs hold: the ball's body, the level bounds, the ground and wall, the stadium objects.
		Player.PlaceholderPrefabs["Prefabs/GameScreen/Ball"] = go => { go.tag = "Ball"; go.AddComponent<Rigidbody2D>(); go.AddComponent<CircleCollider2D>().radius = 0.35f; go.AddComponent<Ball>(); };
		Player.PlaceholderPrefabs["Prefabs/GameScreen/ScoreBoard"] = go => go.AddComponent<ScoreBoard>();
		Player.PlaceholderPrefabs["Prefabs/GameScreen/TimeScaleController"] = go => go.AddComponent<TimeScaleController>();
		Player.PlaceholderPrefabs["Prefabs/GameScreen/DistanceDisplay"] = go =>
		{
			go.AddComponent<Canvas>().worldCamera = Child(go, "HudCamera", 0f, 0f).AddComponent<Camera>();
			go.AddComponent<BallDistanceDisplay>();
		};
		Player.PlaceholderPrefabs["Prefabs/GameScreen/SwipeLine"] = go => go.AddComponent<SwipeLineController>();
		// The wall (a trigger: the ball passes it, counted out; Ball caps the best distance there and freezes the ball 50 units
		// on) stands past the code's farthest mark, 4000 ft (Ball.DistanceInPX: x = 400 is 4050 ft), as tall as a ball climbs;
		// the max bound and the ground (thick, so a ball driven down does not pass through) reach past the freeze line.
		Player.PlaceholderPrefabs["Prefabs/GameScreen/LevelBounds"] = go =>
		{
			go.tag = "LevelBounds";
			Child(go, "MinBound", 0f, 0f);
			Child(go, "MaxBound", 470f, 60f);
			GameObject wall = Child(go, "Wall", 400f, 100f);
			wall.AddComponent<BoxCollider2D>().size = new Vector2(1f, 200f);
			wall.AddComponent<WallObject>();
		};
		Player.PlaceholderPrefabs["Prefabs/Stadiums/"] = go =>
		{
			GameObject ground = Child(go, "Ground", 230f, -10f);
			ground.AddComponent<BoxCollider2D>().size = new Vector2(480f, 20f);
			ground.AddComponent<GroundObject>();
		};
		// The billing listener sits on the shop manager's prefab (flow.md, section 1).
		Player.PlaceholderPrefabs["Prefabs/Managers/ShopIAPMngr"] = go => go.AddComponent<InAppBilling.InAppEventListener>();
		Player.PlaceholderPrefabs["Prefabs/Canvas/EndGameRewardOverlay"] = go => Child(go, "AdsSubOverlay", 0f, 0f).AddComponent<AdsSubOverlay>();
		Player.PlaceholderPrefabs["Prefabs/GameScreen/StadiumObjects/"] = go => { go.AddComponent<BoxCollider2D>(); go.AddComponent<SceneryObject>(); };
		// Each of the gift overlay's item templates says which kind of gift it shows.
		foreach (GiftType type in new[] { GiftType.Buck, GiftType.Booster, GiftType.Pack })
			Player.PlaceholderValues["m_templateGift" + (type == GiftType.Pack ? "Cardpack" : type.ToString()) + "/GiftItem.m_type"] = type;
		// The in-game pop-ups: one per challenge slot, each keeping its slot's shown flag, the last one for the weekly event.
		// They are the canvas's children, in slot order (its event pop-up is the last child).
		for (int i = 1; i < 4; i++) Player.PlaceholderValues["m_listObjChallenges" + i + "/ChallengeNotifDisplay.m_iIndex"] = i;
		Player.PlaceholderLayout["ChallengeNotifCanvas.m_listObjChallenges"] = "/";
		// The weekly event's countdown starts hidden; the canvas shows it once the event was seen.
		Player.PlaceholderPrefabs["Prefabs/Canvas/EventChallengeCanvas"] = go =>
		{
			GameObject timer = Child(go, "TimerContainer", 0f, 0f);
			timer.SetActive(false);
			SetField(go.AddComponent<EventChallengeCanvas>(), "m_objTimerContainer", timer);
		};
		// Parts the overlay prefabs carry: the card list's scroll snap, the boost list (first child: the onboarding's
		// stand-in for boost 1), which points back at its overlay.
		Player.PlaceholderParts["CardCollectionOverlay"] = "CardCollectionScrollSnap";
		Player.PlaceholderParts["SelectBoostsOverlay"] = "BoostList/BoostShopManager";
		Player.PlaceholderLinks["BoostShopManager.m_PanelSelectBoostRef"] = "SelectBoostsOverlay";
		Player.PlaceholderLayout["BoostShopManager.m_fakeTutorialBoost"] = "/TutorialBoost";
		Player.PlaceholderValues["m_fakeTutorialBoost/SliderContentBoost.m_BoosterIndex"] = 1;
		Player.PlaceholderLayout["SliderContentBoost.m_txtNumOwned"] = "/Owned/txtNumOwned";
		// The cloud conflict's server card, the leaderboard's own row.
		Player.PlaceholderValues["m_dataItemServer/SelectDataItem.m_type"] = CloudConflictOverlay.SelectDataType.Server;
		Player.PlaceholderValues["m_rankLocal/LbRankItem.m_bPlayer"] = true;
		// What the prefabs set up around these: a stadium's game toggles form one toggle group; a card pack's price icons
		// start hidden; the card list's scroll snap pages the card container; the credits' scroll rect rolls.
		Player.PlaceholderSetup["GameSelectMngr"] = c => Field<Toggle>(c, "m_tglSelectGame").group = Field<Transform>(c, "m_gameSelectContainer").gameObject.AddComponent<ToggleGroup>();
		Player.PlaceholderSetup["SliderContentCardPack"] = c =>
		{
			Field<Transform>(c, "m_tIconCoin").gameObject.SetActive(false);
			Field<Transform>(c, "m_tIconBucks").gameObject.SetActive(false);
		};
		Player.PlaceholderSetup["CardCollectionOverlay"] = c => SetField(c.GetComponent<CardCollectionScrollSnap>(), "m_pnlContents", Field<Transform>(c, "m_tSliderContainer"));
		Player.PlaceholderSetup["CreditsOverlay"] = c => Field<GameObject>(c, "m_goScrollRect").AddComponent<CreditsRolling>();
		if (DebugTools) DebugPrefabs();
		Player.RegisterScene(null, Build);
		Player.LoadScene(null);
	}

	public static void Build()
	{
		var flurry = new GameObject("FlurryManager");
		flurry.AddComponent<FlurryManager>();
		new GameObject("CYVERAResponseListener").AddComponent<CYVERAResponseListener>();
		new GameObject("AndroidNotificationHandler").AddComponent<AndroidNotificationHandler>();

		var cam = new GameObject("Main Camera");
		cam.SetActive(false);
		cam.tag = "MainCamera";
		var camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		foreach (Behaviour b in new Behaviour[] { cam.AddComponent<CamLookAtBall>(), cam.AddComponent<PinchCamera>(), cam.AddComponent<CamZoomFromScore>() })
			b.enabled = false;
		cam.SetActive(true);

		var loading = new GameObject("LoadingScreenMngr");
		loading.SetActive(false);
		loading.AddComponent<Canvas>();
		new GameObject("LoadScreen").transform.SetParent(loading.transform, false);
		new GameObject("SkyBackground").transform.SetParent(loading.transform, false);
		var mngr = loading.AddComponent<LoadingScreenMngr>();
		SetField(mngr, "m_imgCyveraLogo", Logo(loading, "CyveraLogo"));
		SetField(mngr, "m_imgRaltaraLogo", Logo(loading, "RaltaraLogo"));

		if (DebugTools) PlaceDebugTools();
		var loop = new GameObject("GameLoopMngr");
		loop.SetActive(false);
		loop.AddComponent<GameLoopMngr>().m_loadingScreenMngr = loading;
		loop.SetActive(true);
	}

	// DebugBall in the ball's prefab (it answers the game's state from the listener's first one on), its panels holding
	// their toggles (five pitch types and none) and fields.
	static void DebugPrefabs()
	{
		foreach (var (key, size) in new[] { ("Pitch Types/Toggle", 6), ("Direction/InputField", 2), ("Contact Pt/InputField", 2),
			("Velocity/InputField", 2), ("Power/InputField", 1), ("Accuracy/InputField", 1), ("Scale/InputField", 1) })
			Player.PlaceholderSizes[key] = size;
		System.Action<GameObject> ball = Player.PlaceholderPrefabs["Prefabs/GameScreen/Ball"];
		Player.PlaceholderPrefabs["Prefabs/GameScreen/Ball"] = go => { ball(go); go.transform.Find("DebugBall").gameObject.AddComponent<DebugBall>(); };
	}

	// As a developer would drop the other debug tools into the scene: the canvases made as the game makes its own, the
	// others each its own object with its fields set, the hit toggle on and wired to its handler, DebugHud over BuildDisplay.
	static void PlaceDebugTools()
	{
		BaseCanvas<DebugSettingsOverlay>.Create(null);
		BaseCanvas<DebugFlurryOverlay>.Create(null);
		BaseCanvas<DebugHitCanvas>.Create(null);
		foreach (System.Type t in new[] { typeof(LoadTimeDebug), typeof(TestUi), typeof(ChallengeTest), typeof(BlitTest), typeof(StadiumObjAnimTest) })
			Object.Instantiate(Resources.Load<GameObject>("Prefabs/Debug/" + t.Name)).GetComponent(t);
		DebugHitCanvas hit = BaseCanvas<DebugHitCanvas>.Instance;
		Toggle toggle = (Toggle)hit.GetType().GetField("m_toggle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hit);
		toggle.isOn = true;
		toggle.onValueChanged.AddListener(b => hit.OnValueChange());
		GameObject hud = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Debug/DebugHud"));
		hud.transform.Find("BuildDisplay").gameObject.AddComponent<BuildDisplay>();
		hud.AddComponent<DebugHud>();
	}

	static GameObject Child(GameObject p_parent, string p_name, float p_x, float p_y)
	{
		var go = new GameObject(p_name);
		go.transform.SetParent(p_parent.transform, false);
		go.transform.localPosition = new Vector3(p_x, p_y, 0f);
		return go;
	}

	static Image Logo(GameObject p_parent, string p_name)
	{
		var go = new GameObject(p_name);
		go.transform.SetParent(p_parent.transform, false);
		return go.AddComponent<Image>();
	}

	static T Field<T>(object p_target, string p_name)
	{
		return (T)p_target.GetType().GetField(p_name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(p_target);
	}

	static void SetField(object p_target, string p_name, object p_value)
	{
		p_target.GetType().GetField(p_name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(p_target, p_value);
	}
}
