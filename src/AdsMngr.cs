using UnityEngine;

/// <summary>
/// Ads over the ad network: interstitials between games and the rewarded video that doubles the
/// end-game rewards. Nothing is shown before the network is initialised, which needs a connection.
/// </summary>
public class AdsMngr : MonoManager<AdsMngr>
{
	private const string APP_KEY = "YOUR_AD_NETWORK_APP_KEY";

	private bool m_bIsInitialized = false;

	public void TryToInitializeAds()
	{
		if (m_bIsInitialized || !Utilities.CheckForInternet())
		{
			return;
		}

		AdNetwork.Init(APP_KEY);
		m_bIsInitialized = true;
	}

	public bool IsRewardedVideoAvailable()
	{
		return m_bIsInitialized && AdNetwork.IsRewardedVideoAvailable();
	}

	public void ShowRewardedVideo()
	{
		AdNetwork.ShowRewardedVideo(OnRewardedVideoClosed);
	}

	/// <summary>
	/// A video watched to its end doubles the rewards; either way the rewards overlay takes input
	/// again.
	/// </summary>
	private void OnRewardedVideoClosed(bool p_bWatched)
	{
		if (BaseCanvas<EndGameRewardOverlay>.Instance != null)
		{
			BaseCanvas<EndGameRewardOverlay>.Instance.OnRewardsDoubled(p_bWatched);
		}
	}

	public void CheckForInterstitial()
	{
		if (m_bIsInitialized && AdNetwork.IsInterstitialAvailable())
		{
			AdNetwork.ShowInterstitial();
		}
	}
}
