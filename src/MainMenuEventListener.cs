/*
 * Picks the top bar mode whenever the overlay stack changes, and stores the player's chosen game
 * and stadium in PlayerPrefs and GameMngr before the game screen loads. SetStadium derives the
 * current game, the target score and any mode-specific target. UnlockStadium resets a stadium's
 * progress keys and records it through SaveMngr.
 */
using UnityEngine;

public class MainMenuEventListener : BaseEventListener<MainMenuEventListener>
{
    public bool OnGoingPreGameTutorial { get; set; }

    protected override void Awake()
    {
        base.Awake();

        OnGoingPreGameTutorial = false;
    }

    public override void OnOverlayChange(ICanvasInteractable p_canvas, int p_overlayCount)
    {
        base.OnOverlayChange(p_canvas, p_overlayCount);

        // Checks run in order. An ongoing pre-game tutorial overrides every overlay. The stack
        // mode applies only to overlays not named earlier, and only when more than one is open,
        // before the title and home fallbacks.
        if (OnGoingPreGameTutorial)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Transition);
        }
        else if (p_canvas as LoadingOverlay != null)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Loading);
        }
        else if (p_canvas as SettingsOverlay != null ||
                 p_canvas as CreditsOverlay != null ||
                 p_canvas as CloudOverlay != null ||
                 p_canvas as ConfirmationOverlay != null ||
                 p_canvas as PromptOverlay != null ||
                 p_canvas as PurchaseBoosterOverlay != null ||
                 p_canvas as BoughtBoosterOverlay != null ||
                 p_canvas as EventChallengeOverlay != null ||
                 p_canvas as CYVERALoginOverlay != null ||
                 p_canvas as ConnectOverlay != null ||
                 p_canvas as CardPackOpenOverlay != null ||
                    p_canvas as ShopPortalOverlay != null ||
                 p_canvas as GiftOverlay != null)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.NoBack);
        }
        else if (p_canvas as CardPackShopOverlay != null ||
                 p_canvas as SelectBoostsOverlay != null ||
                 p_canvas as ShopOverlay != null )
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Shop);
        }
        else if (p_overlayCount > 1)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Stack);
        }
        else if (p_canvas as TitleOverlay != null)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Title);
        }
        else
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Home);
        }
    }

    //This is used to identify which level to play and what to load...
    public void PlayBall()
    {
        GameLoopMngr.Instance.SwitchScreen("GameScreenLoader");
    }

    public void SetLevel(int p_iGameID)
    {
        PlayerPrefs.SetInt("CurrentGame", p_iGameID);
        // Games are grouped in fives, so game 12 is stored with map level 2.
        PlayerPrefs.SetInt("CurrentMapLevel", p_iGameID / 5);
    }

    public void SetStadium(int p_iStadiumID)
    {
        UnityEngine.PlayerPrefs.SetInt("CurrentStadium", p_iStadiumID);
        BaseCanvas<StadiumSelectOverlay>.Instance.Close();

        BaseCanvas<CardsAndBoostsOverlay>.Instance.Open();

        // The stadium is read back right after being written, so it equals p_iStadiumID. Its
        // per-stadium key, such as "CurrentGame2", gives the saved game, which defaults to 0, and
        // one is added to it.
        int iCurrStadium = UnityEngine.PlayerPrefs.GetInt("CurrentStadium", 0);
        int iCurrGame = UnityEngine.PlayerPrefs.GetInt("CurrentGame" + iCurrStadium, 0) + 1;

        // Only ever lowers CurrentGamePerStage. With a saved value of 3, the game is 4, so a
        // current 7 becomes 4 and PlayerPrefs stores game 3, while a current 2 is left unchanged.
        if (iCurrGame<NonMonoManager<GameMngr>.Instance.CurrentGamePerStage)
        {
            SetLevel(iCurrGame - 1);
            NonMonoManager<GameMngr>.Instance.CurrentGamePerStage = iCurrGame;
        }

        NonMonoManager<GameMngr>.Instance.CurrentStage = iCurrStadium;
        // The one-star score is looked up with the stadium number plus one. The mode switch then
        // replaces it with the opponent's score for a challenger match, or with 0 for modes other
        // than single player.
        NonMonoManager<GameMngr>.Instance.TargetScore = StadiumDataMngr.Instance.GetScoreData(iCurrStadium + 1,
                                                                                             NonMonoManager<GameMngr>.Instance.CurrentGamePerStage,
                                                                                             StarType.eONE);
        switch(Profile.GetGameMode())
        {
            case GameMode.SinglePlayer:
                SaveMngr.Instance.GetSpecificGameDistance(NonMonoManager<GameMngr>.Instance.CurrentStage + 1, NonMonoManager<GameMngr>.Instance.CurrentGamePerStage);
                break;
            case GameMode.MPChallenger:
                NonMonoManager<GameMngr>.Instance.TargetScore = MultiplayerDataManager.Instance().GetCurrentChallenge().GetOpponentScore();
                break;
            default:
                NonMonoManager<GameMngr>.Instance.TargetScore = 0;
                break;
        }

        Analytics.StadiumSelect(p_iStadiumID, NonMonoManager<GameMngr>.Instance.CurrentGamePerStage);

    }

    public void UnlockStadium(int p_iStadiumID)
    {
        UnityEngine.PlayerPrefs.SetInt("PrevStadium", p_iStadiumID);
        UnityEngine.PlayerPrefs.SetInt("PrevGame", 0);
        UnityEngine.PlayerPrefs.SetInt("CurrentGame" + p_iStadiumID, 0);

        // The stadium is passed to SaveMngr as p_iStadiumID + 1, matching SetStadium's lookups.
        SaveMngr.Instance.SetStadium(p_iStadiumID + 1, 1,0, 0, 0, true);
        SaveMngr.Instance.SaveProgress();
        // Mathf.Max stops the notified and claimed markers from moving back when an earlier
        // stadium is unlocked.
        SaveMngr.Instance.StadiumNotified = Mathf.Max(SaveMngr.Instance.StadiumNotified, p_iStadiumID);
        SaveMngr.Instance.StadiumClaimed = Mathf.Max(SaveMngr.Instance.StadiumClaimed, p_iStadiumID);
        SaveMngr.Instance.SaveMiscData();
    }
}
