/// <summary>
/// Indexes Ball.m_ballSprites.
/// </summary>
public enum PitchedBallType
{
    PBT_NORMAL = 0,
    PBT_GOLD,
    PBT_SCORE,
}
