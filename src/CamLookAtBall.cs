/*
 * Drives an orthographic camera that follows a batted ball and zooms out as it rises, keeping the
 * view inside level bounds read from the scene. Game-state events pick up the ball on BattedBall
 * and reset the view on StandbyPlay. LateUpdate then derives a zoom from the ball's height and
 * hands position and size to SetZoomedCamPos. Every placement ends with ResetClampBounds followed
 * by ClampCamera, because the clamp rectangle depends on the current orthographic size.
 * PinchCamera calls the same two methods after its own moves.
 */
using UnityEngine;

public class CamLookAtBall : MonoBehaviour
{
	public const float CAM_MIN_ORTHOSIZE	= 4f;
	public const float CAM_MAX_ORTHOSIZE	= 13f;
	public const float CAM_MAX_STADIUM_POSX	= 52.2f;
	
	private Ball m_ball;
	private Transform m_ballTransform;
	private GameState m_gameState;

	private Transform m_transform;
	private Vector3 CAM_RESET_POS { get { return new Vector3( 0.0f, 0.0f, -10.0f ); } }
	
	private Vector4 m_vLevelBounds;		//	min,		y		max,		w	( World )
	private Vector4 m_vCameraClamp;		//	min,		y		max,		w	( World )
	
	private float m_fOffsetX = 333.0f / 1000.0f;
	private float m_fOffsetY = 900.0f / 1000.0f;
	
	private float m_fBallPadding;
	private float m_fZoomIntervalY;

	private float m_fBallPosYStartZoom;
	private float m_fBallPosXStartFollow;
    private float m_fBaseZoom;

    private float m_fBottomOfScreen;
    private float m_fMaxX;

	private void OnEnable()
    {
		CameraSetup();

		InGameEventListener.updateGameState += UpdateGameState;
	}

    private void OnDisable()
    {
		InGameEventListener.updateGameState -= UpdateGameState;
	}

	private void Awake()
	{
		m_ball = null;
		m_ballTransform = null;
		m_gameState = GameState.StandbyPlay;
		m_transform = transform;

		m_vLevelBounds = m_vCameraClamp = Vector4.zero;

		m_fBallPadding = 75.0f;

	    m_fBaseZoom = 1.0f;

        m_fBottomOfScreen = Utilities.ConvertPosY_OrigWorldToWorld(64f);
        m_fMaxX = 48000f;
	}
	
	// Update is called once per frame
	private void LateUpdate ()
    {
		if(m_ball == null)
			return;

        // Returns unless the state value has at least one of the bits in mask 24 set.
        if (((int) m_gameState & 24) <= 0)
        {
            return;
        }

        float fRatio = (float)Screen.width / Screen.height;

        // The unzoomed view is 8 units tall (twice this value); at 16:9 it is about 14.2 wide.
        float fWorldCameraHeight = 4.0f;
        float fWorldCameraWidth = fWorldCameraHeight * fRatio;

        Vector2 v2WorldScreenDim = new Vector2(fWorldCameraWidth, fWorldCameraHeight)*2.0f;

        float fBallPadding = Utilities.ConvertLength_OrigWorldToWorld(300.0f) / m_fBaseZoom;
        
        Vector2 v2BallPos = m_ballTransform.position;
        
        // Y
        float fMinY = m_fBottomOfScreen;
        float fMaxY_ByHeight = (v2WorldScreenDim.y + m_fBottomOfScreen) / m_fBaseZoom;
        float fMaxY_ByBall = v2BallPos.y + fBallPadding;
        
        // The top edge is whichever is higher, the unzoomed screen top or the ball plus padding,
        // so the view only grows once the ball climbs past the screen.
        float fMaxY = Mathf.Max(fMaxY_ByHeight, fMaxY_ByBall);
        
        // zoom
        float fZoom = v2WorldScreenDim.y / (fMaxY - fMinY);
        // With base zoom 1 the zoom is at most 1, and this floor of 4/13 caps the resulting
        // orthographic size (4 / zoom) at CAM_MAX_ORTHOSIZE. Example: a needed height of 16 gives
        // zoom 0.5 and size 8.
        fZoom = Mathf.Max(fZoom, 4f / CAM_MAX_ORTHOSIZE);
        
        Vector2 v2ZoomedScreenDim = v2WorldScreenDim / fZoom;
        
        // The ball sits a quarter of the view width left of center. The top edge stays on fMaxY,
        // so the bottom stays on fMinY unless the zoom was floored.
        float fScreenX = v2BallPos.x + (v2ZoomedScreenDim.x/4f);
        float fScreenY = fMaxY - (v2ZoomedScreenDim.y *0.5f);
        
		Vector2 v2Pos = new Vector2( fScreenX, fScreenY );
		SetZoomedCamPos( v2Pos, fZoom, v2ZoomedScreenDim );
	}
	
	private void SetZoomedCamPos( Vector2 p_vPos, float p_fZoom, Vector2 p_vScreenSize )
	{
		// Half the zoomed height becomes the orthographic size, which lies between 4 and 13 when
		// called from LateUpdate.
		camera.orthographicSize	= p_vScreenSize.y * 0.5f;
		m_transform.position	= new Vector3(p_vPos.x, p_vPos.y, m_transform.position.z);
		
		ResetClampBounds();
		ClampCamera();
	}
	
	private void UpdateGameState( int p_iGameState )
	{
		m_gameState = (GameState) p_iGameState;

		// Clearing the ball on StandbyPlay also makes LateUpdate return early until the next
		// BattedBall.
		switch(m_gameState)
		{
			case GameState.StandbyPlay:
				m_ball = null;
				m_ballTransform = null;
				ResetCamera();
				break;
			
			case GameState.BattedBall:
				m_ball = Ball.Instance;
				m_ballTransform = m_ball.transform;
				if(m_ball == null)
				{
					Debug.LogError("Ball instance not found.");
					break;
				}
				break;
		}
	}

	private void CameraSetup()
	{
		// Needs an object tagged LevelBounds with children named MinBound and MaxBound; their X
		// and Y positions give the level rectangle.
		Transform boundTransform	= GameObject.FindGameObjectWithTag("LevelBounds").transform;
		Transform min				= boundTransform.FindChild("MinBound");
		Transform max				= boundTransform.FindChild("MaxBound");

		m_vLevelBounds.x = min.position.x;
		m_vLevelBounds.z = max.position.x;
		m_vLevelBounds.y = min.position.y;
		m_vLevelBounds.w = max.position.y;

		camera.orthographicSize	= CAM_MAX_ORTHOSIZE;
		
		ResetClampBounds();
		ClampCamera();

		
		// This Y is sampled with the camera at maximum size. The same viewport point is sampled
		// again after ResetCamera, and m_fZoomIntervalY keeps the difference of the two Y values.
		m_fZoomIntervalY = Utilities.GetWorldPointFromViewport2D(m_fOffsetX, m_fOffsetY).y;
		
		ResetCamera();

		Vector2 v2Pos = Utilities.GetWorldPointFromViewport2D(m_fOffsetX, m_fOffsetY);
		m_fBallPosXStartFollow = v2Pos.x;
		m_fBallPosYStartZoom = v2Pos.y;
		
		m_fZoomIntervalY -= m_fBallPosYStartZoom;	//	'-y' Value
	}

	/// <summary>
	/// Shrinks the level rectangle by the camera's half extents, so clamping the center keeps every
	/// view edge inside the level. It must be rerun whenever the orthographic size changes.
	/// </summary>
	public void ResetClampBounds()
	{
		float fCamHeight = camera.orthographicSize;
		float fCamWidth = fCamHeight * (camera.pixelWidth / camera.pixelHeight);

		m_vCameraClamp.x = m_vLevelBounds.x + fCamWidth;
		m_vCameraClamp.z = m_vLevelBounds.z - fCamWidth;
		m_vCameraClamp.y = m_vLevelBounds.y + fCamHeight;
		m_vCameraClamp.w = m_vLevelBounds.w - fCamHeight;
	}

	public void ClampCamera()
	{
		Vector3 v3Pos = m_transform.position;
		v3Pos.x = Mathf.Clamp(v3Pos.x, m_vCameraClamp.x, m_vCameraClamp.z);
		v3Pos.y = Mathf.Clamp(v3Pos.y, m_vCameraClamp.y, m_vCameraClamp.w);
		m_transform.position = v3Pos;
	}

	/// <summary>
	/// Works like ClampCamera, except for the right limit. That limit is the ball's best distance
	/// plus 4 units of padding plus half the base-zoom screen width, capped at the level's max X
	/// and never below CAM_MAX_STADIUM_POSX. Example: best distance 60 at 16:9 gives 60 + 4 + 7.1 =
	/// 71.1, minus the camera half width.
	/// </summary>
	public void ClampCameraToBestDistance()
	{
		float fCamHeight = camera.orthographicSize;
		float fCamWidth = fCamHeight * (camera.pixelWidth / camera.pixelHeight);
		
		float fWorldCameraHeight = 4.0f;
		float fWorldCameraWidth = fWorldCameraHeight * ((float)Screen.width / Screen.height) * 2.0f;
		float fDistance = CAM_MAX_STADIUM_POSX;
		float fBallPadding = 4.0f;
		{
			fDistance = Ball.Instance.GetBestDistanceInUnits();

			fDistance = fDistance + fBallPadding;
			fDistance = fDistance + (fWorldCameraWidth/2f);
		}

		fDistance = Mathf.Min(fDistance, m_vLevelBounds.z);

		Vector4 v4Bound;
		v4Bound.x = m_vLevelBounds.x + fCamWidth;
		v4Bound.z = Mathf.Max(fDistance, CAM_MAX_STADIUM_POSX) - fCamWidth;
		v4Bound.y = m_vLevelBounds.y + fCamHeight;
		v4Bound.w = m_vLevelBounds.w - fCamHeight;

		Vector3 v3Pos = m_transform.position;
		v3Pos.x = Mathf.Clamp(v3Pos.x, v4Bound.x, v4Bound.z);
		v3Pos.y = Mathf.Clamp(v3Pos.y, v4Bound.y, v4Bound.w);
		m_transform.position = v3Pos;
	}

	/// <summary>
	/// Goes to minimum size at the origin (Z -10), then clamps, so the reset pose shifts if the
	/// origin lies outside the clamp rectangle.
	/// </summary>
	public void ResetCamera()
	{
		camera.orthographicSize	= CAM_MIN_ORTHOSIZE;
		m_transform.position	= CAM_RESET_POS;
		
		ResetClampBounds();
		ClampCamera();
	}
}
