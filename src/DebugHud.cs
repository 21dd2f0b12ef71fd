using UnityEngine;

// Hides all debug hud component by default
public class DebugHud : MonoBehaviour 
{
	protected void Awake () 
    {	
        // Runs on direct children only; deeper objects keep their own active state.
        foreach (Transform child in transform) 
        {
            // Display all false
            child.gameObject.SetActive(false);
        }
	}
}
