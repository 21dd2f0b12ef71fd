/*
 * One reward entry: a coin or buck icon, a laurel shown for achievement rewards, and a formatted
 * amount. DoubleValue tweens the shown number from the stored value to twice that with iTween and
 * schedules the Drop animation. The tween calls TweenCoinValueTo on each update to rewrite the
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameRewardItem : MonoBehaviour
{
    [SerializeField]
    private Image m_imgIcon = null;

    [SerializeField]
    private GameObject m_goLaurel = null;

    [SerializeField]
    private Text m_txtValue = null;

    [SerializeField]
    private Sprite m_spriteCoin = null;

    [SerializeField]
    private Sprite m_spriteBuck = null;
    
    bool m_bCoin = false;
    bool m_bAchievement  = false;
    int m_value = 0;

    void Awake()
    {
        iTween.Init(gameObject);
    }
    
    public void SetContent(bool p_bCoin, bool p_bAchievement, int p_value)
    {
        m_bCoin = p_bCoin;
        m_bAchievement = p_bAchievement;

        m_value = p_value;

        m_imgIcon.sprite = p_bCoin ? m_spriteCoin : m_spriteBuck;
        m_goLaurel.SetActive(p_bAchievement);
        // "n0" adds group separators and no decimals; under an English culture, 4500 shows as
        // "4,500".
        m_txtValue.text = p_value.ToString("n0");
    }

    public void DoubleValue(int p_index)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        // Only the text is animated; m_value keeps the original amount, so calling again tweens
        // from the same start.
        ValueTo(m_value, m_value * 2);

        // The drop waits half of ANIM_DURATION_IN plus 0.3 s per index: 0.5 s for index 0 and 0.8
        // s for index 1.
        Invoke("AnimateDrop", EndGameRewardGroup.ANIM_DURATION_IN * 0.5f + p_index * 0.3f);
    }

    private void AnimateDrop()
    {
        GetComponent<Animator>().Play("Drop", 0, 0f);
    }

    private void ValueTo(int p_start, int p_end, float p_duration = 1f)
    {
        // Stops any running tween on this object first, so two tweens don't write the text at
        // once.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", p_start, "to", p_end, "time", p_duration, "onupdatetarget", gameObject, "onupdate", "TweenCoinValueTo", "ignoretimescale", true) );
    }
    
    private void TweenCoinValueTo(int p_value)
    {
        m_txtValue.text = p_value.ToString("n0");
    }
}
