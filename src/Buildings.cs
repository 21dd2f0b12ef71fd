/*
 * Gathers the BuildingObjects under this object at Awake and, while enabled, refreshes each of
 * them when the game state changes to Restart.
 */
using UnityEngine;
using System.Collections.Generic;

// Building들이 볼의 방해물이 되지 않게 하기위해 필요한 스크립트
public class Buildings : MonoBehaviour 
{
	private List<BuildingObject> m_buildingObjs;
	
	
	private void Awake()
	{
		m_buildingObjs = new List<BuildingObject>();
		
		// Without includeInactive this gathers only buildings active at Awake; the list is not
		// rebuilt later.
		transform.GetComponentsInChildren(m_buildingObjs);
	}
	
	#region Evnet Listeners
	private void OnEnable()
	{
		// Subscribing in OnEnable and removing in OnDisable keeps the static event from calling
		// this component while it is disabled or destroyed.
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
		// The event carries the state as an int, cast back to GameState here.
		GameState gameState = (GameState)p_gameState;
		
		if (gameState == GameState.Restart)
		{
			foreach(BuildingObject buildingObj in m_buildingObjs)
			{
				buildingObj.Refresh();
			}
		}
	}
	#endregion
}
