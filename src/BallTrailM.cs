/*
 * Clones the first child seven times, parenting each copy under this object at the world origin.
 */
using UnityEngine;

public class BallTrailM : MonoBehaviour {

	void Start ()
	{
		Transform bgTrail = transform.GetChild(0);

		// trail_particle values..
		for ( int i = 0; i < 7; i++){
			Transform newParticle = Instantiate(bgTrail) as Transform;
			newParticle.parent = transform;
			newParticle.position = Vector3.zero;
		}
	}
	

}
