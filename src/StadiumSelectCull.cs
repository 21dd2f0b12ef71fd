/*
 * Each frame, sets all listed objects active or inactive together. They are active only while this
 * element's x, plus its parent's anchored x, lies within one root width of the root overlay's
 * center. Start must find the StadiumSelectOverlay canvas, and the parent must be a RectTransform.
 */
using UnityEngine;

public class StadiumSelectCull : MonoBehaviour 
{
	[SerializeField] private GameObject[]		m_objects = null;
	private RectTransform						m_rootParent = null;
	private RectTransform						m_immediateParent = null;
	private RectTransform						m_rectTransform = null;

	// Use this for initialization
	void Start () 
	{		
		m_rootParent = BaseCanvas<StadiumSelectOverlay>.Instance.GetComponent<RectTransform>();
		m_rectTransform = this.GetComponent<RectTransform>();
		m_immediateParent = m_rectTransform.parent as RectTransform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float rootSizeDeltaX = m_rootParent.sizeDelta.x;

		Vector2 anchoredPos = m_rectTransform.anchoredPosition + m_immediateParent.anchoredPosition;
		// Example: root width 800; a combined x of 1000 becomes 600, inside (-800, 800), so the
		// objects are active, while 2000 becomes 1600 and they are inactive.
		anchoredPos.x -= (rootSizeDeltaX * 0.5f);

		if(anchoredPos.x < rootSizeDeltaX && anchoredPos.x > -rootSizeDeltaX)
		{
			foreach(GameObject obj in m_objects)
				obj.SetActive(true);
		}
		else
		{
			foreach(GameObject obj in m_objects)
				obj.SetActive(false);
		}
	}
}
