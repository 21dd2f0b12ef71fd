/*
 * Fills one row of a multiplayer challenge list from a MultiplayerChallenge and handles that row's
 * buttons. SetupData must run first, because it caches the challenge, its IDs and the displayed
 * name, and the click handlers read those cached properties. Incoming challenges show the
 * challenger's score with accept and decline buttons. Outgoing ones are hidden when declined, show
 * a WIN, LOSE or DRAW result with a claim button when completed, and otherwise show the user's own
 * score as WAITING. Each button handler checks connectivity first and opens a network error prompt
 * when the check fails.
 */
using UnityEngine;
using System.Collections;

public class ChallengerDataDisplay : MonoBehaviour {

    [SerializeField]
    private UnityEngine.UI.Text m_textPlayerName = null;
    [SerializeField]
    private UnityEngine.UI.Text m_textStadiumName = null;
    [SerializeField]
    private UnityEngine.UI.Text m_textScore = null;
    [SerializeField]
    private UnityEngine.UI.Text m_textStatus = null;
    [SerializeField]
    private GameObject m_objScoreLabel = null;
    [SerializeField]
    private GameObject m_objClaimRewards = null;
    [SerializeField]
    private GameObject m_objOkay = null;
    [SerializeField]
    private GameObject m_objDecline = null;

    /// <summary>
    /// Two x offsets for the status text: -155 sits beside the score on waiting rows, and -430 is
    /// used on completed rows, where the score and its label are hidden.
    /// </summary>
    private Vector2 m_v2StatusRightPosX = new Vector2(-155, 0);
    private Vector2 m_v2StatusCenteredPosX = new Vector2(-430, 0);

    public MultiplayerChallenge MPChallenge { get; set; }
    public int ChallengeID { get; set; }
    public string OpponentID { get; set; }
    public string StadiumServerID { get; set; }
    public string PlayerName { get; set; }

    public void SetupData(MultiplayerChallenge p_mpChallenge)
    {
        MPChallenge = p_mpChallenge;
        ChallengeID = p_mpChallenge.GetChallengeID();
        OpponentID  = p_mpChallenge.GetOpponentID();
        StadiumServerID = p_mpChallenge.GetLevelUniqueId();
        // Starts as the challengee's name and is replaced by the challenger's name in the incoming
        // branch below.
        PlayerName = p_mpChallenge.GetChallengeeName();

        // Resets visibility to the default layout so each branch below only changes what differs
        // from it.
        m_objClaimRewards.SetActive(false);
        m_objScoreLabel.SetActive(true);
        m_textScore.gameObject.SetActive(true);

        if (p_mpChallenge.GetChallengeType() == MultiplayerChallengeType.eTYPE_Incoming)
        {
            PlayerName = p_mpChallenge.GetChallengerName();
            m_textScore.text = p_mpChallenge.GetOpponentScore().ToString();
                    
            m_objOkay.SetActive(true);
            m_objDecline.SetActive(true);

            m_textStatus.text = string.Empty;
        }
        else
        {
            if(p_mpChallenge.GetChallengeStatus() == MultiplayerChallengeStatusType.eSTATUS_DECLINED)
            {
                // Declined outgoing challenges hide the row and return early, so the name and
                // stadium text are never filled in.
                this.gameObject.SetActive(false);
                return;
            }
            else if (p_mpChallenge.GetChallengeStatus() == MultiplayerChallengeStatusType.eSTATUS_COMPLETED)
            {
                m_objOkay.SetActive(false);
                m_objDecline.SetActive(false);
                m_objScoreLabel.SetActive(false);
                m_textScore.gameObject.SetActive(false);
                m_objClaimRewards.SetActive(true);
                
                m_textStatus.GetComponent<RectTransform>().anchoredPosition = m_v2StatusCenteredPosX;

                // Compares the user's score with the opponent's: equal scores give DRAW, and 1200
                // against 900 gives WIN.
                if (p_mpChallenge.GetUserScore() == p_mpChallenge.GetOpponentScore())
                {
                    m_textStatus.text = "DRAW";
                }
                else if(p_mpChallenge.GetUserScore() > p_mpChallenge.GetOpponentScore())
                {
                    m_textStatus.text = "WIN";
                }
                else
                {
                    m_textStatus.text = "LOSE";
                }
            }
            else
            {            
                m_textScore.text = p_mpChallenge.GetUserScore().ToString();
                        
                m_objOkay.SetActive(false);
                m_objDecline.SetActive(false);       

                m_textStatus.GetComponent<RectTransform>().anchoredPosition = m_v2StatusRightPosX;

                m_textStatus.text = "WAITING";
            }
        }

        

        m_textPlayerName.text = PlayerName;
        // Two-step lookup: the server stadium id is mapped to a stadium index through STADIUM_ID,
        // and that index selects the display name.
        m_textStadiumName.text = Constants.STADIUM_NAME[Constants.STADIUM_ID[StadiumServerID]];
    }

    public void OnClickClaimRewards()
    {
        if (Utilities.CheckForInternet() == true)
        {
            if (BaseCanvas<MPRewardsOverlay>.Instance != null)
            {
                // Opens the rewards overlay with this row itself, and only if the overlay instance
                // exists.
                BaseCanvas<MPRewardsOverlay>.Instance.Open(this);
            }            
        }
        else
        {
            BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.", null);
        }
    }

    public void OnClickRejectChallenge()
    {
        if (Utilities.CheckForInternet() == true)
        {
            
            // ConfirmRejectChallenge is passed as the confirmation callback, so the decline is
            // sent from there and not here.
            BaseCanvas<ConfirmationOverlay>.Instance.Open("Decline Challenge", "Are you sure you want to cancel the challenge from " + PlayerName + "?", ConfirmRejectChallenge);
        }
        else
        {
            BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.", null);
        }
    }

    private void ConfirmRejectChallenge()
    {
        // Connectivity is checked again because it may have changed while the confirmation was
        // open.
        if (Utilities.CheckForInternet() == true)
        {
            // The opponent is messaged, the prompt shown and the row hidden only when the server
            // decline returns true; on false nothing visible happens. int.Parse throws if
            // OpponentID is not numeric.
            if (CYVERAServer.DeclineChallenge(ChallengeID) == true)
            {
                CYVERAServer.SendMessage(int.Parse(OpponentID), CYVERA_MATCH_CONDITION.CYVERA_MATCH_DECLINE);
                BaseCanvas<PromptOverlay>.Instance.Open("MP Challenge", "Challenge from " + PlayerName + " declined.", null);
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.", null);
        }
    }

    public void OnClickAcceptChallenge()
    {
        if (Utilities.CheckForInternet() == true)
        {
            // Sets the chosen challenge, game mode, level, game number (saved CurrentGame plus
            // one) and stadium index before closing the multiplayer overlay.
            MultiplayerDataManager.Instance().SetCurrentChallenge(MPChallenge);

            Profile.SetGameMode(GameMode.MPChallenger);
            BaseEventListener<MainMenuEventListener>.Instance.SetLevel(19);
            NonMonoManager<GameMngr>.Instance.CurrentGamePerStage = PlayerPrefs.GetInt("CurrentGame", 0) + 1;
            BaseEventListener<MainMenuEventListener>.Instance.SetStadium(Constants.STADIUM_ID[StadiumServerID]);

            BaseCanvas<MultiplayerOverlay>.Instance.Close();
        }
        else
        {
            BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.", null);
        }
    }

    /// <summary>
    /// Polls every 0.1 s, at most 60 times (about 6 s), while the server is busy, Facebook is not
    /// logged in, or Facebook is busy. It then closes the loading overlay.
    /// </summary>
    private IEnumerator AsyncDeclineChallenge()
    {
        int iTimeout = 0;
        while ((CYVERAServer.IsProcessBusy() || !CYVERAFacebookMngr.Instance().IsUserFBLogIn() || CYVERAFacebookMngr.Instance().IsBusy()) && iTimeout < 60)
        {
            iTimeout++;
            yield return new WaitForSeconds(0.1f);
        }
        BaseCanvas<LoadingOverlay>.Instance.Close();
        // A count below 60 means the conditions cleared in time; reaching 60 reports a server
        // timeout and leaves the row visible.
        if (iTimeout < 60)
        {
            BaseCanvas<PromptOverlay>.Instance.Open("MP Challenge", "Challenge from " + PlayerName + " declined.", null);
            this.gameObject.SetActive(false);
        }
        else
        {
            BaseCanvas<PromptOverlay>.Instance.Open("MP Challenge", "Server timeout. Failed to reject challenge.", null);
        }
    }

}
