/*
 * Scores and reacts to ball contacts on a piece of stadium scenery. Unity collision and trigger
 * callbacks pass only objects tagged Ball on to OnBeginContact, which converts the ball's speed
 * into the game's length units and compares it with two thresholds. Reaching the trigger speed
 * plays contact effects, bounces the ball and reports a hit. Reaching the destroy speed plays
 * destroy effects, grants coins and points, reports a break and marks the object destroyed. The
 * destroyed flag is read by both paths and stays set until Refresh clears it and re-enables the
 * collider.
 */
using UnityEngine;
using challenge;

[SelectionBase]
public class StadiumObject : MonoBehaviour {
	
	#region property
	
	/// <summary>
	/// When true, the collider stays enabled after the object is destroyed, so the ball can keep
	/// hitting it.
	/// </summary>
	[SerializeField] protected bool m_bCollisionWillStay;
	[SerializeField] protected bool m_bHasBounce;
	/// <summary>
	/// Both speeds are compared with the ball speed after Utilities.ConvertLength_WorldToOPW; the
	/// setters clamp them to 0..999.
	/// </summary>
	[SerializeField] protected int m_speedToTrigger;
	[SerializeField] protected int m_speedToDestroy;
	/// <summary>
	/// Bounce strength is in the same units and the angle is in degrees from the +x axis, both used
	/// by HandleBounce; the setters clamp each to 0..100.
	/// </summary>
	[SerializeField] protected int m_bouncePower;
	[SerializeField] protected int m_bounceAngle;
	/// <summary>
	/// Base rewards paid on destruction; only values above zero pay out, so the Reset default of -1
	/// pays nothing.
	/// </summary>
	[SerializeField] protected int m_rewardCoins;
	[SerializeField] protected int m_rewardPoints;
	[SerializeField] protected LevelChallengeData.TargetType m_targetType;
	[SerializeField] protected PfxImpactType m_pfxOnContact;
	[SerializeField] protected PfxImpactType m_pfxOnDestroy;
	[SerializeField] protected SfxImpactType m_sfxOnContact;
	[SerializeField] protected SfxImpactType m_sfxOnDestroy;
	
	protected int m_id;
	protected StadiumObjType m_stadiumObjType;
	/// <summary>
	/// Set by OnDestroyObject and cleared by Refresh; while it is set, contacts need the destroy
	/// speed to trigger, and no hit, bounce or reward follows.
	/// </summary>
	protected bool m_bDestroyed;
	private Transform m_transform;
	
	public bool CollisionWillStay { get { return m_bCollisionWillStay; } set { m_bCollisionWillStay = value; } }
	public bool HasBounce { get { return m_bHasBounce; } set { m_bHasBounce = value; } }
	public int SpeedToTrigger { get { return m_speedToTrigger; } set { m_speedToTrigger = Mathf.Clamp(value, 0, 999); } }
	public int SpeedToDestroy { get { return m_speedToDestroy; } set { m_speedToDestroy = Mathf.Clamp(value, 0, 999); } }
	public int BouncePower { get { return m_bouncePower; } set { m_bouncePower = Mathf.Clamp(value, 0, 100); } }
	public int BounceAngle { get { return m_bounceAngle; } set { m_bounceAngle = Mathf.Clamp(value, 0, 100); } }
	public int RewardCoins { get { return m_rewardCoins; } set { m_rewardCoins = Mathf.Clamp(value, -1, 500); } }
	public int RewardPoints { get { return m_rewardPoints; } set { m_rewardPoints = Mathf.Clamp(value, -1, 500); } }
	public LevelChallengeData.TargetType TargetType { get { return m_targetType; } set { m_targetType = value; } }
	public PfxImpactType PfxOnContact { get { return m_pfxOnContact; } set { m_pfxOnContact = value; } }
	public PfxImpactType PfxOnDestroy { get { return m_pfxOnDestroy; } set { m_pfxOnDestroy = value; } }
	public SfxImpactType SfxOnContact { get { return m_sfxOnContact; } set { m_sfxOnContact = value; } }
	public SfxImpactType SfxOnDestroy { get { return m_sfxOnDestroy; } set { m_sfxOnDestroy = value; } }
	public int Id { get { return m_id; } set { m_id = value; } }
	
	#endregion
	
	/// <summary>
	/// Editor defaults, applied by Unity when the component is added or reset in the inspector.
	/// </summary>
	protected virtual void Reset() {
		m_bCollisionWillStay = false;
		m_bHasBounce = false;
		m_speedToTrigger = 5;
		m_speedToDestroy = 5;
		m_bouncePower = 0;
		m_bounceAngle = 0;
		m_rewardCoins = -1;
		m_rewardPoints = -1;
		m_targetType = LevelChallengeData.TargetType.TT_INVALID;
		m_pfxOnContact = PfxImpactType.None;
		PfxOnDestroy = PfxImpactType.None;
		m_sfxOnContact = SfxImpactType.None;
		m_sfxOnDestroy = SfxImpactType.None;
	}
	
	#region accessors
	
	#endregion
	
	#region Monobehaviour methods
	/// <summary>
	/// Subclasses must set their own type after calling this, since it always writes Scenery.
	/// </summary>
	protected virtual void Awake() {
		m_stadiumObjType = StadiumObjType.Scenery;
		
		m_transform = transform;
	}
	
	protected void OnCollisionEnter2D(Collision2D p_collision) {
		if (!p_collision.gameObject.CompareTag("Ball")) {
			return;
		}

		OnBeginContact(p_collision.rigidbody, p_collision);
	}	
	
	protected void OnTriggerEnter2D(Collider2D p_collider) {
		if (!p_collider.gameObject.CompareTag("Ball")) {
			return;
		}
		
		// Trigger contacts carry no Collision2D, so later steps fall back to the object's position
		// and skip the bounce.
		OnBeginContact(p_collider.rigidbody2D, null);
	}
	
	protected void OnBeginContact(Rigidbody2D p_rigidbody, Collision2D p_collision) {
		if (!Ball.Instance.IsValidForContact()) {
			return;
		}
		
		if (p_rigidbody == null) {
			return;
		}

		float fBallLength = Utilities.ConvertLength_WorldToOPW(p_rigidbody.velocity.magnitude);
		float fObjSpeedToTrigger = m_speedToTrigger;
		float fObjSpeedToDestroy = m_speedToDestroy;
		// Once destroyed, a hit must reach the destroy speed to trigger again; with trigger 5 and
		// destroy 8, a speed-6 ball triggers a fresh object but not a destroyed one.
		if (m_bDestroyed) {
			fObjSpeedToTrigger = fObjSpeedToDestroy;
		}

		// Both checks can pass on one contact; the trigger runs first, so its hit is reported
		// before the break sets the destroyed flag.
		if (fBallLength >= fObjSpeedToTrigger) {
			OnTriggerObject(p_collision);
		} 
		
		if (fBallLength >= fObjSpeedToDestroy) {
			OnDestroyObject(p_rigidbody, p_collision);
		}
		
		//if not feel that good, trigger bad feedback
		if (m_bHasBounce && fBallLength > m_speedToDestroy*0.75f && fBallLength < m_speedToDestroy) {
			Vector2 vPos = m_transform.position;
			if (p_collision != null && p_collision.contacts.Length > 0) {
				ContactPoint2D contact2D = p_collision.contacts[0];
				vPos = contact2D.point;
			}
			
			HitFeedbackCanvas.Instance.PlayHitBad(vPos);
		}
	}
	
	#endregion
	
	protected virtual void OnTriggerObject(Collision2D p_collision) {
		Vector2 vCollisionPoint = m_transform.position;
		if (p_collision != null && p_collision.contacts.Length > 0) {
			ContactPoint2D contact2D = p_collision.contacts[0];
			vCollisionPoint = contact2D.point;
		}
		
		PfxPoolMngr.Instance.Play(m_pfxOnContact, vCollisionPoint);
		SfxMngr.PlaySfxImpact(m_sfxOnContact);

		// Contact effects still play on destroyed objects, but nothing after this point runs for
		// them.
		if (m_bDestroyed) {
			return;
		}
		
		if (m_bHasBounce) {
			HandleBounce(p_collision);
			HitFeedbackCanvas.Instance.PlayHitGood(vCollisionPoint);
		}
		
		LevelChallengeProgress.OnLevelObjectHit(m_targetType);
	}
	
	protected virtual void OnDestroyObject(Rigidbody2D p_rigidbody, Collision2D p_collision) {

		if(m_bDestroyed) {
			return;
		}
		
		// The ball position is used only when the object has no Collider2D; otherwise the effect
		// plays at the collider's bounds center.
		Vector2 vBallPos = p_rigidbody.position;
		
		Collider2D cc = GetComponent<Collider2D>();
		if(cc != null)
			vBallPos = cc.bounds.center;
		
		PfxPoolMngr.Instance.Play(m_pfxOnDestroy, vBallPos);
		SfxMngr.PlaySfxImpact(m_sfxOnDestroy);
				
		if (m_rewardCoins > 0) {
			// The bonus is rounded up and added, then a gold ball doubles the total: 10 base with
			// a 2.3 bonus gives 13, or 26 with gold.
			int iRewardCoins = m_rewardCoins + Mathf.CeilToInt(BonusManager.Instance.GetBonusCoins(m_rewardCoins));
			if(GameMngr.Instance.PitchedBall == PitchedBallType.PBT_GOLD)
				iRewardCoins = (iRewardCoins*2);	//double the current coins
			
			if(ScoreMngr.Instance != null)
				ScoreMngr.Instance.AddToCoinsCollected(iRewardCoins);

			AwardIndicatorController.ShowCoins(p_rigidbody.position, iRewardCoins);
		}

		if (m_rewardPoints > 0) {
			// A score ball adds half again, rounded up: 10 base with a 2.3 bonus gives 13, plus 7,
			// for 20.
			int iRewardPoints = m_rewardPoints + Mathf.CeilToInt(BonusManager.Instance.GetBonusScore(m_rewardPoints));
			if(GameMngr.Instance.PitchedBall == PitchedBallType.PBT_SCORE)
				iRewardPoints += Mathf.CeilToInt((iRewardPoints*0.5f));	//Add 50% more points since we are SCORE type
			if(ScoreMngr.Instance != null)
				ScoreMngr.Instance.AddToScore(iRewardPoints);

			AwardIndicatorController.ShowPoints(p_rigidbody.position, iRewardPoints);
		}

		LevelChallengeProgress.OnLevelObjectBroken(m_targetType);

		// Disabling the collider stops further contacts unless the object is set to keep
		// colliding.
		if(!m_bCollisionWillStay && collider2D != null) {
			collider2D.enabled = false;
		}
		
		m_bDestroyed = true;
	}
	
	/// <summary>
	/// Pushes the ball along the configured bounce direction, then blends the resulting velocity
	/// with that direction. It needs a real collision with at least one contact point and a ball
	/// rigidbody, and does nothing otherwise.
	/// </summary>
	private void HandleBounce(Collision2D p_collision) {
		if (p_collision == null) {
			return;
		}
		
		if (p_collision.contacts.Length <= 0) {
			return;
		}
		
		ContactPoint2D contact2D = p_collision.contacts[0];
		
		Rigidbody2D ball2D = p_collision.rigidbody;
		if (ball2D == null) {
			return;
		}
		
		// The push is skipped when the bounce direction and this flipped normal differ by more
		// than about 100 degrees, that is, when their dot product is at or below -0.17.
		Vector2 vNormal = -contact2D.normal;
		float fBouncePowerWorld = Utilities.ConvertLength_OPWToWorld(m_bouncePower);
		
		Vector2 vSwipe = new Vector2(fBouncePowerWorld, 0);
		vSwipe = Quaternion.AngleAxis(m_bounceAngle, Vector3.forward) * vSwipe;
		
		//avoid infinity loop call
		bool bProcessBounce = Vector2.Dot(vSwipe.normalized, vNormal) > -0.17f;
		if (bProcessBounce) {
			ball2D.AddForceAtPosition(vSwipe, ball2D.position);
			
			Vector2 vNewBallVelocity = ball2D.velocity;
			float fNewVelMag = vNewBallVelocity.magnitude;
			float fNewVelAngle = Vector2.Angle(Vector2.right, vNewBallVelocity);
			// The final velocity uses the mean of the current angle and the bounce angle, and the
			// larger of the current speed and the mean of current speed and bounce power; angles
			// 30 and 60 give 45, speeds 4 and 10 give 7. Vector2.Angle is unsigned, so a downward
			// velocity counts as its mirror above the axis.
			float fMixedAngle = (fNewVelAngle + m_bounceAngle) / 2;
			float fMixedMag = (fNewVelMag + fBouncePowerWorld) / 2;
			Vector2 vBalanceSwipe = new Vector2(Mathf.Max(fMixedMag, fNewVelMag), 0);
			vBalanceSwipe = Quaternion.AngleAxis(fMixedAngle, Vector3.forward) * vBalanceSwipe;
			ball2D.velocity = vBalanceSwipe;
		}
	}
	
	/// <summary>
	/// Restores the object for a new attempt by clearing the destroyed flag and re-enabling the
	/// collider.
	/// </summary>
	public virtual void Refresh() {
		m_bDestroyed = false;
		
		if (collider2D != null) {
			collider2D.enabled = true;
		}
	}
}
