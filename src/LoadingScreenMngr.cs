/*
 * Shows and hides a loading panel and a sky background that share one canvas, and fades two logo
 * images in or out with coroutines. A single instance is registered in a static field, which other
 * code reaches through Instance. Awake hides the loading panel, shows the sky and puts the canvas
 * at the loading sort order. Each fade waits for its fixed delay, then moves the logo's alpha by 5
 * per second, so a full fade takes about 0.2 seconds. SetSkyBackground(false) stops every fade
 * still running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingScreenMngr : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before Awake runs and after the
	/// object is destroyed.
	/// </summary>
	static private LoadingScreenMngr m_instance = null;

	public delegate void LoadingScreenEvent();
	/// <summary>
	/// Raised at the start of every SetActive call, for both showing and hiding, before the panel
	/// changes.
	/// </summary>
	public static event LoadingScreenEvent activateLoadingScreen;

	[SerializeField] private Image m_imgCyveraLogo;
	[SerializeField] private Image m_imgRaltaraLogo;

	private GameObject m_goLoadScreen;
	private GameObject m_goSkyBackground;
	private Canvas m_canvas;

	public static LoadingScreenMngr Instance
	{
		get
		{
			return m_instance;
		}
	}

	void OnDestroy()
	{
		m_instance = null;
	}

	// Use this for initialization
	void Awake () 
	{
		m_instance = this;

		// Both children must exist under exactly these names; if one is missing, FindChild returns
		// null and reading .gameObject throws in Awake.
		m_goLoadScreen = transform.FindChild("LoadScreen").gameObject;
		m_goLoadScreen.SetActive(false);
		m_goSkyBackground = transform.FindChild("SkyBackground").gameObject;
		m_goSkyBackground.SetActive(true);

		m_canvas = GetComponent<Canvas>();
		m_canvas.sortingOrder = Constants.SORTORDER_LOADING;
	}

	private IEnumerator AnimFadeOutCyveraLogo()
	{
		yield return new WaitForSeconds(0.25f);
		Vector4 v4CyveraLogoColor = m_imgCyveraLogo.color;
		while (v4CyveraLogoColor.w > 0)
		{
			// Alpha drops by 5 per second. From 1 at 60 fps that is about 0.083 per frame, so the
			// loop ends after about 12 frames and may go slightly below zero.
			v4CyveraLogoColor.w -= Time.deltaTime * 5;
			m_imgCyveraLogo.color = v4CyveraLogoColor;
			yield return null;
		}
		// Clamps the overshoot from the last frame so the logo ends at exactly zero alpha.
		v4CyveraLogoColor.w = 0;
		m_imgCyveraLogo.color = v4CyveraLogoColor;
	}

	private IEnumerator DelayedAnimFadeOutRaltaraLogo()
	{
		yield return new WaitForSeconds(2.0f);
		Vector4 v4RaltaraLogoColor = m_imgRaltaraLogo.color;
		while (v4RaltaraLogoColor.w > 0)
		{
			v4RaltaraLogoColor.w -= Time.deltaTime * 5;
			m_imgRaltaraLogo.color = v4RaltaraLogoColor;
			yield return null;
		}
		v4RaltaraLogoColor.w = 0;
		m_imgRaltaraLogo.color = v4RaltaraLogoColor;
	}

	private IEnumerator AnimFadeInRaltaraLogo()
	{
		yield return new WaitForSeconds(0.5f);
		Vector4 v4RaltaraLogoColor = m_imgRaltaraLogo.color;
		while (v4RaltaraLogoColor.w < 1)
		{
			v4RaltaraLogoColor.w += Time.deltaTime * 5;
			m_imgRaltaraLogo.color = v4RaltaraLogoColor;
			yield return null;
		}
		v4RaltaraLogoColor.w = 1;
		m_imgRaltaraLogo.color = v4RaltaraLogoColor;
	}

	public void FadeOutCyveraLogo()
	{
		StartCoroutine("AnimFadeOutCyveraLogo");
	}

	public void DelayedFadeOutRaltaraLogo()
	{
		StartCoroutine("DelayedAnimFadeOutRaltaraLogo");
	}

	public void FadeInRaltaraLogo()
	{
		StartCoroutine("AnimFadeInRaltaraLogo");
	}

	public void SetActive(bool p_bActivate)
	{	
		if (activateLoadingScreen != null)
		{
			activateLoadingScreen();
		}
		
		m_goLoadScreen.SetActive(p_bActivate);
		// The loading sort order is set again on every call, so any change made to it elsewhere
		// since Awake is undone here.
		m_canvas.enabled = false;
		m_canvas.sortingOrder = Constants.SORTORDER_LOADING;
		m_canvas.enabled = true;
	}

	public void SetSkyBackground(bool p_bActivate)
	{
		m_goSkyBackground.SetActive(p_bActivate);
		m_canvas.enabled = false;
		m_canvas.sortingOrder = Constants.SORTORDER_LOADING;
		m_canvas.enabled = true;
		if (!p_bActivate)
		{
			// StopAllCoroutines halts any logo fade part-way, which leaves that logo at whatever
			// alpha it had reached.
			StopAllCoroutines();
		}
	}
}
