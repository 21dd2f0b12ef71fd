/*
 * Closes the play prompt and starts the in-game countdown, except while the single-player
 * suggestion tutorial is available.
 */
using UnityEngine;
using UnityEngine.UI;

// Container object.
public class PlayOverlay : BaseOverlay<PlayOverlay>
{
	public void OnClickPlay()
	{
		if (Utilities.IsSinglePlayer() && Utilities.IsPreGameTutAvailable((int)TutPhase.PreGameNotice_Suggestion))
			return;

		Close();
		BaseEventListener<InGameEventListener>.Instance.CountdownStart();
	}
}
