using UnityEngine;
using UnityEngine.UI;

// Container object.
// param: title - the string to show on the header title
//        message - the string to show on the body
public class PromptOverlay : BaseAnimatedOverlay<PromptOverlay>
{
	//============================== INSPECTOR VARIABLES ==============================

	[SerializeField] Text m_txtTitle = null;
	[SerializeField] Text m_txtMessage = null;

	//============================== MEMBER VARIABLES ==============================

	System.Action m_callback = null;
	bool m_bIsPersistent = false;		// Catch device back button, and not close?

	//============================== INTERFACE METHODS ==============================

	/// <summary>
	/// Opens an instance of this class with a header (title) and a message,
	/// as well as a callback method based off the selected variables
	/// </summary>
	public void Open(string p_title, string p_message, System.Action p_callback = null)
	{
		if (m_txtTitle != null)
			m_txtTitle.text = p_title;

		if (m_txtMessage != null)
			m_txtMessage.text = p_message;

		m_callback = p_callback;

		base.Open();

		// Best fit is reset on every Open, so ResizeText only takes effect when called after Open.
		m_txtMessage.resizeTextForBestFit = false;
	}

	/// <summary>
	/// Opens an instance of this class with a header (title) and a message,
	/// along with an ever so slight behavior change where it persists even after being clicked.
	/// </summary>
	public void OpenPersistent(string p_title, string p_message, System.Action p_callback = null)
	{
		// Set before Open and cleared only by Close, so it lasts until this prompt closes.
		m_bIsPersistent = true;
		Open(p_title, p_message, p_callback);
	}

	//============================== BUTTON METHODS ==============================

	/// Confirm being aware of the situation, and whether or not something should close? 
	public void OnClickOkay()
	{
		if (m_callback != null)
			m_callback();

		// The callback runs on every click, but a persistent prompt stays open.
		if (!m_bIsPersistent)
			Close();
	}

	public void ResizeText()
	{
		m_txtMessage.resizeTextForBestFit = true;
		m_txtMessage.resizeTextMaxSize = 200;
	}

	//============================== DERIVED METHODS ==============================

	public override void Close()
	{
		// Cleared here so a later plain Open is not persistent.
		m_bIsPersistent = false;

		base.Close();
	}

	protected override void CheckDeviceBackButton()
	{
		// The back button acts like Okay: it runs the callback and follows the same persistence
		// rule.
		if (ShouldTriggerBackButton(false))
			OnClickOkay();
	}
}
