using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game star meter (single player): the score so far against the three-star score, and a star
/// lit for each star score reached.
/// </summary>
public class StarMeterCanvas : BaseCanvas<StarMeterCanvas>
{
	[SerializeField]
	private Image m_imgMeter;
	[SerializeField]
	private GameObject[] m_listStars;

	void Update()
	{
		int iStars = NonMonoManager<GameMngr>.Instance.GetStars();
		for (int i = 0; i < m_listStars.Length; ++i)
		{
			m_listStars[i].SetActive(i < iStars);
		}

		// Stadium numbers are one-based in the star data.
		int iThreeStars = StadiumDataMngr.Instance.GetScoreData(NonMonoManager<GameMngr>.Instance.CurrentStage + 1,
		                                                        NonMonoManager<GameMngr>.Instance.CurrentGamePerStage,
		                                                        StarType.eTHREE);
		m_imgMeter.fillAmount = (iThreeStars > 0) ? Mathf.Clamp01((float)NonMonoManager<ScoreMngr>.Instance.TotalScore() / iThreeStars) : 0.0f;
	}
}
