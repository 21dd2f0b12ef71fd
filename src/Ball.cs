/*
 * Drives the pitched ball through each play: game-state events from InGameEventListener reset it,
 * pick and launch a pitch, or mark it as batted. A pitch is picked from the stage's
 * PitchProgression and turned into a start position, velocity, spin and an optional force window.
 * The ThrowBall coroutine launches it after a delay, and FixedUpdate applies the force window.
 * DidHitSwipeLine turns a swipe into an impulse and plays hit feedback. While the ball is batted,
 * Update tracks contacts and stillness to end the play, converts x position to distance, and feeds
 * challenges, best distance and scoring.
 */
using UnityEngine;
using System.Collections;

public class Ball : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Other scripts, such as BallDistanceDisplay, read it
	/// through Instance, so it is null until a ball has woken.
	/// </summary>
	private static Ball m_instance;
	
	/// <summary>
	/// Indexed by the PitchedBallType value chosen in PitchTypeSelection, so it needs an entry for
	/// each type that can be chosen.
	/// </summary>
	[SerializeField]
	private Sprite[] m_ballSprites;

	private Transform m_transform;
	private Rigidbody2D m_rigidbody2D;
	private GameState m_gameState;
	private BallTrail m_trail;
	private BallParticles m_particles;
	
	/// <summary>
	/// Set when ThrowBall starts and cleared on reset or batting. While it is true, FixedUpdate
	/// runs the affector window and the off-screen reset, and a repeated PitchedBall event does not
	/// start another pitch.
	/// </summary>
	private bool m_bIsPitchThrown;
	/// <summary>
	/// Seconds ThrowBall waits before giving the ball its velocity; PitchSetup sets 0.3 for every
	/// pitch type.
	/// </summary>
	private float m_pitchDelay;
	/// <summary>
	/// Accumulated in FixedUpdate from the moment ThrowBall starts, delay included. For example,
	/// Changeup's 0.1–0.4 s window therefore overlaps the 0.3 s wait before launch.
	/// </summary>
	private float m_pitchTimeSinceRelease;
	
	/// <summary>
	/// Launch position ThrowBall moves the ball to; PitchSetup overwrites it with the middle of the
	/// viewport's right edge.
	/// </summary>
	private Vector3 m_initPos;
	/// <summary>
	/// Launch velocities stored by PitchSetup and applied by ThrowBall. The angular one is in
	/// radians per second and is negated and converted to degrees at launch.
	/// </summary>
	private Vector2 m_linearVelocity;
	private float m_angularVelocity;
	
	private PitchProgression	m_pitchProgression;
	
	// Ball update
	private float m_initVel;
	private float m_angleOfRelease;
	
	// Pitch behavior attributes
	private float m_affectorStartTime;			// Time which the affector begins
	/// <summary>
	/// BallReset sets both to -1, so the window test in FixedUpdate can never pass for pitches
	/// without an affector.
	/// </summary>
	private float m_affectorEndTime;			// Time where the affector ends
	private Vector2 m_affectorDirection;	// Direction to apply the affector
	
	/// <summary>
	/// Guards the BattedBall event so the coroutine stop and the flag changes happen once per
	/// pitch.
	/// </summary>
	private bool m_bBattedBall;
	private bool m_bDidHitGround;
	/// <summary>
	/// Seconds since contacts began. Update clears the contacts after 1 s and damps a slow ball
	/// after 0.2 s.
	/// </summary>
	private float m_fContactTime;
	/// <summary>
	/// Incremented on every ground, wall or scenery collision. Zeroed on reset, on a new hit, or
	/// after 1 s of contact in BattedBall; while it is positive, Update leaves the spin unclamped.
	/// </summary>
	private int m_iContacts;
	/// <summary>
	/// Seconds the batted ball has stayed at or below Constants.MIN_SPEEDSQR; reaching 1 s ends the
	/// play.
	/// </summary>
	private float m_fBallStopped;
	private bool m_bDidHitFlick;
	
	/// <summary>
	/// World screen corners from Utilities, used for the off-screen test in FixedUpdate and as the
	/// horizontal span of a pitch in SetParabolicVelocity.
	/// </summary>
	private Vector3 m_bottomLeftScreenPt;
	private Vector3 m_topRightScreenPt;
	
	private bool D_ENABLE_PITCH_DELAY;
	
	private Vector2 m_flickHitPos;
	private Vector2 m_flickHitVel;
	
	private float CAP_VEL_MIN = 10.0f;
	private float CAP_VEL_MAX = 40.0f;
	/// <summary>
	/// CAP_AVEL_MIN and CAP_AVEL_MAX bound the batted ball's spin in Update while it touches
	/// nothing.
	/// </summary>
	private float CAP_AVEL_MIN = -2000.0f;
	private float CAP_AVEL_MAX = 2000.0f;
	
	/// <summary>
	/// Dot product of the normalized swipe velocity and the line normal at the last hit, in [-1,
	/// 1]. Above 0.8, ScoreMngr.NewHit receives true.
	/// </summary>
	private float m_fLastHitPitch;
	
	/// <summary>
	/// Makes ScoreMngr.NewHit run once per batted ball; BallReset clears it.
	/// </summary>
	private bool m_bWasBallHit;
	
	/// <summary>
	/// World x of the Wall child of LevelBounds; GetMaxDistance converts it into the distance cap.
	/// </summary>
	private float m_fMaxDistance;
	
	/// <summary>
	/// Converts world x to distance. DistanceInPX maps x = 5.12 to 0, so x = 15.12 gives 102.57,
	/// and DistanceFromPXToUnits inverts this.
	/// </summary>
	private float DIST_MULTIPLIER = 10.257087f;
	
	/// <summary>
	/// x and y hold MinBound's position, z and w hold MaxBound's. Only x is read, as the left edge
	/// past which a standby ball ends the play.
	/// </summary>
	private Vector4 m_vLevelBounds = Vector4.zero;
	
	// Challenge trackers
	private int m_iInningMaxTravel;
	
	/// <summary>
	/// Set on the first BattedBall event and cleared only on StandbyPlay or Restart, so it survives
	/// BallReset.
	/// </summary>
	private bool m_bHasBattedCheck;
	
	/// <summary>
	/// Restarted by BallReset and fed the hit data on every batted frame.
	/// </summary>
	private HitTracker m_currentHit;	
	
	void OnEnable()
	{
		InGameEventListener.updateGameState += UpdateGameState;
	}
	
	void OnDisable()
	{
		InGameEventListener.updateGameState -= UpdateGameState;
	}
	
	void OnDestroy()
	{
		m_instance = null;
	}
	
	//--------------------------------------------
	// PUBLIC PROPERTIES
	//--------------------------------------------
	
	// Ball instance for singleton
	public static Ball Instance
	{
		get { return m_instance; }
	}
	
	// Returns true when ball has already touched ground
	public bool DidHitGround
	{
		get { return m_bDidHitGround; }
	}
	
	// Returns true when ball is thrown
	public bool DidThrowPitch 
	{ 
		get { return m_bIsPitchThrown; }
	}
	
	public bool HasBattedCheck 
	{ 
		get { return m_bHasBattedCheck; }
	}

	public int BallDistInPX
	{
		get
		{
			float distance = DistanceInPX(m_transform.position.x);
			return Mathf.RoundToInt(distance);
		}
	}
	
	/// <summary>
	/// The getter changes state. It raises the stored maximum to the current distance, then clamps
	/// it to [0, GetMaxDistance()], so a ball that rolls back keeps its farthest value until
	/// BallReset.
	/// </summary>
	public int MaxInningTravel
	{
		get
		{
			m_iInningMaxTravel = Mathf.Max(m_iInningMaxTravel, BallDistInPX);
			m_iInningMaxTravel = Mathf.Clamp(m_iInningMaxTravel, 0, GetMaxDistance());
			return m_iInningMaxTravel;
		}
	}
	
	// Calculates distance in pixels based on current balls' position
	public float DistanceInPX(float p_x)
	{	
		return (p_x - 5.12f) * DIST_MULTIPLIER;
	}
	
	public float DistanceFromPXToUnits(float p_x)
	{
		return p_x / DIST_MULTIPLIER + 5.12f;
	}
	
	/// <summary>
	/// Turns the stored best distance back into a world x.
	/// </summary>
	public float GetBestDistanceInUnits()
	{
		return DistanceFromPXToUnits(NonMonoManager<GameMngr>.Instance.PlayerBestDistance);
	}
	
	// Returns hit distance as HitData
	public HitData BallHitData()
	{
		// BallDistInPX is already rounded, so feet are that value floored at 0, and inches come
		// out 0 for any distance of zero or more.
		float px = BallDistInPX;
		
		int ft = Mathf.Max(0, Mathf.RoundToInt(px));
		int inch = (int) ((float)(px - ft) * 12.00f);
		
		return HitData.CreateHitData(ft, inch);;
	}
	
	public GameState GameState
	{
		get { return m_gameState; }
	}
	
	/// <summary>
	/// Caches components, reads the level bounds, then parks the ball with BallReset. Pitch
	/// settings are loaded by stage name, from Constants.STADIUMS indexed by GameMngr's
	/// CurrentStage.
	/// </summary>
	void Awake()
	{
		m_instance = this;
		m_transform = transform;
		m_rigidbody2D = rigidbody2D;
		m_trail = GetComponentInChildren<BallTrail>();
		m_particles = GetComponentInChildren<BallParticles>();
		
		Vector3 initPos = m_topRightScreenPt * 2f;
		initPos.x = Mathf.Abs(initPos.x);
		initPos.y = Mathf.Abs(initPos.y);

		m_initPos = initPos;
		
		m_bBattedBall = false;
		m_bDidHitFlick = false;
		
		SetupLevelBounds();
		
		m_currentHit = new HitTracker();
				
		// The corners must be set before BallReset, which places the ball at twice the top-right
		// corner's absolute coordinates.
		m_bottomLeftScreenPt = Utilities.GetBLScreenBounds();
		m_topRightScreenPt = Utilities.GetTRScreenBounds();
		
		BallReset();
		
		// The organ clip first plays after 10 s, then every 15 s through PlayOrganSfx.
		ScheduleOrganSfx(10.0f);
		
		// Load pitch settings
		m_pitchProgression = PitchProgression.Load("PitchProgression" + Constants.STADIUMS[NonMonoManager<GameMngr>.Instance.CurrentStage]);
	}
	
	void SetupLevelBounds()
	{
		// Needs a LevelBounds-tagged object with MinBound, MaxBound and Wall children; if one is
		// missing, its position lookup throws.
		Transform boundariesTransform = GameObject.FindGameObjectWithTag("LevelBounds").transform;
		
		Transform minX = boundariesTransform.FindChild("MinBound");
		Transform maxX = boundariesTransform.FindChild("MaxBound");
		Transform wall = boundariesTransform.FindChild("Wall");
		
		m_vLevelBounds.x = minX.position.x;
		m_vLevelBounds.z = maxX.position.x;
		
		m_vLevelBounds.y = minX.position.y;
		m_vLevelBounds.w = maxX.position.y;
		
		m_fMaxDistance = wall.position.x;
	}		
	
	void Update()
	{
		// Ball went past the left level bound while in a standby state
		if ((m_gameState & GameState.StandbyAll) > 0)
		{
			// GameState is treated as flags here: any state sharing a bit with StandbyAll counts
			// as standby. The hit streak survives only when the state is exactly BattedBall, but
			// the home-run streak is reset either way.
			if (m_transform.position.x < m_vLevelBounds.x)
			{
				InGameEventListener.Instance.TapToContinue();
				SfxMngr.PlaySfxClip(SfxClipType.CrowdBoo);
				
				if (m_gameState != GameState.BattedBall)
				{
					challenge.Database.Instance().ResetLevelChallengeProgress(challenge.LevelChallengeData.TargetType.TT_HIT_ROW, challenge.LevelChallengeData.TargetMode.TM_STANDARD);
				}
				
				challenge.Database.Instance().ResetLevelChallengeProgress(challenge.LevelChallengeData.TargetType.TT_HOMERUN_ROW, challenge.LevelChallengeData.TargetMode.TM_STANDARD);
			}                                               
		}
		
		// After 1 s of contact in BattedBall the count is cleared, so the spin clamp below applies
		// again. After 0.2 s, a ball slower than 1 unit/s (speed × 64 < 64) gets drag 1 and ends
		// the play.
		if (m_iContacts > 0)
		{
			m_fContactTime += Time.deltaTime;
			
			// To ensure that the ball can relax after the 1 second
			if (m_gameState == GameState.BattedBall && m_fContactTime > 1.0f)
			{
				m_iContacts = 0;
				m_fContactTime = 0.0f;
			}
			
			if ((m_fContactTime > 0.2f) && m_gameState == GameState.BattedBall)
			{
				// Adjust angular drag after contacting the wall or scenery
				if (m_rigidbody2D.velocity.magnitude * 64f < 64f) {
					m_rigidbody2D.angularDrag = 1.0f;
					m_rigidbody2D.drag = 1.0f;
					InGameEventListener.Instance.TapToContinue();
				}
			} 
		}
		
		// Any frame faster than the threshold restarts the stillness timer. A batted ball slower
		// than that for 1 s is damped and ends the play, and this repeats every frame while it
		// stays still in BattedBall.
		if (m_rigidbody2D.velocity.sqrMagnitude > Constants.MIN_SPEEDSQR)
		{
			m_fBallStopped = 0.0f;
		}
		else if (m_gameState == GameState.BattedBall)
		{
			m_fBallStopped += Time.deltaTime;
			if (m_fBallStopped >= 1.0f)
			{
				m_rigidbody2D.angularDrag = 1.0f;
				m_rigidbody2D.drag = 1.0f;
				
				m_fContactTime = Constants.BALL_MAX_CONTACT_TIME;
						
				InGameEventListener.Instance.TapToContinue();
			}
		}
		
		
		if (m_gameState == GameState.BattedBall && m_iContacts <= 0)
		{
			m_rigidbody2D.angularVelocity = Mathf.Clamp(m_rigidbody2D.angularVelocity, CAP_AVEL_MIN, CAP_AVEL_MAX);
		}
		
		if (m_gameState == global::GameState.BattedBall)
		{
			// Heights of 70 world units or more advance the atmosphere challenge.
			if (m_transform.position.y >= 70.0f)
			{
				challenge.Database.Instance().UpdateLevelChallengeProgress(-1, challenge.LevelChallengeData.TargetType.TT_ATMOSPHERE, challenge.LevelChallengeData.TargetMode.TM_STANDARD, true);
			}
			
			// Fly progress is reported once the maximum travel reaches 4000.
			if (MaxInningTravel >= 4000)
			{
				challenge.Database.Instance().UpdateLevelChallengeProgress(MaxInningTravel, challenge.LevelChallengeData.TargetType.TT_FLY, challenge.LevelChallengeData.TargetMode.TM_STANDARD, true);
			}
			
			if (NonMonoManager<GameMngr>.Instance != null)
			{
				// Raises the best distance to this hit's travel, capped at the wall distance; an
				// equal value is rewritten too.
				if (NonMonoManager<GameMngr>.Instance.PlayerBestDistance <= MaxInningTravel)
				{
					NonMonoManager<GameMngr>.Instance.PlayerBestDistance = Mathf.Min(GetMaxDistance(), MaxInningTravel);
				}
			}
			
			// A ball more than 50 units past the wall is frozen with gravity off, and the play
			// ends. With the wall at x = 105.12, the cap is round(150 × 10.257087) = 1539.
			int MAX_DISTANCE = Mathf.RoundToInt(DistanceInPX(m_fMaxDistance + 50f));
			
			if (Mathf.Max(0, BallDistInPX) > MAX_DISTANCE)
			{
				InGameEventListener.Instance.TapToContinue();
				m_rigidbody2D.velocity = Vector2.zero;
				m_rigidbody2D.angularVelocity = 0.0f;
				m_rigidbody2D.gravityScale = 0.0f;
			}
			
			if (NonMonoManager<ScoreMngr>.Instance != null)
			{
				float PITCH_THRESHOLD = 0.80f;
				
				// NewHit runs once per hit. UpdateScore then runs every batted frame with the
				// tracker's current hit, the pitched ball type and whether the ball has touched
				// the ground.
				if (!m_bWasBallHit)
				{
					m_bWasBallHit = true;
					
					NonMonoManager<ScoreMngr>.Instance.NewHit(GetLastHitPitch() > PITCH_THRESHOLD);
				}
				
				HitData hitData = BallHitData();
				m_currentHit.UpdateHit(hitData);
				
				NonMonoManager<ScoreMngr>.Instance.UpdateScore(m_currentHit.CurrentHit(), NonMonoManager<GameMngr>.Instance.PitchedBall, m_bDidHitGround);
			}
		}
	}
	
	public int GetMaxDistance()
	{
		return Mathf.RoundToInt(DistanceInPX(m_fMaxDistance));
	}                           
	
	void FixedUpdate()
	{
		// Simplified pitch system, let affectors apply transformations on fixed updates. 
		if (m_bIsPitchThrown)
		{	
			// When ball has left the view (left or right)
			if (m_transform.position.x < m_bottomLeftScreenPt.x || m_transform.position.y < m_bottomLeftScreenPt.y)
			{
				// Batting clears m_bIsPitchThrown, so only an unbatted pitch leaving by the left
				// or bottom edge is reset here.
				BallReset();
			}
		
			
			// Pitch affectors
			if (m_pitchTimeSinceRelease > m_affectorStartTime && m_pitchTimeSinceRelease < m_affectorEndTime)
			{
				// Applied as a continuous force each physics step. Curveball's end time of 1e9
				// keeps it pushing until reset.
				m_rigidbody2D.AddForce(m_affectorDirection, ForceMode2D.Force);
			}
			
			// Begin to end life time
			m_pitchTimeSinceRelease += Time.deltaTime;
		}
	}
	
	/******* GAME STATE COIN STATION ****************************/
	void UpdateGameState(int p_gameState)
	{ 
		// Only three states act here. Every state is stored, because Update and IsValidForContact
		// read it.
		m_gameState = (GameState) p_gameState;
		
		switch(m_gameState)
		{
		case GameState.StandbyPlay:
		case GameState.Restart:
			BallReset();
			MonoManager<BgmGameMngr>.Instance.ResetAudioSources();
            MonoManager<BgmGameMngr>.Instance.PlayGameMusic(BgmAmbientType.Stadium, 1.0f);
			ScheduleOrganSfx(10.0f);
			
			// Since everything is reset, if throw another throw will be called
			m_bHasBattedCheck = false;
			
			break;
		case GameState.PitchedBall:
			
			// A PitchedBall event during a pitch in flight is ignored. Otherwise the ball is
			// reset, a pitch is chosen and launched, the ball is shown, and the organ loop stops.
			if (!m_bIsPitchThrown)
			{
				BallReset();
				PitchTypeSelection();
				
				renderer.enabled = true;

				UnscheduleOrganSfx();
			}

			break;
		case GameState.BattedBall:
			if (!m_bBattedBall)
			{
				// Stopping the coroutine cancels a launch still waiting on its delay.
				StopCoroutine("ThrowBall");
				
				m_bIsPitchThrown = false;
				m_bBattedBall = true;
				m_bHasBattedCheck = true;
			}
			break;
		}
		
	}
	
	#region Organ Sfx
	/// <summary>
	/// Cancels any pending call first, so at most one organ clip is ever scheduled.
	/// </summary>
	void ScheduleOrganSfx(float p_delay)
	{
		UnscheduleOrganSfx();
		Invoke("PlayOrganSfx", p_delay);
	}
	
	void UnscheduleOrganSfx()
	{
		CancelInvoke("PlayOrganSfx");
	}
	
	void PlayOrganSfx()
	{
		// Reschedules before playing, which gives a 15 s loop until UnscheduleOrganSfx is called.
		ScheduleOrganSfx(15.0f);
		SfxMngr.PlaySfxClip(SfxClipType.Organ);
	}
	#endregion

	/******************* HANDLE COLLIDER DETECTIONS ***********************/
	
	void OnCollisionEnter2D(Collision2D p_c)
	{
		// Velocity threshold
		if (m_rigidbody2D.velocity.magnitude < 25.0f)
		{
			// Any collision below 25 units/s hides the trail and particles, whatever was struck.
			if (m_trail != null)
			{
				m_trail.Show(false, false);
			}
			if (m_particles != null)
			{
				m_particles.Show(false);
			}
		}
		
		// Ground, wall and scenery all count as contacts. Only ground marks a bounce, and only
		// scenery restarts the contact timer.
		if (p_c.gameObject.GetComponent<GroundObject>() != null)
		{
			HitGround();
			++m_iContacts;
		}
		else if (p_c.gameObject.GetComponent<WallObject>() != null)
		{
			++m_iContacts;
		}
		else if (p_c.gameObject.GetComponent<SceneryObject>() != null)
		{
			++m_iContacts;
			m_fContactTime = 0.0f;
		}
	}
	
	void OnTriggerStay2D (Collider2D p_c)
	{
	}
	
	void EnableVisible()
	{
		m_instance.renderer.enabled = true;
	}
	
	void DisableVisible()
	{
		m_instance.renderer.enabled = false;
	}
	
	void OnTriggerEnter2D(Collider2D p_c)
	{
	}
	
	public void DidHitSwipeLine(Vector2 p_vNormal, Vector2 p_vContact, Vector2 p_vSwipeVel)
	{
		// Swipes outside the PitchedBall state are ignored.
		if (m_gameState != GameState.PitchedBall)
		{ 
			return;
		}
		
		challenge.Database.Instance().UpdateLevelChallengeProgress(-1, challenge.LevelChallengeData.TargetType.TT_HIT_ROW, challenge.LevelChallengeData.TargetMode.TM_STANDARD, true);
		m_iContacts = 0;
		// Add batting behaviour
		Vector2 initialPos = m_rigidbody2D.position;
		Vector2 swipeVelocity = p_vSwipeVel;
		
		float MASS_THROWN = m_rigidbody2D.mass;
		
		Vector2 INITV = m_rigidbody2D.velocity;
		
		// Outgoing velocity lies along the line normal: swipe speed times its alignment with the
		// normal, plus 0.3 × mass × incoming speed. For example, a swipe of 40 at dot 0.9 against
		// a 20 units/s pitch with mass 1 gives 36 + 6 = 42.
		float dotPitchToSwipe = Vector2.Dot(swipeVelocity.normalized, p_vNormal);
		Vector2 initVelocity = p_vNormal * swipeVelocity.magnitude * dotPitchToSwipe;
		
		Vector2 initVGround = p_vNormal * INITV.magnitude ;
		
		float MASS = MASS_THROWN;
		
		// MASS
		float MASS_USER = 1.0f;
		float MASS_PITCH = 0.3f;
		
		Vector2 collGround = initVGround * MASS * MASS_PITCH;
		Vector2 collBall = initVelocity * MASS_USER;
		
		Vector2 finalV = collBall + collGround;
		
		// Velocity is zeroed so the impulse sets the new motion; applying it at the contact point
		// also affects spin.
		m_rigidbody2D.velocity = Vector3.zero;
		m_fLastHitPitch = dotPitchToSwipe;
		
		float ANG_FORCE = 1.0f;

			m_rigidbody2D.AddForceAtPosition(finalV * ANG_FORCE, p_vContact, ForceMode2D.Impulse);
		
		float angVelocity = m_rigidbody2D.angularVelocity;
		
		float absAVel = Mathf.Abs(angVelocity);
		
		
		
		// The angular velocity read back after the impulse is forced to be at least 1000 degrees/s
		// and always negative: 400 becomes -1000, and 1500 becomes -1500.
		if (absAVel < 1000.0f)
		{
			angVelocity = -1000.0f;
		}
		
		
		if (angVelocity > 0.0f)
		{
			angVelocity = -angVelocity;
		}
		
		m_rigidbody2D.angularVelocity = angVelocity;
		
		
		
		Vector2 vVelocity = m_rigidbody2D.velocity;
		
		// start floor set from gravity
		float heightPadding = Utilities.ConvertLength_OrigWorldToWorld(300.0f); // 100 for graphic length;  300 for gameplay (300 to be consistent with height limit
		Vector2 vPos = initialPos;
		float distanceFromGround = Utilities.ConvertPosY_OrigWorldToWorld(-4000.0f * 4.0f) - vPos.x + heightPadding;
		// Upward speed is capped at sqrt(2 × |distance| × 6.272), the speed that rises exactly
		// |distance| under a constant deceleration of 6.272. The capped value also drives the
		// sounds and feedback below.
		float yVel = Mathf.Sqrt(2.0f * Mathf.Abs(distanceFromGround) * 6.272f);
		if (vVelocity.y > yVel)
		{
			vVelocity.y = yVel;
			
			m_rigidbody2D.velocity = vVelocity;
		}
		
		// end ground set
		
		m_rigidbody2D.angularDrag = 0.1f;
		m_bDidHitGround = false;
		
		if (m_trail != null)
		{
			m_trail.Show(true);
		}
		
		// Speed bands: above 30 is 2, above 10 is 1, otherwise 0. Each band picks one of three Hit
		// clip variants at random, so band 1 plays variant 3, 4 or 5.
		int hitType = 0;
		// SFX LEVELS
		if (vVelocity.magnitude > 30.0f)
		{
			hitType = 2;
		}
		else if (vVelocity.magnitude > 10.0f)
		{
			hitType = 1;
		}
		else
		{
			hitType = 0;
		}
		
		int hitTypeHit = hitType * 3;
		
		// Hit sfx --------------------------
		SfxMngr.PlaySfxClip(SfxClipType.Hit,Random.Range(hitTypeHit, hitTypeHit + 3));
			
		// Crowd SFX -----------------------
		if (hitType == 0)
		{
			SfxMngr.PlaySfxClip(SfxClipType.CrowdAww);
		}
		else
		{
			SfxMngr.PlaySfxClip(SfxClipType.CrowdApplause);
		}
		
		if (hitType == 2)
		{
			SfxMngr.PlaySfxClip(SfxClipType.BallWhoosh);
		}
		
		Vector2 HIT_DIR = vVelocity;
		HIT_DIR.Normalize();
		
		bool didPlayUI = false;
		// Forward and upward hits above 25, 35 and 45 show Slugger, Crushed and Smashed. Any hit
		// without a forward component is a foul and breaks the home-run streak.
		if (HIT_DIR.x > 0.0f && HIT_DIR.y > 0.0f)
		{
			if (vVelocity.magnitude > 45.0f)
			{
				BaseCanvas<HitFeedbackCanvas>.Instance.PlayBatGood(HitFeedbackCanvas.BatGoodType.Smashed);
				didPlayUI = true;
			}
			else if (vVelocity.magnitude > 35.0f)
			{
				BaseCanvas<HitFeedbackCanvas>.Instance.PlayBatGood(HitFeedbackCanvas.BatGoodType.Crushed);
				didPlayUI = true;
			}
			else if (vVelocity.magnitude > 25.0f)
			{
				BaseCanvas<HitFeedbackCanvas>.Instance.PlayBatGood(HitFeedbackCanvas.BatGoodType.Slugger);
				didPlayUI = true;
			}

		}
		else if (HIT_DIR.x <= 0.0f )
		{
			// Foul
			SfxMngr.PlaySfxClip(SfxClipType.VoFoul);
			BaseCanvas<HitFeedbackCanvas>.Instance.PlayBatBad(HitFeedbackCanvas.BatBadType.Foul);
			didPlayUI = true;
			
			challenge.Database.Instance().ResetLevelChallengeProgress(challenge.LevelChallengeData.TargetType.TT_HOMERUN_ROW, challenge.LevelChallengeData.TargetMode.TM_STANDARD);
			
			if (HIT_DIR.y < 0.0f)
			{
				SfxMngr.PlaySfxClip(SfxClipType.SlideWhistle);
			}
			
		}
		
		// A hit of 10 or less breaks the home-run streak, and shows the bunt feedback unless foul
		// feedback already played.
		if (vVelocity.magnitude <= 10.0f)
		{
			if (!didPlayUI)
			{
				BaseCanvas<HitFeedbackCanvas>.Instance.PlayBatBad(HitFeedbackCanvas.BatBadType.Bunt);
			}
			
			challenge.Database.Instance().ResetLevelChallengeProgress(challenge.LevelChallengeData.TargetType.TT_HOMERUN_ROW, challenge.LevelChallengeData.TargetMode.TM_STANDARD);
		}
		
		if (vVelocity.magnitude > 35.0f)
		{
			if (m_particles != null)
			{
				m_particles.Show(true);
			}
		}
		
		// Raised last, once velocity, spin, sounds and UI are set.
		InGameEventListener.Instance.BattedBall();
		
	}
	
	// When ball hits the HitCollider of the ground
	void HitGround()
	{
		// Adjust angular drag after contacting the ground
		m_rigidbody2D.angularDrag = 1.0f;
		if (!m_bDidHitGround)
		{
			m_bDidHitGround = true;
		}
	}
	
	public float GetLastHitPitch()
	{
		return m_fLastHitPitch;
	}
	
	/// <summary>
	/// Returns the ball to its pre-pitch state: kinematic, motionless, without drag, hidden, with
	/// hit and contact tracking cleared and a new hit begun in the tracker. m_bHasBattedCheck and
	/// gravityScale are left as they were.
	/// </summary>
	void BallReset()
	{
		// Reset initial velocity, position, and rotation
		m_bIsPitchThrown = false;
		m_bBattedBall = false;
		
		m_bDidHitFlick = false;
		
		m_pitchDelay = 0.0f;
		m_pitchTimeSinceRelease = 0.0f;

		// Change back after hit
		m_rigidbody2D.mass = 1.0f;
		
		if (m_trail != null)
		{
			m_trail.Show(false, true);
		}
		if (m_particles != null)
		{
			m_particles.Show(false);
		}
		
		
		// After battig, ball bounce
		m_bDidHitGround = false;
		m_fContactTime = 0.0f;
		
		m_fBallStopped = 0.0f;
		
		// Challenge Trackers
		m_iInningMaxTravel = 0;

		m_iContacts = 0;
		
		// Reset pitch attributes
		m_affectorStartTime = -1.0f;
		m_affectorEndTime = -1.0f;
		m_affectorDirection = Vector2.zero;
		
		// Stays kinematic, unmoved by physics, until PitchSetup turns it dynamic.
		m_rigidbody2D.isKinematic = true;                                  
		
		m_rigidbody2D.velocity = m_linearVelocity = Vector2.zero;
		m_rigidbody2D.angularVelocity = m_angularVelocity = 0f;
		
		// Reset drag
		m_rigidbody2D.angularDrag = 0.0f;
		m_rigidbody2D.drag = 0.0f;

		Vector3 initPos = m_topRightScreenPt * 2f;
		initPos.x = Mathf.Abs(initPos.x);
		initPos.y = Mathf.Abs(initPos.y);
		
		m_transform.position = initPos;
		
		m_bWasBallHit = false;
		
		m_currentHit.NewHit();
		
		renderer.enabled = false;

	}
	
	/// <summary>
	/// x speed crosses the screen width right to left in p_seconds, so it is negative; y speed is
	/// 3.136 × t. For example, Easy's 1.1 s gives an upward 3.45, and shorter times make faster
	/// pitches.
	/// </summary>
	Vector2 SetParabolicVelocity(float p_seconds)
	{		
		float xVelocity = (m_bottomLeftScreenPt.x - m_topRightScreenPt.x) / p_seconds;
		float yVelocity = 3.136f * p_seconds;
		
		return new Vector2(xVelocity, yVelocity);
	}
	
	/// <summary>
	/// The flag is set before the delay, so FixedUpdate's timer and edge test run during the wait.
	/// The launch then moves the ball, clears its rotation, and restores gravity that Update may
	/// have zeroed.
	/// </summary>
	IEnumerator ThrowBall()
	{
		// Throw Ball After a number of seconds
		m_bIsPitchThrown = true;
		
		yield return new WaitForSeconds(m_pitchDelay);
		
		m_transform.position = m_initPos;
		m_transform.eulerAngles = Vector3.zero;
		
		m_rigidbody2D.velocity = m_linearVelocity;
		m_rigidbody2D.angularVelocity = -m_angularVelocity * Mathf.Rad2Deg;
		
		m_rigidbody2D.gravityScale = 1.0f;
	}
	
	/// <summary>
	/// Rolls 0–99 and returns the first pitch whose [lower, upper) range holds it, skipping empty
	/// ranges; no match gives Easy. The table index is CurrentGamePerStage - 1, so that value must
	/// be at least 1.
	/// </summary>
	PitchType SelectRandomPitch()
	{
		int gameIndex = NonMonoManager<GameMngr>.Instance.CurrentGamePerStage - 1;
		int randomNum = UnityEngine.Random.Range(0, 100);
		PitchChance[] pitches = m_pitchProgression.pitchFrequencies[gameIndex].PitchChancePerGame;
		int pitchesNum = pitches.Length;
			
		for(int i=0; i<pitchesNum; ++i)
		{
			
			if(pitches[i].iLowerBound == pitches[i].iUpperBound)
			{
				continue;
			}
    		
			if(randomNum >= pitches[i].iLowerBound && randomNum < pitches[i].iUpperBound)
			{
				return pitches[i].Pitch;
			}
		}
		
		return PitchType.Easy;
	}
	
	void PitchTypeSelection()
	{
		// A DebugBall with a custom pitch enabled overrides the random choice.
		PitchType randomPitch = DebugBall.Instance != null && DebugBall.Instance.EnableCustomPitch ? DebugBall.Instance.SelectedPitch : SelectRandomPitch();
		PitchSetup(randomPitch);
		
		// possible ball types depending on bonus
		int goldPercent = (int)(NonMonoManager<BonusManager>.Instance.GetBonusGoldBallAsPercent() * 100);
		int scorePercent = (int)(NonMonoManager<BonusManager>.Instance.GetBonusScoreBallAsPercent() * 100);
		
		if (goldPercent < 0) goldPercent = 0;
		if (scorePercent < 0) scorePercent = 0;
		
		// Rolls 1–100: values up to gold are gold, the next scorePercent values are score, and the
		// rest are normal. With gold 10 and score 5, 1–10 is gold, 11–15 is score and 16–100 is
		// normal.
		int rand = Random.Range(1, 101); //[1-100]
		
		// normal
		if (rand > scorePercent + goldPercent) {
			NonMonoManager<GameMngr>.Instance.PitchedBall = PitchedBallType.PBT_NORMAL;
		}
		else if (rand >= 1 && rand <= goldPercent) {
			NonMonoManager<GameMngr>.Instance.PitchedBall = PitchedBallType.PBT_GOLD;
		}
		else if (rand > goldPercent && rand <= (scorePercent + goldPercent) ) {
			NonMonoManager<GameMngr>.Instance.PitchedBall = PitchedBallType.PBT_SCORE;
		}
		else {
			NonMonoManager<GameMngr>.Instance.PitchedBall = PitchedBallType.PBT_NORMAL;
		}
		GetComponent<SpriteRenderer>().sprite = m_ballSprites[(int)NonMonoManager<GameMngr>.Instance.PitchedBall];

	}
	
	/// <summary>
	/// Every type launches from the right edge's midpoint after 0.3 s; the types differ in flight
	/// time, spin and affector. Changeup pushes toward +x, against the leftward travel, from 0.1 to
	/// 0.4 s; Curveball pushes down from 0.2 s on.
	/// </summary>
	void PitchSetup(PitchType p_pitchType)
	{
		switch (p_pitchType)
		{
		case PitchType.Easy:
			
			m_initPos = Utilities.GetWorldPointFromViewport(1f, 0.5f, 0f);
		
			m_linearVelocity = SetParabolicVelocity(1.1f);
			m_angularVelocity = 2.0f * Mathf.PI;
			m_pitchDelay = 0.3f;
			
			SfxMngr.PlaySfxClip(SfxClipType.Pitch, 0);

			break;
		
		case PitchType.Fastball:
			
			m_initPos = Utilities.GetWorldPointFromViewport(1f, 0.5f, 0f);
			
			m_linearVelocity = SetParabolicVelocity(0.65f);
			m_angularVelocity = 6.0f * Mathf.PI;
			m_pitchDelay = 0.3f;
			
			SfxMngr.PlaySfxClip(SfxClipType.Pitch, 2);

			break;
			
		case PitchType.Changeup:
			
			m_initPos = Utilities.GetWorldPointFromViewport(1f, 0.5f, 0f);
			
			m_linearVelocity = SetParabolicVelocity(0.65f);
			m_angularVelocity = 2.0f * Mathf.PI;
			m_pitchDelay = 0.3f;
			
			m_affectorStartTime = 0.1f;
			m_affectorEndTime = 0.4f;
			m_affectorDirection = new Vector2(32.98672f, 0.0f);
			
			SfxMngr.PlaySfxClip(SfxClipType.Pitch, 1);

			break;
		
		case PitchType.Curveball:
			
			m_initPos = Utilities.GetWorldPointFromViewport(1f, 0.5f, 0f);
			
			m_linearVelocity = SetParabolicVelocity(0.9f);
			m_angularVelocity = -4.0f * Mathf.PI;
			
			m_pitchDelay = 0.3f;
			m_affectorStartTime = 0.2f;
			m_affectorEndTime = 1000000000.0f;
			m_affectorDirection = new Vector2(0.0f, -5.4f);
			
			SfxMngr.PlaySfxClip(SfxClipType.Pitch, 1);

			break;
			
		case PitchType.Highball:
			
			m_initPos = Utilities.GetWorldPointFromViewport(1f, 0.5f, 0f);
			
			m_linearVelocity = SetParabolicVelocity(1.6f);
			m_angularVelocity = 2.0f * Mathf.PI;
			m_pitchDelay = 0.3f;
			
			SfxMngr.PlaySfxClip(SfxClipType.Pitch, 0);

			break;
		}
		
		// Started by name so the BattedBall case can stop it by name. The body becomes dynamic
		// before the coroutine's delay ends.
		StartCoroutine("ThrowBall");
		m_rigidbody2D.isKinematic = false;
		
	}
	
	public bool IsValidForContact()
	{
		return m_gameState == GameState.BattedBall ||
				m_gameState == GameState.StandbyContinue;
	}
}
