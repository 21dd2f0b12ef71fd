/*
 * Shows a title and message popup drawn above other canvases, either immediately or after a
 * 3-second delay. Each opening stores an optional callback that runs when OK is pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FlashOverlay : BaseCanvas<FlashOverlay>
{
    [SerializeField]
    private Text m_txtTitle;

    [SerializeField]
    private Text m_txtMessage;

    [SerializeField]
    private Animator m_animator;

    private System.Action m_callback;

    private void Start()
    {
        // A high sorting order puts this canvas in front of canvases with lower values.
        GetComponent<Canvas>().sortingOrder = 3000;
    }

    private void Setup(string p_title, string p_message, System.Action p_callback = null)
    {
        if (m_txtTitle != null)
        {
            m_txtTitle.text = p_title;
        }

        if (m_txtMessage != null)
        {
            m_txtMessage.text = p_message;
        }

        // Each Setup replaces the previous callback, so passing none clears it.
        m_callback = p_callback;
    }

    private void AnimateIn()
    {
        // Replays the animation from its start on layer 0, even if it is already playing.
        m_animator.Play("FlashAnim", 0, 0);
    }

    private IEnumerator DelayedPopUp( string p_title, string p_message, System.Action p_callback )
    {
        // The title, message and callback are only applied after the wait. An earlier Open during
        // the delay is overwritten when the delayed one fires.
        yield return new WaitForSeconds(3f);
        Setup(p_title, p_message, p_callback);
        AnimateIn();
    }

    public void Open(string p_title, string p_message, System.Action p_callback = null)
    {
        Setup(p_title, p_message, p_callback);
        AnimateIn();
    }

    public void DelayedOpen( string p_title, string p_message, System.Action p_callback = null )
    {
        StartCoroutine( DelayedPopUp(p_title, p_message, p_callback) );
    }

    public void OnClickOkay()
    {
        // The callback is not cleared after it runs, so pressing OK again calls it again.
        if (m_callback != null)
        {
            m_callback();
        }
    }
}
