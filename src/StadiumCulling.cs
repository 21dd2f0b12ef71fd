/*
 * Adds cull components at Awake: SpriteCull on each sprite renderer under BG, MG and FG,
 * ColliderCull on direct Buildings children that lack a Cullable, and a RectCull on Stadium. Start
 * then gathers every Cullable below this object, which needs Awake to have added them first, and
 * LateUpdate passes each one a padded camera rect.
 */
using UnityEngine;
using System.Collections.Generic;

public class StadiumCulling : MonoBehaviour
{
	private Camera m_camera;
	
	private Transform m_camTransform;
	
	private List<Cullable> m_cullables = new List<Cullable>();
	
	private Rect m_camRect;
	
	private bool m_bEnable = true;
	
	
	private void Awake()
	{
		AddCulling("BG");
		AddCulling("MG");
		AddCulling("FG");
		
		// Building Culling
		Transform tr = transform.Find("Buildings");
		if(tr != null)
		{
			foreach(Transform child in tr)
			{
				// Only direct children of Buildings are checked.
				if(child.gameObject.GetComponent<Cullable>() == null)
				{
					child.gameObject.AddComponent<ColliderCull>();
				}
			}
		}
		
		
		// Ground Culling
		tr = transform.Find("Stadium");
		if(tr != null)
		{
			RectCull rectCull = tr.gameObject.AddComponent<RectCull>();
			
			// The new RectCull is not forced, so SetSize applies: a 53 by 10 rect with its minimum
			// corner at Stadium's position.
			rectCull.SetSize(53, 10);
		}
	}
	
	private void Start()
	{
		m_camera = Camera.main;
		
		if(m_camera != null)
		{
			m_camTransform = m_camera.transform;
		}
		
		// Without includeInactive, objects already inactive at Start are not gathered and are
		// never culled.
		GetComponentsInChildren(m_cullables);
	}
	
	private void AddCulling(string p_parent)
	{
		Transform tr = transform.Find(p_parent);
		if(tr == null)
			return;
		
		List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
		tr.GetComponentsInChildren(spriteRenderers);
		foreach(SpriteRenderer spriteRenderer in spriteRenderers)
		{
			spriteRenderer.gameObject.AddComponent<SpriteCull>();
		}
	}
	
	private void LateUpdate()
	{
		if(!m_bEnable)
			return;
		
		// With no main camera found in Start, culling never runs.
		if(m_camera == null)
			return;
		
		Vector2 camPos = m_camTransform.position;
		
		// Orthographic size is half the view height; size 5 at aspect 16:9 gives 10 by about 17.78
		// units before padding.
		float camHeight = m_camera.orthographicSize * 2;
		float camWidth = camHeight * m_camera.aspect;
		
		// Adding 2 to each dimension leaves a one-unit margin on every side, so the example
		// becomes 12 by about 19.78.
		camWidth += 2; // plus offset
		camHeight += 2; // plus offset
		
		m_camRect.width = camWidth;
		m_camRect.height = camHeight;
		m_camRect.center = camPos;
		
		foreach(Cullable obj in m_cullables)
		{
			obj.Cull(m_camRect);
		}
	}
}
