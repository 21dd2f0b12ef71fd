// Stand-in for the ad network (rewarded videos and interstitials) behind AdsMngr. Ads are
// available once Init was called; a rewarded video plays to its end at once.
using System;
using UnityEngine;

public static class AdNetwork
{
    private static bool s_bInitialized = false;

    public static void Init(string p_strAppKey)
    {
        s_bInitialized = true;
        Debug.Log("[AdNetwork] initialized: " + p_strAppKey);
    }

    public static bool IsRewardedVideoAvailable()
    {
        return s_bInitialized;
    }

    public static void ShowRewardedVideo(Action<bool> p_onClosed)
    {
        Debug.Log("[AdNetwork] rewarded video watched to the end");
        p_onClosed(true);
    }

    public static bool IsInterstitialAvailable()
    {
        return s_bInitialized;
    }

    public static void ShowInterstitial()
    {
        Debug.Log("[AdNetwork] interstitial shown");
    }
}
