/*
 * Manages the open and closed state of an overlay and its registration with OverlayMngr. It checks
 * the device back button every frame, and only the topmost overlay reacts to it. A close is either
 * immediate (OnClose) or delayed through a real-time coroutine, and CancelClose can stop the
 * delayed one.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseOverlay<T> : BaseCanvas<T>, ICanvasInteractable where T : MonoBehaviour
{
    public bool IsOpen { get { return m_bIsOpen; } }

    protected bool m_bIsOpen = false;
    protected bool m_bIsBusy = false;
    /// <summary>
    /// Holds the most recent delayed-close coroutine so CancelClose can stop it.
    /// </summary>
    Coroutine m_coroutine = null;

    protected override void Awake()
    {
        base.Awake();
        // Overlays start hidden after Awake. They become active only through Open.
        gameObject.SetActive(false);
    }

    public virtual void Open()
    {
        // Opening an overlay that is already open does nothing, so OverlayMngr never gets the same
        // overlay twice.
        if (m_bIsOpen) return;

        m_bIsOpen = true;
        m_bIsBusy = false;
        gameObject.SetActive(true);
        // Registration is skipped when no OverlayMngr exists, but Close assumes one does.
        if (MonoManager<OverlayMngr>.Instance)
            MonoManager<OverlayMngr>.Instance.AddToDisplay(this);
    }

    IEnumerator DelayedRefresh()
    {
        yield return StartCoroutine(Utilities.WaitForRealTime(0.0f));

        m_canvas.enabled = false;
        m_canvas.enabled = true;
    }

    public virtual void Close()
    {
        if (!m_bIsOpen) return;

        MonoManager<OverlayMngr>.Instance.RemoveFromDisplay(this);
        OnClose();
    }

    protected void OnClose()
    {
        m_bIsOpen = false;
        gameObject.SetActive(false);
    }

    protected void CancelClose()
    {
        if (m_coroutine != null) StopCoroutine(m_coroutine);
    }

    public void CloseWithDelay(float p_delay)
    {
        // Starting a new delayed close overwrites the stored handle, so CancelClose can only stop
        // the most recent one.
        m_coroutine = StartCoroutine(CloseWithDelayCoroutine(p_delay));
    }

    IEnumerator CloseWithDelayCoroutine(float p_delay)
    {
        // Waits in real time, so the close still finishes when the time scale is zero.
        yield return StartCoroutine(Utilities.WaitForRealTime(p_delay));
        OnClose();
    }

    public void EnableInteraction(bool p_bEnable)
    {
        m_canvasGroup.interactable = p_bEnable;
    }

    public virtual void SetSortingOrder(int p_order)
    {
        m_canvas.enabled = false;
        m_canvas.sortingOrder = p_order;
        m_canvas.enabled = true;
    }

    public virtual void OnClickBack()
    {
        Close();
    }

    public virtual void OnClickShop()
    {
    }

    public virtual void TopOverlayRefresh()
    {
    }

    protected virtual void Update()
    {
        CheckDeviceBackButton();
    }

    protected virtual void CheckDeviceBackButton()
    {
        if (ShouldTriggerBackButton(true))
            OnClickBack();
    }

    /// <summary>
    /// Returns true only if the overlay is open, not busy, Escape was pressed this frame, the
    /// optional top-bar check passes and the topmost OverlayMngr overlay is a BaseOverlay of this
    /// same T.
    /// </summary>
    protected bool ShouldTriggerBackButton(bool bCheckInGameButton = false)
    {
        if (!m_bIsOpen) return false;
        if (m_bIsBusy) return false;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (bCheckInGameButton)
            {
                // When the in-game check is requested, a missing top bar or a disabled back button
                // blocks the press.
                if (TopBarHud.Instance != null && !TopBarHud.Instance.IsBackButtonEnabled())
                    return false;
                else if (TopBarHud.Instance == null)
                    return false;
            }

            if (MonoManager<OverlayMngr>.Instance != null)
            {
                ICanvasInteractable overlay = MonoManager<OverlayMngr>.Instance.GetTopOverlay();
                if (overlay != null && (overlay as BaseOverlay<T>) != null)
                    return true;
            }
        }

        return false;
    }
}
