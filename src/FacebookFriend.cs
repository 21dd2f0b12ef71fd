using System;
using System.Linq;
using UnityEngine;
using LitJson;

/// <summary> Facebook Friend representation </summary>
public class FacebookFriend
{
    // member variables
        private string          m_strName;          // Name of the player, given by the SDK
        private string          m_strFirstName;     // First name of the player
        private string          m_strLastName;      // Last name of the player
        private string          m_strLastInitial;   // Last initial of the player
        private string          m_strFacebookId;    // Facebook ID
        private string          m_strLevelUniqueID;        // Level unique ID associated with the friend
        private int             m_iDeviceCount;     // Number of devices owned by the friend
        private int             m_iUserID;          // MPBM user id
        private FacebookDevice  m_pDevice;          // device owned by the friend
        private bool            m_bInstalled;       // whether this friend has installed the game

    #region Constructors
            
                // default constructor
                public FacebookFriend()
                {
                    Init();
                }

                // A copy constructor that takes a pointer to another friend
                public FacebookFriend(FacebookFriend p_friend)
                {
                    Init();

                    m_strName       = p_friend.GetName();
                    m_iUserID       = p_friend.GetUserID();
                    m_strLevelUniqueID = p_friend.GetLevelUID();
                    m_strFacebookId = p_friend.GetFacebookID();
                    m_strFirstName  = p_friend.GetFirstName();
                    m_strLastName   = p_friend.GetLastName();
                    m_strLastInitial = p_friend.GetLastInitial();
                    m_bInstalled    = p_friend.IsInstalled();
                    m_iDeviceCount  = p_friend.GetDeviceCount();
                    m_pDevice       = p_friend.GetDevice();
                }

                // Create a facebook friend from a Json string
                public FacebookFriend(string p_strJson)
                {
                    // Expects a JSON object with "name" and "id". If either key is missing, the
                    // LitJson lookup throws, and every other field keeps its Init value.
                    Init();
                    
                    // open up as Json data
                    JsonData jsonData = JsonMapper.ToObject(p_strJson);

                    // now parse out from the jsondata
                    m_strName = jsonData["name"].ToString();
                    
                    if (jsonData.Keys.Contains("installed"))
                    {
                        // Convert.ToBoolean accepts "true" or "false" in any case, which matches
                        // how LitJson prints a bool. Any other text throws FormatException.
                        m_bInstalled= Convert.ToBoolean(jsonData["installed"].ToString());
                    }
                    else
                    {
                        // A friend with no "installed" key is treated as not having the game.
                        m_bInstalled = false;
                    }
                    
                    m_strFacebookId = jsonData["id"].ToString(); 
                }

        //-------------------------------------------------------------------------
        private bool Init()
        {
            // Resets every field except the level UID, and always returns true.
            m_strName       = string.Empty;
            m_strFirstName  = string.Empty;
            m_strLastName   = string.Empty;
            m_strLastInitial = string.Empty;
            m_strFacebookId = string.Empty;
            m_iDeviceCount  = 0;
            m_pDevice       = null;
            m_iUserID       = 0;
            m_bInstalled    = false;
            return true;
        }

    #endregion

    #region Getters and Setters

        public string           GetName()           { return m_strName; }
        public string           GetFirstName()      { return m_strFirstName; }
        public string           GetLastName()       { return m_strLastName; }
        public string           GetLastInitial()    { return m_strLastInitial; }
        public string           GetFacebookID()     { return m_strFacebookId; }
        public string           GetLevelUID()     { return m_strLevelUniqueID; }
        public int              GetDeviceCount()    { return m_iDeviceCount; }
        public FacebookDevice   GetDevice()         { return m_pDevice; }
        public bool             IsInstalled()       { return m_bInstalled; }
        public int              GetUserID()         { return m_iUserID; }

        public void SetUserID(int p_iID) { m_iUserID = p_iID; }
        public void SetLevelUID(string p_strLevelUID) { m_strLevelUniqueID = p_strLevelUID; }
    #endregion
}
