/*
 * Shows the best distance for the current stadium, visible only while the game state is
 * BattedBall. Start seeds the value from saved stadium data and the ball's maximum distance.
 * Update then refreshes the label whenever GameMngr's best distance rises above the value last
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestDistanceCanvas : BaseCanvas<BestDistanceCanvas>
{
    [SerializeField] Text m_textBestDistance = null;
    [SerializeField] Image m_imgBorder = null;

    GameState m_gameState;
    /// <summary>
    /// The distance last written to the label. Update compares against it so the text is only
    /// rebuilt when the best distance grows.
    /// </summary>
    int m_iBDHolder;

    void OnEnable()
    {
        InGameEventListener.updateGameState += UpdateGameState;
    }

    void OnDisable()
    {
        InGameEventListener.updateGameState -= UpdateGameState;
    }

    void Start()
    {
        m_textBestDistance.gameObject.SetActive(false);
        m_imgBorder.gameObject.SetActive(false);

        // Uses CurrentStage + 1 as the stadium key.
        SavedStadiumInfo CurrentStadiumData = SaveMngr.Instance.GetCurrentStadiumData(NonMonoManager<GameMngr>.Instance.CurrentStage + 1);

        NonMonoManager<GameMngr>.Instance.PlayerBestDistance = CurrentStadiumData.iDistance;

        // Caps the saved best at the ball's maximum. For example, a saved 500 with a maximum of
        // 400 gives 400, while a saved 300 with a maximum of 400 stays 300.
        if (Ball.Instance.GetMaxDistance() <= NonMonoManager<GameMngr>.Instance.PlayerBestDistance)
        {
            NonMonoManager<GameMngr>.Instance.PlayerBestDistance = Ball.Instance.GetMaxDistance();
            m_iBDHolder = Ball.Instance.GetMaxDistance();
        }
        else
            m_iBDHolder = NonMonoManager<GameMngr>.Instance.PlayerBestDistance;

        // The "n0" format adds group separators and no decimals, so 1234 shows as "1,234 ft" in
        // cultures that use commas.
        m_textBestDistance.text = NonMonoManager<GameMngr>.Instance.PlayerBestDistance.ToString("n0") + " ft";
    }

    void Update()
    {
        if(m_gameState == GameState.BattedBall)
        {
            if(m_iBDHolder < NonMonoManager<GameMngr>.Instance.PlayerBestDistance)
            {
                m_textBestDistance.text = NonMonoManager<GameMngr>.Instance.PlayerBestDistance.ToString("n0") + " ft";
                m_iBDHolder = NonMonoManager<GameMngr>.Instance.PlayerBestDistance;
            }
        }
    }


    void UpdateGameState(int p_gameState)
    {
        m_gameState = (GameState)p_gameState;

        // The label and border are shown only for BattedBall. The other listed states hide them,
        // and unlisted states leave them as they are.
        switch (m_gameState)
        {
            case GameState.Restart:             m_textBestDistance.gameObject.SetActive(false); m_imgBorder.gameObject.SetActive(false);
                break;
            case GameState.StandbyPlay:         m_textBestDistance.gameObject.SetActive(false); m_imgBorder.gameObject.SetActive(false);
                break;
            case GameState.PitchedBall:         m_textBestDistance.gameObject.SetActive(false); m_imgBorder.gameObject.SetActive(false);
                break;
            case GameState.BattedBall:          m_textBestDistance.gameObject.SetActive(true); m_imgBorder.gameObject.SetActive(true);
                break;
            case GameState.StandbyContinue:     m_textBestDistance.gameObject.SetActive(false); m_imgBorder.gameObject.SetActive(false);
                break;
        }
    }
}
