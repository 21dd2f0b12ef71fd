/*
 * Scenery stadium object with an optional animator on an "anim" child; its GameObject name decides
 * special cases: stadium lights ignore disable requests, and UFO and satellite destructions are
 * counted through GameServiceHelper. Refresh reactivates it in idle, and EnableObject toggles it
 * while restoring the destroyed or idle pose.
 */
using UnityEngine;

public class SceneryObject : StadiumObject
{
	protected Animator m_animator;
	
	// 필요한 Object들 변수
	bool m_bIsStadiumLight;
	bool m_bIsUfo;
	bool m_bIsSatellite;
	
	private bool m_bCurrentlyEnabled = true;
	
	
	protected override void Awake()
	{
		m_stadiumObjType = StadiumObjType.Scenery;
		
		base.Awake();
		
		// The animator is optional, and every use below checks it for null.
		Transform tr = transform.Find("anim");
		if(tr != null)
			m_animator = tr.GetComponent<Animator>();
	}
	
	void Start()
	{
		// Flags come from the exact GameObject name at Start, so a renamed object loses its
		// special handling.
		m_bIsStadiumLight = name.Equals("stadiumLights");
		m_bIsUfo = name.Equals("ufo");
		m_bIsSatellite = name.Equals("satellite");
		m_bCurrentlyEnabled = gameObject.activeSelf;
	}

	/*
		Scenery : UFO, Stadium_Lights, Satellite
	*/
	protected override void OnDestroyObject (Rigidbody2D p_rigidbody, Collision2D p_collision)
	{
		base.OnDestroyObject (p_rigidbody, p_collision);
		
		if(m_animator != null)
		{
			// Clearing a pending reset trigger first keeps it from competing with the destroy
			// trigger.
			m_animator.ResetTrigger("TriggerReset");
			m_animator.SetTrigger("TriggerDestroy");
		}
		
		if(m_bIsUfo)
		{
			GameServiceHelper.TickDestroyedUfo();
		}
		
		if(m_bIsSatellite)
		{
			GameServiceHelper.TickDestroyedSatellite();
		}
	}
	
	public override void Refresh()
	{
		base.Refresh();
		
		
		// Reactivates the object even if EnableObject had turned it off, and the cached flag is
		// synced below.
		gameObject.SetActive(true);
		
		if(m_animator != null)
		{
			m_animator.Play("Base_AnimStateIdle",0,0);
		}
		
		m_bCurrentlyEnabled = true;
	}
	
	public void EnableObject(bool p_bEnable)
	{
		// Stadium Lights는 enable 요청이 들어오더라도 항상 enable상태를 유지하도록허라
		if(m_bIsStadiumLight)
		{
			// Forcing true means a disable request can never deactivate the lights.
			p_bEnable = true;
		}
		
		if(m_bCurrentlyEnabled == p_bEnable)
			return;
		
		m_bCurrentlyEnabled = p_bEnable;
		
		gameObject.SetActive(p_bEnable);
		
		if(m_animator == null)
			return;
		
		if(m_bDestroyed == true)
		{
			// Normalized time 1 jumps to the end of the destroy state, so a re-enabled destroyed
			// object shows its broken pose at once.
			m_animator.Play("Base_AnimStateDestroy", 0, 1);
		}
		else
		{
			m_animator.Play("Base_AnimStateIdle",0,0);
		}
	}
}
