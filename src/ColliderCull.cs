/*
 * Culls by a rect measured once at Awake from the sprite renderer's world bounds, or else from the
 * 2D collider's; with neither, culling is switched off.
 */
using UnityEngine;

public class ColliderCull : Cullable 
{
	protected override void Awake()
	{
		base.Awake();
		
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if(spriteRenderer != null)
		{
			// The rect is never refreshed afterwards, so it matches the object only where it stood
			// at Awake.
			m_rect.size = spriteRenderer.bounds.size;
			
			m_rect.center = spriteRenderer.bounds.center;
		}
		else if(collider2D != null)
		{
			m_rect.size = collider2D.bounds.size;
		
			m_rect.center = collider2D.bounds.center;
		}
		else
		{
			m_bEnableCulling = false;
		}
	}
}
