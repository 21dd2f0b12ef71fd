/*
 * Holds the state of a single-player run: the zero-based stadium index, the one-based game within
 * it, the pitch counter and the lifetime star totals per stadium. It turns the result of the last
 * pitch into an outcome. The caller advances the pitch with UpdatePitch and calls EndGame, which
 * only does real work at the last pitch: it grades the score into stars, saves improvements, and
 * unlocks the next game or stadium through SaveMngr and PlayerPrefs. NextStage acts on the stored
 * outcome, and GetRewards uses the previous stars recorded by EndGame, so both must come after it.
 * SaveMngr and StadiumDataMngr take one-based stadium numbers, hence the frequent stage + 1.
 */
using UnityEngine;

public class GameMngr : NonMonoManager< GameMngr >
{
	private	int m_iBestDistance;
	private	int m_iHomeRunDistance = 480;
	/// <summary>
	/// Zero-based index into the per-stadium arrays; calls to SaveMngr and StadiumDataMngr pass it
	/// plus one.
	/// </summary>
	private	int m_iCurrentStage;				//Stadium
	private	int m_iCurrentPitch;
	private	PitchedBallType m_pitchBallType = PitchedBallType.PBT_SCORE;

	/// <summary>
	/// Saved stars of the current game, read by EndGame at the last pitch before any better result
	/// is written.
	/// </summary>
	private	int m_prevStars;					// star number of previous try
	private	EndGameType m_endGame;

	private int m_prevCoins;
	private int m_cachedAchRewardCoins;
	private int m_cachedAchRewardBucks;

	// for sutadium unlock
	private int m_iMaxStage = Constants.MAX_STADIUM;
	private int m_iCurrentGamePerStage = 1;
	private int m_iMaxGamePerStage = Constants.MAX_GAME_PER_STADIUM;
	/// <summary>
	/// Kept until NextStage loads the one-star score of the next game.
	/// </summary>
	private int m_iTargetScore = 1600;
	/// <summary>
	/// The pitch counter counts up from 0, and the last pitch is reached when it equals this value.
	/// </summary>
	private int m_iMaxPitch = 9;
	/// <summary>
	/// Indexed by the zero-based stage, so valid stages run from 0 to MAX_STADIUM - 1.
	/// </summary>
	private int[] m_arrayTotalStarsPerStadium = new int[Constants.MAX_STADIUM]; //if add more stadium, array size need to be updated
	
	//extra pitch
	private int m_iExtraPitchPrice = 1;
	
	/// <summary>
	/// Purchases made since the last reset; GetExtraPitchPrice uses it to decide whether to double
	/// the price.
	/// </summary>
	private int m_iBoughtPitches = 0;
	
	public int HomeRunDistance
	{
		get { return m_iHomeRunDistance; }
		set { m_iHomeRunDistance = value; }
	}

	public int PlayerBestDistance
	{
		get { return m_iBestDistance; }
		set { m_iBestDistance = value; }
	}

	public PitchedBallType PitchedBall { get { return m_pitchBallType; } set { m_pitchBallType = value; } }
	public int TargetScore { get { return m_iTargetScore; } set { m_iTargetScore = value; } }
	public int CurrentStage { get { return m_iCurrentStage; } set { m_iCurrentStage = value; } }
	public int CurrentGamePerStage { get { return m_iCurrentGamePerStage; } set { m_iCurrentGamePerStage = value; } }
	public int MaxPitch { get { return m_iMaxPitch; } }
	public int CurrentPitch { get { return m_iCurrentPitch; } set { m_iCurrentPitch = value; } }
	public int PrevStars { get { return m_prevStars; } }
	public EndGameType endGame { get { return m_endGame; } }
	public int CachedAchRewardCoins { get { return m_cachedAchRewardCoins; } set { m_cachedAchRewardCoins = value; } }
	public int CachedAchRewardBucks { get { return m_cachedAchRewardBucks; } set { m_cachedAchRewardBucks = value; } }
			
	//extra pitch
	public int ExtraPitchPrice
	{
		get { return m_iExtraPitchPrice; } 
		set { m_iExtraPitchPrice = value; } 
	}
	
	public int BoughtPitches
	{
		get { return m_iBoughtPitches; } 
		set { m_iBoughtPitches = value; } 
	}

	public EndGameType EndGame()
	{
		// The offset is 0 on the last stadium, so the unlock table is read at the current index
		// rather than past it; with six stadiums, stage 2 reads index 3 and stage 5 reads index 5.
		int nextStageOffset = m_iCurrentStage + 1 == Constants.STADIUMS.Length ? 0 : 1;

		// Outcome for every pitch before the last; nothing below runs then.
		m_endGame = EndGameType.EGT_NEXT_PITCH;

		if( WasInMaxPitch() == true )
		{
			SavedStadiumData data = SaveMngr.Instance.GetSpecificGameData(m_iCurrentStage+1, m_iCurrentGamePerStage);
			m_prevStars = data.iStars;

			// In multiplayer no stars are saved and nothing unlocks. A win needs either a game
			// already at full stars or a total at least equal to the target score.
			if( Utilities.IsMultiplayer() == true )
				m_endGame = EndGameType.EGT_MULTIPLAYER;
			else if( m_prevStars >= Constants.MAX_STARS || ScoreMngr.Instance.TotalScore() >= GameMngr.Instance.TargetScore )
			{

				m_endGame = EndGameType.EGT_NEXT_GAME;
				int iCurrentStarCount = GetStars( m_iCurrentStage+1, m_iCurrentGamePerStage, ScoreMngr.Instance.TotalScore());

				// Update only when iStars update
				if( m_prevStars < iCurrentStarCount )
				{
					// Only the gain is added to the stadium total: a game saved with 1 star that
					// now earns 3 adds 2. The run's best distance is saved with the score.
					UpdateTotalStarsAtStage( m_iCurrentStage, iCurrentStarCount - data.iStars );
					SaveMngr.Instance.SetStadium( m_iCurrentStage+1, m_iCurrentGamePerStage, ScoreMngr.Instance.TotalScore(), m_iBestDistance, iCurrentStarCount );
					SaveMngr.Instance.SaveProgress();
				}

				// End of the game
				if( m_iCurrentStage == m_iMaxStage-1 && m_iCurrentGamePerStage == m_iMaxGamePerStage )
				{
					// Reached only on the last game of the last stadium, where nothing further is
					// unlocked.
					m_endGame = EndGameType.EGT_END_GAME;
				}
				else if( m_arrayTotalStarsPerStadium[m_iCurrentStage] >= Constants.STAR_UNLOCK_STADIUM[m_iCurrentStage+nextStageOffset] )
				{
					// The stadium total met the next stadium's requirement. Before the last game,
					// the next stadium's first game is opened if it exists, and then the targets
					// switch to the next game of this stadium. On the last game, only that first
					// game is opened and the outcome becomes next stage. Example: stage 0, game 3
					// opens stadium 2 game 1, then stadium 1 game 4.
					int nStage = m_iCurrentStage+1;
					int nLevel = 1;

					if( m_iCurrentGamePerStage < m_iMaxGamePerStage )
					{
						// Keeps the last stadium from opening one beyond MAX_STADIUM.
						if(nStage + 1 <= m_iMaxStage)
						{
							// An unlocked game is rewritten with its own saved score, distance and
							// stars, so progress is kept. A locked one is created empty, and
							// PlayerPrefs records it with zero-based game and stadium indices;
							// game 1 of stadium 2 stores 0 and 1.
							if(SaveMngr.Instance.IsGameUnlock(nStage + 1, nLevel))
							{
								SavedStadiumData nextStadiumData = SaveMngr.Instance.GetSpecificGameData(nStage + 1, nLevel);
								SaveMngr.Instance.SetStadium(nStage + 1, nLevel, nextStadiumData.iScore, nextStadiumData.iDistance, nextStadiumData.iStars);
							}
							else
							{
								SaveMngr.Instance.SetStadium( nStage+1, nLevel, 0, 0, 0 );
								PlayerPrefs.SetInt("PrevGame",  nLevel - 1);
								PlayerPrefs.SetInt("PrevStadium", nStage);
								PlayerPrefs.SetInt("CurrentGame" + nStage, nLevel - 1);
							}
						}
						nLevel = m_iCurrentGamePerStage+1;
						nStage = m_iCurrentStage;
					}
					else
					{
						m_endGame = EndGameType.EGT_NEXT_STAGE;
					}

					if(SaveMngr.Instance.IsGameUnlock(nStage + 1, nLevel))
					{
						SavedStadiumData nextGameData = SaveMngr.Instance.GetSpecificGameData(nStage + 1, nLevel);
						SaveMngr.Instance.SetStadium(nStage + 1, nLevel, nextGameData.iScore, nextGameData.iDistance, nextGameData.iStars);
					}
					else
					{
						SaveMngr.Instance.SetStadium( nStage+1, nLevel, 0, 0, 0 );
						PlayerPrefs.SetInt("PrevGame",  nLevel - 1);
						PlayerPrefs.SetInt("PrevStadium", nStage);
						PlayerPrefs.SetInt("CurrentGame" + nStage, nLevel - 1);
					}
				}
				else
				{
					// The threshold was not met, so only the next game of this stadium is opened.
					int nLevel = m_iCurrentGamePerStage+1;
					// From the last game of a stadium, the code moves to the next stadium instead;
					// no game past the last is unlocked.
					if( m_iCurrentGamePerStage >= m_iMaxGamePerStage )
					{
						m_endGame = EndGameType.EGT_NEXT_STAGE;
					}
					else if(SaveMngr.Instance.IsGameUnlock(m_iCurrentStage + 1, nLevel))
					{
						SavedStadiumData nextGameData = SaveMngr.Instance.GetSpecificGameData(m_iCurrentStage + 1, nLevel);
						SaveMngr.Instance.SetStadium(m_iCurrentStage + 1, nLevel, nextGameData.iScore, nextGameData.iDistance, nextGameData.iStars);
					}
					else
					{
						SaveMngr.Instance.SetStadium( m_iCurrentStage+1, nLevel, 0, 0, 0 );
						PlayerPrefs.SetInt("PrevGame",  nLevel - 1);
						PlayerPrefs.SetInt("PrevStadium", m_iCurrentStage);
						PlayerPrefs.SetInt("CurrentGame" + m_iCurrentStage, nLevel - 1);
					}
				}
			}
			else
			{
				// try again if failed to defeat the team
				int iCurrentStarCount = GetStars( m_iCurrentStage+1, m_iCurrentGamePerStage, ScoreMngr.Instance.TotalScore());

				// Update only when iStars update
				if( m_prevStars < iCurrentStarCount )
				{
					UpdateTotalStarsAtStage( m_iCurrentStage, iCurrentStarCount - data.iStars );
					SaveMngr.Instance.SetStadium( m_iCurrentStage+1, m_iCurrentGamePerStage, ScoreMngr.Instance.TotalScore(), m_iBestDistance, iCurrentStarCount );
					SaveMngr.Instance.SaveProgress();
				}

				// Set after the star save, so a lost game still keeps a better star count.
				m_endGame = EndGameType.EGT_LOSE_GAME;

				// A loss can still open the next stadium's first game when the star total met its
				// requirement and this is not the last game. Unlike a win, the next game of this
				// stadium is left as it is.
				if( m_iCurrentStage < Constants.STAR_UNLOCK_STADIUM.Length &&
					m_arrayTotalStarsPerStadium[m_iCurrentStage] >= Constants.STAR_UNLOCK_STADIUM[m_iCurrentStage+nextStageOffset] )
				{
					int nStage = m_iCurrentStage+1;
					int nLevel = 1;

					if( m_iCurrentGamePerStage < m_iMaxGamePerStage )
					{
						if(nStage + 1 <= m_iMaxStage)
						{
							if(SaveMngr.Instance.IsGameUnlock(nStage + 1, nLevel))
							{
								SavedStadiumData nextStadiumData = SaveMngr.Instance.GetSpecificGameData(nStage + 1, nLevel);
								SaveMngr.Instance.SetStadium(nStage + 1, nLevel, nextStadiumData.iScore, nextStadiumData.iDistance, nextStadiumData.iStars);
							}
							else
							{
								SaveMngr.Instance.SetStadium( nStage+1, nLevel, 0, 0, 0 );
								PlayerPrefs.SetInt("PrevGame",  nLevel - 1);
								PlayerPrefs.SetInt("PrevStadium", nStage);
								PlayerPrefs.SetInt("CurrentGame" + nStage, nLevel - 1);
							}
						}
						nLevel = m_iCurrentGamePerStage+1;
						nStage = m_iCurrentStage;
					}
				}
			}
		}

		// Every final outcome saves progress, even when nothing changed; pitch-by-pitch and
		// multiplayer results do not.
		if( m_endGame != EndGameType.EGT_NEXT_PITCH &&
			m_endGame != EndGameType.EGT_MULTIPLAYER )
		{
			SaveMngr.Instance.SaveProgress();
		}
		
		return m_endGame;
	}

	public void ReportAchievementAndLeaderboard()
	{
		// The score is what SaveMngr has stored for the current stadium, not the live ScoreMngr
		// total, and the leaderboard is chosen by casting the zero-based stage.
		int iScore = SaveMngr.Instance.GetCurrentStadiumData(m_iCurrentStage + 1).iScore;
		// Report lifetime stars per stadium
		GameServiceHelper.ReportStarsPerStadium( m_iCurrentStage, m_arrayTotalStarsPerStadium[m_iCurrentStage] );

		// Report unlock all stadium
		GameServiceHelper.ReportUnlockAllStadium();

		// Report player high score
		GameServiceHelper.ReportLeaderboard( (LeaderboardType)m_iCurrentStage, iScore );
	}

	public void NextStage()
	{
		// Bonuses are applied for every outcome. Only the three named outcomes change anything
		// else, so a lost game or a next pitch leaves the stage and game as they are.
		BonusManager.Instance.ApplyUpdatedBonusesToGame();

		if( m_endGame == EndGameType.EGT_NEXT_GAME )
		{
			m_iCurrentGamePerStage++;
			// The new target is the one-star score of the game just entered; after game 3 it is
			// read for game 4 of the same stadium.
			m_iTargetScore = StadiumDataMngr.Instance.GetScoreData(m_iCurrentStage+1, m_iCurrentGamePerStage, StarType.eONE);

			BaseEventListener<InGameEventListener>.Instance.RestartGame();

			SaveMngr.Instance.SaveProgress();
		}
		else if( m_endGame == EndGameType.EGT_NEXT_STAGE )
		{
			m_iCurrentStage++;
			m_iCurrentGamePerStage = 1;
			// Stage and game advance before the prompt, which is given BackToMainMenu as its
			// callback.
			BaseCanvas<PromptOverlay>.Instance.Open("Completed Ballpark", "You have finished all levels in this ballpark!\nReturning to Main Menu.", BaseEventListener<InGameEventListener>.Instance.BackToMainMenu);
		}
		else if( m_endGame == EndGameType.EGT_END_GAME )
		{
			// On the final game nothing advances; only the prompt is shown.
			BaseCanvas<PromptOverlay>.Instance.Open("Completed Ballpark", "You have finished all levels in this ballpark!\nReturning to Main Menu.", BaseEventListener<InGameEventListener>.Instance.BackToMainMenu);
		}
	}

	public bool IsMilestoneLevel( int p_iLevel = -1 )
	{
		// The default -1, or any value outside 1 to MAX_GAME_PER_STADIUM, falls back to the
		// current game. Every tenth game counts: 20 is a milestone and 15 is not.
		if( p_iLevel <= 0 || p_iLevel > Constants.MAX_GAME_PER_STADIUM )
		{
			return m_iCurrentGamePerStage % 10 == 0;
		}
		return p_iLevel % 10 == 0;
	}

	public bool WillUnlockNextGame()
	{
		// The last stadium has no next one, and this keeps the index + 1 read below inside the
		// table.
		if( m_iCurrentStage >= Constants.STAR_UNLOCK_STADIUM.Length-1 ) return false;

		// Compares this stadium's lifetime star total with the next stadium's requirement, as
		// EndGame does.
		if (m_arrayTotalStarsPerStadium[m_iCurrentStage] >= Constants.STAR_UNLOCK_STADIUM[m_iCurrentStage+1])
		{
			return true;
		}

		return false;
	}

	public void UpdatePitch() 
	{
		// Wraps to 0 after the last pitch, so with a maximum of 9 the counter runs from 0 to 9 and
		// then restarts.
		if( WasInMaxPitch() == true )
		{
			m_iCurrentPitch = 0;
		}
		else
		{
			m_iCurrentPitch++;
		}
	}

	public bool WasInMaxPitch()
	{
		bool bWasMaxPitch = false;
	
		// Only an exact match counts; a counter set past the maximum through CurrentPitch never
		// reads as the last pitch.
		if (m_iCurrentPitch == m_iMaxPitch)
			bWasMaxPitch = true;

		return bWasMaxPitch;
	}

	public void ResetPitch()
	{
		m_iCurrentPitch = 0;
	}

	public void SetTotalStarsAtStage( int p_stageID, int p_amount )
	{
		// Overwrites the total, while UpdateTotalStarsAtStage adds a change to it.
		m_arrayTotalStarsPerStadium[p_stageID] = p_amount;
	}

	public void UpdateTotalStarsAtStage( int p_stageID, int p_amount )
	{
		m_arrayTotalStarsPerStadium[p_stageID]	+= p_amount;
	}

	public int GetStars()
	{
		return GetStars( m_iCurrentStage+1, m_iCurrentGamePerStage, ScoreMngr.Instance.TotalScore());
	}

	public int GetStars(int p_iStage, int p_iGame, int p_iScore)
	{
		int iStarCount = 0;
		// Thresholds are checked from three stars down, so the highest one reached wins. With
		// one-, two- and three-star scores of 1000, 2000 and 3000, a score of 2500 gives 2 and 900
		// gives 0.
		if (StadiumDataMngr.Instance.GetScoreData(p_iStage, p_iGame, StarType.eTHREE) <= p_iScore)
		{
			iStarCount = 3;
		}
		else if (StadiumDataMngr.Instance.GetScoreData(p_iStage, p_iGame, StarType.eDEFAULT) <= p_iScore)
		{
			iStarCount = 2;
		}
		else if (StadiumDataMngr.Instance.GetScoreData(p_iStage, p_iGame, StarType.eONE) <= p_iScore)
		{
			iStarCount = 1;
		}

		return iStarCount;
	}

	public LevelRewardData GetRewards()
	{
		// Rewards
		LevelRewardData kData = new LevelRewardData();
		
		// Placeholder for the out parameter; each GetRewardData call overwrites it.
		LevelRewardDataPerStadium kReward = new LevelRewardDataPerStadium();
		kReward.iStadium = 0;
		kReward.iGame = 0;
		kReward.iStar = 0;
		kReward.iCoin = 0;
		kReward.iBucks = 0;
		kReward.iCards = 0;
		kReward.iBoosts = 0;
		kReward.iPacks = 0;
		
		// Reads the current stadium and game, so it matches the game just finished only until
		// NextStage advances them. PrevStars is only as fresh as the last EndGame at the last
		// pitch.
		int iCurrStar = GameMngr.Instance.GetStars();
		int iPrevStar = GameMngr.Instance.PrevStars;
		int iStadium = GameMngr.Instance.CurrentStage + 1;
		int iCurrGame = GameMngr.Instance.CurrentGamePerStage;
		// A game below full stars grants each newly earned star level in full: with 1 star saved
		// and 3 now, the rewards of levels 3 and 2 are added. A level with no reward data adds
		// nothing.
		if( iPrevStar < Constants.MAX_STARS )
		{
			// Add from prev star to curr star
			for( int i=iCurrStar; i>iPrevStar; --i )
			{
				if(LevelRewardMngr.Instance.GetRewardData( 
					iStadium,
					iCurrGame,
					i,
					out kReward ))
				{
					kData.iCoins += kReward.iCoin;
					kData.iBucks += kReward.iBucks;
					kData.iCardCount += kReward.iCards;
					kData.iBoosterCount += kReward.iBoosts;
				}
			}
		}
		else
		{
			// A replay of a game already at full stars pays coins only, for each level from 1 to
			// the current stars. On a milestone game it uses the previous game's reward table.
			if(GameMngr.Instance.IsMilestoneLevel())
				iCurrGame--;
			for( int i = 0; i<iCurrStar; ++i )
			{
				// add for 3 star
				if(LevelRewardMngr.Instance.GetRewardData( 
					iStadium,
					iCurrGame,
					i+1,
					out kReward ))
				{
					kData.iCoins += kReward.iCoin;
				}
			}
		}

		return kData;
	}
	
	//Extra Pitch
	public void ResetExtraPitchPrice()
	{
		m_iExtraPitchPrice = 1;
		m_iBoughtPitches = 0;
	}
	
	public int GetExtraPitchPrice()
	{
		// Each call counts as a purchase: the first returns 1 and later ones double it, giving 1,
		// 2, 4, 8 until ResetExtraPitchPrice.
		if(m_iBoughtPitches != 0)
			m_iExtraPitchPrice *= 2;
		m_iBoughtPitches++;
		
		return m_iExtraPitchPrice;
	}

	/// <summary>
	/// Forces the end game to next pitch. This will override the next pitch if its game over.
	/// </summary>
	public void ForceEndGameTypeToNextPitch()
	{
		// After this, NextStage changes nothing but the bonuses; GetRewards does not read the
		// outcome.
		m_endGame = EndGameType.EGT_NEXT_PITCH;
	}
}
