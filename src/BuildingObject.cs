/*
 * Building scenery whose collision state always stays set and which drives the required sibling
 * BuildingWindows: destruction shatters its windows and Refresh removes the shards again.
 */
using UnityEngine;

[RequireComponent(typeof(BuildingWindows))]
public class BuildingObject : SceneryObject
{
	private BuildingWindows m_window;
	
	protected override void Reset()
	{
		base.Reset();
		m_bCollisionWillStay = true;
	}
	
	protected override void Awake()
	{	
		// will use stadium colliders 
		base.Awake();
		
		// Assigned after base.Awake, so any value set during base initialisation is replaced.
		m_bCollisionWillStay = true;
		
		m_window = GetComponent<BuildingWindows>();
	}

	protected override void OnDestroyObject (Rigidbody2D p_rigidbody, Collision2D p_collision)
	{
		base.OnDestroyObject (p_rigidbody, p_collision);
		
		if(m_window != null)
		{
			m_window.ShowGlassShards();
		}
	} 
	
	public override void Refresh()
	{
		base.Refresh();
		
		if(m_window != null)
		{
			m_window.RemoveGlassShards();
		}
	}	
}
