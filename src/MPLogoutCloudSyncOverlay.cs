using UnityEngine;

public class MPLogoutCloudSyncOverlay : BaseAnimatedOverlay<MPLogoutCloudSyncOverlay>
{
	/// <summary>
	/// Closes itself first, then shows the loader until the logout attempt finishes.
	/// </summary>
	public void FBLogout()
	{
		//Overlay closing events
		Close();

		//Loading overlay to prevent multiple logout requests from the user.
		BaseCanvas<LoadingOverlay>.Instance.Open();

		if (Utilities.CheckForInternet())
		{
			CYVERAServer.TryToLogout();
		}
		else
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.");
			// Without a connection the loader is closed here, since no logout reply will come.
			BaseCanvas<LoadingOverlay>.Instance.Close();
		}
	}

	public override void Close()
	{
		base.Close();
	}
}
