/*
 * Fades a full-screen shade in or out with iTween and blocks clicks while it is shown. Show sets
 * the target and raycast blocking at once. ValueTo runs the fade, and TweenValueTo applies each
 * alpha step and hides the image once a fade-out is nearly done.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockerCanvas : BaseCanvas<BlockerCanvas>
{
    [SerializeField] private Image m_imgShade = null;

    bool m_toShow;

    protected override void Awake()
    {
        base.Awake();

        iTween.Init(gameObject);

        // The blocker lets input through until the first Show(true).
        m_canvasGroup.blocksRaycasts = false;
    }

    public void Show(bool p_bShow, bool p_bAnimate = true)
    {
        m_toShow = p_bShow;

        if (p_bShow)
        {
            ValueTo(0.59f, 0.25f);
        }
        else
        {
            ValueTo(0.0f, 0.16f);
        }

        // Raycast blocking switches immediately, before the fade ends, so input is blocked from
        // the start of a show and released at the start of a hide.
        m_canvasGroup.blocksRaycasts = p_bShow;
    }

    public void SetOrder(int p_order)
    {
        m_canvas.enabled = false;
        m_canvas.sortingOrder = p_order;
        m_canvas.enabled = true;
    }

    void ValueTo(float p_end, float p_duration)
    {
        m_imgShade.gameObject.SetActive(true);

        // Stops any running fade so two tweens never write the alpha at the same time. Each fade
        // starts from the current alpha, not from 0 or the target.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", m_imgShade.color.a, 
                                               "to", p_end, 
                                               "time", p_duration, 
                                               "easetype", iTween.EaseType.easeOutSine, 
                                               "onupdatetarget", gameObject,
                                               "onupdate", "TweenValueTo",
                                               "ignoretimescale", true));
    }

    void TweenValueTo(float p_value)
    {
        Color c = m_imgShade.color;
        c.a = p_value;
        m_imgShade.color = c;

        // Hides the image only during a fade-out, once alpha reaches 0.01 or below, so a fade-in
        // never switches it off.
        if(!m_toShow && p_value <= 0.01f)
        {
            m_imgShade.gameObject.SetActive(false);
        }
    }
}
