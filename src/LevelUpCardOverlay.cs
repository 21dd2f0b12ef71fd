/*
 * Opens the overlay, then sets its text to the given string.
 */
using UnityEngine;

public class LevelUpCardOverlay : BaseAnimatedOverlay<LevelUpCardOverlay>
{
	[SerializeField]
	private UnityEngine.UI.Text m_txtContent;

	public void Open (string p_str)
	{
		Open();

		m_txtContent.text = p_str;
	}
}
