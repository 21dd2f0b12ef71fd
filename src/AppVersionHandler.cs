/*
 * Handles each outcome of the app version check. Every outcome first closes the loading overlay
 * and then opens a prompt. A network failure, or the user skipping an optional update, continues
 * startup through Proceed. A forced update shows only a store button and never calls Proceed.
 */
using UnityEngine;

/// <summary>
/// A MonoBehavior for checking and prompting app versions
/// </summary>
public class AppVersionHandler : MonoBehaviour
{
    public static void CheckAppVersion()
    {
        CYVERAServer.CheckAppVersion();
    }

    public static void FailedToCheckForUpdates()
    {
        BaseCanvas<LoadingOverlay>.Instance.Close();
        BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Unable to check for updates. Please try again later.", Proceed);
    }

    public static void ShowNewUpdate()
    {
        BaseCanvas<LoadingOverlay>.Instance.Close();
        // Accepting opens the store. Declining goes through SkipDownload, which closes this
        // overlay before startup continues.
        BaseCanvas<ConfirmationOverlay>.Instance.OpenPersistent("Update Available", "Do you want to download and install updates?", Utilities.OpenAppStore, SkipDownload, false);
    }

    public static void ShowForceUpdate()
    {
        BaseCanvas<LoadingOverlay>.Instance.Close();
        // A persistent prompt whose only action opens the store, so startup goes no further from
        // here.
        BaseCanvas<PromptOverlay>.Instance.OpenPersistent("Important Update", "Open app store to update app.", Utilities.OpenAppStore);
    }

    private static void SkipDownload()
    {
        BaseCanvas<ConfirmationOverlay>.Instance.Close();
        Proceed();
    }

    public static void Proceed()
    {
        StartupManager.CheckStartupEvents();
    }
}
