/// <summary>
/// Match states, sent to updateGameState subscribers as these int codes and tested as bit masks.
/// </summary>
public enum GameState
{
    StandbyPlay = 1,
    Countdown = 2,
    PitchedBall = 4,
    BattedBall = 8,
    StandbyContinue = 16,
    Paused = 32,
    Restart = 64,
    /// <summary>
    /// The ball is in play; Ball calls TapToContinue when it passes the left bound in one of these.
    /// </summary>
    StandbyAll = PitchedBall | BattedBall,
    /// <summary>
    /// A pitch running from standby to the batted ball.
    /// </summary>
    Run = StandbyPlay | Countdown | PitchedBall | BattedBall,
    /// <summary>
    /// The ball has come to rest and the play waits to be continued or ended.
    /// </summary>
    GameOver = StandbyContinue,
}
