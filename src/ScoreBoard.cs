/*
 * Drives the in-game scoreboard: stadium name, game label, running score, target score, star icons
 * and one icon per allowed pitch. While enabled it listens to InGameEventListener.updateGameState
 * and, on Restart, StandbyPlay, PitchedBall and StandbyContinue, reads or updates GameMngr and
 * ScoreMngr. Star thresholds are loaded into m_scores on restart and checked against the total
 * score at each standby. The target score is revealed by a coroutine that shuffles random digits
 * and locks the real ones in from the right.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ScoreBoard : MonoBehaviour
{
	[SerializeField]
	private Text	m_textStadiumName;
	[SerializeField]
	private Text	m_textScore;
	[SerializeField]
	private Text	m_textTargetScore;
	[SerializeField]
	private Text	m_textGame;
	[SerializeField]
	private GameObject[] m_listStars;

	/// <summary>
	/// Grey (144/255 per channel) marks pitches not yet thrown; thrown pitches turn white.
	/// </summary>
	private Color 	COLOR_INACTIVE = new Color(144.0f / 255.0f, 144.0f / 255.0f, 144.0f / 255.0f, 1.0f);
	private Color 	COLOR_ACTIVE = new Color(1f, 1f, 1f, 1);

	private List<GameObject> m_listBallPitch = new List<GameObject>();
	private float[] m_scores = new float[Constants.MAX_STARS];
	/// <summary>
	/// True until a target-score animation completes: Start plays the slower first reveal only
	/// while it is true, and ResetPitchedBall replays the quicker reveal only once it is false.
	/// </summary>
	private bool m_bFirstNotRestarted = true;

	private void OnEnable()
	{
		InGameEventListener.updateGameState += UpdateGameState;
	}

	private void OnDisable()
	{
		InGameEventListener.updateGameState -= UpdateGameState;
	}

	private void Awake()
	{
		m_textStadiumName.text = string.Empty;
		m_textScore.text = string.Empty;
		m_textTargetScore.text = string.Empty;
		m_textGame.text = string.Empty;

		// Children of grpBalls must be named 1 to MaxPitch; list index i-1 holds the icon named i,
		// which GetPitchBallUIAt relies on.
		Transform trn = transform.FindChild("grpBalls");
		for(int i = 1; i <= NonMonoManager<GameMngr>.Instance.MaxPitch; i++)
		{
			GameObject go = trn.FindChild(i.ToString()).gameObject;
			m_listBallPitch.Add(go);
			go.SetActive(true);
			go.GetComponent<Image>().color = COLOR_INACTIVE;
		}
	}

	private void Start()
	{
		UpdateScoreBoardUI();

		if(m_bFirstNotRestarted == true)
		{
			StartCoroutine(AnimateTargetScoreBoardUI(1.55f, 0.022f));
		}
	}

	private void UpdateGameState(int p_gameState)
	{
		switch((GameState)p_gameState)
		{
			case GameState.Restart:
				ResetStars();
				ResetPitchedBall();
				UpdateScoreBoardUI();
				NonMonoManager<GameMngr>.Instance.ResetPitch();
				SfxMngr.PlaySfxClip(SfxClipType.ScoreboardStinger);
				SfxMngr.PlaySfxClip(SfxClipType.VoPlayBall);
				break;
			case GameState.StandbyPlay:
				UpdateStars();
				UpdateScoreBoardUI();
				break;
			case GameState.PitchedBall:
				// Only when the Ball reports DidThrowPitch as false does this event light an icon
				// and advance the pitch count.
				if(Ball.Instance.DidThrowPitch == false)
				{
					PitchThrown();
				}
				break;
			case GameState.BattedBall:
				break;
			case GameState.StandbyContinue:
				NonMonoManager<ScoreMngr>.Instance.RecoredScorePerInning();
				UpdateScoreUI();
				break;
		}
	}

	public GameObject GetPitchBallUIAt(int p_index)
	{
		return m_listBallPitch[p_index];
	}

	public void PitchThrown()
	{
		// Set Opaque Pitched Ball
		NonMonoManager<GameMngr>.Instance.UpdatePitch();

		// CurrentPitch is read after UpdatePitch and treated as 1-based: a CurrentPitch of 3
		// lights index 2, the child named 3. Analytics receives that count plus BoughtPitches.
		GameObject go = GetPitchBallUIAt(NonMonoManager<GameMngr>.Instance.CurrentPitch - 1);
		go.GetComponent<Image>().color = Color.white;
		Analytics.GameCompleteInning(NonMonoManager<GameMngr>.Instance.CurrentStage,
										NonMonoManager<GameMngr>.Instance.CurrentGamePerStage,
										NonMonoManager<GameMngr>.Instance.CurrentPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches);
	}

	public void AllPitchTrown()
	{
		for(int i = 1; i < NonMonoManager<GameMngr>.Instance.MaxPitch; i++)
		{
			GameObject go = GetPitchBallUIAt(i);
			go.GetComponent<Image>().color = Color.white;
		}
	}

	public void ResetPitchedBall()
	{
		for(int i = 0; i < NonMonoManager<GameMngr>.Instance.MaxPitch; i++)
		{
			GameObject go = GetPitchBallUIAt(i);
			go.GetComponent<Image>().color = COLOR_INACTIVE;
		}

		NonMonoManager<GameMngr>.Instance.UpdatePitch();
		NonMonoManager<ScoreMngr>.Instance.ResetForHit();
		NonMonoManager<ScoreMngr>.Instance.ResetTotalScore();
		UpdateScoreUI();
		UpdateScoreBoardUI();

		if(m_bFirstNotRestarted == false)
		{
			StartCoroutine(AnimateTargetScoreBoardUI(0.75f, 0.016f));
		}
	}

	private void ResetStars()
	{
		for(int i = 0; i < m_listStars.Length; i++) 
		{
			m_listStars[i].SetActive(false);
		}

		// Only the first star stays lit; m_scores then holds the one-star, default and three-star
		// thresholds in that order, looked up with a 1-based stadium number.
		m_listStars[0].SetActive(true);
		int nStadium =  NonMonoManager<GameMngr>.Instance.CurrentStage + 1;
		int nGame = NonMonoManager<GameMngr>.Instance.CurrentGamePerStage;

		m_scores[0] = StadiumDataMngr.Instance.GetScoreData(nStadium, nGame, StarType.eONE);
		m_scores[1] = StadiumDataMngr.Instance.GetScoreData(nStadium, nGame, StarType.eDEFAULT);
		m_scores[2] = StadiumDataMngr.Instance.GetScoreData(nStadium, nGame, StarType.eTHREE);
	}

	private void UpdateStars()
	{
		int nScore = NonMonoManager<ScoreMngr>.Instance.TotalScore();
		// Reaching m_scores[i] lights star i+1 and shows m_scores[i+1] as the target. With three
		// stars, thresholds 100, 200, 300 and score 250: i=0 lights star 1 and shows 200, i=1
		// lights star 2 and shows 300.
		for(int i = 0; i < m_listStars.Length - 1; i++) 
		{
			if(nScore >= m_scores[i])
			{
				m_listStars[i+1].SetActive(true);
				m_textTargetScore.text = m_scores[i+1].ToString();
			}
		}
	}

	public void UpdateScoreUI()
	{
		m_textScore.text = NonMonoManager<ScoreMngr>.Instance.TotalScore().ToString("n0");
	}

	public void UpdateScoreBoardUI()
	{
		if(Utilities.IsMultiplayer() == true)
		{
			m_textGame.text = "TARGET";
		}
		else
		{
			m_textGame.text = "GAME " + NonMonoManager<GameMngr>.Instance.CurrentGamePerStage;
		}

		m_textStadiumName.text = Constants.STADIUM_NAME[NonMonoManager<GameMngr>.Instance.CurrentStage].ToUpper();
	}

	public IEnumerator AnimateTargetScoreBoardUI(float p_firstDelay = 1.55f, float p_secondDelay = 0.022f)
	{
		// The shuffle lasts about fTotalTime, split evenly over the digits. Example: target 4500
		// with a 0.022 second delay gives iMaxCounter 68, iDigit 4 and iLength 17.
		float fTotalTime = 1.5f;
		int iMaxCounter = Mathf.FloorToInt(fTotalTime / p_secondDelay);

		int iTargetScore = NonMonoManager<GameMngr>.Instance.TargetScore;
		int iDigit = (int)System.Math.Floor(System.Math.Log10(iTargetScore) + 1);
		int iCurrentDigit = iDigit;

		int iCounter = 0;
		int iLength = iMaxCounter / iDigit;

		m_textTargetScore.text = "0";
		string strTargetScore = iTargetScore.ToString();
		string strNewTargetScore = string.Empty;

		yield return new WaitForSeconds(p_firstDelay);

		if(Utilities.IsSinglePlayer() == true)
		{
			SfxMngr.PlaySfxClip(SfxClipType.ScoreboardTick);
		}
		
		// Each tick fills the leftmost iCurrentDigit places with random digits and appends the
		// real trailing ones; with iLength 17, iCurrentDigit drops at ticks 0, 17, 34 and 51, and
		// ticks 52 to 67 show the full value.
		while(iCounter < iMaxCounter)
		{
			strNewTargetScore = string.Empty;
			for(int i = 0; i < iCurrentDigit; i++)
			{
				strNewTargetScore += Random.Range(0, 10);
			}
			
			if(iCurrentDigit < iDigit)
			{
				strNewTargetScore += strTargetScore.Substring(iCurrentDigit);
			}

			if(iCounter % iLength == 0 && iCurrentDigit != 0)
			{
				iCurrentDigit--;
			}

			m_textTargetScore.text = System.Convert.ToInt32(strNewTargetScore).ToString("n0");

			iCounter++;

			// Must be here!!!
			if(iCounter == iMaxCounter)
			{
				// Leaving before the wait means the exact target below is written with no extra
				// delay after the last tick.
				break;
			}
			yield return new WaitForSeconds(p_secondDelay);
		}

		m_textTargetScore.text = System.Convert.ToInt32(strTargetScore).ToString("n0");

		m_bFirstNotRestarted = false;
	}
}
