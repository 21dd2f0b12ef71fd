/*
 * Ends a multiplayer match: Open reads the game mode and total score, consumes the current boost,
 * and shows either a win, lose or draw result against a stored challenge or a challenge-sent view
 * for friend and random games. Sending posts the score to CYVERAServer, messages the opponent,
 * then polls the server in a coroutine until it is idle or about six seconds pass. Success leads
 * to the rewards overlay for challenger games or straight back to the main menu; timeouts and
 * failures offer a resend or exit.
 */
using UnityEngine;
using System.Collections;

public class MPEndGameOverlay : BaseAnimatedOverlay<MPEndGameOverlay>
{
	[SerializeField]
	private GameObject	m_objChallengeDeclared;
	[SerializeField]
	private GameObject	m_objChallengeDone;
	[SerializeField]
	private GameObject	m_objWin;
	[SerializeField]
	private GameObject	m_objLose;
	[SerializeField]
	private GameObject	m_objDraw;
	[SerializeField]
	private UnityEngine.UI.Text	m_textScore;
	private int			m_iScore;
	private GameMode	m_gameMode;
	private MultiplayerChallenge m_mpChallenge = null;
	private FacebookFriend m_fbFriend = null;

	public override void Open()
	{
		base.Open();

		// Score Initialize;
		m_gameMode = Profile.GetGameMode();
		m_iScore = NonMonoManager<ScoreMngr>.Instance.TotalScore();
		m_textScore.text = m_iScore.ToString("n0");
		ConsumableMngr.ConsumeCurrentBoost();

		switch (m_gameMode)
		{
		case GameMode.MPChallenger:
			m_mpChallenge = MultiplayerDataManager.Instance().GetCurrentChallenge();
			m_objChallengeDeclared.SetActive(false);
			m_objChallengeDone.SetActive(true);

			switch (GetMatchResult())
			{
			case MPResult.Draw:
				m_objWin.SetActive(false);
				m_objLose.SetActive(false);
				m_objDraw.SetActive(true);
				break;
			case MPResult.Lose:
				m_objWin.SetActive(false);
				m_objLose.SetActive(true);
				m_objDraw.SetActive(false);
				break;
			case MPResult.Win:
				m_objWin.SetActive(true);
				m_objLose.SetActive(false);
				m_objDraw.SetActive(false);
				break;
			}
			break;
		case GameMode.MPFriends:
		case GameMode.MPRandom:
			m_fbFriend = CYVERAFacebookMngr.Instance().GetSelectedFriend();
			m_objChallengeDeclared.SetActive(true);
			m_objChallengeDone.SetActive(false);
			m_objWin.SetActive(false);
			m_objLose.SetActive(false);

			break;
		}

		// The stadium name comes from the saved CurrentStadium index, 0 when unset.
		Analytics.MultiplayerGameCompleted(Constants.STADIUM_NAME[PlayerPrefs.GetInt("CurrentStadium", 0)], m_iScore);
	}

	#region Event Handlers
	public void OnClickSend()
	{
		SendGameResult();
	}
	#endregion

	/// <summary>
	/// Send this game data to opponent and server
	/// </summary>
	private void SendGameResult()
	{
		// Check for internet first before Sending Data
		if (!Utilities.CheckForInternet())
		{
			// Resend calls this method again and Quit asks for confirmation before leaving, so the
			// player can retry as often as needed while offline.
			BaseCanvas<ConfirmationOverlay>.Instance.Open("Network Error", "Please check your internet connection.", SendGameResult, ConfirmQuitGame, false);
			BaseCanvas<ConfirmationOverlay>.Instance.SetButtonText("Resend", "Quit");
			return;
		}

		// Send data now
		BaseCanvas<LoadingOverlay>.Instance.Open();

		switch (m_gameMode)
		{
		case GameMode.MPChallenger:
			// Declare challenge response
			CYVERAServer.ResponseToChallenge(m_mpChallenge.GetChallengeID(), m_mpChallenge.GetLevelUniqueId(), m_iScore);

			// On equal scores bUserWin is false, so the opponent is sent the WIN condition.
			bool bUserWin = m_iScore > m_mpChallenge.GetOpponentScore();

			// Send message to opponent
			if (bUserWin)
			{
				// The opponent id is stored as a string and parsed here; int.Parse throws if it is
				// not a plain integer.
				CYVERAServer.SendMessage(int.Parse(m_mpChallenge.GetOpponentID()), CYVERA_MATCH_CONDITION.CYVERA_MATCH_LOST);
			}
			else 
			{
				CYVERAServer.SendMessage(int.Parse(m_mpChallenge.GetOpponentID()), CYVERA_MATCH_CONDITION.CYVERA_MATCH_WIN);
			}

			break;
		case GameMode.MPFriends:
		case GameMode.MPRandom:
			// Send data to opponnent
			CYVERAServer.ChallengePlayer(m_fbFriend.GetUserID(), m_fbFriend.GetLevelUID(), m_iScore);

			// Send message to opponent
			CYVERAServer.SendMessage(m_fbFriend.GetUserID(), CYVERA_MATCH_CONDITION.CYVERA_MATCH_SENT);
			break;
		}

		// Stopping by name first keeps only one polling coroutine running when a resend starts
		// while an earlier poll is still active.
		StopCoroutine("AsyncSendResultToOpponent");
		StartCoroutine("AsyncSendResultToOpponent");
	}

	/// <summary>
	/// Returns the match result of the game between the users
	/// </summary>
	private MPResult GetMatchResult()
	{
		// For example, 1200 against an opponent's 900 gives 300 and then 1; 900 against 1200 gives
		// -300 and then -1.
		int iResult = m_iScore - m_mpChallenge.GetOpponentScore();
		
		if (iResult == 0)
		{
			return MPResult.Draw;
		}

		// Neagtive maintains the negative value and positive produces 1, so when divided, this will produce the value of 1 or -1
		return (MPResult) (iResult / Mathf.Abs(iResult));
	}

	private void DisplayRewards()
	{
		if (m_gameMode == GameMode.MPChallenger)
		{
			// The rewards overlay opens only if one exists; otherwise nothing follows the sent
			// prompt.
			if (BaseCanvas<MPRewardsOverlay>.Instance != null)
			{
				BaseCanvas<MPRewardsOverlay>.Instance.Open(GetMatchResult());
			}
		}
		else
		{
			ExitToMainMenu();
		}
	}

	private void ConfirmQuitGame()
	{
		BaseCanvas<ConfirmationOverlay>.Instance.Open("Quit Game?", "Game progress will be lost!\nContinue anyway?", ExitToMainMenu, null, false);
	}

	public void ExitToMainMenu()
	{
		// All score state is cleared before the scene change, so nothing from this match carries
		// into the next one.
		NonMonoManager<ScoreMngr>.Instance.ClearScore();			// Clear ALL ScoreTrackers
		NonMonoManager<ScoreMngr>.Instance.ResetForHit();

		NonMonoManager<ScoreMngr>.Instance.ResetTotalScore();

		// Reset variables that will need to be reset before transition from Game to Main Menu
		// Currently used to reset number of pitch thrown during the game
		NonMonoManager<GameMngr>.Instance.ResetPitch();

		Camera.main.GetComponent<CamLookAtBall>().ResetCamera();
		BaseEventListener<InGameEventListener>.Instance.BackToMainMenu();

		Analytics.FinishMultiplayerMatch(Constants.STADIUM_NAME[PlayerPrefs.GetInt("CurrentStadium", 0)], Profile.GetGameMode());
	}

	private IEnumerator AsyncSendResultToOpponent()
	{
		int iTimeout = 0;

		// Polls every 0.1 seconds for at most 60 checks, about six seconds in total.
		while (CYVERAServer.IsProcessBusy() && iTimeout < 60)
		{
			iTimeout++;
			yield return new WaitForSeconds(0.1f);
		}

		// The loading overlay closes whichever way the poll ends, before any result dialog opens.
		BaseCanvas<LoadingOverlay>.Instance.Close();

		if (iTimeout >= 60)
		{
			BaseCanvas<ConfirmationOverlay>.Instance.Open("Server Timeout", "Tap \"Yes\" to resend.\n\"No\" to exit to main menu.", SendGameResult, ExitToMainMenu, false);
			StopCoroutine("AsyncSendResultToOpponent");
			yield break;
		}

		// Once the server is idle, ChallengeDataSent decides between the success prompt and a
		// resend offer.
		if (CYVERAServer.ChallengeDataSent)
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Multiplayer", "Result sent!", DisplayRewards);
		}
		else
		{
			BaseCanvas<ConfirmationOverlay>.Instance.Open("Send Failed", "Tap \"Yes\" to resend.\n\"No\" to exit to main menu.", SendGameResult, ExitToMainMenu, false);
		}

		StopCoroutine("AsyncSendResultToOpponent");
	}
}
