/*
 * Shows the end-of-game result screen: the score against the goal, the game number, the stadium
 * name, and stars that depend on the star count from GameMngr. Open fills the texts, plays the win
 * or lose effects and sounds, and sends analytics. It then may delay opening a stadium
 * notification or a rate prompt, and it hides the Next button while one of those is pending.
 * OnClickNext closes the screen and hands over to the pack reward or end-game reward overlay.
 * Close clears the ScoreMngr score, so the score texts must be filled before Close runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameOverlay : BaseOverlay<EndGameOverlay>
{
    [SerializeField]    private Text m_textScore;
    [SerializeField]    private Text m_textGoal;
    [SerializeField]    private Text m_textGame;
    [SerializeField]    private Text m_textStadiumName;
    [SerializeField]    private EndGameStar m_imgStarL;
    [SerializeField]    private EndGameStar m_imgStarC;
    [SerializeField]    private EndGameStar m_imgStarR;
    [SerializeField]    private GameObject m_rays;
    [SerializeField]    private GameObject m_btnNext;

    private FireworksParticle m_fireworks;

    /// <summary>
    /// Loads the fireworks camera prefab once per overlay, so every later Open or Close only shows,
    /// plays or hides this one instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_fireworks = Utilities.InstantiateResource<FireworksParticle>("Prefabs/GameScreen/FireworksCamera");
    }

    /// <summary>
    /// The fireworks object is not a child of the overlay, so it has to be destroyed here along
    /// with it.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(m_fireworks!=null)Destroy(m_fireworks.gameObject);
    }

    /// <summary>
    /// The device back button does the same as pressing Next.
    /// </summary>
    protected override void CheckDeviceBackButton()
    {
        if(ShouldTriggerBackButton())
        {
            OnClickNext();
        }
    }

    /// <summary>
    /// The "n0" format adds group separators and no decimals. In a culture such as en-US, 12345
    /// becomes "12,345".
    /// </summary>
    public override void Open()
    {
        base.Open();
        m_textGoal.text = NonMonoManager<GameMngr>.Instance.TargetScore.ToString("n0");
        m_textScore.text = NonMonoManager<ScoreMngr>.Instance.TotalScore().ToString("n0");
        m_textGame.text = "GAME " + NonMonoManager<GameMngr>.Instance.CurrentGamePerStage;
        // The current stage indexes Constants.STADIUM_NAME directly, so it must lie within that
        // array's bounds.
        m_textStadiumName.text = Constants.STADIUM_NAME[NonMonoManager<GameMngr>.Instance.CurrentStage];

        ShowStars();
        // The fireworks are shown on every result, but they only play and the win sounds only
        // sound when at least one star was earned.
        m_fireworks.Show();
        if(NonMonoManager<GameMngr>.Instance.GetStars() > 0)
        {
            m_fireworks.Play();
            SfxMngr.PlaySfxClip(SfxClipType.CrowdCheer);
            SfxMngr.PlaySfxClip(SfxClipType.Fireworks, 1);
            SfxMngr.PlaySfxUI(SfxUiType.FanfareWin);
        }
        else
        {
            SfxMngr.PlaySfxClip(SfxClipType.CrowdAww);
            SfxMngr.PlaySfxClip(SfxClipType.VoOut);
            SfxMngr.PlaySfxUI(SfxUiType.FanfareLose);
        }

        // The cost is the three-star score for stage + 1 and the current game. The failure event
        // reports it with the pitches used, counting both played and bought pitches.
        int stage = NonMonoManager<GameMngr>.Instance.CurrentStage;
        int game = NonMonoManager<GameMngr>.Instance.CurrentGamePerStage;
        int currentPitch = NonMonoManager<GameMngr>.Instance.CurrentPitch;
        int cost = StadiumDataMngr.Instance.GetScoreData(stage + 1,game,StarType.eTHREE);
        if(NonMonoManager<GameMngr>.Instance.endGame == EndGameType.EGT_LOSE_GAME)
        {
            Analytics.GameFailed(stage, game, currentPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches, cost);
        }
        else
        {
            Analytics.GameCompleted(stage, game, NonMonoManager<ScoreMngr>.Instance.TotalScore());
            Analytics.GameCompletedStar(stage, game, NonMonoManager<GameMngr>.Instance.GetStars());
        }

        // Next starts out visible. One of the branches below may hide it again until a delayed
        // overlay takes over.
        m_btnNext.SetActive(true);

        // A stadium notification has priority over the rate prompt. It opens only when the next
        // game unlocks and the notification for the following stage has not been shown yet.
        if(NonMonoManager<GameMngr>.Instance.WillUnlockNextGame() && !StadiumNotifOverlay.IsShownAlready(NonMonoManager<GameMngr>.Instance.CurrentStage + 1))
        {
            m_btnNext.SetActive(false);
            Invoke("DelayedOpenStadiumNotif", GetAnimationDelay());
        }
        else if(NonMonoManager<GameMngr>.Instance.GetStars() >= 1)
        {
            ShowRateThisApp();
        }

        // The just-consumed boost check runs before the current boost is consumed, so it sees the
        // state from before this consumption.
        ConsumableMngr.CheckHadJustConsumedBoost();
        ConsumableMngr.ConsumeCurrentBoost();
    }

    private void DelayedOpenStadiumNotif()
    {
        BaseCanvas<StadiumNotifOverlay>.Instance.Open(NonMonoManager<GameMngr>.Instance.CurrentStage + 1);
    }


    /// <summary>
    /// The score is cleared and the fireworks hidden before the base close, so nothing from this
    /// result carries over to the next game.
    /// </summary>
    public override void Close()
    {
        NonMonoManager<ScoreMngr>.Instance.ClearScore();
        m_fireworks.Hide();
        base.Close();
    }

    /// <summary>
    /// Close runs first, which clears the score, and only then does the next overlay open.
    /// </summary>
    public void OnClickNext()
    {
        Close();

        if(PackRewardOverlay.HasCardPackReward())
            BaseCanvas<PackRewardOverlay>.Instance.Open();
        else
            BaseCanvas<EndGameRewardOverlay>.Instance.Open();
    }

    /// <summary>
    /// All stars and the rays are hidden first, so reopening never leaves stars from an earlier
    /// result. The count fills the stars left to right. For example, 2 animates the left and centre
    /// stars. Only 3 also turns on the rays, and 0 shows nothing.
    /// </summary>
    public void ShowStars()
    {
        m_imgStarL.Hide();
        m_imgStarC.Hide();
        m_imgStarR.Hide();
        m_rays.SetActive(false);

        int num = NonMonoManager<GameMngr>.Instance.GetStars();

        if(num == 3)
        {
            m_imgStarL.Animate();
            m_imgStarC.Animate();
            m_imgStarR.Animate();
            m_rays.SetActive(true);
        }
        else if(num == 2)
        {
            m_imgStarL.Animate();
            m_imgStarC.Animate();
        }
        else if(num == 1)
        {
            m_imgStarL.Animate();
        }
    }

    /// <summary>
    /// Re-shows Next and starts push notification setup.
    /// </summary>
    private void DelayedShowInitialNotifConfirmation()
    {
        m_btnNext.SetActive(true);

        //  Display notifications for push
        CYVERAPushNotification.Init();
        Debug.LogError("PUSH");
    }

    /// <summary>
    /// Works only while the player has not rated and is online. Each qualifying call raises a
    /// stored counter, and the prompt appears once the counter has reached 4. Starting from 0,
    /// calls one to four raise it to 4, and the fifth call resets it to 0 and schedules the prompt.
    /// </summary>
    public void ShowRateThisApp()
    {
        if((!Profile.HasRated()) && (Utilities.CheckForInternet()))
        {
            int rateTickCount = Profile.GetRateTickCount();
            if(rateTickCount >= 4)
            {
                Profile.SetRateTickCount(0);
                //before the rate this app is shown, disable the next button so no soft reset occurs
                m_btnNext.SetActive(false);
                Invoke("DelayedOpenRateThisApp", GetAnimationDelay());
            }
            else Profile.SetRateTickCount(rateTickCount + 1);
        }
    }

    /// <summary>
    /// Checks that the rate overlay instance exists before opening it.
    /// </summary>
    private void DelayedOpenRateThisApp()
    {
        if(BaseCanvas<RateOverlay>.Instance != null)
        {
            BaseCanvas<RateOverlay>.Instance.Open();
        }
    }

    /// <summary>
    /// Restores the Next button that Open or ShowRateThisApp hid while waiting on another overlay.
    /// </summary>
    public void CallbackEnableNextButton()
    {
        m_btnNext.SetActive(true);
    }


    /// <summary>
    /// Waits half a second per star on top of 1.5 seconds, so the star animations finish first.
    /// With 2 stars: 1.5 + 2 × 0.5 = 2.5 seconds.
    /// </summary>
    private float GetAnimationDelay()
    {
        return 1.5f + NonMonoManager<GameMngr>.Instance.GetStars() * 0.5f;
    }
}
