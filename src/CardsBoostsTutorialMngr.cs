/*
 * Drives the cards-and-boosts onboarding tutorial as a step machine over CardsBoostsTutorialSteps.
 * Awake fills tables keyed by step: popup titles and messages, an action to run on entering a
 * step, and the arrow's anchored position. When a prompt opened by OpenTutorialDetails or
 * NextDetails closes, its callback waits briefly, advances CurrentStep by one and runs that step's
 * action if it has one. Setting CurrentStep stores the step in the profile; from Ongoing onward it
 * also marks onboarding done and saves the settings. Arrow panels are handed to
 * CardsBoostsTutorialHelper components on the cards overlay and the pack shop overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardsBoostsTutorialMngr : MonoManager<CardsBoostsTutorialMngr>
{
    [SerializeField]
    private RectTransform m_rtPulsingArrow = null;
    /// <summary>
    /// Backing field for CurrentStep; assign through the property so the step is stored in the
    /// profile.
    /// </summary>
    private CardsBoostsTutorialSteps m_currStep;

    /// <summary>
    /// Actions run after each advance; a step with no entry here runs nothing when it is reached.
    /// </summary>
    private Dictionary<CardsBoostsTutorialSteps, Action> m_dictFunctionCalls = new Dictionary<CardsBoostsTutorialSteps, Action>();
    /// <summary>
    /// The title and message tables must share keys: OpenTutorialDetails and AsyncNextDetails index
    /// both directly, and a step missing from either throws KeyNotFoundException.
    /// </summary>
    private Dictionary<CardsBoostsTutorialSteps, string> m_dictPopupTextMsgs = new Dictionary<CardsBoostsTutorialSteps, string>();
    private Dictionary<CardsBoostsTutorialSteps, string> m_dictPopupTitle = new Dictionary<CardsBoostsTutorialSteps, string>();
    /// <summary>
    /// Anchored positions for this manager's own arrow; ActivatePulsingArrow does nothing for a
    /// step that is not listed.
    /// </summary>
    private Dictionary<CardsBoostsTutorialSteps, Vector2> m_dictPulstingArrowAnchoredPos = new Dictionary<CardsBoostsTutorialSteps, Vector2>();

    public bool IsArrowActive
    {
        get
        {
            // activeInHierarchy is false while any parent is inactive, even if the arrow itself is
            // switched on.
            return m_rtPulsingArrow.gameObject.activeInHierarchy;
        }
    }

    public CardsBoostsTutorialSteps CurrentStep
    {
        get
        {
            return m_currStep;
        }
        set
        {
            m_currStep = value;

            // Every assignment writes the step number through the profile, but PlayerPrefs.Save is
            // forced only once the step reaches Ongoing.
            Profile.SetPreGameTutCurrPage((int)m_currStep);
            // Depends on enum order: Ongoing and every later value count as finished, and
            // GiftCheck tests the stored page the same way.
            if (m_currStep >= CardsBoostsTutorialSteps.Ongoing)
            {
                PlayerPrefs.Save();
                UserSettingsManager.Instance.IsOnboardingDone = true;
                SaveMngr.Instance.SaveUserSettings();
            }
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each step can appear at most once in each
    /// table.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_dictPopupTextMsgs.Add(CardsBoostsTutorialSteps.PopupAwardThousandCoins, "Players need the right equipment. Here's 4500 coins and 1 MLBuck to get you started!");
        m_dictPopupTextMsgs.Add(CardsBoostsTutorialSteps.PopupOpenPackShop, "Rookie pack has just what you need to get started. These cards are yours to keep and will give you the edge you need when you get into the game!");
        m_dictPopupTextMsgs.Add(CardsBoostsTutorialSteps.PopupEquipCard, "Time to put on your equipment.");
        m_dictPopupTextMsgs.Add(CardsBoostsTutorialSteps.ArrowPopupStats, "Your stats are raised with card equips. Try different combinations for different results.");
        m_dictPopupTextMsgs.Add(CardsBoostsTutorialSteps.PopupAddBoost, "Not so fast Rookie!  Use a boost to get you in the zone.");
        m_dictPopupTextMsgs.Add(CardsBoostsTutorialSteps.PopupBoostInstruction, "Boosts pack a punch, but only last one game.  Make those swings count!");
        m_dictPopupTextMsgs.Add(CardsBoostsTutorialSteps.PopupGoodLuck, "Get in the game and swipe for the fences!");

        m_dictPopupTitle.Add(CardsBoostsTutorialSteps.PopupAwardThousandCoins, "Welcome");
        m_dictPopupTitle.Add(CardsBoostsTutorialSteps.PopupOpenPackShop, "Card Packs");
        m_dictPopupTitle.Add(CardsBoostsTutorialSteps.PopupEquipCard, "Gear Up!");
        m_dictPopupTitle.Add(CardsBoostsTutorialSteps.ArrowPopupStats, "Equipped");
        m_dictPopupTitle.Add(CardsBoostsTutorialSteps.PopupAddBoost, "Boosts");
        m_dictPopupTitle.Add(CardsBoostsTutorialSteps.PopupBoostInstruction, "Be Prepared");
        m_dictPopupTitle.Add(CardsBoostsTutorialSteps.PopupGoodLuck, "Batter Up");

        m_dictFunctionCalls.Add(CardsBoostsTutorialSteps.ArrowPackShop, ActivatePulsingArrowPanel);
        m_dictFunctionCalls.Add(CardsBoostsTutorialSteps.ArrowRookiePack, ActivatePulsingArrowPanel);
        m_dictFunctionCalls.Add(CardsBoostsTutorialSteps.ArrowEquipCard, ActivatePulsingArrowPanel);
          // PopupAddBoost and PopupGoodLuck open a prompt as soon as they are reached, and closing
          // that prompt moves on to the following step.
          m_dictFunctionCalls.Add(CardsBoostsTutorialSteps.PopupAddBoost, OpenTutorialDetails);
        m_dictFunctionCalls.Add(CardsBoostsTutorialSteps.ArrowAddBoost, ActivatePulsingArrowPanel);
        m_dictFunctionCalls.Add(CardsBoostsTutorialSteps.ArrowHeavyHitter, ActivatePulsingArrowPanel);
		m_dictFunctionCalls.Add(CardsBoostsTutorialSteps.PopupGoodLuck, OpenTutorialDetails);
        m_dictFunctionCalls.Add(CardsBoostsTutorialSteps.ArrowPlay, ActivatePulsingArrowPanel);

        m_dictPulstingArrowAnchoredPos.Add(CardsBoostsTutorialSteps.ArrowPackShop, new Vector2(-100f, -360f));
        m_dictPulstingArrowAnchoredPos.Add(CardsBoostsTutorialSteps.ArrowRookiePack, new Vector2(-500f, -300f));
        m_dictPulstingArrowAnchoredPos.Add(CardsBoostsTutorialSteps.ArrowEquipCard, new Vector2(-530f, -80f));
        m_dictPulstingArrowAnchoredPos.Add(CardsBoostsTutorialSteps.ArrowPopupStats, new Vector2(530f, 300f));
        m_dictPulstingArrowAnchoredPos.Add(CardsBoostsTutorialSteps.ArrowAddBoost, new Vector2(730f, -120f));
        m_dictPulstingArrowAnchoredPos.Add(CardsBoostsTutorialSteps.ArrowHeavyHitter, new Vector2(-550f, -350f));
        m_dictPulstingArrowAnchoredPos.Add(CardsBoostsTutorialSteps.ArrowPlay, new Vector2(350f, -360f));
    }

    private void WaitForPromptToClose()
    {
        StartCoroutine(AsyncWaitForPromptToClose());
    }

    private IEnumerator AsyncWaitForPromptToClose()
    {
        // A 0.17 s pause after the prompt's close callback, before the step advances.
        yield return new WaitForSeconds(0.17f);
        // Adding one to the enum means the tutorial order is the declaration order of
        // CardsBoostsTutorialSteps.
        CurrentStep += 1;
        if (m_dictFunctionCalls.ContainsKey(CurrentStep))
        {
            m_dictFunctionCalls[CurrentStep]();
        }
    }

    public void ActivatePulsingArrowPanel()
    {
        // The cards overlay's helper is tried first; the pack shop's helper is asked only if the
        // first reports false. If neither handles the step, nothing happens. Each overlay needs a
        // CardsBoostsTutorialHelper, or GetComponent returns null and the call throws.
        if (BaseCanvas<CardsAndBoostsOverlay>.Instance.gameObject.GetComponent<CardsBoostsTutorialHelper>().ActivatePulsingArrowPanel(CurrentStep))
        {
            return;
        }
        else if (BaseCanvas<CardPackShopOverlay>.Instance.gameObject.GetComponent<CardsBoostsTutorialHelper>().ActivatePulsingArrowPanel(CurrentStep))
        {
            return;
        }
    }

    public void ActivatePulsingArrow()
    {
        if (!m_dictPulstingArrowAnchoredPos.ContainsKey(CurrentStep))
        {
            return;
        }

        m_rtPulsingArrow.gameObject.SetActive(true);
        m_rtPulsingArrow.anchoredPosition = m_dictPulstingArrowAnchoredPos[CurrentStep];
    }

    public void DeactivatePulsingArrow()
    {
        m_rtPulsingArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes WaitForPromptToClose as the close callback, and that callback is what moves the
    /// tutorial forward.
    /// </summary>
    public void OpenTutorialDetails()
    {
        BaseCanvas<PromptOverlay>.Instance.Open(m_dictPopupTitle[CurrentStep], m_dictPopupTextMsgs[CurrentStep], WaitForPromptToClose);
    }

    /// <summary>
    /// Opens the same prompt as OpenTutorialDetails after p_time seconds; because it uses a
    /// coroutine, this object must be active.
    /// </summary>
    public void NextDetails(float p_time = 0f)
    {
        StartCoroutine(AsyncNextDetails(p_time));
    }

    private IEnumerator AsyncNextDetails(float p_time)
    {
        yield return new WaitForSeconds(p_time);

        BaseCanvas<PromptOverlay>.Instance.Open(m_dictPopupTitle[CurrentStep], m_dictPopupTextMsgs[CurrentStep], WaitForPromptToClose);
    }

    public void GiveRewards()
    {
        // These amounts match the PopupAwardThousandCoins message, but the prompt shown is
        // whatever step CurrentStep holds.
        NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(4500, true);
        NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(1);

        OpenTutorialDetails();    
    }

    public void OnTutorialArrowPopupStats()
    {
        StartCoroutine(DelayedTutArrowPopupStats());
    }

    /// <summary>
    /// After 2 s, hides the helper's arrow panel for the current step and opens that step's prompt.
    /// At ArrowPopupStats this is the "Equipped" popup, and closing it advances the step.
    /// </summary>
    private IEnumerator DelayedTutArrowPopupStats()
    {
        yield return new WaitForSeconds(2f);
        BaseCanvas<CardsAndBoostsOverlay>.Instance.GetComponent<CardsBoostsTutorialHelper>().DeactivatePulsingArrowPanel(CurrentStep);
        NextDetails();
    }
}
