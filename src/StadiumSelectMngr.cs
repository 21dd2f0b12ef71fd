/*
 * Builds the horizontal stadium selection strip. Awake reads every stadium's saved progress,
 * clones the stadium panel once per extra stadium, sets each panel's lock, buy and select state,
 * then scrolls the last played stadium's game list to its selected game. It also seeds GameMngr
 * with the saved stadium, game and one-star target score. While enabled, UpdateScrollSnap listens
 * to ScrollSnap's static event; it enables only the select button of the page in view and moves
 * the game selection to a newly shown playable stadium. FetchProgressData must fill
 * m_listStadiumData before SetupStadiums indexes it, and SetupStadiums sets m_prevPlayedStadium,
 * which SelectPreviouslyUnlockedGame reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StadiumSelectMngr : MonoBehaviour
{

    /// <summary>
    /// Starts as the first stadium panel and is reassigned to each clone in SetupStadiums, so every
    /// clone is copied from the previous one.
    /// </summary>
    public GameObject m_objStadium;
    public ScrollSnap m_scrollSnap;

    /// <summary>
    /// The panel whose game toggle is currently switched on; it changes when the view moves to
    /// another playable stadium.
    /// </summary>
    private GameSelectMngr m_prevPlayedStadium;
    private GameSelectMngr[] m_arrayGameSelectMngr;
    /// <summary>
    /// One array of game toggles per panel, in the same order as m_arrayGameSelectMngr and indexed
    /// by zero-based game number.
    /// </summary>
    private List<Toggle[]> m_listGameToggleArray = new List<Toggle[]>();

    private List<SavedStadiumInfo> m_listStadiumData;
    private Dictionary<int, SavedStadiumInfo> m_dictStadiums;

    void OnEnable()
    {
        ScrollSnap.updateScrollSnap += UpdateScrollSnap;
    }

    void OnDisable()
    {
        ScrollSnap.updateScrollSnap -= UpdateScrollSnap;
    }

    void Awake()
    {
        m_dictStadiums = new Dictionary<int, SavedStadiumInfo>();
        m_listStadiumData = new List<SavedStadiumInfo>();
        // The saved stadium is clamped to pages 0 to 5; a stored 9 opens page 5.
        m_scrollSnap.CurrentPage = Mathf.Clamp(PlayerPrefs.GetInt("PrevStadium", 0), 0, 5);

        FetchProgressData();

        SetupStadiums();
        SelectPreviouslyUnlockedGame();

        // Collected only after SetupStadiums has created the clones, so the array includes them.
        m_arrayGameSelectMngr = GetComponentsInChildren<GameSelectMngr>();
        for (int i = 0; i < m_arrayGameSelectMngr.Length; ++i)
        {
            m_listGameToggleArray.Add(m_arrayGameSelectMngr[i].GameSelectContainer.GetComponentsInChildren<Toggle>());
        }

        int iCurrStadiumPlayed = PlayerPrefs.GetInt("CurrentStadium", 0);
        // Saved game numbers are zero-based per stadium, and GameMngr and score lookups use
        // one-based games and stadiums. Stadium 2 with saved game 4 gives stage 2, game 5 and
        // score data for (3, 5).
        int iCurrGamePlayed = PlayerPrefs.GetInt("CurrentGame" + iCurrStadiumPlayed, 0) + 1;

        NonMonoManager<GameMngr>.Instance.CurrentStage = iCurrStadiumPlayed;
        NonMonoManager<GameMngr>.Instance.CurrentGamePerStage = iCurrGamePlayed;
        NonMonoManager<GameMngr>.Instance.TargetScore = StadiumDataMngr.Instance.GetScoreData(iCurrStadiumPlayed + 1, iCurrGamePlayed, StarType.eONE);
        SaveMngr.Instance.GetSpecificGameDistance(iCurrStadiumPlayed + 1, iCurrGamePlayed);
    }

	private void SetupStadiums()
	{
        int prevPlayedStadium = Mathf.Clamp(PlayerPrefs.GetInt("PrevStadium", 0), 0, 5);

        GameSelectMngr gameSelectMngr = m_objStadium.GetComponent<GameSelectMngr>();
        gameSelectMngr.SetupGames();

        GameSelectMngr prevGameSelectMngr = gameSelectMngr;
        // Content width is 3000 + 1950*5 = 12750; panel i sits at x = 1500 + 1950*i, so panel 5 is
        // at 11250.
        float fPrevBar_Width = 3000;
        float fBar_Width = 1950;
        GetComponent<RectTransform>().sizeDelta = new Vector2(fPrevBar_Width + (fBar_Width * 5), 0);

        for (int i = 0; i < Constants.MAX_STADIUM; ++i)
        {
            if (i > 0)
            {
                // Panel 0 is the existing object; every later stadium is a new clone.
                string sName = Constants.STADIUM_NAME[i].ToUpper();

                m_objStadium = Instantiate(m_objStadium) as GameObject;
                gameSelectMngr = m_objStadium.GetComponent<GameSelectMngr>();
                gameSelectMngr.StadiumName.text = sName;
                m_objStadium.name = sName;
                m_objStadium.transform.SetParent(transform);
                m_objStadium.transform.localScale = Vector3.one;

                // Chains the buy buttons: each panel's NextStadiumBuyButton points to the
                // following panel's buy button. The newest panel stays null until the next pass,
                // so the last one keeps null.
                gameSelectMngr.NextStadiumBuyButton = null;
                prevGameSelectMngr.NextStadiumBuyButton = gameSelectMngr.BuyButton;
                prevGameSelectMngr = gameSelectMngr;
            }

            gameSelectMngr.GetComponent<RectTransform>().anchoredPosition = new Vector2((fPrevBar_Width * 0.5f) + (fBar_Width * i), -50);
            gameSelectMngr.StadiumLogo.sprite = Resources.Load<Sprite>(Constants.STADIUM_LOGO_PATH[i]);
            gameSelectMngr.StadiumBanner.sprite = Resources.Load<Sprite>(Constants.STADIUM_BANNER_PATH[i]);
            gameSelectMngr.SelectedStadium = (Stadiums)i;
            int iScore = SaveMngr.Instance.GetCurrentStadiumData(i + 1).iScore;
            gameSelectMngr.BestScore.text = "BEST SCORE: " + iScore.ToString("n0");
            if (prevPlayedStadium == i)
            {
                m_prevPlayedStadium = gameSelectMngr;
            }

            SavedStadiumInfo tStadiumInfo = m_listStadiumData[i];
            // Three states: unlocked and claimed (index <= StadiumClaimed) gets a select button;
            // unlocked but unclaimed gets an unlock button; locked shows a price and lock message.
            if (tStadiumInfo.bUnlock)
            {
                if (i <= SaveMngr.Instance.StadiumClaimed)
                {
                    gameSelectMngr.DimLock.SetActive(false);
                    gameSelectMngr.IconLock.SetActive(false);
                    gameSelectMngr.LockMsg.SetActive(false);
                    gameSelectMngr.BuyButton.gameObject.SetActive(false);
                    gameSelectMngr.SelectButton.gameObject.SetActive(true);
                    gameSelectMngr.UnlockButton.gameObject.SetActive(false);
                    gameSelectMngr.ScoreData.SetActive(true);
                    gameSelectMngr.TotalStars.SetActive(true);
                }
                else
                {
                    gameSelectMngr.DimLock.SetActive(true);
                    gameSelectMngr.IconLock.SetActive(true);
                    gameSelectMngr.LockMsg.SetActive(false);
                    gameSelectMngr.BuyButton.gameObject.SetActive(false);
                    gameSelectMngr.SelectButton.gameObject.SetActive(false);
                    gameSelectMngr.UnlockButton.gameObject.SetActive(true);
                    gameSelectMngr.ScoreData.SetActive(false);
                    gameSelectMngr.TotalStars.SetActive(false);
                }
            }
            else
            {
                // The price text is found by the child name "price" under the buy button.
                Text textPrice = gameSelectMngr.BuyButton.transform.FindChild("price").GetComponent<Text>();
                int iPrice = SaveMngr.Instance.GetStadiumBucksCost(i);
                textPrice.text = iPrice.ToString();
                // if prev stad is unlock
                if ((i - 1) <= SaveMngr.Instance.StadiumClaimed)
                {
                    // The buy button appears only once the previous stadium index is within
                    // StadiumClaimed.
                    gameSelectMngr.BuyButton.gameObject.SetActive(true);
                }
                else
                {
                    gameSelectMngr.BuyButton.interactable = false;
                    gameSelectMngr.BuyButton.gameObject.SetActive(false);
                }
                gameSelectMngr.LockMsg.SetActive(true);
                gameSelectMngr.RefreshDisplay();
                gameSelectMngr.DimLock.SetActive(true);
                gameSelectMngr.IconLock.SetActive(true);
                gameSelectMngr.SelectButton.gameObject.SetActive(false);
                gameSelectMngr.UnlockButton.gameObject.SetActive(false);
                gameSelectMngr.ScoreData.SetActive(false);
                gameSelectMngr.TotalStars.SetActive(false);
            }

        }

         //set up games
        int iStadiumIndex = 0;
        // Second pass over the children in order, with iStadiumIndex matching child order to
        // m_listStadiumData. Every child must carry a GameSelectMngr.
        foreach (Transform child in transform)
        {
            gameSelectMngr = child.GetComponent<GameSelectMngr>();
            gameSelectMngr.StadiumSelectScrollSnap = m_scrollSnap;
            gameSelectMngr.PrevGameUnlocked = Mathf.Clamp(PlayerPrefs.GetInt("PrevGame", 0), 0, 19);
            // Post-increment: the comparison uses the index before it advances, so only the last
            // played stadium gets true.
            gameSelectMngr.LoadData(m_listStadiumData[iStadiumIndex], iStadiumIndex++ == prevPlayedStadium);
        }
    }

    private void FetchProgressData()
    {
        for (int i = 0; i < Constants.MAX_STADIUM; ++i)
        {
            SavedStadiumInfo tempSavedStadiumInfo = SaveMngr.Instance.GetCurrentStadiumData(i + 1);
            m_listStadiumData.Add(tempSavedStadiumInfo);
        }
    }

    private void SelectPreviouslyUnlockedGame()
    {
        // Requires m_prevPlayedStadium, which SetupStadiums sets for the panel matching the
        // clamped PrevStadium.
        m_prevPlayedStadium.PrevGameSelectedToggle.isOn = true;

        RectTransform rTransform = m_prevPlayedStadium.GameSelectContainer.GetComponent<RectTransform>();
        // Each game slot is 138.5 px. The toggle's name is parsed as its game index, which is
        // clamped to 3 below 6 and to 18 above 15. The container shifts left by 138.5*(index-3):
        // index 10 gives -969.5, index 2 gives 0, and index 16 gives -2077.5. Convert.ToInt16
        // throws on a non-numeric name.
        float width = 124 + 14.5f;
        int gameIndex = Convert.ToInt16(m_prevPlayedStadium.PrevGameSelectedToggle.name);
        if (gameIndex < 6)
        {
            gameIndex = 3;
        }
        else if (gameIndex > 15)
        {
            gameIndex = 18;
        }

        rTransform.anchoredPosition = new Vector2(-width * (gameIndex - 3), rTransform.anchoredPosition.y);
    }

    public void UpdateScrollSnap()
    {
        // Runs on each ScrollSnap update and enables the select button only on the panel whose
        // SelectedStadium equals the current page.
        int selectedStadium = m_scrollSnap.CurrentPage;
        
        for (int i = m_arrayGameSelectMngr.Length - 1; i >= 0; --i)
        {
            m_arrayGameSelectMngr[i].InteractableSelectBtn = (selectedStadium == (int)m_arrayGameSelectMngr[i].SelectedStadium);
        }

        // If the page has not changed, nothing beyond the button update is needed.
        if (m_scrollSnap.CurrentPage == m_scrollSnap.PrevPage)
        {
            return;
        }

        m_prevPlayedStadium.PrevGameSelectedToggle.isOn = false;

        // An inactive DimLock marks a stadium set up as claimed and playable. On a locked page the
        // old toggle is only switched off, and m_prevPlayedStadium keeps pointing at the old
        // panel.
        if (!m_arrayGameSelectMngr[selectedStadium].DimLock.activeInHierarchy)
        {
            int gamePlayed = PlayerPrefs.GetInt("CurrentGame" + selectedStadium, 0);
            m_prevPlayedStadium = m_arrayGameSelectMngr[selectedStadium];
            // The saved zero-based game number picks the toggle, with the page number used as the
            // array index for both lists.
            m_prevPlayedStadium.PrevGameSelectedToggle = m_listGameToggleArray[selectedStadium][gamePlayed];
            SelectPreviouslyUnlockedGame();
        }
    }
}
