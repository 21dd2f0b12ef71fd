/*
 * Schedules three delayed local reminder notifications when the app is paused or quit, and cancels
 * them on start and on resume, so they can only fire while the player is away. Scheduling and
 * cancelling use the same ids, 1 to 3, which is how a later cancel finds the earlier
 * notifications.
 */
using UnityEngine;

public class AndroidNotificationHandler : MonoBehaviour
{
    private void Start()
    {
        CancelNotifications();
    }

    private void OnApplicationQuit()
    {
        ScheduleNotifications();
    }

    private void OnApplicationPause(bool p_bIsPaused)
    {
        if (p_bIsPaused == true)
            ScheduleNotifications();
        else
            CancelNotifications();
    }

    private void ScheduleNotifications()
    {
        // With DAYINTERVAL at 3, ids 1, 2 and 3 fire after 3, 6 and 9 days. These loop bounds must
        // match CancelNotifications, or some reminders are never cancelled.
        for (int i = 1; i <= 3; ++i)
        {
            ScheduleNotification(i, i * DAYINTERVAL);
        }
    }

    private void CancelNotifications()
    {
        for (int i = 1; i <= 3; ++i)
        {
            AndroidLocalNotification.CancelNotification(i);
        }
    }

    [SerializeField]
    private string[] m_messages =
    {
        "You're up to bat! Come back and hit it out of the park!",
        "Get back in the game and show us what you've got!",
        "It’s been a while since you’ve hit one out of the park! The fans await your comeback!",
        "Step out of the dugout and hit some balls out of the park! Your fans are waiting!",
        "The game is about to start! Come back and PLAY BALL!"
    };

    private int DAYINTERVAL = 3;

    private void ScheduleNotification(int p_id, int p_delayDays)
    {
        int id = p_id;

        // For example, 3 days gives 259200 seconds.
        long secondsToFire = 86400 * p_delayDays; // seconds = 86400 x days, hard to custom date/time

        string notiTitle = "CYVERA Line Drive";
        // The integer Random.Range excludes its upper bound, so any of the five messages can be
        // picked, separately for each notification.
        string notiText = m_messages[Random.Range(0, m_messages.Length)];
        Color32 bgColor = new Color32(50, 115, 115, 255);
        bool bSound = true;
        bool bVibrate = true;
        bool bLights = true;
        string smallIcon = "ic_onesignal_large_icon_default"; // Use OneSignal icon

        AndroidLocalNotification.SendNotification(id, secondsToFire, notiTitle, notiText, bgColor, bSound, bVibrate, bLights, smallIcon);
    }
}
