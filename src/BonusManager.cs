/*
 * Keeps percentage bonuses from equipped cards, the equipped boost and pause-menu choices, and
 * sums them per stat for gameplay code. GetEquippedCardAndBoostBonuses clears the card and boost
 * values, refills them from the card and boost databases and leaves the pause values alone.
 * GetUpdatedBonuses only refreshes, while ApplyUpdatedBonusesToGame also pushes the power and
 * contact totals into SwipeLineController. Every getter reads the cached fields, so it reflects
 * the last refresh rather than the current databases.
 */
using UnityEngine;

public class BonusManager : NonMonoManager<BonusManager> 
{
	#region Members

	private float m_fCardBonusValue_Percent_Power;
	private float m_fCardBonusValue_Percent_Contact;
	private float m_fCardBonusValue_Percent_Score;
	private float m_fCardBonusValue_Percent_Coins;
	private float m_fCardBonusValue_Percent_GoldBall;
	private float m_fCardBonusValue_Percent_ScoreBall;

	private float m_fBoostBonusValue_Percent_Power;
	private float m_fBoostBonusValue_Percent_Contact;
	private float m_fBoostBonusValue_Percent_Coins;
	private float m_fBoostBonusValue_Percent_GoldBall;
	private float m_fBoostBonusValue_Percent_ScoreBall;
	private float m_fBoostBonusValue_Percent_Score;
	
	private float m_fPauseBonusValue_Percent_Power;
	private float m_fPauseBonusValue_Percent_Contact;

	#endregion

	#region Setup

	/// <summary>
	/// Starts every source at zero, pause values included, so the sums are defined before any
	/// refresh.
	/// </summary>
	public BonusManager() 
	{
		ResetValues();
	}

	private void ResetValues( bool p_bIncludePause = true )
	{
		m_fCardBonusValue_Percent_Power = 0.0f;
		m_fCardBonusValue_Percent_Contact = 0.0f;
		m_fCardBonusValue_Percent_Score = 0.0f;
		m_fCardBonusValue_Percent_Coins = 0.0f;
		m_fCardBonusValue_Percent_GoldBall = 0.0f;
		m_fCardBonusValue_Percent_ScoreBall = 0.0f;

		m_fBoostBonusValue_Percent_Power = 0.0f;
		m_fBoostBonusValue_Percent_Contact = 0.0f;
		m_fBoostBonusValue_Percent_Coins = 0.0f;
		m_fBoostBonusValue_Percent_GoldBall = 0.0f;
		m_fBoostBonusValue_Percent_ScoreBall = 0.0f;
		m_fBoostBonusValue_Percent_Score = 0.0f;

		if ( p_bIncludePause )
		{
			// Note: Pause menu bonuses are kept when refreshing the card and boost bonuses,
			//  so that they carry across as long as the player can't remove the cards from the deck while in the pause menu.
			m_fPauseBonusValue_Percent_Power = 0.0f;
			m_fPauseBonusValue_Percent_Contact = 0.0f;
		}
	}

	private void GetEquippedCardAndBoostBonuses()
	{
		// Passing false clears card and boost values but keeps pause values. The clear matters
		// because the boost branch below only writes when a boost is equipped, so an unequipped
		// boost reads as zero instead of keeping its old values.
		ResetValues( false );

		// Card
		card.Database.Instance().GetEquippedCardBoostTotalValues( 
			ref m_fCardBonusValue_Percent_Power,
			ref m_fCardBonusValue_Percent_Contact,
			ref m_fCardBonusValue_Percent_Score, 
			ref m_fCardBonusValue_Percent_Coins,
			ref m_fCardBonusValue_Percent_GoldBall,
			ref m_fCardBonusValue_Percent_ScoreBall 
		);

		// Booster
		if ( boost.Database.Instance().IsBoostEquipped() )
		{
			boost.BoostInfo currentEquippedBoost = boost.Database.Instance().GetCurrentEquippedBoost();

			m_fBoostBonusValue_Percent_Power = currentEquippedBoost.m_fBonusPower;
			m_fBoostBonusValue_Percent_Contact = currentEquippedBoost.m_fBonusContact;
			m_fBoostBonusValue_Percent_Coins = currentEquippedBoost.m_fBonusCoins;
			m_fBoostBonusValue_Percent_GoldBall = currentEquippedBoost.m_fBonusGoldBall;
			m_fBoostBonusValue_Percent_ScoreBall = currentEquippedBoost.m_fBonusScoreBall;
			m_fBoostBonusValue_Percent_Score = currentEquippedBoost.m_fBonusScore;
		}
	}

	#endregion

	#region Methods

	public void GetUpdatedBonuses()
	{
		GetEquippedCardAndBoostBonuses();
	}

	public void ApplyUpdatedBonusesToGame()
	{
		GetEquippedCardAndBoostBonuses();

		// The refresh above must run first so the controller receives current totals.
		SwipeLineController.Instance.SetBonusSwipePower( GetBonusPowerAsPercent() );
		SwipeLineController.Instance.SetSwipeAccuracy( GetBonusContactAsPercent() );
	}

	/// <summary>
	/// Power and contact sum three sources: card 0.1, boost 0.05 and pause 0.2 give 0.35. The
	/// score, coin and ball totals have no pause part.
	/// </summary>
	public float GetBonusPowerAsPercent()
	{
		return m_fCardBonusValue_Percent_Power + m_fBoostBonusValue_Percent_Power + m_fPauseBonusValue_Percent_Power;
	}

	public float GetBonusContactAsPercent()
	{
		return m_fCardBonusValue_Percent_Contact + m_fBoostBonusValue_Percent_Contact + m_fPauseBonusValue_Percent_Contact;
	}

	public float GetBonusScoreAsPercent()
	{
		return m_fCardBonusValue_Percent_Score + m_fBoostBonusValue_Percent_Score;
	}

	public float GetBonusCoinsAsPercent()
	{
		return m_fCardBonusValue_Percent_Coins + m_fBoostBonusValue_Percent_Coins;
	}

	public float GetBonusGoldBallAsPercent()
	{
		return m_fCardBonusValue_Percent_GoldBall + m_fBoostBonusValue_Percent_GoldBall;
	}

	public float GetBonusScoreBallAsPercent()
	{
		return m_fCardBonusValue_Percent_ScoreBall + m_fBoostBonusValue_Percent_ScoreBall;
	}

	/// <summary>
	/// These return only the bonus part, not base plus bonus: base 100 with a total of 0.35 gives
	/// 35.
	/// </summary>
	public float GetBonusPower( float p_fBaseValue )
	{
		return p_fBaseValue * GetBonusPowerAsPercent();
	}

	public float GetBonusContact( float p_fBaseValue )
	{
		return p_fBaseValue * GetBonusContactAsPercent();
	}

	public float GetBonusScore( float p_fBaseValue )
	{
		return p_fBaseValue * GetBonusScoreAsPercent();
	}

	public float GetBonusCoins( float p_fBaseValue )
	{
		return p_fBaseValue * GetBonusCoinsAsPercent();
	}

	public float GetBonusGoldBall( float p_fBaseValue )
	{
		return p_fBaseValue * GetBonusGoldBallAsPercent();
	}

	public float GetBonusScoreBall( float p_fBaseValue )
	{
		return p_fBaseValue * GetBonusScoreBallAsPercent();
	}

	/// <summary>
	/// Pause values change the getters at once but reach SwipeLineController only through the next
	/// ApplyUpdatedBonusesToGame.
	/// </summary>
	public void SetBonusPauseMenuPower( float p_fNewPercentValue )
	{
		m_fPauseBonusValue_Percent_Power = p_fNewPercentValue;
	}

	public void SetBonusPauseMenuContact( float p_fNewPercentValue )
	{
		m_fPauseBonusValue_Percent_Contact = p_fNewPercentValue;
	}

	/// <summary>
	/// Only strictly positive totals count. Power and contact include the pause values, so a pause
	/// bonus alone makes this true, while totals that cancel to zero or below make it false.
	/// </summary>
	public bool HasBoosterOrCardApplied()
	{
		if ( GetBonusPowerAsPercent() > 0.0f )
		{
			return true;
		}
		if ( GetBonusContactAsPercent() > 0.0f )
		{
			return true;
		}
		if ( GetBonusScoreAsPercent() > 0.0f )
		{
			return true;
		}
		if ( GetBonusCoinsAsPercent() > 0.0f )
		{
			return true;
		}
		if ( GetBonusGoldBallAsPercent() > 0.0f )
		{
			return true;
		}
		if ( GetBonusScoreBallAsPercent() > 0.0f )
		{
			return true;
		}

		return false;
	}

	#endregion
}
