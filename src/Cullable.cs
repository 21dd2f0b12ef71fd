/*
 * Base for objects that switch their own GameObject on or off by testing m_rect against a camera
 * rect; subclasses fill m_rect in Awake and may clear m_bEnableCulling to opt out.
 */
using UnityEngine;

public class Cullable : MonoBehaviour
{
	protected bool m_bEnableCulling = true;
	
	protected Rect m_rect;
	
	private bool m_bCurrentlyEnabled = true;
	
	private bool m_bStateSynced = false;
	
	
	protected virtual void Awake()
	{
	}
	
	private void Start()
	{
		// Caches the real active state so Cull can skip SetActive when nothing changes.
		m_bCurrentlyEnabled = gameObject.activeSelf;
		m_bStateSynced = true;
	}
	
	/// <summary>
	/// 스스로를 통제한다
	/// </summary>
	public virtual void Cull(Rect p_camRect)
	{
		if(!m_bEnableCulling)
			return;
		
		bool bShouldEnable = m_rect.Overlaps(p_camRect);
		
		// Covers Cull being called before Start, reading the active state now instead.
		if(!m_bStateSynced)
		{
			m_bCurrentlyEnabled = gameObject.activeSelf;
			m_bStateSynced = true;
		}
		
		// SetActive is called only when the overlap result differs from the cached state.
		if(m_bCurrentlyEnabled == bShouldEnable)
			return;

		m_bCurrentlyEnabled = bShouldEnable;
		
		gameObject.SetActive(bShouldEnable);
	}
	
	/// <summary>
	/// 강제로 enable이 되게 한다
	/// </summary>
	public void Force(bool p_bEnabled)
	{
		gameObject.SetActive(p_bEnabled);
	}
}
