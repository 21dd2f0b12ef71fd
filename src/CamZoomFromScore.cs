/*
 * Plays a zoom-out intro when the game enters Restart. The camera snaps to a close-up while
 * CamLookAtBall and PinchCamera on the main camera are disabled, waits three seconds, then eases
 * back to the default pose. When the zoom finishes, those components are re-enabled, the game is
 * reset and tutorial and HUD overlays are shown. Countdown instead restores the default pose at
 * once.
 */
using UnityEngine;

public class CamZoomFromScore : MonoBehaviour
{
	private GameState m_gameState;
	
	private float m_fLapseTime;
	private Vector3 m_v3defaultCamPos = Vector3.zero;
	private Vector3 m_v3zoomedCamPos = new Vector3(12.25f, 5.45f, -10);
	
    private float m_fDefaultOrthoSize = 4f;
    private float m_fZoomedOrthoSize = 1.93f;
	
	private float m_fZoomOutSpeed;
	
	private bool m_bWillZoomOut;
	
	private Camera m_camera;
	private Transform m_transform;
	
	private void Awake()
	{
		m_camera = GetComponent<Camera>();
		m_transform = transform;
		
		// Screens wider than 4:3 (height/width under 0.75) use a tighter close-up.
		if(((float) Screen.height / (float) Screen.width) < 0.75f)
		{
            m_fZoomedOrthoSize = 1.47f;
		}
	}
	
	private void OnEnable()
    {
		InGameEventListener.updateGameState += UpdateGameState;
	}

	private void OnDisable()
    {
		InGameEventListener.updateGameState -= UpdateGameState;
	}
	
	private void LateUpdate() 
	{
		if(m_gameState != GameState.Restart)
			return;

		BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.NoBack);

		if(m_bWillZoomOut == true)
		{
			if(m_fLapseTime <= 0f)
			{
				if(Utilities.IsSinglePlayer() == false || Utilities.IsTutorialAvailable(4) == false)
				{
					BaseCanvas<PlayOverlay>.Instance.Open();
				}
				
				// Progress is recovered from the current orthographic size, so no separate timer
				// is stored: size 1.93 gives t 0 and size 4 gives t 1.
				float t = (m_camera.orthographicSize - m_fZoomedOrthoSize) / (m_fDefaultOrthoSize - m_fZoomedOrthoSize);
				
				// While this tutorial is available in single player, t is not advanced and the
				// camera holds its close-up.
				if(Utilities.IsSinglePlayer() == true && Utilities.IsTutorialAvailable(3) == true)
				{
					BaseCanvas<TutorialOverlay>.Instance.Open((int) TUTORIAL_CLIP.SINGLE_SLIDER);
				}
				else
				{
					t = t + Time.deltaTime * m_fZoomOutSpeed;
					// The speed starts at 0.8 per second and grows 1% per frame, so the ease
					// accelerates. Example: the first frame at 60 fps moves t by about 0.013.
					m_fZoomOutSpeed = m_fZoomOutSpeed * 1.01f;
					m_camera.orthographicSize = Mathf.Lerp(m_fZoomedOrthoSize, m_fDefaultOrthoSize, t);
					m_transform.localPosition = new Vector3(Mathf.Lerp(m_v3zoomedCamPos.x, m_v3defaultCamPos.x, t),
															 Mathf.Lerp(m_v3zoomedCamPos.y, m_v3defaultCamPos.y, t),
															 -10.0f);
				}
				
				if(t >= 1f)
				{
					m_bWillZoomOut = false;
					
					Camera.main.GetComponent<CamLookAtBall>().enabled = true;
					Camera.main.GetComponent<PinchCamera>().enabled = true;
					
				    BaseEventListener<InGameEventListener>.Instance.ResetGame();
					
					if(Utilities.IsSinglePlayer() == true && Utilities.IsTutorialAvailable(4) == true)
					{
						BaseCanvas<TutorialOverlay>.Instance.Open((int) TUTORIAL_CLIP.SINGLE_REDBLOCK);
					}

					BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.InGame);
				}
			}
			else
			{
				m_fLapseTime -= Time.deltaTime;
			}
		}
	}
	
	private void ResetCam()
	{
		if(m_bWillZoomOut == true)
			return;

		Camera.main.GetComponent<CamLookAtBall>().enabled = false;
		Camera.main.GetComponent<PinchCamera>().enabled = false;

		m_transform.localPosition = m_v3zoomedCamPos;
		m_camera.orthographicSize = m_fZoomedOrthoSize;
		m_bWillZoomOut = true;
		m_fLapseTime = 3f;
		m_fZoomOutSpeed = 1f / 1.25f;
	}
	
	private void UpdateGameState( int p_iGameState )
	{
		m_gameState = (GameState) p_iGameState;
		
		switch(m_gameState)
		{			
			case GameState.Restart:
				// Cleared first because ResetCam returns early while a zoom-out is pending.
				m_bWillZoomOut = false;
				
				ResetCam();
				break;
			
			case GameState.Countdown:
				m_bWillZoomOut = false;

				Camera.main.GetComponent<CamLookAtBall>().enabled = true;
				Camera.main.GetComponent<PinchCamera>().enabled = true;
				m_transform.localPosition = m_v3defaultCamPos;
				m_camera.orthographicSize = m_fDefaultOrthoSize;
				break;
		}
	}
	
	/// <summary>
	/// Sets the pose that the zoom-out ends on and that Countdown snaps to.
	/// </summary>
	public void SetDefaultCamPos(Vector3 p_v3Pos)
	{
		m_v3defaultCamPos = p_v3Pos;
	}
}
