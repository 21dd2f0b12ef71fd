/*
 * Animation event hooks for the countdown: each of the three tick methods plays the countdown
 * sound with 1, and the end method notifies the overlay and then plays the sound with 0.
 */
using UnityEngine;

public class CountdownEventTrigger : MonoBehaviour
{
    public void CountdownThree()
    {
        SfxMngr.PlaySfxClip(SfxClipType.Countdown, 1);
    }

    public void CountdownTwo()
    {
        SfxMngr.PlaySfxClip(SfxClipType.Countdown, 1);
    }

    public void CountdownOne()
    {
        SfxMngr.PlaySfxClip(SfxClipType.Countdown, 1); 
    }
    
    public void CountdownEnd()
    {
        BaseCanvas<CountdownOverlay>.Instance.OnCountdownEnd();
        SfxMngr.PlaySfxClip(SfxClipType.Countdown, 0);
    }
}
