/*
 * Pays out the weekly challenge reward when the overlay opens. It adds the coins and bucks to the
 * player, saves player data, marks the event done, saves settings, records analytics, and then
 * shows the amounts. Next closes the overlay and continues to the achievements result flow.
 */
using UnityEngine;
using UnityEngine.UI;
using challenge;

public class EventRewardOverlay : BaseAnimatedOverlay<EventRewardOverlay>
{
    [SerializeField]
    private GameObject m_goCoins;

    [SerializeField]
    private GameObject m_goBucks;


    private Text m_txtCoins;
    private Text m_txtBucks;

    private WeeklyChallengeData m_weeklyChallenge;

    protected override void Awake()
    {
        base.Awake();

        // Each reward object must have a child named "desc" with a Text component. Both lookups
        // run once, before any Open.
        m_txtCoins = m_goCoins.transform.FindChild("desc").GetComponent<Text>();
        m_txtBucks = m_goBucks.transform.FindChild("desc").GetComponent<Text>();
    }

    public override void Open()
    {
        base.Open();

        // The reward is read fresh from the database on each Open, and the grant below runs on
        // every Open.
        m_weeklyChallenge = Database.Instance().GetWeeklyChallenge();

        int iCoins = m_weeklyChallenge.iCoins;
        int iBucks = m_weeklyChallenge.iBucks;

        // Do the actual rewarding
        NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(iCoins, true);
        NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(iBucks);

        SaveMngr.Instance.AddCurrency(Currency.eCOINS);
        SaveMngr.Instance.AddCurrency(Currency.eBUCKS);

        SaveMngr.Instance.SavePlayerData();

        // The event is marked done after the currency is saved. OpenOnStartUp in the event
        // challenge overlay checks this flag and skips a finished event.
        UserSettingsManager.Instance.IsEventDone = true;
        SaveMngr.Instance.SaveUserSettings();

		Analytics.RecordRewards(Analytics.RewardType.RewardEvent);

        // Update ui
        m_txtCoins.text = iCoins + " Coins";
        m_txtBucks.text = iBucks + " MLBucks";
    }

    public void OnClickNext()
    {
        // Only the overlay is closed; ProceedToResult then hands control to the achievements flow.
        base.Close();

        AchievementsOverlay.ProceedToResult();
    }
}
