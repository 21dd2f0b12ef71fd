// Stand-in for the OneSignal push plug-in (old 1.x API). No push service is reached: Init keeps
// the notification handler (tests may raise a notification through NotificationHandler) and
// GetIdsAvailable answers at once with a local id.
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
    public delegate void IdsAvailable(string userID, string pushToken);

    public const string LOCAL_USER_ID = "local-onesignal-user";
    public const string LOCAL_PUSH_TOKEN = "local-push-token";

    public static string AppId { get; private set; }
    public static NotificationReceived NotificationHandler { get; private set; }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        AppId = appId;
        NotificationHandler = inNotificationDelegate;
    }

    public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate)
    {
        inIdsAvailableDelegate(LOCAL_USER_ID, LOCAL_PUSH_TOKEN);
    }
}
