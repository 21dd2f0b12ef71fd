/*
 * Turns the player's touch or mouse drag into a bat swing on the ball. Update reads input only in
 * the Countdown and PitchedBall states, and only while no hit has happened. Each drag frame moves
 * this object to the touch point, and SimulateSwipe tests the segment from the previous point to
 * the new one against the ball's position. At the first sample within reach, it builds a swing
 * velocity with ProcessSwipe and SmoothVelocity, scales it by saved power and bonuses, bends the
 * contact normal by accuracy and hands the result to the ball. Input is then ignored until a
 * StandbyPlay or Restart state.
 */
using UnityEngine;

public class SwipeLineController : MonoBehaviour {
	
	#region variables
	
	/// <summary>
	/// Reach of the swipe line and of the ball in world units; their sum is the hit distance.
	/// </summary>
	private float m_fSwipeRadius = 0.4f;
	private float m_ballRadius = 0.35f;
	private float m_swipeScale = 1.0f;

	/// <summary>
	/// Single-instance handle, set in Awake and cleared in OnDestroy.
	/// </summary>
	private static SwipeLineController m_instance;
	private Transform m_transform;
	
	private GameState m_gameState;
	private Rigidbody2D m_ballRigidBody2D;
	
	private Vector2 m_vTouchPos;
	private Vector2 m_vLastTouchPos;

	private float m_fMaxHitXPct;
	
	private bool m_bIsSwipeLineActive;
	/// <summary>
	/// Latched on a hit so that one swipe strikes the ball only once; only StandbyPlay or Restart
	/// resets it.
	/// </summary>
	private bool m_bDidHit;
	private float m_fLineLength;
	
	private float m_fSwipeAccuracy;
	private float m_fBaseSwipePower;
	private float m_fBonusSwipePower;
	private float m_fBonusSwipePercentage;
	
	private SwipeLineRenderer m_swipeLineRenderer;
	
	#endregion
	
	#region accessors
	
	public static SwipeLineController Instance {
		get {
			return m_instance;
		}
	}
	
	#endregion
	
	#region Monobehaviour methods
		
	private void OnEnable() {
		InGameEventListener.updateGameState += UpdateGameState;
	}
	
	private void OnDisable() {
		InGameEventListener.updateGameState -= UpdateGameState;
	}
	
	private void OnDestroy() {
		m_instance = null;
	}
	
	/// <summary>
	/// Needs Ball, SaveMngr and a child SwipeLineRenderer to exist already when this wakes.
	/// </summary>
	private void Awake() {
		SwipeLineController.m_instance = this;
		
		m_vTouchPos = Vector2.zero;
		m_vLastTouchPos = Vector2.zero;
		
		m_transform = transform;
		
		m_swipeLineRenderer = m_transform.GetComponentInChildren<SwipeLineRenderer>();
		
		m_ballRigidBody2D = Ball.Instance.rigidbody2D;
		
		m_bIsSwipeLineActive = false;
		m_bDidHit = false;

		m_fLineLength = 0;

		m_fMaxHitXPct = 0.95f;
		
		m_vLastVelocity = Vector2.zero;
		
		m_fBaseSwipePower = SaveMngr.Instance.GetSwipePower();
		
		m_fBonusSwipePower = 0;
		// Fraction of base power that scales the bonus power in SimulateSwipe.
		m_fBonusSwipePercentage = m_fBaseSwipePower * 0.5385f;
		
		m_fSwipeAccuracy = SaveMngr.Instance.GetSwipeAccuracy();
		
		m_swipeScale = SaveMngr.Instance.GetSwipeScale();
		
		BonusManager.Create();
		BonusManager.Instance.ApplyUpdatedBonusesToGame();
	}

	// On input begin
	private void OnInputBegan(Vector2 p_screenCoord) {
		m_swipeLineRenderer.ClearSwipeLine();
		
		m_bIsSwipeLineActive = true;
		m_vTouchPos = Utilities.GetWorldPointFromScreenPoint2D(p_screenCoord.x, p_screenCoord.y);

		m_vLastTouchPos = m_vTouchPos;
		m_vLastVelocity = Vector2.zero;
		// Resets the smoothing state, so each new drag starts with no remembered direction or
		// peak.
		lastPower = 0;
	}
	
	// Move with touch
	private void MoveFromTouch(Vector2 p_inputPos) {
		m_vTouchPos = Utilities.GetWorldPointFromScreenPoint2D(p_inputPos.x, p_inputPos.y);
		
		m_transform.position = new Vector3(m_vTouchPos.x, m_vTouchPos.y, m_transform.position.z);
		
		// The returned sample point, not the raw touch, becomes the next segment's start and the
		// next line point.
		m_vLastTouchPos = SimulateSwipe(m_vLastTouchPos, m_vTouchPos);
		
		m_swipeLineRenderer.AddPoint(m_vLastTouchPos);
	}
	
	private void Update() {
		if (m_bDidHit) {
			if (m_bIsSwipeLineActive) {
				m_swipeLineRenderer.ClearSwipeLine();
			}

			m_bIsSwipeLineActive = false;
			return;
		}
		
		if (m_gameState != GameState.PitchedBall && m_gameState != GameState.Countdown) {
			if (m_bIsSwipeLineActive) {
				m_swipeLineRenderer.ClearSwipeLine();
			}
			
			m_bIsSwipeLineActive = false;
			return;
		}

		Vector2 vInputPos = Vector2.zero;
		
		// A press starts a line only when none is active, a release ends it, and holding extends
		// it.
		if (!m_bIsSwipeLineActive && Utilities.GetTouchOrMouseDown(0, ref vInputPos)) {
			OnInputBegan(vInputPos);
		} else if (Utilities.GetTouchOrMouseUp(0, ref vInputPos)) {
			if (m_bIsSwipeLineActive) {
				m_swipeLineRenderer.ClearSwipeLine();
			}
			
			m_bIsSwipeLineActive = false;
		} else if (Utilities.GetTouchOrMouse(0, ref vInputPos)) {
			MoveFromTouch(vInputPos);
		}
	}
	
	private void UpdateGameState(int p_gameState) {
		m_gameState = (GameState)p_gameState;
		
		switch (m_gameState) {
		case GameState.StandbyPlay:
		case GameState.Restart:
			m_bDidHit = false;
			
			m_swipeLineRenderer.ClearSwipeLine();
			break;
		case GameState.StandbyContinue:
		case GameState.Paused:
	        m_bIsSwipeLineActive = false;
			
			m_swipeLineRenderer.ClearSwipeLine();
			break;
		}
	}
	
	private Vector2 NormalizedSwipe(Vector2 p_swipe) {
		return p_swipe;
		
	}
	/// <summary>
	/// Maps per-frame finger movement to a capped swing velocity. Movement of 200 original-world
	/// units per frame or more gives the full length of 120; below that it scales linearly, so 100
	/// units gives 60, in converted world units.
	/// </summary>
	private Vector2 ProcessSwipe(Vector2 p_lastPos, Vector2 p_nextPos) {
		float fMaxWorld = Utilities.ConvertLength_OrigWorldToWorld(120f);

		Vector2 vSwipeVelocity = NormalizedSwipe(p_nextPos - p_lastPos) / Time.deltaTime;
		Vector2 vSwipePos = Utilities.ConvertVec_WorldToOrigWorld(p_nextPos - p_lastPos);

		float fCapWorldVelocity = NormalizedSwipe(
			new Vector2(Utilities.ConvertLength_OrigWorldToWorld(200f), 0)).magnitude / Time.deltaTime;
		
		Vector2 vOrigSwipeVelocity = Utilities.ConvertVec_WorldToOrigWorld(vSwipeVelocity);
		float fSpawnOrigWorldVelocity = Utilities.ConvertLength_WorldToOrigWorld(fCapWorldVelocity);
		
		if (vSwipeVelocity.magnitude > fCapWorldVelocity) {
			vSwipeVelocity = vSwipeVelocity.normalized * fMaxWorld;
		} else {
			vSwipeVelocity = (vSwipeVelocity) / fCapWorldVelocity * fMaxWorld;
		}

		return vSwipeVelocity;
	}
	
	private void ProcessContact(ref Vector2 p_vNormal, Vector2 p_vVelocity) {
		float fAccuracy = m_fSwipeAccuracy;
		// The mix equals the accuracy: 1 turns the normal into the swipe direction, 0 keeps the
		// geometric normal, and 0.5 lands halfway.
		float fContactMixed = (1 - fAccuracy) * 0 + (fAccuracy);
		p_vNormal = (p_vVelocity.normalized * fContactMixed + p_vNormal * (1 - fContactMixed)).normalized;
	}

	Vector2 m_vLastVelocity;
	float x_lastAngle;
	float lastPower;
	/// <summary>
	/// Direction is an exponential blend of the previous and current velocity; magnitude is the
	/// mean of the drag's peak speed and the current one, so a peak of 10 and a current 4 give 7.
	/// </summary>
	private Vector2 SmoothVelocity(Vector2 p_vel) {
		//balance power
		lastPower = Mathf.Max(lastPower, p_vel.magnitude);
		
		var sVel = m_vLastVelocity * Constants.SWIPE_SMOOTH_FACTOR + p_vel * 0.3f;
		m_vLastVelocity = sVel;
		sVel = sVel.normalized;
		return sVel * (lastPower + p_vel.magnitude)/2;
	}

	private Vector2 SimulateSwipe(Vector2 p_lastPos, Vector2 p_nextPos) {
		Vector2 vSwipeVelocity = SmoothVelocity(ProcessSwipe(p_lastPos, p_nextPos));
		Vector2 vOrigSwipeVelocity = Utilities.ConvertVec_WorldToOrigWorld(vSwipeVelocity);

		Vector2 vCollisionCenter = m_ballRigidBody2D.position;
		
		// The segment is split into 60 steps; samples run from the start to one step short of the
		// end.
		int iCount = 60; // simulation 
		Vector2 vEachTime = (p_nextPos - p_lastPos) / iCount;
		
		Vector2 vCrossPos = Vector2.zero;

		vSwipeVelocity *= 64f;
		
		float fCombSoftRadius = m_fSwipeRadius + m_ballRadius;
		// Squared so the loop can compare squared distances.
		fCombSoftRadius *= fCombSoftRadius;
		
		Vector2 vNormal = vEachTime.normalized;
		
		for (int i = 0; i < iCount; ++i) {
			Vector2 vCurrentPos = p_lastPos + vEachTime * i;
			
			float fSqrMag = (vCollisionCenter - vCurrentPos).sqrMagnitude;

			vCrossPos = vCurrentPos;
			
			if (fSqrMag <= fCombSoftRadius) {
				Vector2 vCurrentNormal = (vCollisionCenter - vCurrentPos).normalized;
				
				float fPower = m_fBaseSwipePower + m_fBonusSwipePercentage * m_fBonusSwipePower;
				// Power is base plus bonus times 0.5385 of base, then times the swipe scale; base
				// 1 and bonus 1 give 1.5385.
				vSwipeVelocity *= fPower * m_swipeScale;

				ProcessContact(ref vCurrentNormal, vSwipeVelocity);

				// The contact point lies one ball radius back from the ball center, along the
				// adjusted normal.
				Vector2 vNewCollisionCenter = vCollisionCenter - vCurrentNormal * m_ballRadius;

				if (DebugBall.Instance != null) DebugBall.Instance.SaveLastSwipeInfo(vCurrentNormal, vNewCollisionCenter, vSwipeVelocity);
				// While the debug ball's auto bat is on, the real ball is not struck.
				if (DebugBall.Instance != null && DebugBall.Instance.EnableAutoBat) DebugBall.Instance.DidHitSwipeLine();
				else Ball.Instance.DidHitSwipeLine(vCurrentNormal, vNewCollisionCenter, vSwipeVelocity);

				m_bDidHit = true;
				break;
			}
		}
		
		return vCrossPos;
	}
	
	public void SetSwipeAccuracy(float p_fAccuracy) {
		m_fSwipeAccuracy = p_fAccuracy;
	}
	
	public void SetBonusSwipePower(float p_fBonusPower) {
		m_fBonusSwipePower = p_fBonusPower;
	}
	
	#endregion
}
