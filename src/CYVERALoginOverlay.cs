/*
 * Collects an e-mail and password, stops with a prompt if either is empty or there is no
 * connection, then opens the loading overlay and sends a login or register request to
 * CYVERAServer. Results arrive through the public success and failure methods. Registration
 * success leads through a delayed reward prompt to ClaimReward, which grants bucks, saves and
 * closes this overlay.
 */
using UnityEngine;

public class CYVERALoginOverlay : BaseAnimatedOverlay<CYVERALoginOverlay>
{
	[SerializeField]
	private UnityEngine.UI.Text m_txtUsername;
	[SerializeField]
	private UnityEngine.UI.InputField m_txtPassword;
	[SerializeField]
	private UnityEngine.UI.Toggle m_toggle;
	private CYVERA_LOGIN_REGISTER_RESULT m_cyveraLoginResult;
	/// <summary>
	/// Starts true and changes only in ToggleAction, so until the toggle is touched every request
	/// sends true.
	/// </summary>
	private bool m_bIsToggleEnable = true;

	/// <summary>
	/// Returns true when a field is empty, meaning the caller should stop; the e-mail is checked
	/// first, so only one error prompt appears when both are blank.
	/// </summary>
	private bool CheckForEmptyFields()
	{
		if (m_txtUsername.text.Length <= 0)
		{
			BaseCanvas<PromptOverlay>.Instance.Open("ERROR", "E-mail address field must not be empty.");
			return true;
		}
		
		if (m_txtPassword.text.Length <= 0)
		{
			BaseCanvas<PromptOverlay>.Instance.Open("ERROR", "Password field must not be empty.");
			return true;
		}

		return false;
	}

	protected override void CheckDeviceBackButton()
	{
		if (ShouldTriggerBackButton(false))
		{
			Close();
		}
	}

	public void Login()
	{
		if (CheckForEmptyFields())
		{
			return;
		}
		
		if (!Utilities.PromptCheckForInternet("Network Error"))
		{
			return;
		}

		BaseCanvas<LoadingOverlay>.Instance.Open();
		// The result arrives later through the CYVERA success and failure methods below, each of
		// which closes the loading overlay.
		CYVERAServer.CYVERALoginRegister(m_txtUsername.text, m_txtPassword.text, CYVERAUserAction.CYVERA_LOGIN, m_bIsToggleEnable);
	}

	public void Register()
	{
		if (CheckForEmptyFields())
		{
			return;
		}

		if (!Utilities.PromptCheckForInternet("Network Error"))
		{
			return;
		}

		BaseCanvas<LoadingOverlay>.Instance.Open();
		CYVERAServer.CYVERALoginRegister(m_txtUsername.text, m_txtPassword.text, CYVERAUserAction.CYVERA_REGISTER, m_bIsToggleEnable);
	}

	public void Cancel()
	{
		this.Close();
	}

	public void CYVERARegistrationSuccess()
	{
		// Closing this prompt runs ShowRewardPropmt, which starts the reward chain: PromptReward
		// after 0.3 seconds, then ClaimReward from the reward prompt.
		BaseCanvas<PromptOverlay>.Instance.Open("SUCCESS", "You've successfully registered for an CYVERA.com account.", ShowRewardPropmt);
		Analytics.RegistrationCompleteCYVERA(m_txtUsername.text);
		AssignCYVERAEmail(m_txtUsername.text);
		BaseCanvas<LoadingOverlay>.Instance.Close();
	}

	public void CYVERARegistrationFailed()
	{
		BaseCanvas<PromptOverlay>.Instance.Open("ERROR", "Something went wrong during CYVERA.com account registration, please try again.");
		BaseCanvas<LoadingOverlay>.Instance.Close();
	}

	public void CYVERAValidationFailed()
	{
		BaseCanvas<PromptOverlay>.Instance.Open("ERROR", "The email address or password entered is invalid.");
		BaseCanvas<LoadingOverlay>.Instance.Close();
	}

	public void CYVERALoginSuccess()
	{
		// Closing the success prompt runs Cancel, which closes this overlay.
		BaseCanvas<PromptOverlay>.Instance.Open("SUCCESS", "You've successfully signed-in to your CYVERA.com account.", Cancel);
		Analytics.LoginCompleteCYVERA(m_txtUsername.text);
		AssignCYVERAEmail(m_txtUsername.text);
		BaseCanvas<LoadingOverlay>.Instance.Close();
	}

	public void CYVERALoginFailed()
	{
		BaseCanvas<PromptOverlay>.Instance.Open("ERROR", "Incorrect e-mail/password. Please try again.");
		BaseCanvas<LoadingOverlay>.Instance.Close();
	}

	public void ToggleAction()
	{
		m_bIsToggleEnable = m_toggle.isOn;
	}

	public void PromptReward()
	{
		string message = "You have received " + (int)Constants.MiscCoinReward.LoginCyvera + " MLBucks.";
		BaseCanvas<PromptOverlay>.Instance.Open("REWARD", message, ClaimReward);
	}

	/// <summary>
	/// Writes and saves only when no e-mail is stored yet, so the first successful account is kept
	/// and later logins with another address leave it unchanged.
	/// </summary>
	private void AssignCYVERAEmail(string p_email)
	{
		if (UserSettingsManager.Instance.CYVERAEmail.Equals(string.Empty))
		{
			UserSettingsManager.Instance.CYVERAEmail = p_email;
			SaveMngr.Instance.SaveUserSettings();
		}
	}
	
	public void ShowRewardPropmt()
	{
		// Invoke finds the method by its name string, so renaming PromptReward breaks this call
		// without a compile error.
		Invoke("PromptReward", 0.3f);
	}

	public void ClaimReward()
	{
		NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks((int)Constants.MiscCoinReward.LoginCyvera);
		SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
		SaveMngr.Instance.SavePlayerData();
		Analytics.RecordRewards(Analytics.RewardType.RewardLoginCYVERA);
		Cancel();
	}
}
