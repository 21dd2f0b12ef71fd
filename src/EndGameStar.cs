/*
 * Hides a star, then re-shows it after a delay that grows with its id, and can fire a shake
 * trigger on a banner animator.
 */
using UnityEngine;

public class EndGameStar : MonoBehaviour
{
    [SerializeField] private Animator m_bannerAnimator;
    [SerializeField] private int m_starId;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Animate()
    {
        Hide();
        // Id 2 appears after 1 second; Max keeps negative ids at no delay.
        Invoke("Play", Mathf.Max(0, m_starId*0.5f));
    }

    private void Play()
    {
        gameObject.SetActive(true);
    }

    public void Shake()
    {
        if(m_bannerAnimator == null)
        {
            return;
        }

        // Reset first so at most one shake trigger is pending.
        m_bannerAnimator.ResetTrigger("shake");
        m_bannerAnimator.SetTrigger("shake");
    }

}
