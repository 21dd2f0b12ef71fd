/*
 * Snaps a horizontal ScrollRect's content to one page per child. On the first Update while active,
 * it builds the snap positions and the page indicator. After that it eases the content's
 * anchoredPosition toward a target each frame until within 1.3 units, then raises the static
 * updateScrollSnap event. Ending a drag moves at most one page, decided by drag distance or swipe
 * speed. The Prev and Next buttons step one page and keep their interactable states and the
 * PageIndicator in line with the current page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSnap : MonoBehaviour,IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    #region Delegate

    public delegate void UpdateScrollSnapDelegate();
    /// <summary>
    /// The event is static, so subscribers hear every ScrollSnap instance finish a snap.
    /// </summary>
    public static event UpdateScrollSnapDelegate updateScrollSnap;

    #endregion Delegate

    #region Constant

    private const string KEY_PREV_SELECTION = "PrevSelection";

    #endregion Constant

    #region Fields
    public PageIndicator m_pageIndicator;

    ScrollRect m_scrollRect;
    RectTransform m_rtScrollRectContent;

    List<Vector2> m_lv2SnapPos;
    Vector2 m_v2LerpTargetPos;
    Vector2 m_v2RectContentPrevPos;

    bool m_bIsLerpingHorizontally;
    bool m_bDidResetSnapPosition;
    int m_iCurrPage;
    /// <summary>
    /// This is the drag distance threshold for a page change. It is taken from
    /// Utilities.GetWorldPointFromViewport2D(8, 0).x and compared with pointer position differences
    /// in OnEndDrag.
    /// </summary>
    float m_fScrollSensitivity;
    private float m_fSwipeSpeedSensitivity;
    private float m_fStartTime;

    Button m_btnPrev;
    Button m_btnNext;
    #endregion Fields

    #region Properties

    public int PrevPage { get; set; }
    public int CurrentPage
    {
        get
        {
            return m_iCurrPage;
        }
        set
        {
            m_iCurrPage = value;
        }
    }

    #endregion Properties

    #region Unity Methods

    void Awake()
    {
        CurrentPage = 0;
        PrevPage = 0;

        m_lv2SnapPos = new List<Vector2>();

        m_scrollRect = this.GetComponent<ScrollRect>();
        m_rtScrollRectContent = m_scrollRect.content;
        // With inertia off, content stops when released, and only the snap lerp in Update moves it
        // afterwards.
        m_scrollRect.inertia = false;
        m_bIsLerpingHorizontally = false;
        m_bDidResetSnapPosition = false;

        m_iCurrPage = 0;
        m_fScrollSensitivity = Utilities.GetWorldPointFromViewport2D(8, 0).x;
        m_fSwipeSpeedSensitivity = 500f;


        m_v2RectContentPrevPos = Vector2.zero;
    }

    public void OnBeginDrag(PointerEventData p_data)
    {
        // This stores the pointer's position at drag start; the field is reused later to hold a
        // content position. Time is recorded for the swipe-speed test.
        m_v2RectContentPrevPos = p_data.position;
        m_fStartTime = Time.time;
    }

    public void OnDrag(PointerEventData p_data)
    {
        // For now, any dragging input will stop the lerping
        m_bIsLerpingHorizontally = false;
    }

    public void OnEndDrag(PointerEventData p_data)
    {
        if (m_scrollRect.horizontal)
        {
            // A positive delta means the pointer moved left, which advances the page. Example:
            // start 600, end 300 over 0.2 s gives a delta of 300 and a speed of 1500. That is
            // above 500, so the page advances even if 300 is under the distance threshold.
            float xDelta = (m_v2RectContentPrevPos.x - p_data.position.x);
            float fTimeElapsed = Time.time - m_fStartTime;

            // A zero elapsed time gives a speed of 0, which avoids a division by zero.
            float fSpeed = fTimeElapsed != 0f ? xDelta / fTimeElapsed : 0f;

            PrevPage = CurrentPage;
            if (xDelta > m_fScrollSensitivity || fSpeed > m_fSwipeSpeedSensitivity)
            {
                m_iCurrPage++;
            }
            else if (xDelta < -m_fScrollSensitivity || fSpeed < -m_fSwipeSpeedSensitivity)
            {
                m_iCurrPage--;
            }

            m_iCurrPage = Mathf.Clamp(m_iCurrPage, 0, m_lv2SnapPos.Count - 1);

            // Passing the snap point itself makes FindClosestFrom return that same point. The true
            // flag routes through UpdatePage, which refreshes the buttons and the indicator.
            m_v2LerpTargetPos = FindClosestFrom(m_lv2SnapPos[m_iCurrPage], true);
            m_bIsLerpingHorizontally = true;


        }

    }

    void Update()
    {
        // Setup happens once, on the first frame the object is active, and starts a lerp to
        // CurrentPage's snap point.
        if (gameObject.activeInHierarchy && !m_bDidResetSnapPosition)
        {
            SetupSnapPositions();
            m_v2LerpTargetPos = m_lv2SnapPos[CurrentPage];
            m_bDidResetSnapPosition = true;
            m_bIsLerpingHorizontally = true;
            SetupNavigation();
        }

        if (m_bIsLerpingHorizontally)
        {
            // Each frame the content moves 10*deltaTime of the remaining gap. At 60 fps that is
            // about a sixth, so it approaches the target smoothly.
            m_rtScrollRectContent.anchoredPosition = Vector2.Lerp(m_rtScrollRectContent.anchoredPosition, m_v2LerpTargetPos, 10f * Time.deltaTime);

            // Below 1.3 units the lerp stops where it is, without snapping to the exact target,
            // and subscribers are notified.
            if (Vector2.Distance(m_rtScrollRectContent.anchoredPosition, m_v2LerpTargetPos) < 1.3f)
            {
                m_v2RectContentPrevPos = m_rtScrollRectContent.anchoredPosition;
                m_bIsLerpingHorizontally = false;

                if (updateScrollSnap != null)
                {
                    updateScrollSnap();
                }


            }
        }
    }

    #endregion Unity Methods


    void SetupSnapPositions()
    {

        if (m_pageIndicator != null)
        {
            // The indicator is built here, one toggle per content child, in the same one-time pass
            // as the snap list.
            m_pageIndicator.SetupPageIndicators(m_rtScrollRectContent.childCount);
        }

        float yPos = m_rtScrollRectContent.anchoredPosition.y;
        // Prepare snap positions
        for (int i = 0; i < m_rtScrollRectContent.childCount; ++i)
        {
            Vector2 v2SnapPos = m_rtScrollRectContent.GetChild(i).GetComponent<RectTransform>().anchoredPosition;
            // Example: a child at x 2000 with an overlay 1080 wide gives 2000 - 540 = 1460.
            // Negated, the content snap x is -1460.
            v2SnapPos.x -= BaseCanvas<StadiumSelectOverlay>.Instance.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
            // Keeping the content's current y means snapping only ever moves horizontally.
            v2SnapPos.y = yPos;
            m_lv2SnapPos.Add(v2SnapPos * -1f);
        }
    }

    /// <summary>
    /// This is a linear search over all snap points. On equal distances the earlier point wins
    /// because of the strict less-than. An empty list returns the zero vector.
    /// </summary>
    Vector2 FindClosestFrom(Vector2 p_v2ScrollRectContentPos, bool p_bWillUpdatePage = false)
    {

        Vector2 v2ClosestPos = Vector2.zero;

        float fDist = Mathf.Infinity; 

        int iIndex = 0;
        int iClosestIndex = 0;
        foreach (Vector2 v2Pos in m_lv2SnapPos)
        {
            float fTmpDist = Vector2.Distance(p_v2ScrollRectContentPos, v2Pos);
            if (fTmpDist < fDist)
            {
                fDist = fTmpDist;
                v2ClosestPos = v2Pos;
                iClosestIndex = iIndex;
            }
            ++iIndex;
        }

        if (p_bWillUpdatePage)
        {
            UpdatePage(iClosestIndex);
        }
       

        return v2ClosestPos;
    }

    void SetupNavigation()
    {
        Transform NavigationPanel = transform.FindChild("ButtonPanel").FindChild("Navigation");

        if (NavigationPanel == null)
            return;

        m_btnPrev = NavigationPanel.FindChild("btnPrev").GetComponent<Button>();
        m_btnNext = NavigationPanel.FindChild("btnNext").GetComponent<Button>();

        // The starting button states come from the saved stadium index, compared with the
        // Constants.STADIUMS length, not from m_iCurrPage.
        int currStadium = PlayerPrefs.GetInt("CurrentStadium", 0);

        bool bIsPrevActive = (currStadium == 0) ? false : true;
        m_btnPrev.interactable = bIsPrevActive;

        m_btnPrev.onClick.AddListener(() =>
            {
                // Button steps pass no update flag to FindClosestFrom, so this handler clamps the
                // page, sets both buttons and updates the indicator itself.
                m_iCurrPage -= 1;
                
                if (m_iCurrPage <= 0)
                {
                    m_btnPrev.interactable = false;
                    m_iCurrPage = 0;
                }
                m_v2LerpTargetPos = FindClosestFrom(m_lv2SnapPos[m_iCurrPage]);
                m_bIsLerpingHorizontally = true;
                m_btnNext.interactable = true;

                if (m_pageIndicator != null)
                {
                    m_pageIndicator.UpdatePage(m_iCurrPage);
                }
            });

        bool bIsNextActive = (currStadium == Constants.STADIUMS.Length-1) ? false : true;
        m_btnNext.interactable = bIsNextActive;
        m_btnNext.onClick.AddListener(() =>
            {

                m_iCurrPage += 1;
                
                // Stepping past the last child clamps to childCount-1 and disables Next.
                if (m_iCurrPage >= m_rtScrollRectContent.childCount - 1)
                {
                    m_btnNext.interactable = false;
                    m_iCurrPage = m_rtScrollRectContent.childCount - 1;
                }
                m_v2LerpTargetPos = FindClosestFrom(m_lv2SnapPos[m_iCurrPage]);
                m_bIsLerpingHorizontally = true;
                m_btnPrev.interactable = true;

                if (m_pageIndicator != null)
                {
                    m_pageIndicator.UpdatePage(m_iCurrPage);
                }
            });
    }

    /// <summary>
    /// Both buttons are enabled first, then each end disables one. With a single child, both end up
    /// disabled and the page is clamped to 0.
    /// </summary>
    void UpdatePage(int p_iNewPage)
    {
        m_iCurrPage = p_iNewPage;
        m_btnNext.interactable = true;
        m_btnPrev.interactable = true;

        if (m_iCurrPage >= m_rtScrollRectContent.childCount - 1)
        {
            m_btnNext.interactable = false;
            m_iCurrPage = m_rtScrollRectContent.childCount - 1;
        }

        if (m_iCurrPage <= 0)
        {
            m_btnPrev.interactable = false;
            m_iCurrPage = 0;
        }

        if (m_pageIndicator != null)
        {
            m_pageIndicator.UpdatePage(m_iCurrPage);
        }
    }
}
