using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The splash slide show: the CYVERA splash, then the RALTARA splash halfway through the 3.5 s
/// SplashScreenLoader gives it.
/// </summary>
public class SplashOverlay : BaseOverlay<SplashOverlay>
{
	[SerializeField]
	private Image m_imgSplash;

	public override void Open()
	{
		base.Open();
		m_imgSplash.sprite = Resources.Load<Sprite>(Constants.BG_CYVERA);
		Invoke("ShowNextSplash", 1.75f);
	}

	private void ShowNextSplash()
	{
		m_imgSplash.sprite = Resources.Load<Sprite>(Constants.BG_RALTARA);
	}
}
