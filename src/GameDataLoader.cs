/*
 * Resets loading progress, starts DownloadMngr's game-data check, polls IsDownloadDone every 0.1
 * seconds, then switches to the HomeScreenLoader screen.
 */
using UnityEngine;
using System.Collections;

public class GameDataLoader : MonoBehaviour
{
	private void Awake() 
	{
		StartCoroutine(AsyncLoadData());
	}

	private IEnumerator AsyncLoadData()
	{
		GameLoopMngr.Instance.SetLoadingProgress(0f);
		Debug.Log("DOWNLOAD GAME DATA!");
		MonoManager<DownloadMngr>.Instance.StartCheckingForGameData();
		while(MonoManager<DownloadMngr>.Instance.IsDownloadDone == false)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// Waits one more frame end before switching screens.
		yield return new WaitForEndOfFrame();

		GameLoopMngr.Instance.SwitchScreen("HomeScreenLoader");
	}
}
