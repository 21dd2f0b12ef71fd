/*
 * Culls by a rect set in Awake from the serialized offset and size when forced, or otherwise by
 * SetSize, which a forced instance ignores.
 */
using UnityEngine;

public class RectCull : Cullable
{
	[SerializeField]
	private bool m_bForced = false;
	
	[SerializeField]
	private Vector2 m_offset = Vector2.zero;
	
	[SerializeField]
	private Vector2 m_size = Vector2.zero;
	
	protected override void Awake()
	{
		base.Awake();
		
		if(m_bForced)
		{
			m_rect.position = (Vector2)transform.position + m_offset;
			m_rect.size = m_size;
		}
	}
	
	public void SetSize(int p_width, int p_height)
	{
		if(m_bForced)
			return;
		
		// Rect position is the minimum corner, so SetSize(53, 10) at (0, 0) covers x 0 to 53 and y
		// 0 to 10.
		m_rect.position = transform.position;
		m_rect.size = new Vector2((float)p_width, (float)p_height);
	}
}
