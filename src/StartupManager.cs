/*
 * Requests the event challenge and runs CheckEvents from either callback. When online, it opens
 * the event overlay and the Facebook or sync offer. For a user logged in to Facebook, it shows the
 * loading overlay and either fetches gifts or logs in first; in every other case it closes the
 * loading overlay.
 */
using UnityEngine;

public class StartupManager : MonoBehaviour
{
  public static void CheckStartupEvents()
  {
    CYVERAServer.TryToGetEventChallenge( delegate ()
    {
        CheckEvents();
      }
      , delegate ()
      {
        CheckEvents();
      }
    );
  }

  static void CheckEvents()
  {
    if (Utilities.CheckForInternet())
    {
      BaseCanvas<EventChallengeOverlay>.Instance.OpenOnStartUp();
      BaseCanvas<TitleOverlay>.Instance.CheckForFackbookOrSyncOffer();

      if (CYVERAFacebookMngr.Instance().IsUserFBLogIn())
      {
        if (CYVERAServer.IsLogin)
        {
          BaseCanvas<LoadingOverlay>.Instance.Open();
          CYVERAServer.GetGifts();
        }
        else
        {
          BaseCanvas<LoadingOverlay>.Instance.Open();
          CYVERAServer.Login(null, null, false);
        }
      }
      else
      {
        BaseCanvas<LoadingOverlay>.Instance.Close();
      }
    }
    else
    {
      BaseCanvas<LoadingOverlay>.Instance.Close();
    }
  }
}
