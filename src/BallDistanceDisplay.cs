/*
 * Shows the batted ball's farthest distance as a HUD label that follows the ball. Game-state
 * events clear the label on StandbyPlay or Restart and freeze it while Paused. LateUpdate
 * refreshes the number only in BattedBall and repositions the label on every unpaused frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallDistanceDisplay : MonoBehaviour
{
	private Ball m_ball;
	private Text m_text;
	private GameState m_gameState;
	private Transform m_transDistText;
	private Transform m_ballTransform;
	private bool m_bIsGamePaused;
	private int m_prevDist;
	private float m_fixedTextPosY;
	private float m_textOffsetY;
	private Camera m_mainCam;
	private Camera m_hudCam;
	
	private void OnEnable()
	{
		InGameEventListener.updateGameState += UpdateGameState;
	}
	
	private void OnDisable()
	{
		InGameEventListener.updateGameState -= UpdateGameState;
	}
	
	private void Awake()
	{
		// Ball.Instance must already be set here, so Ball's Awake has to run first.
		m_ball = Ball.Instance;
		m_ballTransform = m_ball.transform;
		m_text = transform.FindChild("Text").GetComponent<Text>();
		m_transDistText = m_text.transform;
		m_bIsGamePaused = false;
		m_prevDist = 0;
	}
	
	private void Start()
	{
		m_mainCam = Camera.main;
		m_hudCam = GetComponent<Canvas>().worldCamera;
		m_fixedTextPosY = m_hudCam.ViewportToWorldPoint(new Vector3(0f, 0.11f, 0f)).y;
		m_textOffsetY = m_ball.GetComponent<SpriteRenderer>().bounds.size.y * m_ballTransform.localScale.y * 0.5f;
	}
	
	private void LateUpdate()
	{
		if (m_bIsGamePaused)
		{
			return;
		}

		if (m_gameState == GameState.BattedBall)
		{
			ComputeBallDistance();
		}
		
		UpdateTextPostion();
	}
	
	private void UpdateGameState(int p_iGameState)
	{
		m_bIsGamePaused = false;
		m_gameState = (GameState)p_iGameState;
		
		switch (m_gameState)
		{
		case GameState.StandbyPlay:
		case GameState.Restart:
			m_prevDist = 0;
			m_text.text = string.Empty;
			break;
		case GameState.Paused:
			m_bIsGamePaused = true;
			break;
		}
	}
	
	private void ComputeBallDistance()
	{
		int curDist = Ball.Instance.MaxInningTravel;

		// The text is rebuilt only when the distance changes; "n0" adds group separators, so 4000
		// shows as 4,000 ft.
		if (m_prevDist != curDist)
		{
			m_text.text = curDist.ToString("n0") + " ft";
			m_prevDist = curDist;
		}
	}
	
	private void UpdateTextPostion()
	{
		// Maps world position to main-camera viewport, then to HUD world, and drops the label by
		// half the ball's height. After the first bounce it sits at a fixed 11% of HUD height.
		Vector3 textPos = m_mainCam.WorldToViewportPoint(m_ballTransform.position);
		textPos = m_hudCam.ViewportToWorldPoint(textPos);
		textPos.y -= m_textOffsetY;
		
		if (m_ball.DidHitGround)
		{
			textPos.y = m_fixedTextPosY;
		}
		
		m_transDistText.position = textPos;
	}
}
