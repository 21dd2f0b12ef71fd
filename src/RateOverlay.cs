using UnityEngine;

/// <summary>
/// The rate-the-app prompt EndGameOverlay opens every fifth qualifying result. Rating opens the
/// store, ends the prompts for good and pays the rating reward the server set (SaveMngr).
/// </summary>
public class RateOverlay : BaseAnimatedOverlay<RateOverlay>
{
	protected override void CheckDeviceBackButton()
	{
		if (ShouldTriggerBackButton(false))
		{
			OnClickLater();
		}
	}

	/// <summary>
	/// EndGameOverlay hid its Next button while this prompt was pending.
	/// </summary>
	public override void Close()
	{
		base.Close();
		BaseCanvas<EndGameOverlay>.Instance.CallbackEnableNextButton();
	}

	public void OnClickRate()
	{
		Close();
		Analytics.RateAppPrompt("Rate");
		Profile.SetRated();
		Utilities.OpenAppStore();

		int iCoins = SaveMngr.Instance.GetRatingReward();
		if (iCoins > 0)
		{
			NonMonoManager<PlayerDataMngr>.Instance.ProcessRewards(Currency.eCOINS, iCoins);
			Analytics.RecordRewards(Analytics.RewardType.RewardRate);
		}
	}

	public void OnClickLater()
	{
		Close();
		Analytics.RateAppPrompt("Later");
	}
}
