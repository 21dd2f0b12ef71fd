/*
 * Shows batting and hit feedback images on a canvas. Batting results show a chosen sprite large
 * and centred. Hit results show a random sprite smaller, at the screen position of a world point.
 * Good and bad results use separate groups, and each play hides both groups before showing one.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitFeedbackCanvas : BaseCanvas<HitFeedbackCanvas> 
{
    /// <summary>
    /// Each value is used as an index into m_listBatGood, so the array order must match this enum.
    /// </summary>
    public enum BatGoodType
    {
        Slugger,
        Crushed,
        Smashed,
    }

    /// <summary>
    /// Each value is used as an index into m_listBatBad, in the same order.
    /// </summary>
    public enum BatBadType
    {
        Bunt,
        Foul,
    }

    [SerializeField]
    private Sprite[] m_listBatBad = null;

    [SerializeField]
    private Sprite[] m_listBatGood = null;

    [SerializeField]
    private Sprite[] m_listHitBad = null;

    [SerializeField]
    private Sprite[] m_listHitGood = null;

    [SerializeField]
    private GameObject m_groupBad = null;

    [SerializeField]
    private GameObject m_groupGood = null;

    [SerializeField]
    private Image m_imageBad = null;

    [SerializeField]
    private Image m_imageGood = null;

    Camera m_camera = null;

    protected override void Awake()
    {
        base.Awake();
        // Both groups start hidden.
        DisableAll();
    }

    void Start()
    {
        m_camera = Camera.main;
    }

    private void DisableAll()
    {
        m_groupBad.SetActive(false);
        m_groupGood.SetActive(false);
    }

    private void EnableFeedback(bool p_bGood, bool p_bBig, Vector3 p_worldPosition)
    {
        GameObject groupObj = p_bGood ? m_groupGood : m_groupBad;

        groupObj.SetActive(true);
        // Big feedback uses scale 0.7 at the canvas centre. Small feedback uses 0.4, placed at the
        // world position shifted by (1,1,1) and mapped onto the canvas.
        groupObj.transform.localScale = Vector3.one * (p_bBig ? 0.7f : 0.4f);
        groupObj.GetComponent<RectTransform>().anchoredPosition = p_bBig ? Vector3.zero : WorldToCanvas(p_worldPosition + Vector3.one); 
    }

    #region batting
    public void PlayBatGood(BatGoodType p_type)
    {
        m_imageGood.sprite = m_listBatGood[(int)p_type];

        // Hiding both groups first means only one feedback image shows at a time.
        DisableAll();
        EnableFeedback(true, true, Vector3.zero);
    }

    public void PlayBatBad(BatBadType p_type)
    {
        m_imageBad.sprite = m_listBatBad[(int)p_type];

        DisableAll();
        EnableFeedback(false, true, Vector3.zero);
    }
    #endregion

    #region hit
    public void PlayHitGood(Vector3 p_worldPosition)
    {
        // The integer Random.Range excludes its maximum, so a non-empty array gives an index from
        // 0 to Length-1.
        int randomVal = Random.Range(0, m_listHitGood.Length);
        randomVal = Mathf.Clamp(randomVal, 0, m_listHitGood.Length-1);
        m_imageGood.sprite = m_listHitGood[randomVal];

        DisableAll();
        EnableFeedback(true, false, p_worldPosition);
    }

    public void PlayHitBad(Vector3 p_worldPosition)
    {
        int randomVal = Random.Range(0, m_listHitBad.Length);
        randomVal = Mathf.Clamp(randomVal, 0, m_listHitBad.Length - 1);
        m_imageBad.sprite = m_listHitBad[randomVal];

        DisableAll();
        EnableFeedback(false, false, p_worldPosition);
    }
    #endregion

    public Vector3 WorldToCanvas(Vector3 p_worldPosition)
    {
        // Until Start has stored Camera.main, and while it is null, feedback is placed at the
        // canvas centre.
        if( m_camera == null ) return Vector3.zero;
        Vector3 normalizedPos = m_camera.WorldToViewportPoint(p_worldPosition);
        RectTransform rect = m_canvas.GetComponent<RectTransform>();
        // Viewport coordinates from 0 to 1 are moved to coordinates centred on the canvas. On a
        // 1000x600 canvas, viewport (0.75, 0.5) becomes (250, 0).
        Vector3 canvasPos = new Vector3(
                normalizedPos.x * rect.sizeDelta.x-rect.sizeDelta.x*.5f,
                normalizedPos.y * rect.sizeDelta.y-rect.sizeDelta.y*.5f, 
                0
            );
        canvasPos.x = Mathf.Clamp(canvasPos.x, rect.sizeDelta.x * -0.45f, rect.sizeDelta.x * 0.45f);
        // The vertical limit is not symmetric: on a 600-high canvas, y is kept between -270 and
        // 150, so feedback stays below the top quarter. On a 1000-wide canvas, x stays between
        // -450 and 450.
        canvasPos.y = Mathf.Clamp(canvasPos.y, rect.sizeDelta.y * -0.45f, rect.sizeDelta.y * 0.25f);
        return canvasPos;
    }
}
