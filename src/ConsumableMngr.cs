using UnityEngine;

/// <summary>
/// Tracks in PlayerPrefs which boost was equipped when play began, so it can be consumed after a
/// scene change even if the game restarts.
/// </summary>
public class ConsumableMngr 
{

const string m_strMarkedBoostKey = "MarkedBoostID";

public ConsumableMngr() 
{}

static bool m_bHadConsumeCurrentBoost = false;




	// This should be called from a main menu scene and the game's setup method.
    // The called marks whatever is equipped, and you can check to see if the mark is still there
    // Later on (i.e. when in a new scene - different from the one that called this)
	// Boosts, once equipped, should be consumed if the time played has been in a game scene
	
	// Consumables should not be consumed if the player backs out of the game scene session and returned
	// Consumables should not be consumed if the player started a game session, but no innings were played before backing out
	public static void MarkEquippedBoost()
	{
		boost.BoostInfo currBoostInfo = boost.Database.Instance().GetCurrentEquippedBoost();
		
		if ( currBoostInfo != null )
		{
			// Only the boost number is stored; nothing is written when no boost is equipped,
			// leaving any earlier mark in place.
			PlayerPrefs.SetInt( m_strMarkedBoostKey, currBoostInfo.m_iNumber );
		}
	}

	public static void UnmarkEquippedBoost()
	{
		// -1 means no mark, matching the default used when reading the key.
		PlayerPrefs.SetInt( m_strMarkedBoostKey, -1 );
	}
	
	public static void ConsumeMarkedBoost()
	{
		int nBoostNumber = PlayerPrefs.GetInt( m_strMarkedBoostKey, -1 );
		
		// Boost numbers are assumed non-negative, since any negative value reads as unmarked.
		if ( nBoostNumber >= 0 )
		{
			boost.Database.Instance().ConsumeMarkedBoost( nBoostNumber );
			UnmarkEquippedBoost();		// Remove the mark once consumed
		}
	}

	// This is called from places where the boost is certain to be destroyed (such as leaving the batting stage when innings have been played)
	public static void ConsumeCurrentBoost()
	{
		// The mark is cleared first so a later ConsumeMarkedBoost cannot consume the same boost a
		// second time.
		if ( PlayerPrefs.GetInt( m_strMarkedBoostKey, -1 ) >= 0 )
		{
			UnmarkEquippedBoost();
		}
		
		if ( NonMonoManager<BonusManager>.Instance != null )
		{
			// Bonuses are refreshed before the boost is consumed, so the cached values still
			// include the boost being removed.
			NonMonoManager<BonusManager>.Instance.GetUpdatedBonuses();
		}
		
		boost.Database.Instance().ConsumeCurrentBoost();
	}

	public static void CheckHadJustConsumedBoost() 
	{
		// Records whether a boost was equipped; call this before consuming so HadJustEmptiedBoost
		// can compare against the state afterwards.
		m_bHadConsumeCurrentBoost = boost.Database.Instance().IsBoostEquipped();
	}

	public static bool HadJustConsumedBoost()
	{
		return m_bHadConsumeCurrentBoost;
	}

	public static bool HadJustEmptiedBoost() 
	{
		bool bCouldBeEmpty = false;
		// True only when a boost was equipped at the last check and none is equipped now.
		if ( m_bHadConsumeCurrentBoost && !boost.Database.Instance().IsBoostEquipped() ) {
			bCouldBeEmpty = true;
		}

		return bCouldBeEmpty;
	}

}
