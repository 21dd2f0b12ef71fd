/*
 * A stadium object that stays solid after breaking, takes only trigger contacts and makes a
 * ball-out call each time it is triggered.
 */
using UnityEngine;

public class WallObject : StadiumObject {
	
	protected override void Reset() {
		base.Reset();
		
		m_bCollisionWillStay = true;
	}

	protected override void Awake() {
		m_stadiumObjType = StadiumObjType.Wall;
		m_bCollisionWillStay = true;
		
		// Forcing trigger contact means hits arrive without collision data and never bounce.
		if (base.collider2D != null) {
			 collider2D.isTrigger = true;
		}
		
		base.Awake();
		// Set again because base Awake writes Scenery.
		m_stadiumObjType = StadiumObjType.Wall;
	}

	protected override void OnTriggerObject(Collision2D p_collision) {
		base.OnTriggerObject(p_collision);
		
		GameServiceHelper.TickBallOut();
	}
}
