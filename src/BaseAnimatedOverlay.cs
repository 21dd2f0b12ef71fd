/*
 * Adds a "BlowUp" animation on open and a "Shrink" animation on close. The overlay is marked
 * closed and unregistered at once, but the object is only deactivated after a fixed delay.
 */
using UnityEngine;

public abstract class BaseAnimatedOverlay<T> : BaseOverlay<T> where T : MonoBehaviour
{
    [SerializeField] private Animator m_canvasAnimator = null;

    public override void Open()
    {
        // Stops any pending delayed deactivation, so reopening during the shrink animation leaves
        // the overlay visible.
        CancelClose();
        base.Open();

        if (m_canvasAnimator != null)
        {
            m_canvasAnimator.Play("BlowUp", 0, 0.0f);
        }
    }
    
    /// <summary>
    /// Replaces the base close rather than calling it. Clearing m_bIsOpen right away lets Open run
    /// again before the delay ends.
    /// </summary>
    public override void Close()
    {
        if (!m_bIsOpen) return;

        m_bIsOpen = false;
        MonoManager<OverlayMngr>.Instance.RemoveFromDisplay(this);

        if (m_canvasAnimator != null)
        {
            m_canvasAnimator.Play("Shrink", 0, 0.0f);
        }

        CloseWithDelay(Constants.ANIMATED_OVERLAY_CLOSE_DURATION);
    }
}
