/*
 * Shows one toggle per page by cloning a template toggle and marks the active page's toggle as on.
 * Awake restores the active index from the saved "CurrentStadium" value and spaces the row at
 * twice the template Background's width. SetupPageIndicators registers the template as page index
 * 0 and adds one clone per further page. UpdatePage moves the on state from the recorded toggle to
 * the new one. UpdatePage indexes the list those calls fill, so setup has to run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageIndicator : MonoBehaviour
{
    #region Fields

    public GameObject m_objPageIndicator;
    List<Toggle> m_listPageIndicators;
    HorizontalLayoutGroup m_horizontalLayoutGroup;

    int m_iPageCount;
    int m_iCurrActiveToggle;
    #endregion Fields

    #region Unity Methods

    void Awake()
    {
        // The index of the page whose toggle starts on; it defaults to 0 when nothing is saved.
        m_iCurrActiveToggle = PlayerPrefs.GetInt("CurrentStadium", 0);

        m_listPageIndicators = new List<Toggle>();
        m_horizontalLayoutGroup = GetComponent<HorizontalLayoutGroup>();

        if (m_iCurrActiveToggle == 0)
        {
            m_objPageIndicator.GetComponent<Toggle>().isOn = true;
        }

        if (m_objPageIndicator != null)
        {
            float fBackgroundWidth = m_objPageIndicator.transform.FindChild("Background").GetComponent<RectTransform>().sizeDelta.x;
            // Example: a Background 20 units wide gives a spacing of 40 between indicators.
            m_horizontalLayoutGroup.spacing = fBackgroundWidth * 2f;
        }
    }

    #endregion Unity Methods


    /// <summary>
    /// The template counts as index 0, and the loop clones indices 1 to p_iPageCount-1. A count of
    /// 0 or 1 registers only the template.
    /// </summary>
    public void SetupPageIndicators(int p_iPageCount)
    {
        if (m_objPageIndicator == null)
        {
            return;
        }

        if (m_listPageIndicators == null)
        {
            m_listPageIndicators = new List<Toggle>();
        }

        // Register the existing first indicator
        Toggle tFirstToggle = m_objPageIndicator.GetComponent<Toggle>();
        m_listPageIndicators.Add(tFirstToggle);

        // Instantiate the other indicators
        for (int i = 1; i < p_iPageCount; ++i)
        {
            GameObject objCreate = Instantiate(m_objPageIndicator) as GameObject;

            // Only the clone at the saved index is switched on. Scale is reset to one after
            // parenting, so the clone matches the row's scale.
            objCreate.transform.SetParent(transform);
            objCreate.transform.localScale = Vector3.one;
            // Each clone is named by its 1-based page number; for example, index 2 is named "3".
            objCreate.name = System.Convert.ToString(i + 1);
            
            Toggle newToggle = objCreate.GetComponent<Toggle>();

            if (i == m_iCurrActiveToggle)
            {
                newToggle.isOn = true;

            }
            else
            {
                newToggle.isOn = false;
            }

            m_listPageIndicators.Add(newToggle);
        }
    }

    public void UpdatePage(int p_idx)
    {
        // Only the previously recorded toggle is switched off, not every toggle. An index outside
        // the list throws.
        m_listPageIndicators[m_iCurrActiveToggle].isOn = false;
        m_listPageIndicators[p_idx].isOn = true;
        m_iCurrActiveToggle = p_idx;
    }
}
