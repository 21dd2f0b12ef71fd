/*
 * A leaderboard row with rank, name and score texts. Hide and Show defer the activation change
 * through a zero-delay Invoke, and Hide also blanks the texts. The player's own row shows "NOT
 * PLAYED" for a non-positive score, while other rows leave it empty. FormatRank abbreviates large
 * ranks.
 */
using UnityEngine;
using UnityEngine.UI;

public class LbRankItem : MonoBehaviour
{
    [SerializeField]
    private Text m_txtRank = null;

    [SerializeField]
    private Text m_txtName = null;

    [SerializeField]
    private Text m_txtScore = null;

    [SerializeField]
    private bool m_bPlayer = false;

    void Awake()
    {
        Hide();
    }

    public void Hide()
    {
        // The zero-delay Invoke puts off deactivation until after the current call, while the
        // texts are cleared straight away.
        Invoke("DelayedHide", 0f);
        // An empty name, rank 0 and score 0 blank all three texts on other rows; the player row
        // shows "NOT PLAYED".
        SetContent(string.Empty, 0, 0);
    }

    public void Show()
    {
        Invoke("DelayedShow", 0f);
    }

    private void DelayedHide()
    {
        gameObject.SetActive(false);
    }

    private void DelayedShow()
    {
        gameObject.SetActive(true);
    }

    public void SetContent(string p_name, int p_rank, long p_score)
    {
        m_txtName.text = p_name;
        m_txtName.FitSingleLineLabelInRectWidth();

        if (m_bPlayer)
        {
            m_txtRank.text = FormatRank(p_rank);

            if (p_score <= 0)
            {
                m_txtScore.text = "NOT PLAYED";
            }
            else
            {
                m_txtScore.text = p_score.ToString("n0");
            }

        }
        else
        {
            m_txtRank.text = FormatRank(p_rank);

            if (p_score <= 0)
            {
                m_txtScore.text = string.Empty;
            }
            else
            {
                m_txtScore.text = p_score.ToString("n0");
            }
        }

        m_txtRank.FitSingleLineLabelInRectWidth();
    }

    private string FormatRank(int p_rank)
    {
        string strRank;

        // Rank 0 or below shows nothing, and ranks 1 to 999 show in full.
        if (p_rank <= 0)
        {
            strRank = string.Empty;
        }
        else if (p_rank >= 1000000)
        {
            // Integer division truncates before Mathf.Floor, so 1,234,567 becomes "1M" and 45,678
            // becomes "45K".
            strRank = Mathf.Floor(p_rank / 1000000).ToString() + "M";
        }
        else if (p_rank >= 1000)
        {
            strRank = Mathf.Floor(p_rank / 1000).ToString() + "K";
        }
        else
        {
            strRank = p_rank.ToString();
        }

        return strRank;
    }
}
