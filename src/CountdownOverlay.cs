/*
 * When the countdown ends, the overlay closes and hands control back to the in-game listener
 * through CountdownEnd.
 */
using UnityEngine;

public class CountdownOverlay : BaseOverlay<CountdownOverlay>
{
#region IMPLEMENTATIONS
#region FUNCTIONS
#endregion FUNCTIONS

#region UIEVENTS
	public void OnCountdownEnd()
	{
		Close();
		BaseEventListener<InGameEventListener>.Instance.CountdownEnd();
	}
#endregion UIEVENTS
#endregion IMPLEMENTATIONS
}
