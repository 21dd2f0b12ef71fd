/*
 * Offers the player a rewarded video ad. Awake registers the one static instance and hides the
 * panel, and Open shows it. Each click handler closes the panel; Watch then either starts an ad or
 * hands interaction back to the end-game reward overlay. IsOpen follows the GameObject's active
 * state through Open and Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsSubOverlay : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before the overlay wakes and
    /// after it is destroyed.
    /// </summary>
    private static AdsSubOverlay m_instance = null;
    public static AdsSubOverlay Instance { get { return m_instance; } }

    public bool IsOpen { get; set; }

    
    private void Awake()
    {
        m_instance = this;

        IsOpen = false;
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    public void Open()
    {
        IsOpen = true;
        gameObject.SetActive(true);
    }

    private void Close()
    {
        IsOpen = false;
        gameObject.SetActive(false);
    }

    public void OnClickWatch()
    {
        Close();
        // With no ad ready, the reward overlay is made interactive again before the prompt opens;
        // Skip does the same before closing.
        if (MonoManager<AdsMngr>.Instance.IsRewardedVideoAvailable())
        {
            Debug.Log("SuperSonicAd : SHOW REWARDED VIDEO");
            MonoManager<AdsMngr>.Instance.ShowRewardedVideo();
        }
        else
        {
            BaseCanvas<EndGameRewardOverlay>.Instance.EnableInteraction(true);
            BaseCanvas<PromptOverlay>.Instance.Open("Sorry", "Looks like there is no available ad, try again next time!", null);
        }
    }

    public void OnClickSkip()
    {
        BaseCanvas<EndGameRewardOverlay>.Instance.EnableInteraction(true);
        Close();
    }
}
