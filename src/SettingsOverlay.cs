using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home-screen settings: the Facebook account state, the cloud sync and the credits.
/// </summary>
public class SettingsOverlay : BaseAnimatedOverlay<SettingsOverlay>
{
	[SerializeField]
	private Text m_txtAccount;

#region BaseOverlay
	protected override void CheckDeviceBackButton()
	{
		// The top bar has no back button over this overlay, so it is not required here.
		if (ShouldTriggerBackButton(false))
		{
			Close();
		}
	}

	/// <summary>
	/// After the title's sync offer was shown, the next visit here points at the Sync button once.
	/// </summary>
	public override void Open()
	{
		base.Open();
		RefreshPage();

		if (Profile.GetSyncOfferSettingsTickCount() > 0)
		{
			Profile.SetSyncOfferSettingsTickCount(0);
			BaseCanvas<PromptOverlay>.Instance.Open(Constants.SYNC_OFFER_TITLE, Constants.SYNC_OFFER_SETTINGS_MESSAGE);
		}
	}
#endregion BaseOverlay

	public void RefreshPage()
	{
		Utilities.UpdateAccountText(m_txtAccount, CYVERAFacebookMngr.Instance().IsUserFBLogIn(), true);
	}

	/// <summary>
	/// Logged in, Sync opens the backup/restore overlay; otherwise it logs in, and the manual
	/// login syncs the progress itself.
	/// </summary>
	public void OnClickSync()
	{
		if (!Utilities.PromptCheckForInternet("Network Error"))
		{
			return;
		}

		if (CYVERAFacebookMngr.Instance().IsUserFBLogIn() && CYVERAServer.IsLogin)
		{
			OnClickCloud();
		}
		else
		{
			CYVERAServer.Login(RefreshPage, null);
		}
	}

	public void OnClickCloud()
	{
		BaseCanvas<CloudOverlay>.Instance.Open();
	}

	public void OnClickCredits()
	{
		BaseCanvas<CreditsOverlay>.Instance.Open();
	}
}
