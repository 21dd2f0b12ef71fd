/*
 * Reusable yes/no dialog. Open fills the title, message and button labels, stores both callbacks
 * and shows or hides the exit button. Each button click closes the dialog unless it is persistent,
 * then invokes its callback if one was given. OpenPersistent keeps the dialog up through clicks
 * and back-button presses until Close runs. Close either animates out or removes the dialog from
 * display at once, depending on a flag that every Open resets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationOverlay : BaseAnimatedOverlay<ConfirmationOverlay>
{
	[SerializeField]
	private Text m_txtTitle       = null;

	[SerializeField]
	private Text m_txtMessage     = null;

	[SerializeField]
	private Text m_txtBtnYes      = null;

	[SerializeField]
	private Text m_txtBtnNo       = null;

	[SerializeField]
	private GameObject m_btnExit  = null;

	private Action m_callbackYes  = null;

	private Action m_callbackNo   = null;

	private bool m_bIsPersistent  = false;

	private bool m_bWillAnimateAtClose = true;

#region BaseOverlay
	protected override void CheckDeviceBackButton()
	{
		// A persistent dialog ignores the device back button, so only an explicit Close can
		// dismiss it.
		if (!m_bIsPersistent && ShouldTriggerBackButton())
		{
			Close();
		}
	}
#endregion BaseOverlay

	public void Open(string p_title, string p_message, Action p_callbackYes,
					 Action p_callbackNo = null, bool p_bEnableExit = false)
	{
		if (m_txtTitle != null)
		{
			m_txtTitle.text = p_title;
		}

		if (m_txtMessage != null)
		{
			m_txtMessage.text = p_message;
		}

		m_callbackYes = p_callbackYes;

		m_callbackNo = p_callbackNo;

		// This is reset on every Open, so a caller that wants an unanimated close must call
		// SetWillAnimateAtClose after opening.
		m_bWillAnimateAtClose = true;

		// This restores the default Yes and No labels, so custom labels have to be set with
		// SetButtonText after Open.
		SetButtonText();

		m_btnExit.SetActive(p_bEnableExit);

		Open();
	}

	public void OpenPersistent(string 	p_title,
							   string 	p_message,
							   Action 	p_callbackYes,
							   Action 	p_callbackNo = null,
							   bool 	p_bEnableExit = false)
	{
		// The flag is set before Open so it is already in place when the dialog appears. Close
		// clears it again.
		m_bIsPersistent = true;

		Open( p_title, p_message, p_callbackYes, p_callbackNo, p_bEnableExit);
	}

	public void OnClickYes()
	{
		if (!m_bIsPersistent)
		{
			// The dialog is closed before the callback runs, so the callback starts with this
			// dialog already closed unless it is persistent.
			Close();
		}

		if (m_callbackYes != null)
		{
			m_callbackYes();
		}
	}

	public void OnClickNo()
	{
		if (!m_bIsPersistent)
		{
			Close();
		}

		if (m_callbackNo != null)
		{
			m_callbackNo();
		}
	}

	public override void Close()
	{
		// Clearing the flag here means the next plain Open is not persistent.
		m_bIsPersistent = false;
		if (m_bWillAnimateAtClose)
		{
			base.Close();
		}
		else
		{
			OverlayMngr.Instance.RemoveFromDisplay(this);
			OnClose();
		}
	}
	public void SetWillAnimateAtClose(bool p_bWillAnimateAtClose)
	{
		m_bWillAnimateAtClose = p_bWillAnimateAtClose;
	}

	public void SetButtonText(string p_strBtnYes = "Yes", string p_strBtnNo = "No")
	{
		m_txtBtnYes.text = p_strBtnYes;
		m_txtBtnNo.text = p_strBtnNo;
	}
}
