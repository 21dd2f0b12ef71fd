// Stand-in for the Facebook SDK for Unity (v6-era API, namespace Facebook: FB, FBResult and the
// delegates). Login succeeds at once with a local user; FB.API answers the graph queries "me" and
// "me/friends" from the stand-in's own data (LocalUser, Friends), which tests may set.
using System.Collections.Generic;
using System.Text;

namespace Facebook
{
    public delegate void FacebookDelegate(FBResult p_result);
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool p_bIsGameShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public class FBResult
    {
        public string Text { get; private set; }
        public string Error { get; private set; }

        public FBResult(string p_strText, string p_strError = null)
        {
            Text = p_strText;
            Error = p_strError;
        }
    }

    public class FBUser
    {
        public string Id;
        public string Name;

        public FBUser(string p_strId, string p_strName)
        {
            Id = p_strId;
            Name = p_strName;
        }
    }

    public static class FB
    {
        // The player's own account and the friends who have installed the game.
        public static FBUser LocalUser = new FBUser("100000000000001", "Local Player");
        public static List<FBUser> Friends = new List<FBUser>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        public static string UserId { get; private set; } = "";
        public static string AccessToken { get; private set; } = "";

        // Logs out and forgets the SDK state, as a fresh install would.
        public static void Reset()
        {
            IsInitialized = false;
            Logout();
        }

        /// <summary>
        /// The callback runs before Init returns, and onHideUnity and authResponse are ignored,
        /// whereas the real SDK initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// No login dialog is shown and scope is ignored, so the callback gets a logged-in result
        /// at once, whereas the real SDK asks the user first.
        /// </summary>
        public static void Login(string scope = "", FacebookDelegate callback = null)
        {
            IsLoggedIn = true;
            UserId = LocalUser.Id;
            AccessToken = "local-access-token-" + LocalUser.Id;
            if (callback != null)
            {
                callback(new FBResult("{\"is_logged_in\":true,\"user_id\":" + Quote(UserId) + ",\"access_token\":" + Quote(AccessToken) + "}"));
            }
        }

        public static void Logout()
        {
            IsLoggedIn = false;
            UserId = "";
            AccessToken = "";
        }

        // Answers "me" and "me/friends" (with or without a leading '/' and a "?fields=" part).
        public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
        {
            string strPath = query.Split('?')[0].Trim('/');
            FBResult result;
            if (!IsLoggedIn)
            {
                result = new FBResult("", "An active access token must be used to query information about the current user.");
            }
            else if (strPath == "me")
            {
                result = new FBResult(UserJson(LocalUser, false));
            }
            else if (strPath == "me/friends")
            {
                StringBuilder sb = new StringBuilder("{\"data\":[");
                for (int i = 0; i < Friends.Count; i++)
                {
                    sb.Append(i > 0 ? "," : "").Append(UserJson(Friends[i], true));
                }
                result = new FBResult(sb.Append("]}").ToString());
            }
            else
            {
                result = new FBResult("", "Unknown path components: /" + strPath);
            }

            if (callback != null)
            {
                callback(result);
            }
        }

        private static string UserJson(FBUser p_user, bool p_bFriend)
        {
            string[] astrNames = p_user.Name.Split(new char[] { ' ' }, 2);
            return "{\"id\":" + Quote(p_user.Id) + ",\"name\":" + Quote(p_user.Name)
                + ",\"first_name\":" + Quote(astrNames[0]) + ",\"last_name\":" + Quote(astrNames.Length > 1 ? astrNames[1] : "")
                + (p_bFriend ? ",\"installed\":true}" : "}");
        }

        private static string Quote(string p_str)
        {
            return "\"" + p_str.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
