/*
 * Runs a timed splash sequence from a 5.5-second countdown. At 3 seconds left it creates a
 * SplashScreenLoader object, at 1 second it removes that object and shows the loading screen, and
 * at zero it loads the next scene once. Each stage is guarded by a flag or a null check so it runs
 * only once.
 */
using UnityEngine;
using System.Collections;

public class SplashController : MonoBehaviour
{

	GameObject m_goSplash;
	bool m_bNextLevelLoaded;
	bool m_bOnLoadingScreen;
	/// <summary>
	/// The countdown starts at 5.5, so the loader appears after 2.5 seconds, the loading screen
	/// after 4.5 and the scene load after 5.5.
	/// </summary>
	float m_fTimer = 5.5f;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		m_fTimer -= Time.deltaTime;
		
		if (m_fTimer <= 0.0f)
		{
			// Guarded so the scene load is requested only once, even though Update keeps running
			// until the scene changes.
			if (!m_bNextLevelLoaded)
			{
				m_bNextLevelLoaded = true;

				Application.LoadLevel("SlamCity");
			}
		} else if (m_fTimer <= 1.0f)
		{
			if(m_goSplash != null)
			{
				Object.Destroy(m_goSplash);
				m_goSplash = null;
			}
			
			if(!m_bOnLoadingScreen)
			{
				m_bOnLoadingScreen = true;
				LoadingScreenMngr.Instance.SetActive(true);
				LoadingScreenMngr.Instance.SetSkyBackground(false);
			}
		} else if (m_fTimer <= 3.0f) {
			if(m_goSplash == null)
			{
				var cname = "SplashScreenLoader";
				
				m_goSplash = new GameObject(cname);

				// Adding a component by type name returns null when no such type exists, so only
				// an error is logged.
				if(m_goSplash.AddComponent(cname) == null)
				{
					Debug.LogError(cname + " not found.");
				}
			}
		}
	}

	IEnumerator LoadGameScene()
	{
		AsyncOperation async = Application.LoadLevelAdditiveAsync("SlamCity");

		yield return async;
	}
}
