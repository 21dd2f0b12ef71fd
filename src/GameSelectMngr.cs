/*
 * Drives one stadium's panel on the game-selection screen. It builds a row of per-game toggles,
 * fills them from saved stadium data, and handles selecting, unlocking and buying the stadium.
 * SetupGames creates the toggles. LoadData then stores the saved info, totals its stars and calls
 * LoadUnlockedGames, which enables the toggles the player has reached. Each enabled toggle is
 * wired to update the goal score, the reward preview and the chosen level. Unlocking, by button or
 * by purchase, opens the unlock canvas and marks the stadium overlay busy. After a fixed delay,
 * DelayedUnlock switches the panel to its unlocked look and reloads the games.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class GameSelectMngr : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Cast to int for every lookup. Saved-data, score and reward lookups use this value plus one.
    /// Names, costs and listener calls use it as is, and analytics calls use it minus one.
    /// </summary>
    [SerializeField]
    private Stadiums m_selectedStadium;
    /// <summary>
    /// Shows the star count of whichever game toggle was last switched on.
    /// </summary>
    [SerializeField]
    private StarDisplayMngr m_currGameStarDispMngr;
    [SerializeField]
    private Text m_textGameLabel;
    [SerializeField]
    private Text m_txtBestScore;
    [SerializeField]
    private Text m_txtStadiumName;
    [SerializeField]
    private Image m_imgBanner;
    [SerializeField]
    private Image m_imgLogo;
    [SerializeField]
    private Button m_btnBuy;
    [SerializeField]
    private Button m_btnSelect;
    [SerializeField]
    private Button m_btnUnlock;
    /// <summary>
    /// Template toggle: SetupGames uses it as game 1 and clones it for the others.
    /// </summary>
    [SerializeField]
    private Toggle m_tglSelectGame;
    /// <summary>
    /// Parent of the game toggles; LoadUnlockedGames treats child i as game i + 1.
    /// </summary>
    [SerializeField]
    private Transform m_gameSelectContainer;
    [SerializeField]
    private GameObject m_objLockMsg;
    [SerializeField]
    private GameObject m_objScoreData;
    [SerializeField]
    private GameObject m_objTotalStars;
    [SerializeField]
    private GameObject m_objDimLock;
    [SerializeField]
    private GameObject m_objIconLock;

    /// <summary>
    /// These three sprites are used only on milestone game toggles: silver as the disabled sprite,
    /// blue as the background and gold as the checkmark.
    /// </summary>
    [SerializeField]
    private Sprite m_spriteSilver;
    [SerializeField]
    private Sprite m_spriteGold;
    [SerializeField]
    private Sprite m_spriteBlue;

    /// <summary>
    /// Saved stadium state; its bUnlock and iGame decide which toggles become interactable.
    /// </summary>
    private SavedStadiumInfo m_stadiumInfo;
    /// <summary>
    /// Per-game saved data keyed by game number starting at 1, taken from m_stadiumInfo.DictData in
    /// LoadData.
    /// </summary>
    private Dictionary<int, SavedStadiumData> m_dictGameData;

    /// <summary>
    /// Zero-based toggle index to preselect after an unlock; DelayedUnlock reads it from the
    /// PrevGame preference, clamped to 0..19.
    /// </summary>
    public int PrevGameUnlocked { get; set; }
    /// <summary>
    /// When false, OnClickSelectBtn returns without doing anything.
    /// </summary>
    public bool InteractableSelectBtn { get; set; }
    public ScrollSnap StadiumSelectScrollSnap { get; set; }

    public Image StadiumBanner
    {
        get { return m_imgBanner; }
    }

    public Image StadiumLogo
    {
        get { return m_imgLogo; }
    }

    public Text StadiumName
    {
        get { return m_txtStadiumName; }
    }

    public Text BestScore
    {
        get { return m_txtBestScore; }
        set { m_txtBestScore = value; }
    }

    public Button SelectButton
    {
        get { return m_btnSelect; }
    }

    public Button BuyButton
    {
        get { return m_btnBuy; }
    }

    public Button UnlockButton
    {
        get { return m_btnUnlock; }
    }

    /// <summary>
    /// Buy button on another stadium's panel; DelayedUnlock activates it and refreshes that panel
    /// once this stadium unlocks.
    /// </summary>
    public Button NextStadiumBuyButton { get; set; }

    public Transform GameSelectContainer
    {
        get { return m_gameSelectContainer; }
    }

    public GameObject LockMsg
    {
        get { return m_objLockMsg; }
    }

    public GameObject ScoreData
    {
        get { return m_objScoreData; }
    }

    public GameObject TotalStars
    {
        get { return m_objTotalStars; }
    }

    public GameObject DimLock
    {
        get { return m_objDimLock; }
    }

    public GameObject IconLock
    {
        get { return m_objIconLock; }
    }

    public Stadiums SelectedStadium
    {
        get { return m_selectedStadium; }
        set { m_selectedStadium = value; }
    }

    /// <summary>
    /// Picked by LoadUnlockedGames when reloading after an unlock. DelayedUnlock switches it on,
    /// which fires its listener and selects that game.
    /// </summary>
    public Toggle PrevGameSelectedToggle { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Hides the dim overlay, the lock icon and the lock message when the panel is created.
    /// </summary>
    private void Awake()
    {
        m_objDimLock.SetActive(false);
        m_objIconLock.SetActive(false);
        m_objLockMsg.SetActive(false);
    }

    /// <summary>
    /// Clears the overlay's opened-from-title flag and sets single-player mode before telling the
    /// menu listener which stadium was chosen.
    /// </summary>
    public void OnClickSelectBtn()
    {
        if (!InteractableSelectBtn) return;

        BaseCanvas<CardsAndBoostsOverlay>.Instance.OpenFromTitleOverlay = false;
        Profile.SetGameMode(GameMode.SinglePlayer);
        BaseEventListener<MainMenuEventListener>.Instance.SetStadium((int)m_selectedStadium);
    }

    /// <summary>
    /// Unlocks through the menu listener without spending any currency, unlike
    /// ConfirmUnlockStadium. The unlock canvas's end callback clears the busy state, while
    /// DelayedUnlock changes the panel after 1.583 s.
    /// </summary>
    public void OnClickUnlockBtn()
    {
        BaseEventListener<MainMenuEventListener>.Instance.UnlockStadium((int)m_selectedStadium);
        m_objIconLock.SetActive(false);
        GameServiceHelper.ReportUnlockAllStadium();

        BaseCanvas<StadiumSelectOverlay>.Instance.SetBusy(true);
        BaseCanvas<UnlockStadiumCanvas>.Instance.Open(OnUnlockAnimEnded);
        // Invoke finds the method by its name string, so renaming DelayedUnlock stops the delayed
        // switch without a compile error.
        Invoke("DelayedUnlock", 1.583f);
        Analytics.UnlockStadium((int)m_selectedStadium - 1);
    }

    /// <summary>
    /// Callback from the unlock canvas; releases the busy state set when the unlock started.
    /// </summary>
    void OnUnlockAnimEnded()
    {
        BaseCanvas<StadiumSelectOverlay>.Instance.SetBusy(false);
    }

    /// <summary>
    /// Asks for confirmation, showing the stadium name and its bucks cost. Confirming runs
    /// ConfirmUnlockStadium; cancelling only records analytics.
    /// </summary>
    public void OnClickBuy()
    {
        Analytics.StadiumBuyAttempt((int)m_selectedStadium - 1);
        BaseCanvas<ConfirmationOverlay>.Instance.Open("Buy Stadium", "Buy " + Constants.STADIUM_NAME[(int)m_selectedStadium] + " for " + SaveMngr.Instance.GetStadiumBucksCost((int)m_selectedStadium) + " MLBucks?",
                                                    ConfirmUnlockStadium, CancelStadiumPurchase, false);
        BaseCanvas<ConfirmationOverlay>.Instance.SetWillAnimateAtClose(false);
    }

    private void CancelStadiumPurchase()
    {
        Analytics.StadiumBuyCancelled((int)m_selectedStadium - 1);
    }

    /// <summary>
    /// If the player's bucks are below the unlock cost, it shows the currency prompt, which can
    /// lead to OpenShop, and changes nothing else. For example, with 40 bucks and a cost of 50 only
    /// the prompt appears. Otherwise it unlocks, deducts the cost, saves, records analytics and
    /// runs the same animation path as OnClickUnlockBtn.
    /// </summary>
    private void ConfirmUnlockStadium()
    {
        if (NonMonoManager<PlayerDataMngr>.Instance.Bucks < Constants.COST_UNLOCK_STADIUM[(int)m_selectedStadium])
        {
            Utilities.CurrencyConfirmation(true, OpenShop, null);
        }
        else
        {
            BaseEventListener<MainMenuEventListener>.Instance.UnlockStadium((int)m_selectedStadium);
            // The cost is deducted before SavePlayerData so the saved data holds the reduced
            // balance.
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerBucks(Constants.COST_UNLOCK_STADIUM[(int)m_selectedStadium]);
            SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
            SaveMngr.Instance.SavePlayerData();
            Analytics.RecordTransaction(Analytics.TransactionType.PurchaseStadium, Constants.STADIUM_NAME[(int)m_selectedStadium]);
            Analytics.UnlockStadium((int)m_selectedStadium - 1);
            Analytics.StadiumBuyConfirmed((int)m_selectedStadium - 1);
            m_objIconLock.SetActive(false);
            GameServiceHelper.ReportUnlockAllStadium();

            BaseCanvas<StadiumSelectOverlay>.Instance.SetBusy(true);
            BaseCanvas<UnlockStadiumCanvas>.Instance.Open(OnUnlockAnimEnded);
            Invoke("DelayedUnlock", 1.583f);
        }
    }

    /// <summary>
    /// Auto-scrolls the shop only when Utilities.OpenShop reports that it opened.
    /// </summary>
    public void OpenShop()
    {
        if (Utilities.OpenShop())
            BaseCanvas<ShopOverlay>.Instance.AutoScroll(true);
    }

    /// <summary>
    /// Switches the panel to its unlocked state: the banner is undimmed, Select replaces Unlock and
    /// Buy, and the score and star totals are shown.
    /// </summary>
    private void DelayedUnlock()
    {
        m_objDimLock.SetActive(false);
        m_imgBanner.color = new Color(1f, 1f, 1f);
        m_btnUnlock.gameObject.SetActive(false);
        m_btnBuy.gameObject.SetActive(false);
        m_btnSelect.gameObject.SetActive(true);
        m_objDimLock.SetActive(false);
        m_objLockMsg.SetActive(false);
        m_objScoreData.SetActive(true);
        m_objTotalStars.SetActive(true);

        // Also enables the other panel's buy button and refreshes its lock message, so that
        // panel's bucks text follows its now-active button.
        if (NextStadiumBuyButton != null)
        {
            NextStadiumBuyButton.interactable = true;
            NextStadiumBuyButton.gameObject.SetActive(true);
            NextStadiumBuyButton.GetComponentInParent<GameSelectMngr>().RefreshDisplay();
        }

        // Re-reads saved stadium info at index stadium + 1 so LoadUnlockedGames sees the new
        // unlock state.
        m_stadiumInfo = SaveMngr.Instance.GetCurrentStadiumData((int)m_selectedStadium + 1);
        // A missing key gives 0, the first game, and the clamp keeps any stored value within
        // 0..19.
        PrevGameUnlocked = Mathf.Clamp(PlayerPrefs.GetInt("PrevGame", 0), 0, 19);
        LoadUnlockedGames(true);

        // Unity's bool check skips this when no toggle was picked. Setting isOn fires the toggle's
        // listener if it was off.
        if (PrevGameSelectedToggle)
        {
            PrevGameSelectedToggle.isOn = true;
        }
    }

    /// <summary>
    /// Shows the bucks requirement only while this panel's buy button is active, and writes the
    /// star requirement naming the previous stadium. Mathf.Max keeps the name index at 0, so a
    /// stadium value of 0 names stadium 0 itself. The children are found by name, so renaming them
    /// breaks this.
    /// </summary>
    public void RefreshDisplay()
    {
        LockMsg.transform.FindChild("txtReqBucks").gameObject.SetActive(BuyButton.gameObject.activeSelf);
        LockMsg.transform.FindChild("txtReqStars").GetComponent<Text>().text = "This ballpark requires " + SaveMngr.Instance.GetStadiumStarCost((int)m_selectedStadium) + " stars from " + Constants.STADIUM_NAME[Mathf.Max((int)m_selectedStadium - 1, 0)] + " to unlock.";
    }

    /// <summary>
    /// Fills a reward label with what a game would still pay. When fewer than MAX_STARS stars are
    /// earned, it sums coins, bucks and cards for each higher star level. When all stars are
    /// earned, it sums coins over every star level and scales them by the replay multiplier. For
    /// example, if MAX_STARS were 3 and 1 star was earned, levels 2 and 3 are summed.
    /// </summary>
    private void FetchLevelRewards(int p_idx, int p_starCount, Transform p_rewardType, Text p_rewardValue)
    {
        // Every field is zeroed so the sums below start from 0.
        LevelRewardDataPerStadium fetcheddata;
        fetcheddata.iStadium = 0;
        fetcheddata.iGame = 0;
        fetcheddata.iStar = 0;
        fetcheddata.iCoin = 0;
        fetcheddata.iBucks = 0;
        fetcheddata.iCards = 0;
        fetcheddata.iBoosts = 0;
        fetcheddata.iPacks = 0;

        if (p_starCount < Constants.MAX_STARS)
        {
            for (int i = p_starCount + 1; i <= Constants.MAX_STARS; ++i)
            {
                LevelRewardDataPerStadium starRewardData;
                starRewardData.iStadium = 0;
                starRewardData.iGame = 0;
                starRewardData.iStar = 0;
                starRewardData.iCoin = 0;
                starRewardData.iBucks = 0;
                starRewardData.iCards = 0;
                starRewardData.iBoosts = 0;
                starRewardData.iPacks = 0;

                // Only star levels that have reward data add to the totals; a false return leaves
                // them unchanged.
                if (LevelRewardMngr.Instance.GetRewardData((int)m_selectedStadium + 1, p_idx, i, out starRewardData))
                {
                    fetcheddata.iCoin += starRewardData.iCoin;
                    fetcheddata.iBucks += starRewardData.iBucks;
                    fetcheddata.iCards += starRewardData.iCards;
                }
            }
        }
        else
        {
            // For milestone games, the replay reward is read from the game one before.
            var realIdx = p_idx;
            if (NonMonoManager<GameMngr>.Instance.IsMilestoneLevel(p_idx))
                realIdx -= 1;

            for (int i = 1; i <= Constants.MAX_STARS; ++i)
            {
                LevelRewardDataPerStadium starRewardData;
                starRewardData.iStadium = 0;
                starRewardData.iGame = 0;
                starRewardData.iStar = 0;
                starRewardData.iCoin = 0;
                starRewardData.iBucks = 0;
                starRewardData.iCards = 0;
                starRewardData.iBoosts = 0;
                starRewardData.iPacks = 0;

                if (LevelRewardMngr.Instance.GetRewardData((int)m_selectedStadium + 1, realIdx, i, out starRewardData))
                {
                    fetcheddata.iCoin += starRewardData.iCoin;
                }
            }

            // The scaled coin total is rounded to a whole number.
            fetcheddata.iCoin = Mathf.RoundToInt(fetcheddata.iCoin * Constants.REPLAY_LEVEL_REWARD_MULTIPLIER);
        }

        // Only one reward kind is shown, checked in the order coins, bucks, cards. Child 0 and
        // child 1 of the reward transform are toggled as its icon.
        if (fetcheddata.iCoin > 0)
        {
            p_rewardValue.text = fetcheddata.iCoin.ToString();
            p_rewardType.GetChild(0).gameObject.SetActive(true);
            p_rewardType.GetChild(1).gameObject.SetActive(false);
        }
        else if (fetcheddata.iBucks > 0)
        {
            p_rewardValue.text = fetcheddata.iBucks.ToString();
            p_rewardType.GetChild(0).gameObject.SetActive(false);
            p_rewardType.GetChild(1).gameObject.SetActive(true);
        }
        else if (fetcheddata.iCards > 0)
        {
            p_rewardValue.text = fetcheddata.iCards.ToString();
            p_rewardType.GetChild(0).gameObject.SetActive(true);
            p_rewardType.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            // With no reward, the icon children keep whatever state they already had.
            p_rewardValue.text = "0";
        }
    }

    /// <summary>
    /// Finds the goal and reward labels by child name. It first previews game 1's reward as if 2
    /// stars were earned and sets game 1's one-star target, then enables and wires each toggle the
    /// player has reached.
    /// </summary>
    private void LoadUnlockedGames(bool p_bIsPreviouslyPlayedStadium = false)
    {
        var goalScoreText = m_objScoreData.transform.FindChild("Goal").FindChild("Value").GetComponent<Text>();
        var rewardType = m_objScoreData.transform.FindChild("Reward").FindChild("Value");
        var rewardValue = rewardType.GetComponent<Text>();

        // Show rewards for the first game first
        FetchLevelRewards(1, 2, rewardType, rewardValue);

        // Until a toggle is chosen, the goal shown is game 1's one-star score.
        NonMonoManager<GameMngr>.Instance.TargetScore = StadiumDataMngr.Instance.GetScoreData((int)m_selectedStadium + 1, 1, StarType.eONE);
        goalScoreText.text = NonMonoManager<GameMngr>.Instance.TargetScore.ToString("n0");

        int childCount = m_gameSelectContainer.childCount;

        for (int i = 0; i < childCount; i++)
        {
            Toggle tglGame = m_gameSelectContainer.GetChild(i).GetComponent<Toggle>();

            // A toggle opens only if the stadium is unlocked, the stadium value does not exceed
            // StadiumClaimed, and its index is below iGame. For example, iGame 4 enables children
            // 0 to 3. Other toggles stay non-interactable from SetupGames.
            if (m_stadiumInfo.bUnlock && (int)m_selectedStadium <= SaveMngr.Instance.StadiumClaimed && i < m_stadiumInfo.iGame)
            {
                tglGame.interactable = true;

                var starDispMngr = tglGame.transform.FindChild("Stars").GetComponent<StarDisplayMngr>();
                // m_dictGameData must hold a key for each game number up to iGame, or this lookup
                // throws.
                int starCount = m_dictGameData[i + 1].iStars;
                starDispMngr.DisplayStars(starCount);

                tglGame.onValueChanged.AddListener((bool p_isOn) =>
                {
                    // Switching a toggle off is ignored; only the toggle being switched on updates
                    // the display.
                    if (!p_isOn) return;

                    // The game number is parsed from the object's name, which SetupGames sets to i
                    // + 1, so every toggle's name must be numeric.
                    int gameIndex = Convert.ToInt16(tglGame.gameObject.name);
                    int gameStarCount = m_dictGameData[gameIndex].iStars;

                    m_currGameStarDispMngr.SetStarCount(gameStarCount);

                    FetchLevelRewards(gameIndex, gameStarCount, rewardType, rewardValue);

                    // Stores the chosen game and its one-star target score on the game manager.
                    NonMonoManager<GameMngr>.Instance.CurrentGamePerStage = gameIndex;
                    NonMonoManager<GameMngr>.Instance.TargetScore = StadiumDataMngr.Instance.GetScoreData((int)m_selectedStadium + 1, NonMonoManager<GameMngr>.Instance.CurrentGamePerStage, StarType.eONE);
                    goalScoreText.text = NonMonoManager<GameMngr>.Instance.TargetScore.ToString("n0");

                    m_textGameLabel.text = "GAME " + gameIndex;

                    // The listener gets a zero-based level, one less than the game number, and the
                    // call is skipped if no listener exists.
                    if (BaseEventListener<MainMenuEventListener>.Instance)
                        BaseEventListener<MainMenuEventListener>.Instance.SetLevel(gameIndex - 1);
                }
                );

                // Select the last played game
                if (p_bIsPreviouslyPlayedStadium && i == PrevGameUnlocked)
                {
                    // i is zero-based, like PrevGameUnlocked.
                    PrevGameSelectedToggle = tglGame;
                }
            }
        }
    }

    /// <summary>
    /// Creates MAX_GAME_PER_STADIUM toggles. Index 0 reuses the template, and later ones are clones
    /// named and labelled with their game number. Each toggle sits at x = 95 + 150 * i, so game 1
    /// is at 95 and game 3 at 395. All start non-interactable until LoadUnlockedGames enables them.
    /// </summary>
    public void SetupGames()
    {
        for (int i = 0; i < Constants.MAX_GAME_PER_STADIUM; i++)
        {
            Toggle tgl;
            GameObject obj;

            if (i == 0)
            {
                obj = m_tglSelectGame.gameObject;
                tgl = m_tglSelectGame;
            }
            else
            {
                obj = Instantiate(m_tglSelectGame.gameObject) as GameObject;
                obj.name = (i + 1).ToString();
                // SetParent keeps the world transform by default, so the local scale is reset to 1
                // afterwards.
                obj.transform.SetParent(m_gameSelectContainer);
                obj.transform.localScale = Vector3.one;
                obj.transform.FindChild("Text").GetComponent<Text>().text = (i + 1).ToString();
                tgl = obj.GetComponent<Toggle>();

                // Milestone games get the silver, blue and gold sprites, plus a sparkle effect
                // from Resources that is parented to the toggle and centred on it.
                if (NonMonoManager<GameMngr>.Instance.IsMilestoneLevel(i + 1))
                {
                    SpriteState ss = new SpriteState();
                    ss.disabledSprite = m_spriteSilver;
                    tgl.spriteState = ss;

                    Image img = obj.transform.FindChild("Background").GetComponent<Image>();
                    img.sprite = m_spriteBlue;
                    img.transform.FindChild("Checkmark").GetComponent<Image>().sprite = m_spriteGold;

                    var anim = (Instantiate(Resources.Load("Prefabs/Particles/SparkleAnimContainer")) as GameObject).GetComponent<SparkleAnimMngr>();
                    anim.Setup();
                    RectTransform rt = anim.GetComponent<RectTransform>();
                    rt.SetParent(tgl.transform);
                    rt.anchoredPosition = Vector2.zero;
                    rt.localScale = Vector3.one;
                }
            }

            // Position the sprites
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(95 + 150 * i, 0);
            tgl.interactable = false;
        }
    }

    /// <summary>
    /// Stores the saved info and its per-game data, then sums stars over all games; an empty
    /// dictionary gives 0. It sends the total to the game manager and the total label, then loads
    /// the toggles, passing the flag on so the previous game can be picked.
    /// </summary>
    public void LoadData(SavedStadiumInfo p_stadiumInfo, bool p_bIsPreviouslyPlayedStadium = false)
    {
        m_stadiumInfo = p_stadiumInfo;

        m_dictGameData = m_stadiumInfo.DictData;
        int iTotalStar = 0;

        foreach (var kvp in m_dictGameData)
            iTotalStar += kvp.Value.iStars;

        NonMonoManager<GameMngr>.Instance.SetTotalStarsAtStage((int)m_selectedStadium, iTotalStar);

        // Update total stars
        m_objTotalStars.transform.FindChild("Text").GetComponent<Text>().text = iTotalStar.ToString();

        LoadUnlockedGames(p_bIsPreviouslyPlayedStadium);
    }

    #endregion Methods
}
