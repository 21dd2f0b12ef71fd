/*
 * Shows and grants end-of-game rewards in two display groups: the first is for the achievement
 * reward and the second for the level reward. Open credits the level coins and bucks, saves player
 * data, and animates the groups that have content. While they animate, a blocker stops input, and
 * afterwards either a rewarded-video offer or interaction follows. A successful rewarded video
 * leads to OnRewardsDoubled, which credits the cached achievement rewards and, in single player,
 * the level rewards a second time. Next and Retry may first pass through a boost offer before
 * closing and loading the following game or restarting this one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndGameRewardOverlay : BaseAnimatedOverlay<EndGameRewardOverlay>
{
    [SerializeField]    private GameObject m_groupTemplate;
    [SerializeField]    private Transform m_parent;
    [SerializeField]    private GameObject m_groupNone;
    [SerializeField]    private GameObject m_btnNext;
    [SerializeField]    private GameObject m_grpSingleplayer;
    [SerializeField]    private GameObject m_grpMultiplayer;
    [SerializeField]    private GameObject m_blocker;

    /// <summary>
    /// Index 0 is the template's own group and index 1 is the clone made in Awake. Open fills them
    /// by index, so the list must hold at least two.
    /// </summary>
    private List<EndGameRewardGroup> m_groups;
    /// <summary>
    /// Holds the level reward credited by the last Open, so that OnRewardsDoubled can credit the
    /// same amounts again.
    /// </summary>
    private int m_starRewardCoins;
    private int m_starRewardBucks;

    protected override void Awake()
    {
        base.Awake();

        // The template itself becomes group 0. The loop adds exactly one clone under m_parent,
        // giving two groups in total.
        m_groups = new List<EndGameRewardGroup>();
        m_groups.Add(m_groupTemplate.GetComponent<EndGameRewardGroup>());

        for(int i = 0 ; i < 1 ; i++)
        {
            Transform tr = (Instantiate((GameObject)m_groupTemplate) as GameObject).transform;
            tr.SetParent(m_parent,false);
            m_groups.Add(tr.GetComponent<EndGameRewardGroup>());
        }
    }

    /// <summary>
    /// While the ad offer is open, back counts as skipping it. Otherwise back acts like Next, which
    /// may bring up the boost offer first.
    /// </summary>
    protected override void CheckDeviceBackButton()
    {
        if(ShouldTriggerBackButton())
        {
            if(AdsSubOverlay.Instance.IsOpen)
            {
                AdsSubOverlay.Instance.OnClickSkip();
            }
            else OnClickNext();
        }
    }

    /// <summary>
    /// The single-player and multiplayer button groups are exclusive. Exactly one of them is active
    /// after this.
    /// </summary>
    public override void Open()
    {
        base.Open();

        if(Utilities.IsSinglePlayer())
        {
            m_grpSingleplayer.SetActive(true);
            m_grpMultiplayer.SetActive(false);
        }
        else
        {
            m_grpSingleplayer.SetActive(false);
            m_grpMultiplayer.SetActive(true);
        }

        m_btnNext.SetActive(true);

        // Resetting the cached amounts and every group means a reopen never shows or doubles
        // rewards from an earlier game.
        m_starRewardCoins = 0;
        m_starRewardBucks = 0;

        foreach (EndGameRewardGroup group in m_groups)
        {
            group.ResetContent();
        }

        if(Utilities.HasAchievementReward())
        {
            m_groups[0].SetContent(true);
        }

        // The level reward is credited to the player right away, in both single and multiplayer.
        // The amounts are kept for a possible doubling.
        if(Utilities.HasLevelReward())
        {
            m_groups[1].SetContent(false);
            LevelRewardData levelData = NonMonoManager<GameMngr>.Instance.GetRewards();
            m_starRewardCoins = levelData.iCoins;
            m_starRewardBucks = levelData.iBucks;
            if(m_starRewardCoins > 0)
            {
                NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(m_starRewardCoins, true);
            }
            if(m_starRewardBucks > 0)
            {
                NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(m_starRewardBucks);
            }

            Analytics.RecordRewards(Analytics.RewardType.RewardEndGame);
        }

        // Walks from the last group backwards and stops at the first group for which SetAsEnd
        // returns true.
        for(int i = m_groups.Count - 1 ; i >= 0 ; i--)
        {
            if(m_groups[i].SetAsEnd())
            {
                break;
            }
        }

        bool hasReward = Utilities.HasSomethingToReward();

        // With nothing to reward, the "none" group shows and the blocker is lifted at once.
        // Otherwise the blocker stays until DelayedOpen runs after the animations.
        m_groupNone.SetActive(!hasReward);
        EnableInteraction(!hasReward);

        // After a lost game, Next is hidden, so the remaining ways on are the other buttons, such
        // as Retry, Home or Equip.
        if(NonMonoManager<GameMngr>.Instance.endGame == EndGameType.EGT_LOSE_GAME)
        {
            m_btnNext.SetActive(false);
        }

        // These calls run after the level reward has been credited, so the saved player data
        // includes it.
        SaveMngr.Instance.AddCurrency(Currency.eCOINS);
        SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
        SaveMngr.Instance.SavePlayerData();

        if(hasReward)
        {
            float delay = AnimateGroups();
            Invoke("DelayedOpen", delay);
        }

        if(Utilities.IsSinglePlayer())
        {
            NonMonoManager<GameMngr>.Instance.ReportAchievementAndLeaderboard();
        }
    }

    /// <summary>
    /// Only groups whose AnimateIn returns true get a stagger slot, so their index counts 0, 1, 2
    /// and so on. The return value is the time until the last one finishes: (n − 1) × (IN + STAY) +
    /// IN for n animated groups. With n = 2 that is IN + STAY + IN. With n = 0 the sum is IN − (IN
    /// + STAY), which Max raises to 0 whenever it falls below 0.
    /// </summary>
    private float AnimateGroups()
    {
        int index = 0;
        foreach(EndGameRewardGroup group in m_groups)
        {
            if(group.AnimateIn(index))
            {
                index++;
            }
        }

        return Mathf.Max(0,(index - 1) * (EndGameRewardGroup.ANIM_DURATION_IN +
                                          EndGameRewardGroup.ANIM_DURATION_STAY) +
                                          EndGameRewardGroup.ANIM_DURATION_IN);
    }

    /// <summary>
    /// Runs when the reward animations end. If a rewarded video can be shown, the ad offer opens
    /// and the blocker stays up. Otherwise input is allowed straight away.
    /// </summary>
    private void DelayedOpen()
    {
        if(AdsMngr.Instance.IsRewardedVideoAvailable())
        {
            AdsSubOverlay.Instance.Open();
        }
        else EnableInteraction(true);
    }

    /// <summary>
    /// Enabling input means hiding the blocker, and disabling it means showing the blocker.
    /// </summary>
    public void EnableInteraction(bool p_bEnable)
    {
        m_blocker.SetActive(!p_bEnable);
    }

    /// <summary>
    /// Input is allowed again whether or not the video succeeded. On success, the displays are
    /// doubled and animated again, and the blocker is lifted once more after that animation time.
    /// The cached achievement rewards are credited now. The level reward was already paid in Open,
    /// and in single player it is added once more, which doubles it.
    /// </summary>
    public void OnRewardsDoubled(bool p_bSuccess)
    {
        EnableInteraction(true);

        if(!p_bSuccess)
            return;

        foreach(EndGameRewardGroup group in m_groups)
        {
            group.DoubleTheDisplay();
        }

        float delay = AnimateGroups();
        Invoke("DelayedDoubleRewards", delay);

        if(NonMonoManager<GameMngr>.Instance.CachedAchRewardCoins > 0)
        {
            NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(NonMonoManager<GameMngr>.Instance.CachedAchRewardCoins, true);
        }

        if(NonMonoManager<GameMngr>.Instance.CachedAchRewardBucks > 0)
        {
            NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(NonMonoManager<GameMngr>.Instance.CachedAchRewardBucks);
        }

        if(Utilities.IsSinglePlayer())
        {
            if(m_starRewardCoins > 0)
            {
                NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(m_starRewardCoins, true);
            }

            if(m_starRewardBucks > 0)
            {
                NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(m_starRewardBucks);
            }
        }

        Analytics.RecordRewards(Analytics.RewardType.RewardAds);

        Analytics.GameClickDoubleRewards(NonMonoManager<GameMngr>.Instance.CurrentStage, NonMonoManager<GameMngr>.Instance.CurrentGamePerStage, NonMonoManager<GameMngr>.Instance.CurrentPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches);
    }

    private void DelayedDoubleRewards()
    {
        EnableInteraction(true);
    }

    public void OnClickHome()
    {
        BaseCanvas<ConfirmationOverlay>.Instance.Open("Quit Game?","Do you want to return to main menu?",ConfirmQuitGame);
    }

    /// <summary>
    /// Before the main menu loads, the scores and pitch are reset and the camera returns to its
    /// start position, so the next session starts fresh.
    /// </summary>
    private void ConfirmQuitGame()
    {
        AdsMngr.Instance.CheckForInterstitial();
        NonMonoManager<ScoreMngr>.Instance.ClearScore();
        NonMonoManager<ScoreMngr>.Instance.ResetForHit();
        NonMonoManager<ScoreMngr>.Instance.ResetTotalScore();
        NonMonoManager<GameMngr>.Instance.ResetPitch();
        Camera.main.GetComponent<CamLookAtBall>().ResetCamera();
        BaseEventListener<InGameEventListener>.Instance.BackToMainMenu();
    }

    public void OnClickEquip()
    {
        OpenCardsAndBoostsOverlay();
    }

    /// <summary>
    /// Next and Retry both go through the boost offer, which may run them later or not at all.
    /// </summary>
    public void OnClickNext()
    {
        CheckForBoostOffer(Next);
    }
    /// <summary>
    /// Multiplayer skips the boost offer and opens the multiplayer result screen if one exists.
    /// </summary>
    public void OnClickNextMultiplayer()
    {
        Close();
        if(BaseCanvas<MPEndGameOverlay>.Instance != null)
        {
            BaseCanvas<MPEndGameOverlay>.Instance.Open();
        }
    }

    /// <summary>
    /// Finishing a stage or the whole game advances the stage. Any other result loads the next game
    /// within the current stage.
    /// </summary>
    private void Next()
    {
        Close();

        if(NonMonoManager<GameMngr>.Instance.endGame == EndGameType.EGT_NEXT_STAGE || NonMonoManager<GameMngr>.Instance.endGame == EndGameType.EGT_END_GAME)
        {
            NonMonoManager<GameMngr>.Instance.NextStage();
        }
        else BaseEventListener<InGameEventListener>.Instance.LoadNextGame();

        AdsMngr.Instance.CheckForInterstitial();
    }

    public void OnClickRetry()
    {
        CheckForBoostOffer(Retry);
    }

    /// <summary>
    /// The restart analytics use the same three-star cost for stage + 1 as the failure event, plus
    /// the pitches played and bought.
    /// </summary>
    private void Retry()
    {
        Close();

        int stage = NonMonoManager<GameMngr>.Instance.CurrentStage;
        int game = NonMonoManager<GameMngr>.Instance.CurrentGamePerStage;
        int currentPitch = NonMonoManager<GameMngr>.Instance.CurrentPitch;
        int cost = StadiumDataMngr.Instance.GetScoreData(stage + 1,game,StarType.eTHREE);
        Analytics.GameRestarted(stage,game,currentPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches,cost);

        AdsMngr.Instance.CheckForInterstitial();
        NonMonoManager<ScoreMngr>.Instance.ClearScore();
        NonMonoManager<ScoreMngr>.Instance.ResetForHit();
        NonMonoManager<ScoreMngr>.Instance.ResetTotalScore();
        BaseEventListener<InGameEventListener>.Instance.RestartGame();
    }

    /// <summary>
    /// If the boost just ran out and the stage is not finished, a confirmation offers Equip, which
    /// opens the cards overlay, or "I Got This!", which runs p_callback. A lost game without that
    /// condition goes straight to the cards overlay and never runs p_callback. Any other result
    /// runs p_callback at once.
    /// </summary>
    private void CheckForBoostOffer(System.Action p_callback)
    {
        // Check for boost
        if((ConsumableMngr.HadJustEmptiedBoost()) && (NonMonoManager<GameMngr>.Instance.endGame != EndGameType.EGT_NEXT_STAGE && NonMonoManager<GameMngr>.Instance.endGame != EndGameType.EGT_END_GAME))
        {
            BaseCanvas<ConfirmationOverlay>.Instance.Open("Caution","Looks like you ran out of boosts. Buy one and get back into the game!",OpenCardsAndBoostsOverlay,p_callback,true);
            BaseCanvas<ConfirmationOverlay>.Instance.SetButtonText("Equip","I Got This!");
        }
        else if(NonMonoManager<GameMngr>.Instance.endGame == EndGameType.EGT_LOSE_GAME)
        {
            OpenCardsAndBoostsOverlay();
        }
        else p_callback();
    }

    /// <summary>
    /// The cards overlay is told whether it was opened after a loss or after a success.
    /// </summary>
    private void OpenCardsAndBoostsOverlay()
    {
        if(NonMonoManager<GameMngr>.Instance.endGame == EndGameType.EGT_LOSE_GAME)
        {
            BaseCanvas<CardsAndBoostsOverlay>.Instance.Open(CardsAndBoostsOverlay.OpenFrom.Game_EndRetry);
        }
        else
        {
            BaseCanvas<CardsAndBoostsOverlay>.Instance.Open(CardsAndBoostsOverlay.OpenFrom.Game_EndSuccess);
        }
    }
}
