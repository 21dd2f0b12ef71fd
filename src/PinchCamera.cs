/*
 * Lets the player pan the camera with one finger and pan or pinch-zoom with two, with a throw that
 * keeps the camera gliding after release. MoveStat tracks the gesture: a drag past a pixel
 * threshold enters MOVING, and release hands the last velocity to ThrowCamera for ANIMATING. The
 * glide decays until it stops, and a new touch during the glide returns to MOVING. Input is
 * handled only while the game state has a Run or GameOver flag and until a Countdown follows the
 * last Restart. Every move is clamped through the CamLookAtBall on the same object.
 */
using UnityEngine;

public class PinchCamera : MonoBehaviour 
{
    private const float kMAX_SCALE = 2f;
	
	private const float kSCALE_SPEED = -2f;
	
	/// <summary>
	/// This is 80 squared, compared with squared pixel distance so no square root is needed.
	/// </summary>
	private const float kRADIUS_SQR_TO_MOVE = 1600f * 4.0f;	// px^2
	private const float kRADIUS_TO_MOVE = 80f;	// px
	
	private const float kMAX_SPEED = 50f;
	private const float kMIN_SPEED = .001f;
	private const float kPAN_FACTOR = 3f;
	
	private const float kSPEED_DECAY = 0.2f;
	/// <summary>
	/// World units per second at or below which a release counts as no throw.
	/// </summary>
	private const float kMIN_DRAG_TO_RELEASE = 3f;
	
	private GameState m_gameState = GameState.StandbyPlay;
	
	private Transform m_transform;
	/// <summary>
	/// Compounding scroll zoom factor, restarted at 1 for each scroll gesture.
	/// </summary>
	private float m_fScrollZoomScale = 1f;
	
	private Vector2 m_startPos0 = Vector2.zero;
	private Vector2 m_startPos1 = Vector2.zero;
	private Vector2 m_startCenter = Vector2.zero;
	
	private Vector3 m_velMove = Vector3.zero;
	/// <summary>
	/// Velocity of the last dragged frame, used as the throw when the release frame itself barely
	/// moves.
	/// </summary>
	private Vector3 m_vPrevVelMove = Vector3.zero;
	private bool m_isZoomStarted;

	private bool m_isDragStarted;

	private Vector3 m_vPrevMousePos = Vector3.zero;
	private enum MoveStat
	{
		STOP = 0,
		MOVING = 1,
		ANIMATING = 2,
		MAXNUM = 3,
	}
	private MoveStat m_eMoveStat;
	private float m_fZoomLerpT;

	private float m_fStartDist;
	private float m_fTimeThrow;
	
	private TimeScaleController mapArea;
	
	private CamLookAtBall m_camLook;


	void OnEnable()
    {
		InGameEventListener.updateGameState += UpdateGameState;
	}
	
	void OnDisable()
    {
		InGameEventListener.updateGameState -= UpdateGameState;
	}
	
	// Use this for initialization
	void Start()
	{
		m_transform = transform;
		
		// OnEnable has already subscribed; removing before adding leaves exactly one subscription.
		InGameEventListener.updateGameState -= UpdateGameState;
		InGameEventListener.updateGameState += UpdateGameState;
		
		m_camLook = gameObject.GetComponent<CamLookAtBall>();
	}
	
	/// <summary>
	/// Set on Countdown and cleared on Restart; while it is set, Update ignores input.
	/// </summary>
	bool m_bHasPlayedAGame = false;
	
	// Update is called once per frame
	void Update() 
    {
        // Any state without Run or GameOver stops the glide every frame.
        if (BaseEventListener<InGameEventListener>.Instance != null &&
            (BaseEventListener<InGameEventListener>.Instance.GetGameState() & (GameState.Run | GameState.GameOver)) <= 0)
        {
            StopMoving();
            return;
        }
		
		if(m_bHasPlayedAGame)	//	OnCountdown
		{
			return;
		}
		
		UpdateDrag();
		
		UpdateAnimation();
	}
	
	private void UpdateDrag()
	{
		int iCount = Input.touchCount;
		if(iCount == 1)
		{
			UpdateOneTouchPanning();
		}
		else if(iCount == 2)
		{
			UpdateTwoTouchPinching();
		}
	}
	
	private void UpdateAnimation()
	{
		if(m_eMoveStat == MoveStat.ANIMATING)
		{
		    Vector3 v3BeforeMoved = m_transform.position;
			
			// Each frame the velocity is scaled by 10 / (elapsed + 10). Example: one second into a
			// throw, that frame's factor is about 0.91.
			m_transform.position += m_velMove * Time.deltaTime;
			KeepInsideMap();
			
			m_fTimeThrow += Time.deltaTime;
			float fCoeffDecel = 10f;
			m_velMove *= fCoeffDecel / (m_fTimeThrow + fCoeffDecel);
			
		    Vector3 v3AfterMoved = m_transform.position;
			
			// Speed is measured from the actual move after clamping, so hitting the map edge reads
			// as zero and ends the glide.
			float fOutVel = (v3AfterMoved - v3BeforeMoved).magnitude / Time.deltaTime;
			if(fOutVel <= kMIN_SPEED)
				StopMoving();
		}
	}

	/// <summary>
	/// If the release velocity is at most 3, the last drag frame's velocity is used instead; if
	/// that is also at most 3, the camera stops. Faster throws are capped at 50, so a throw of 100
	/// is halved.
	/// </summary>
	private void ThrowCamera(Vector3 p_vel)
	{
		Vector3 vVelToGo = p_vel;
		
		float fOutDist = vVelToGo.magnitude;
		if((fOutDist <= kMIN_DRAG_TO_RELEASE))
		{
			vVelToGo = m_vPrevVelMove;
			fOutDist = vVelToGo.magnitude;
			
			if(fOutDist <= kMIN_DRAG_TO_RELEASE)
			{
				StopMoving();
				return;
			}
		}
		
		if(fOutDist < kMIN_SPEED)
		{
			StopMoving();
		}
		else
		{
			if(fOutDist >= kMAX_SPEED)
			{
				vVelToGo *= kMAX_SPEED / fOutDist;
			}
			m_velMove = vVelToGo;
			m_eMoveStat = MoveStat.ANIMATING;
			m_fTimeThrow = 0;
		}
	}

	/// <summary>
	/// Mouse counterpart of one-touch panning: button down starts the drag, each held frame pans by
	/// three times the pointer move, and button up throws.
	/// </summary>
	private void OnCameraDrag()
	{
		if(Input.GetMouseButtonDown(0))
		{
			m_isDragStarted = true;

			m_startPos0 = m_vPrevMousePos = Input.mousePosition;
			
			m_vPrevVelMove = Vector3.zero;
			if(m_eMoveStat == MoveStat.ANIMATING)
			{
				m_eMoveStat = MoveStat.MOVING;
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			m_isDragStarted = false;

			// After released, start the throw animation
			if(m_eMoveStat == MoveStat.MOVING)
			{
				Vector2 vNewPos = Input.mousePosition;
				// The release velocity is computed without the pan factor, unlike the per-frame
				// drag below.
				Vector3 vVelToGoInWorld = GetWorldMove(vNewPos, m_vPrevMousePos);
				Vector3 vVelPerSec = vVelToGoInWorld / Time.deltaTime;
				
				ThrowCamera(vVelPerSec);
			}
		}
		
		if(m_isDragStarted == true)
		{
			m_eMoveStat = MoveStat.MOVING;
		}
		else
		{
			return;
		}
		
		if(m_eMoveStat == MoveStat.MOVING)
		{
			Vector2 v0 = Input.mousePosition;

			v0 *= kPAN_FACTOR;
			
			Vector2 v1 = m_vPrevMousePos;
			
			v1 *= kPAN_FACTOR;
			
			Vector3 v3MovedPosInWorld = GetWorldMove(v0, v1);
			
			m_vPrevMousePos = Input.mousePosition;
			m_transform.position += v3MovedPosInWorld;
			m_vPrevVelMove = v3MovedPosInWorld / Time.deltaTime;
			KeepInsideMap();
		}
	}
	
	/// <summary>
	/// Scroll input times -2 and frame time is added to a factor that multiplies the orthographic
	/// size every frame of the gesture, clamped between 4 and 8. Scrolling up shrinks the size.
	/// </summary>
	private void OnCameraZoom()
	{
		float fInput = Input.GetAxis("Mouse ScrollWheel") * kSCALE_SPEED * Time.deltaTime;
		
		if(fInput == 0 )
		{
			m_isZoomStarted = false;
			return;
		}
		
		if(m_isZoomStarted == false)
		{
			m_isZoomStarted = true;
			m_fScrollZoomScale = 1;
		}
		
		m_fScrollZoomScale += fInput;
		camera.orthographicSize = Mathf.Clamp(camera.orthographicSize*m_fScrollZoomScale, CamLookAtBall.CAM_MIN_ORTHOSIZE, 8f);
		KeepInsideMap();
	}

	private void UpdateOneTouchPanning() 
	{
		Touch touch = Input.GetTouch(0);

		switch(touch.phase)
		{
			case TouchPhase.Began:
				{
					m_startPos0 = touch.position;
					// if animating, change state to MOVING.
					if(m_eMoveStat == MoveStat.ANIMATING)
						m_eMoveStat = MoveStat.MOVING;
					m_vPrevVelMove = Vector3.zero;
				}
				break;
			
			case TouchPhase.Moved:
				{
					Vector2 v2TouchPos = touch.position;
					
					// Starts moving
					if(m_eMoveStat != MoveStat.MOVING)
					{
						// The drag must leave an 80-pixel radius around the touch start before
						// panning, so taps do not move the camera.
						if((v2TouchPos - m_startPos0).sqrMagnitude >= kRADIUS_SQR_TO_MOVE)
						{
							m_eMoveStat = MoveStat.MOVING;
						}
					}

					// Panning
					if(m_eMoveStat == MoveStat.MOVING)
					{
						Vector2 v2DragThisFrame = touch.deltaPosition;
						
						// Scaling both screen points by 3 before conversion makes the world move
						// three times the finger move for an orthographic camera.
						Vector2 v2CurPos = v2TouchPos * kPAN_FACTOR;
						Vector2 v2PrevPos = (v2TouchPos - v2DragThisFrame) * kPAN_FACTOR;

						Vector3 vMovedPosInWorld = GetWorldMove(v2CurPos, v2PrevPos);
						
						m_transform.position += vMovedPosInWorld;
						m_vPrevVelMove = vMovedPosInWorld / Time.deltaTime;
						KeepInsideMap();
					}
				}
				break;
			
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				if(m_eMoveStat == MoveStat.MOVING)
				{
					Vector2 v2CurPos = touch.position;
					Vector2 v2PrevPos = v2CurPos - touch.deltaPosition;
					
					Vector3 v3MouseAnimVel = GetWorldMove(v2CurPos, v2PrevPos) / Time.deltaTime;
					ThrowCamera(v3MouseAnimVel);
				}
				break;

			case TouchPhase.Stationary:
				break;
		}
	}

	private void UpdateTwoTouchPinching() 
	{
		Touch touch0 = Input.GetTouch(0);
		Touch touch1 = Input.GetTouch(1);
		
		if(touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began)
		{
			m_startPos0 = touch0.position;
			m_startPos1 = touch1.position;
			
			m_fStartDist = (m_startPos1 - m_startPos0).magnitude;
			m_startCenter = (m_startPos0 + m_startPos1) * 0.5f;
			m_isZoomStarted = false;
			
			// if animating, change state to MOVING.
			if(m_eMoveStat == MoveStat.ANIMATING)
				m_eMoveStat = MoveStat.MOVING;
		}
		else if(touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
		{
			Vector2 v2CurPos0 = touch0.position;
			Vector2 v2CurPos1 = touch1.position;

			// Midpoint motion of both fingers drives panning; the finger gap drives zoom.
			Vector2 v2CenterDelta = (touch0.deltaPosition + touch1.deltaPosition) * 0.5f;
			
			Vector2 v2CurCenter = (v2CurPos0 + v2CurPos1) * 0.5f;
			Vector2 v2PrevCenter = v2CurCenter - v2CenterDelta;

			// Start Zooming
			bool canKeepInside = false;
			if(m_isZoomStarted == false)
			{
				float fCurDist = (v2CurPos1 - v2CurPos0).magnitude;
				float fGap = Mathf.Abs(m_fStartDist - fCurDist);
				// Zoom begins once the finger gap differs from the start gap by 80 pixels. The
				// current size is then mapped to t, where size 4 is 0 and size 6 is 1.
				if(fGap >= kRADIUS_TO_MOVE)
				{
					//	Start Zooming
					m_isZoomStarted = true;
					m_fZoomLerpT = ((camera.orthographicSize - CamLookAtBall.CAM_MIN_ORTHOSIZE)
									 / (6f - CamLookAtBall.CAM_MIN_ORTHOSIZE));
					m_fZoomLerpT = Mathf.Clamp(m_fZoomLerpT, 0, 1);
				}
			}
			
			if(m_isZoomStarted == true)
			{
				float fScale = 1;
				float fPrevOrthoSize = camera.orthographicSize;
				float fDelta = m_fStartDist - (v2CurPos1 - v2CurPos0).magnitude;
				// The whole change since the start gap is added on every moved frame, so holding a
				// pinch keeps zooming. Example: a start gap of 400 and a current gap of 300 add
				// 0.075 per frame, zooming out.
				m_fZoomLerpT += fDelta / m_fStartDist * 0.3f;
				m_fZoomLerpT = Mathf.Clamp(m_fZoomLerpT, 0, 1);
				
				if((m_fZoomLerpT == 0) || (m_fZoomLerpT == 1))
				{
					// At either limit the start gap is reset, so reversing the pinch reacts at
					// once.
					m_fStartDist = (v2CurPos1 - v2CurPos0).magnitude;
				}
				
				camera.orthographicSize = Mathf.Lerp(CamLookAtBall.CAM_MIN_ORTHOSIZE, 6f, m_fZoomLerpT);
				fScale = camera.orthographicSize / fPrevOrthoSize;

				Vector3 v3CamWorldPos = m_transform.position;
				Vector3 v3CenterPosInWorld = Camera.main.ScreenToWorldPoint(new Vector3(v2CurCenter.x, v2CurCenter.y, 0));
				// Moves the camera by (1 - scale) of its offset to the pinch center, so zooming in
				// drifts toward the fingers.
				Vector3 v3DeltaMove = (v3CenterPosInWorld - v3CamWorldPos) * (1f - fScale);
				m_transform.position += v3DeltaMove;
				
				canKeepInside = true;
			}

			// Start Panning
			if(m_eMoveStat != MoveStat.MOVING)
			{
				// Two-finger panning needs the midpoint to travel 40 pixels (1600 is 40 squared).
				if((v2CurCenter - m_startCenter).sqrMagnitude >= 1600f)
				{
					m_eMoveStat = MoveStat.MOVING;
				}
			}
			
			if(m_eMoveStat == MoveStat.MOVING)
			{
				Vector3 v3MovedPosInWorld = GetWorldMove(v2CurCenter * kPAN_FACTOR, 
														  v2PrevCenter * kPAN_FACTOR);
				
				m_transform.position += v3MovedPosInWorld;
				
				m_vPrevVelMove = v3MovedPosInWorld / Time.deltaTime;
				canKeepInside = true;
			}
			
			if(canKeepInside == true)
			{
				KeepInsideMap();
			}
		}
		else if(touch0.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Ended ||
		        touch0.phase == TouchPhase.Canceled || touch1.phase == TouchPhase.Canceled)
		{
			// Do pinch animation
			if(m_eMoveStat == MoveStat.MOVING)
			{
				Vector2 v2CenterDelta = (touch0.deltaPosition + touch1.deltaPosition) * 0.5f;
				Vector2 v2CurCenter = (touch0.position + touch1.position) * 0.5f;
				Vector2 v2PrevCenter = v2CurCenter - v2CenterDelta;
				
				Vector3 v3MouseAnimVel = GetWorldMove(v2CurCenter, v2PrevCenter) / Time.deltaTime;
				
				ThrowCamera(v3MouseAnimVel);
			}
		}
	}
	
	/// <summary>
	/// Recomputes the clamp rectangle from the current size before clamping, since zoom changes it.
	/// </summary>
	private void KeepInsideMap()
	{
		m_camLook.ResetClampBounds();
		m_camLook.ClampCamera();
	}
	
	private void StopMoving()
	{
		m_eMoveStat = MoveStat.STOP;
		m_velMove = Vector3.zero;
	}
	
	/// <summary>
	/// Returns the negated world difference, so the camera moves against the finger and the scene
	/// follows it.
	/// </summary>
	private Vector3 GetWorldMove(Vector2 p_vCurPos, Vector2 p_vPrevPos)
	{
		Vector3 v3Cur = Camera.main.ScreenToWorldPoint(new Vector3(p_vCurPos.x, p_vCurPos.y, 0));
		Vector3 v3Prev = Camera.main.ScreenToWorldPoint(new Vector3(p_vPrevPos.x, p_vPrevPos.y, 0));
		Vector3 delta = v3Cur - v3Prev;
		return -delta;
	}

	private void UpdateGameState( int p_iGameState )
	{
		// Multi-touch is turned off on every state change and back on only for StandbyPlay.
		Input.multiTouchEnabled = false;

		m_gameState = (GameState) p_iGameState;

		switch(m_gameState)
		{
			case GameState.Restart:
				m_bHasPlayedAGame = false;
				break;
			
			case GameState.Countdown:
				m_bHasPlayedAGame = true;
				
				// Countdown also returns the camera to the CamLookAtBall reset pose.
				m_camLook.ResetCamera();
				break;
				
			case GameState.StandbyPlay:
				Input.multiTouchEnabled = true;
				break;
				
			default:
				break;
		}
	}
}
