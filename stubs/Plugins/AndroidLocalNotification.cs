// Stand-in for the Android local-notification plug-in. Nothing is shown: scheduled notifications
// are kept in Notifications (id -> delay in seconds, title, message), which tests may read.
using System.Collections.Generic;
using UnityEngine;

public static class AndroidLocalNotification
{
    public static readonly Dictionary<int, (long Delay, string Title, string Message)> Notifications = new Dictionary<int, (long Delay, string Title, string Message)>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string smallIcon = "")
    {
        Notifications[id] = (delay, title, message);
    }

    public static void CancelNotification(int id)
    {
        Notifications.Remove(id);
    }
}
