/*
 * Lazily created singleton that holds every loaded challenge, a separate list of displayed
 * challenges and the currently selected challenge. The two lists are independent: Clear empties
 * the main list and the selection but leaves the displayed list, and ClearDisplayerChallenges
 * empties only the displayed list.
 */
using System.Collections.Generic;

public class MultiplayerDataManager
{
	MultiplayerChallenge m_pCurSelectedChallenge;
	private List<MultiplayerChallenge> m_lChallenges = new List<MultiplayerChallenge>();	
	private List<MultiplayerChallenge> m_lDisplayedChallenges = new List<MultiplayerChallenge>();	
	private static MultiplayerDataManager m_pInstance;

	public static MultiplayerDataManager Instance() 
	{
		if (m_pInstance == null)
		{
			m_pInstance = new MultiplayerDataManager();
		}

		return m_pInstance;
	}
	
	public void SetCurrentChallenge(MultiplayerChallenge p_pCurChallenge) { m_pCurSelectedChallenge = p_pCurChallenge; }
	public MultiplayerChallenge GetCurrentChallenge() { return m_pCurSelectedChallenge; }
	
	/// <summary>
	/// Duplicates are not checked, so adding the same challenge twice lists it twice.
	/// </summary>
	public void Add(MultiplayerChallenge p_challenge) { m_lChallenges.Add(p_challenge); }
	/// <summary>
	/// Returns the internal list itself, so changes the caller makes to it alter the manager's
	/// contents.
	/// </summary>
	public List<MultiplayerChallenge> GetAllChallenges() { return m_lChallenges; }	
	public int ChallengesCount() { return m_lChallenges.Count; }		
	public void Clear() 
	{ 
		m_lChallenges.Clear(); 
		m_pCurSelectedChallenge = null;
	}

	public void AddDisplayedChallenge(MultiplayerChallenge p_challenge) { m_lDisplayedChallenges.Add(p_challenge); }
	public List<MultiplayerChallenge> GetAllDisplayedChallenges() { return m_lDisplayedChallenges; }	
	public int DisplayedChallengesCount() { return m_lDisplayedChallenges.Count; }	
	public void ClearDisplayerChallenges() { m_lDisplayedChallenges.Clear(); }
}
