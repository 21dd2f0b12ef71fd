/*
 * Stadium object typed as Ground whose collision always stays, set on editor Reset and again
 * before base.Awake.
 */
using UnityEngine;

public class GroundObject : StadiumObject
{
	protected override void Reset()
	{
		base.Reset();
		m_bCollisionWillStay = true;
	}

    protected override void Awake()
    {
		m_stadiumObjType = StadiumObjType.Ground;
		
		m_bCollisionWillStay = true;
		
		base.Awake();
    }
}
