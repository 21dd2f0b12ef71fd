/*
 * Draws the swipe trail with a LineRenderer. Points arrive in order through AddPoint, which fills
 * gaps to each new point with midpoints, drops the oldest points past a maximum and redraws the
 * line newest-first.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwipeLineRenderer : MonoBehaviour {
	
	private LineRenderer m_lineRenderer;
	private int m_iVertexCount;
	private List<Vector3> m_listLinePts = new List<Vector3>();
	
	#region Unity methods
	
	private void Awake() {
		m_lineRenderer = GetComponent<LineRenderer>();
		m_lineRenderer.sortingLayerName = "Game";
		
		m_lineRenderer.SetVertexCount(0);
		m_iVertexCount = 0;
	}
	
	#endregion
	
	public void SetActive(bool p_bIsActive) {
		m_lineRenderer.enabled = p_bIsActive;
	}
	
	/// <summary>
	/// A positive value delays the clear by about that many frames, based on the current frame
	/// time; a newer delayed clear replaces a pending one.
	/// </summary>
	public void ClearSwipeLine(float p_fDelayFrames = 0) {
		if (p_fDelayFrames > 0) {
			StopCoroutine("IEClearSwipeLine");
			StartCoroutine("IEClearSwipeLine", p_fDelayFrames);
		} else {
			m_lineRenderer.SetVertexCount(0);
			m_listLinePts.Clear();
			
			m_iVertexCount = 0;
		}
	}
	
	public void AddPoint(Vector2 p_pt) {
		m_listLinePts.Add(new Vector3(p_pt.x, p_pt.y, 0));
		
		++m_iVertexCount;
		
		if (m_iVertexCount > 1) {
			const float fHiddenChangeSqr = 0.2f;

			Vector3 vThisPt = m_listLinePts[m_iVertexCount - 1];
			
			Vector3 vPrevPt = m_listLinePts[m_iVertexCount - 2];

			Vector3 vDiff = vThisPt - vPrevPt;

			// Each pass inserts the midpoint before the newest point, halving the last gap: a gap
			// of 1 becomes 0.5, then 0.25, whose square is under 0.2.
			while (vDiff.sqrMagnitude > fHiddenChangeSqr) {
				vDiff = (vThisPt + vPrevPt) * 0.5f;
				
				m_listLinePts.Insert(m_iVertexCount-1, vDiff);
				++m_iVertexCount;
				
				vThisPt = m_listLinePts[m_iVertexCount-1];
				vPrevPt = m_listLinePts[m_iVertexCount-2];
				vDiff = vThisPt - vPrevPt;
				
				if (vDiff.sqrMagnitude < fHiddenChangeSqr) {
					break;
				}
			}
		}

		// Drops the oldest points first, keeping the trail's newest end.
		while (m_iVertexCount > Constants.MAX_SWIPELINE_PTS) {
			m_listLinePts.RemoveAt(0);
			--m_iVertexCount;
		}
		
		m_lineRenderer.SetVertexCount(m_iVertexCount);
		for (int i = 0; i < m_iVertexCount; ++i) {
			// Written in reverse, so vertex 0 is the newest point.
			m_lineRenderer.SetPosition(i, m_listLinePts[m_iVertexCount - 1 - i]);
		}	
	}

	private System.Collections.IEnumerator IEClearSwipeLine(float p_fDelay) {
		yield return new WaitForSeconds(p_fDelay * Time.deltaTime);
		
		m_listLinePts.Clear();
		m_lineRenderer.SetVertexCount(0);
		m_iVertexCount = 0;
		
		StopCoroutine("IEClearSwipeLine");
	}
}
