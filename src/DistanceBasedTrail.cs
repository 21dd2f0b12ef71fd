/*
 * Draws a LineRenderer trail of the 20 most recent recorded positions, adding a point only after
 * the object has moved more than 0.2 units from the last one recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class DistanceBasedTrail : MonoBehaviour {
	private LineRenderer m_renderer;
	
	private Transform m_transform;
	
	private List<Vector3> m_listPosition;
	
	private Vector3 m_lastPos = Vector3.zero;
	
	
	private void Awake()
	{
		m_listPosition = new List<Vector3>();
		
		m_transform = transform;
		
		m_renderer = GetComponent<LineRenderer>();
		
		// Vertex count and list length must both stay 20, since Update writes one vertex per list
		// entry.
		m_renderer.SetVertexCount(20);
		
		for(int i=0; i<20; i++)
		{
			m_listPosition.Add(Vector3.zero);
		}
	}
	
	private void Update()
	{
		// m_lastPos starts at the origin, so all vertices sit there until the first move beyond
		// 0.2 units from it.
		if(Vector3.Distance(m_lastPos, m_transform.position) > 0.2f)
		{
			m_lastPos = m_transform.position;
			
			// keep track of the previous entries
			for(int i= m_listPosition.Count; i>1; i--)
			{
				// Shifting from the end toward the front copies each entry before it is
				// overwritten; the entry at index 19 drops off.
				m_listPosition[i-1] = m_listPosition[i-2];
			}
			
			m_listPosition[0] = m_lastPos;
			
			// Every vertex is rewritten because each entry moved one slot.
			for(int i = 0; i < m_listPosition.Count; i++)
			{
				m_renderer.SetPosition(i, m_listPosition[i]);
			}
		}
	}
	
	
}
