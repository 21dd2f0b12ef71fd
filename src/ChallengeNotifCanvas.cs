/*
 * Shows one challenge-completion notification at a time and queues the rest. While the canvas is
 * enabled it listens to completion events from the challenge database and from
 * LevelChallengeProgress. Each event queues its display unless that display was already shown or
 * queued. The display at the head of the queue runs until its end callback removes it and starts
 * the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using challenge;

public class ChallengeNotifCanvas : BaseCanvas<ChallengeNotifCanvas> 
{
	public List<ChallengeNotifDisplay> m_listObjChallenges = new List<ChallengeNotifDisplay>();
	List<ChallengeNotifDisplay> m_listChallengeNotifQueue = new List<ChallengeNotifDisplay>();
	protected override void Awake()
	{
		base.Awake();
	}
	private void OnEnable()
	{
		Database.Instance().completedChallenge += OnCompletedChallenge;
		LevelChallengeProgress.completedEventChallenge += OnCompleteEventChallenge;
	}

	private void OnDisable()
	{
		Database.Instance().completedChallenge -= OnCompletedChallenge;
		LevelChallengeProgress.completedEventChallenge -= OnCompleteEventChallenge;
	}

	void OnCompleteEventChallenge()
	{
		// The event challenge uses the display at the last child index, so the list order must
		// match this object's children.
		int iLastSibling = this.transform.childCount - 1;

		if(!m_listObjChallenges[iLastSibling].WasDisplayed && !m_listChallengeNotifQueue.Contains(m_listObjChallenges[iLastSibling]))
		{
			m_listChallengeNotifQueue.Add(m_listObjChallenges[iLastSibling]);
			// A count of one after adding means the queue was empty, so this display starts now;
			// later ones wait for OnDisplayEndCallback.
			if(m_listChallengeNotifQueue.Count <= 1)
			{
				m_listObjChallenges[iLastSibling].DisplayNotif(OnDisplayEndCallback);
			}
		}
	}
	
	void OnCompletedChallenge(int p_index)
	{
		if(!m_listObjChallenges[p_index].WasDisplayed && !m_listChallengeNotifQueue.Contains(m_listObjChallenges[p_index]))
		{
			m_listChallengeNotifQueue.Add(m_listObjChallenges[p_index]);
			if(m_listChallengeNotifQueue.Count <= 1)
			{
				m_listObjChallenges[p_index].DisplayNotif(OnDisplayEndCallback);
			}
		}
	}
	
	void OnDisplayEndCallback()
	{
		m_listChallengeNotifQueue.RemoveAt(0);
		if(m_listChallengeNotifQueue.Count > 0)
		{
			m_listChallengeNotifQueue[0].DisplayNotif(OnDisplayEndCallback);
		}
	}
}
