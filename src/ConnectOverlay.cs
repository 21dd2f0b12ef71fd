/*
 * Shows a Facebook connect prompt on a rotating schedule and grants a one-time bucks reward for
 * logging in. TickCounter skips the prompt once the reward was received or the player is logged
 * into both Facebook and the server.
 */
using UnityEngine;

public class ConnectOverlay : BaseAnimatedOverlay<ConnectOverlay>
{
#region VARIABLES
	private static int TICK_MAX = 5;
	private bool m_bIsFBConnectTimeOut	= false;
#endregion VARIABLES

#region IMPLEMENTATIONS
#region BaseOverlay
	protected override void CheckDeviceBackButton()
	{
		if(ShouldTriggerBackButton())
		{
			Close();
		}
	}
#endregion BaseOverlay
#endregion IMPLEMENTATIONS

#region FUNCTIONS
	public static bool TickCounter()
	{
		bool retValue = false;
		if(Profile.HasReceivedFbConnectReward()) // Account already connected
		{
			return false;
		}

		if(CYVERAFacebookMngr.Instance().IsUserFBLogIn() && CYVERAServer.IsLogin)
		{
			return false;
		}

		// The stored tick cycles from 0 to 4, and the overlay opens only at 0, so it shows on
		// every fifth call. For example, a stored 4 becomes 5, wraps to 0, and the next call opens
		// the overlay. The count advances even when no instance exists.
		int iTickCount = Profile.GetFbConnectTickCount();
		if(iTickCount == 0 && 
		  BaseCanvas<ConnectOverlay>.Instance != null)
		{
			BaseCanvas<ConnectOverlay>.Instance.Open();
			retValue = true;
		}

		iTickCount++;
		if(iTickCount >= TICK_MAX)
		{
			iTickCount = 0;
		}

		Profile.SetFbConnectTickCount(iTickCount);

		return retValue;
	}

	public static void FacebookLoginReward()
	{
		if(Profile.HasReceivedFbConnectReward())
		{
			return;
		}

		// The flag is set before the bucks are added, so a repeat call returns at the guard above
		// and never grants the reward twice.
		Profile.SetReceivedFbConnectReward();
		if(NonMonoManager<PlayerDataMngr>.Instance != null)
		{
			NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks((int)Constants.MiscCoinReward.LoginFb);
		}

		if(SaveMngr.Instance != null)
		{
			SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
			SaveMngr.Instance.SavePlayerData();
		}

		Analytics.RecordRewards(Analytics.RewardType.RewardLoginFB);
	}
#endregion FUNCTIONS

#region METHODS
	public void OnClickConnect()
	{
		Close();
		CYVERAServer.Login();
	}
#endregion
}
