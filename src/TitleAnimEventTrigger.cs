/*
 * Reacts to the logo zoom-in animation ending by clearing its animator flag and starting the title
 * screen's UI entrance animations.
 */
using UnityEngine;

public class TitleAnimEventTrigger : MonoBehaviour {

	private Animator m_animator;

	// Use this for initialization
	protected void Awake () {
		// Needs an Animator on the same GameObject; without one this stays null and
		// TitleLogoZoomInEnd throws.
		m_animator = GetComponent<Animator> ();
	}
		
	public void TitleLogoZoomInEnd() {
		m_animator.SetBool ("LogoZoomIn", false);

		BaseCanvas<TitleOverlay>.Instance.ButtonsPanIn ();
		BaseCanvas<EventChallengeCanvas>.Instance.AnimIn ();
		BaseCanvas<TopBarHud>.Instance.InitialAnimIn ();
	}
}
