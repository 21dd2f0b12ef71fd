/*
 * Shows a row of star images: SetStarCount gives the first p_iCount images the filled sprite and
 * the rest the blank one, while DisplayStars makes only the first p_iCount images visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StarDisplayMngr : MonoBehaviour {

    [SerializeField]
    private Sprite m_spriteStarBlank;
    [SerializeField]
    private Sprite m_spriteStar;
    [SerializeField]
    private List<Image> m_listStarImages = new List<Image>();
    private int m_iMaxStarCount;

    protected void Start()
    {
        // Captured in Start, so a SetStarCount call before Start loops zero times.
        m_iMaxStarCount = m_listStarImages.Count;
    }

    public void SetStarCount(int p_iCount)
    {
        for (int iCounter = 0; iCounter < m_iMaxStarCount; ++iCounter)
        {
            m_listStarImages[iCounter].sprite = iCounter < p_iCount ? m_spriteStar : m_spriteStarBlank;
        }
    }

    public void DisplayStars(int p_iCount)
    {
        // Loops to Constants.MAX_STARS, not to the list count, so the list needs at least that
        // many images.
        for(int iCounter = 0;iCounter<Constants.MAX_STARS;++iCounter)
        {
            m_listStarImages[iCounter].gameObject.SetActive((iCounter < p_iCount));
        }

    }

}
