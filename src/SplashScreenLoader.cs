/*
 * On Start, creates and opens the splash overlay; the coroutine then just waits 3.5 seconds and
 * ends.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenLoader : MonoBehaviour
{
	protected void Start()
	{
		StartCoroutine(SplashSlideShow());
	}

	private IEnumerator SplashSlideShow()
	{
		BaseCanvas<SplashOverlay>.Create(this.transform);
		BaseCanvas<SplashOverlay>.Instance.Open();
		yield return new WaitForSeconds(3.5f);
	}
}
