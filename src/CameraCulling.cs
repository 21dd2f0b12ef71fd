/*
 * Each frame, turns every UIBehaviour on this object (Image, Text and so on) on or off, depending
 * on whether its world position lies inside a padded box around the screen. Awake caches the
 * RectTransform, the reference canvas, the screen size and the component list. Update then
 * compares position against bounds scaled by the reference canvas's localScale, so element size is
 * measured in screen units.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CameraCulling : MonoBehaviour {
	private Camera m_mainCamera;
	private RectTransform m_referenceRectTransform;

	private RectTransform m_rectTransform;
	private Vector2 m_v2ScreenSize;

	private List<UIBehaviour> m_listUIBehaviours = new List<UIBehaviour>();

	protected void Awake()
	{
		m_mainCamera = Camera.main;
		m_rectTransform = gameObject.GetComponent<RectTransform>();

		// Searches from the last canvas found and stops at the first one with CyveraCanvasSetup;
		// its scale converts this element's size into screen units.
		Canvas[] canvases = Object.FindObjectsOfType<Canvas>();
		for (int i = canvases.Length - 1; i >= 0; i--) {
			if (canvases[i].GetComponent<CyveraCanvasSetup>() != null) {
				m_referenceRectTransform = canvases[i].GetComponent<RectTransform>();
				break;
			}
		}
		// Screen size is read once here, so bounds keep the resolution seen at Awake.
		m_v2ScreenSize.x = Screen.width;
		m_v2ScreenSize.y = Screen.height;

		// Fills the existing list rather than allocating one, so Update loops over a fixed set of
		// components.
		gameObject.GetComponents<UIBehaviour>(m_listUIBehaviours);
	}

	protected void Update()
	{
		bool bEnable;
		// Requires a canvas with CyveraCanvasSetup to have been found in Awake. Example: width
		// 100, scale 1, screen 1000 gives enabled x in (-90, 1430), since 1.3 multiplies screen
		// plus size.
		if ((m_rectTransform.position.x > m_rectTransform.sizeDelta.x * m_referenceRectTransform.localScale.x * -0.9f)
			 && (m_rectTransform.position.x < ((m_v2ScreenSize.x + (m_rectTransform.sizeDelta.x * m_referenceRectTransform.localScale.x)) * 1.3f))
			&& (m_rectTransform.position.y > m_rectTransform.sizeDelta.y * m_referenceRectTransform.localScale.y * -0.9f)
			 && (m_rectTransform.position.y < ((m_v2ScreenSize.y + (m_rectTransform.sizeDelta.y * m_referenceRectTransform.localScale.y)) * 1.3f)))
		{
			bEnable = true;
		}
		else
		{
			bEnable = false;
		}
		for (int i = 0; i < m_listUIBehaviours.Count; i++)
		{
			m_listUIBehaviours[i].enabled = bEnable;
		}
	}
}
