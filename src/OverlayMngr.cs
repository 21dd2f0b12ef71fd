/*
 * Keeps a stack of open overlays in which the last entry is the top one. Adding or removing an
 * overlay changes the list, holds the time scale, and starts a delayed refresh that re-sorts the
 * overlays and repositions the blocker canvas before restoring the time scale. It then notifies
 * whichever event listener exists and tells the new top overlay to refresh. Overlay sort orders
 * are spaced 3 apart from SORTORDER_OVERLAY, and the blocker sits 2 below the top overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OverlayMngr : MonoManager<OverlayMngr> 
{
	/// <summary>
	/// Created in Awake, so reading LayerCount before Awake runs throws.
	/// </summary>
	private List<ICanvasInteractable> m_listOverlay = null;
	public int LayerCount
	{
		get
		{
			return m_listOverlay.Count;
		}
	}

	private float m_fOldTimeScale;
	private bool m_bRefreshPending;

	protected override void Awake()
	{
		base.Awake();
		m_listOverlay = new List<ICanvasInteractable>();
	}
	
	void Start()
	{
		UpdateBlocker();
	}
	
	public void AddToDisplay(ICanvasInteractable p_overlay)
	{	
		EnableOverlays(false);
		// Adding an overlay that is already listed does not move it to the top, but it still
		// receives the notification and TopOverlayRefresh.
		if (!m_listOverlay.Contains(p_overlay))
		{
			m_listOverlay.Add(p_overlay);
		}
		
		PreRefresh();
		StartCoroutine(DelayedRefresh());

		// The main-menu listener takes precedence over the in-game one; if neither exists, nobody
		// is notified.
		if (BaseEventListener<MainMenuEventListener>.Instance != null)
		{
			BaseEventListener<MainMenuEventListener>.Instance.OnOverlayChange(p_overlay, m_listOverlay.Count);
		}
		else if (BaseEventListener<InGameEventListener>.Instance != null)
		{
			BaseEventListener<InGameEventListener>.Instance.OnOverlayChange(p_overlay, m_listOverlay.Count);
		}

		p_overlay.TopOverlayRefresh();
	}
	
	public void RemoveFromDisplay(ICanvasInteractable p_overlay)
	{		
		if (m_listOverlay.Contains(p_overlay))
		{
			m_listOverlay.Remove(p_overlay);
		}
		EnableOverlays(false);

		// After the removal this is the new top overlay, or null if the list is now empty.
		ICanvasInteractable iPreviousLayer = GetTopOverlay();
		
		PreRefresh();
		StartCoroutine(DelayedRefresh());

		if (BaseEventListener<MainMenuEventListener>.Instance != null)
		{
			BaseEventListener<MainMenuEventListener>.Instance.OnOverlayChange(iPreviousLayer, m_listOverlay.Count);
		}
		else if (BaseEventListener<InGameEventListener>.Instance != null)
		{
			BaseEventListener<InGameEventListener>.Instance.OnOverlayChange(iPreviousLayer, m_listOverlay.Count);
		}

		// When the list becomes empty, the listeners still get null and a count of 0, but no
		// overlay is refreshed.
		if (iPreviousLayer != null)
		{
			iPreviousLayer.TopOverlayRefresh();
		}
	}
	
	public void UpdateBlocker()
	{
		int count = m_listOverlay.Count;
		if (Utilities.IsInMainMenu())
		{
			if (count == 1)
			{
				// In the main menu a single overlay shows the blocker unless it is a TitleOverlay,
				// while in game a single overlay shows it only if it is a TutorialOverlay; with
				// zero overlays it is hidden.
				BaseCanvas<BlockerCanvas>.Instance.Show(m_listOverlay[ 0 ] as TitleOverlay == null, true);
			} else {
				BaseCanvas<BlockerCanvas>.Instance.Show(count > 1, true);
			}
		}
		else
		{
			if (count == 1)
			{
				BaseCanvas<BlockerCanvas>.Instance.Show(m_listOverlay[ 0 ] as TutorialOverlay != null, true);
			} else {
				BaseCanvas<BlockerCanvas>.Instance.Show(count > 1, true);
			}
		}
		// Example: with 3 overlays at O, O+3 and O+6, the blocker goes to O+4, between the second
		// overlay and the top one. With 1 overlay it goes to O-2, and with 0 it goes to O-5.
		BaseCanvas<BlockerCanvas>.Instance.SetOrder(Constants.SORTORDER_OVERLAY + (count - 1) * 3 - 2);
	}
	
	public void UpdateSorting()
	{
		int count = m_listOverlay.Count;
		for(int i = 0; i < count; i++)
		{
			m_listOverlay[ i ].SetSortingOrder(Constants.SORTORDER_OVERLAY + i * 3);
		}
	}

	private void PreRefresh()
	{
		StopCoroutine(DelayedRefresh());
		// The scale is captured only on the first call while a refresh is pending, so several adds
		// or removes before it finishes still restore the original value and not 0.01.
		if (!m_bRefreshPending)
		{
			m_fOldTimeScale = Time.timeScale;
			m_bRefreshPending = true;
		}
		// A scale that is already below 1, such as 0, becomes 0.01 until the refresh ends; a scale
		// of 1 or more is left alone.
		if (m_fOldTimeScale < 1)
		{
			Time.timeScale = 0.01f;
		}
	}

	private IEnumerator DelayedRefresh()
	{
		// Sorting and the blocker are applied only after this wait coroutine finishes, and only
		// then is the captured time scale put back.
		yield return StartCoroutine(Utilities.WaitForRealTime(0));
		UpdateSorting();
		UpdateBlocker();
		Time.timeScale = m_fOldTimeScale;
		m_bRefreshPending = false;
	}

	private void EnableOverlays(bool p_bEnable)
	{
	}
	
	public ICanvasInteractable GetTopOverlay()
	{
		if (m_listOverlay.Count > 0)
		{
			return m_listOverlay[m_listOverlay.Count - 1];
		}
		else
		{
			return null;
		}
	}
}
