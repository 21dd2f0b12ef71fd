/*
 * Slides the background panel by setting two opposing animator bools, so exactly one of move-up
 * and move-down is true.
 */
using UnityEngine;

public class MainMenuBGCanvas : BaseCanvas<MainMenuBGCanvas>
{
	[SerializeField]
	private UnityEngine.Animator m_animBGPanel;

	public void MoveUp()
	{
		m_animBGPanel.SetBool("BGPanelMoveUp", true);
		m_animBGPanel.SetBool("BGPanelMoveDown", false);
	}

	public void MoveDown()
	{
		m_animBGPanel.SetBool("BGPanelMoveUp", false);
		m_animBGPanel.SetBool("BGPanelMoveDown", true);
	}
}
