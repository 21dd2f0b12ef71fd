/*
 * Caches one Facebook friend and its Facebook ID for a list row in SetupData, and shows the
 * friend's name.
 */
using UnityEngine;

public class FBFriendDataDisplay : MonoBehaviour {

    [SerializeField]
    private UnityEngine.UI.Text m_textPlayerName = null;

    public FacebookFriend FBFriend { get; set; }
    public string FacebookID { get; set; }

    public void SetupData(FacebookFriend p_fbFriend)
    {
        FBFriend = p_fbFriend;
        FacebookID = p_fbFriend.GetFacebookID();

        m_textPlayerName.text = p_fbFriend.GetName();
    }

}
