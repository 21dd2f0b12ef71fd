/*
 * Culls by the sprite renderer's bounds, re-centring the rect before each Cull so moving sprites
 * are tracked while the size stays as measured in Awake.
 */
using UnityEngine;

public class SpriteCull : Cullable 
{
	private SpriteRenderer m_spriteRenderer;
	
	
	protected override void Awake()
	{
		base.Awake();
		
		m_spriteRenderer = GetComponent<SpriteRenderer>();
		
		// does not have spriteRenderer
		if(m_spriteRenderer == null)
		{
			m_bEnableCulling = false;
			return;
		}
		
		m_rect.size = m_spriteRenderer.bounds.size;
		
		m_rect.center = m_spriteRenderer.bounds.center;
	}

	public override void Cull (Rect p_camRect)
	{
		// Culling is already off without a renderer; this also keeps bounds from being read.
		if(m_spriteRenderer == null)
			return;
		
		// Only the centre follows the sprite; size changes after Awake are not picked up.
		m_rect.center = m_spriteRenderer.bounds.center;
		
		base.Cull(p_camRect);
	}

}
