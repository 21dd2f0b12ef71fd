/*
 * Shows three challenge rows built from one scene template and forwards display, claim and count
 * requests to all of them. Awake keeps the template itself as row 0, clones two more under its
 * parent and gives each row its list index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDisplayMngr : MonoBehaviour {
	[SerializeField]
	private GameObject m_achievementItemTempate;

	private List<AchievementItem> m_listItems = new List<AchievementItem>();

	// Helpers
	private int[] m_animInStateCode = { 1, 2, 4 };
	private int[] m_animOutStateCode = { 8, 16, 32 };

	public int AnimInStateCode { get; set; }
	public int AnimOutStateCode { get; set; }

	void Awake() {
		// Template
		m_listItems.Add( m_achievementItemTempate.GetComponent<AchievementItem>() );

		// Remaining items
		for (int i=0; i<2; i++) {
			Transform itemTransform = ((GameObject)GameObject.Instantiate(m_achievementItemTempate)).transform;
			// Rows sit 180 units apart, so the clones get -180 and -360.
			itemTransform.SetParent( m_achievementItemTempate.transform.parent, false );
			(itemTransform as RectTransform).anchoredPosition = new Vector2(0, (i + 1) * -180);
			m_listItems.Add( itemTransform.GetComponent<AchievementItem>() );
		}

		for (int i=0; i<m_listItems.Count; i++) {
			m_listItems[i].SetupInitial( i );
		}
	}

	public void UpdateAllItems( bool p_bEnableClaim ) {
		for (int i=0; i<m_listItems.Count; i++) {
			m_listItems[i].UpdateDisplay( false, p_bEnableClaim, false, true );
		}
	}

	public void AutoClaimAllRewards() {
		for (int i=0; i<m_listItems.Count; ++i) {
			if (m_listItems[i].IsCompleted) {
				// The delay follows the row index, not the count of completed rows: if only row 2
				// is completed it still waits 0.2 seconds.
				m_listItems[i].DelayedClaim( i*0.1f );
			}
		}
	}

	public int GetCompletedCount() {
		int count = 0;
		for (int i=0; i<m_listItems.Count; ++i) {
			if (m_listItems[i].IsCompleted) {
				count += 1;
			}
		}

		return count;
	}
}
