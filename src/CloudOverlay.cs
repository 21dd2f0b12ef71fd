/*
 * Lets the player back up or restore progress through the server. Each prompt opens the shared
 * confirmation dialog. Its Yes callback either shows the loading overlay and starts a manual
 * upload or download, or shows a network error when there is no connection. Opening this overlay
 * also resets the sync-offer tick count to zero.
 */
using challenge;
using UnityEngine;
using UnityEngine.UI;

public class CloudOverlay : BaseAnimatedOverlay<CloudOverlay>
{
	private SyncType m_syncType;

#region BaseOverlay
	protected override void CheckDeviceBackButton()
	{
		if (ShouldTriggerBackButton())
		{
			Close();
		}
	}

	public override void Open()
	{
		base.Open();

		Profile.SetSyncOfferTickCount(0);
	}
#endregion BaseOverlay

	public void DownloadFromCloudPrompt()
	{
		m_syncType = SyncType.SYNC_DATA_FROM_SERVER;
		BaseCanvas<ConfirmationOverlay>.Instance.Open("Restore", "Are you sure you want to restore your progress from the server?", DownloadFromCloud);
		// This call must come after Open, because Open resets the flag to true. With the flag off,
		// pressing Yes closes the dialog without its closing animation.
		BaseCanvas<ConfirmationOverlay>.Instance.SetWillAnimateAtClose(false);
	}

	public void UploadFromCloudPrompt()
	{
		m_syncType = SyncType.SYNC_DATA_TO_SERVER;
		BaseCanvas<ConfirmationOverlay>.Instance.Open("Backup", "Are you sure you want to back up your current progress?", UploadToCloud);
		BaseCanvas<ConfirmationOverlay>.Instance.SetWillAnimateAtClose(false);
	}

	public void DownloadFromCloud()
	{
		if (Utilities.CheckForInternet())
		{
			// The loading overlay and the manual-sync flag are both set before TryToDownload is
			// called, so they are in place when the transfer starts.
			BaseCanvas<LoadingOverlay>.Instance.Open();
			CYVERAServer.IsManualSync = true;
			CYVERAServer.TryToDownload();
		}
		else
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.");
		}
	}

	public void UploadToCloud()
	{
		if (Utilities.CheckForInternet())
		{
			BaseCanvas<LoadingOverlay>.Instance.Open();
			CYVERAServer.IsManualSync = true;
			CYVERAServer.TryToUpload();
		}
		else
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.");
		}
	}
}
