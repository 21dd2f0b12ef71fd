/*
 * Debug toggle that freezes the ball at the main camera's position. The toggle is shown only while
 * the game is in the batted-ball state. Other code queries it through IsDebugEnabled, which
 * returns false when no canvas exists.
 */
using UnityEngine;

public class DebugHitCanvas : BaseCanvas<DebugHitCanvas>
{
#region VARIABLES
	[SerializeField]
	private UnityEngine.UI.Toggle m_toggle = null;

	private bool m_bDebug = false;
#endregion VARIABLES

#region PROPERTIES
	private bool IsDebug
	{
		get { return m_bDebug; }
	}
#endregion PROPERTIES

#region IMPLEMENTATIONS
#region Mono
	// Subscribe to game state events
	private void OnEnable()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable means the handler only runs while
		// this canvas is enabled.
		InGameEventListener.updateGameState += UpdateGameState;
	}

	// Disable subscribing events
	private void OnDisable()
	{
		InGameEventListener.updateGameState -= UpdateGameState;
	}

	private void UpdateGameState(int p_gameState)
	{
		// The event passes the state as an int, which is cast back to GameState here.
		GameState gameState = (GameState)p_gameState;

		if (gameState == GameState.BattedBall)
		{
			m_toggle.gameObject.SetActive(true);
		}
		else
		{
			m_toggle.gameObject.SetActive(false);
		}
	}
#endregion Mono

#region BaseCanvas
	protected override void Awake()
	{
		base.Awake();
	}
#endregion BaseCanvas
#endregion IMPLEMENTATIONS

#region FUNCTIONS
	public void FixedUpdate()
	{
		if (m_bDebug)
		{
			Vector3 v3CamPos = Camera.main.transform.position;
			v3CamPos.z = 0;
			// Runs on every physics step, so the kinematic ball keeps following the camera.
			Ball.Instance.rigidbody2D.position = v3CamPos;
		}
	}
#endregion FUNCTIONS

#region UIEVENTS
	public void OnValueChange()
	{
		// Debug mode is on when the toggle is off. Turning it off makes the ball dynamic again and
		// gives it an impulse of 50 along (1, -1) normalised, toward the lower right.
		m_bDebug = !m_toggle.isOn;
		Ball.Instance.rigidbody2D.isKinematic = m_bDebug;

		if (!m_bDebug)
		{
			Ball.Instance.rigidbody2D.AddForce(new Vector2(1f, -1f).normalized * 50, ForceMode2D.Impulse);
		}
	}
#endregion UIEVENTS

	public static bool IsDebugEnabled()
	{
		if (BaseCanvas<DebugHitCanvas>.Instance == null)
		{
			return false;
		}

		return BaseCanvas<DebugHitCanvas>.Instance.IsDebug;
	}
}
