/*
 * Shows load duration in the attached Text while enabled. Each loading event from
 * LoadingScreenMngr or LoadingOverlay toggles between starting a timer and showing the elapsed
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LoadTimeDebug : MonoBehaviour 
{
	bool m_bLoadStarted;
	Text m_textLoadTime;
	DateTime m_dtTimeStarted;

	
	protected void OnEnable() 
	{
		LoadingScreenMngr.activateLoadingScreen += UpdateLoadingScreen;
		LoadingOverlay.activateSimpleLoadingScreen += UpdateLoadingScreen;
	}
	
	protected void OnDisable() 
	{
		LoadingScreenMngr.activateLoadingScreen -= UpdateLoadingScreen;
		LoadingOverlay.activateSimpleLoadingScreen -= UpdateLoadingScreen;
	}

	protected void Awake()
	{
		m_bLoadStarted = false;
		m_textLoadTime = GetComponent<Text>();
	}

	private void UpdateLoadingScreen()
	{
		// Start and end events must alternate, because an extra or missed event swaps them.
		// TS.Seconds is only the seconds part, so a 75-second load shows 15.
		m_bLoadStarted = !m_bLoadStarted;
		if(m_bLoadStarted)
		{
			m_dtTimeStarted = System.DateTime.Now;
			m_textLoadTime.text = "Load time (seconds): ...";
		}
		else
		{
			TimeSpan TS = System.DateTime.Now.Subtract (m_dtTimeStarted);
			m_textLoadTime.text = "Load time (seconds): " + TS.Seconds;
		}
	}
}
