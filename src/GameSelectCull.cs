/*
 * Each frame, compares this toggle's world x with a band around the container. It enables or
 * disables the Toggle component and sets every direct child active or inactive to match. Awake
 * caches the container width once, so later resizes of the container are not seen. OnEnable
 * rebuilds the child list when the child count has changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Gameselect cull.
/// It is used to disable and re-enable the toggle and its children if they are not within a range from their 
/// root container.
/// </summary>
public class GameSelectCull : MonoBehaviour {

	[SerializeField]
	private RectTransform m_container;
	[SerializeField]
	private RectTransform m_parentRectTransform;

	private RectTransform m_rectTransform;
	private Toggle m_toggle;

	private float m_fContainerWidth;

	private List<GameObject> m_listChildren = new List<GameObject>();

	protected void OnEnable()
	{
		if (m_rectTransform == null) {
			m_rectTransform = gameObject.GetComponent<RectTransform>();
		}
		// Only the count is compared, so swapping children while keeping the count leaves the old
		// objects in the list.
		if (m_rectTransform.childCount != m_listChildren.Count) {
			m_listChildren.Clear();
			foreach (Transform child in m_rectTransform) {
				m_listChildren.Add(child.gameObject);
			}
		}

	}

	protected void Awake()
	{
		m_rectTransform = gameObject.GetComponent<RectTransform>();
		m_toggle = gameObject.GetComponent<Toggle>();


		m_fContainerWidth = m_container.sizeDelta.x;
		foreach (Transform child in m_rectTransform) {
			m_listChildren.Add(child.gameObject);
		}
	}

	protected void Update()
	{
		bool bEnable;
		// Example: container x 0, width 1000, scale 1 gives enabled x in (-100, 1100); 1.1 scales
		// the container position too, so the band shifts as the container moves.
		if ((m_rectTransform.position.x > m_container.position.x - (m_fContainerWidth * m_parentRectTransform.localScale.x * 0.1f))
			 && (m_rectTransform.position.x < ((m_container.position.x + (m_fContainerWidth * m_parentRectTransform.localScale.x)) * 1.1f)))
		{
			bEnable = true;
		}
		else
		{
			bEnable = false;
		}
		m_toggle.enabled = bEnable;
		for (int i = 0; i < m_listChildren.Count; i++)
		{
			m_listChildren[i].SetActive(bEnable);
		}
	}
}
