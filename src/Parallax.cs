/*
 * Each frame places this object at a fifth of the main camera's x and y, shifted by (-40, -5) with
 * z at 0; a camera at (100, 20) puts it at (-20, -1, 0).
 */
using UnityEngine;

public class Parallax : MonoBehaviour {
	private Transform m_transform;
	
	private Transform m_camTransform;
	
	
	private void Start()
	{
		m_transform = transform;
		
		if(Camera.main != null)
		{
			m_camTransform = Camera.main.transform;
		}
		
		UpdateParallax();
	}

	private void Update () 
	{
		UpdateParallax();
	}
	
	private void UpdateParallax()
	{
		// With no main camera found in Start, the object never moves.
		if(m_camTransform == null)
			return;
		
		Vector3 tempPos = m_camTransform.position;
		tempPos.x *= 0.2f;
		tempPos.y *= 0.2f;
		
		tempPos.x -= 40f;
		tempPos.y -= 5f;
		// z를 0으로. 카메라 X|Y 역 연산 시 튜닝테이블과 맞출 수 있다.
		tempPos.z = 0.0f;
		
		m_transform.position = tempPos;
	}
}
