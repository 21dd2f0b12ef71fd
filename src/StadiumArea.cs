/*
 * Trigger zone that switches the ambient game music to its serialized type when the ball enters,
 * but only while the latest game state is BattedBall.
 */
using UnityEngine;

public class StadiumArea : MonoBehaviour
{
	[SerializeField]
	private BgmAmbientType m_ambientType;
	
	private bool m_bWillTrigger = false;
	
	#region Event Listeners
	private void OnEnable()
	{
		InGameEventListener.updateGameState += UpdateGameState;
	}
	
	private void OnDisable()
	{
		InGameEventListener.updateGameState -= UpdateGameState;
	}
	#endregion
	
	#region Actions
	private void UpdateGameState(int p_gameState)
	{
		// Clearing first means any state change other than BattedBall disarms the zone.
		m_bWillTrigger = false;
		
		GameState gameState = (GameState)p_gameState;
		
		if(gameState == GameState.BattedBall)
		{
			m_bWillTrigger = true;
		}
	}
	#endregion
	
	protected void OnTriggerEnter2D(Collider2D p_collider)
	{
		// Only colliders tagged "Ball" count; while armed, each entry plays the music again.
		if(!p_collider.gameObject.CompareTag("Ball"))
			return;
		
		if(!m_bWillTrigger)
			return;
		
		MonoManager<BgmGameMngr>.Instance.PlayGameMusic(m_ambientType, 1f);
	}
}
