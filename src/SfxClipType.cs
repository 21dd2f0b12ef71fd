/// <summary>
/// Sixteen clip ids numbered from zero in listed order, BallWhoosh 0 through CrowdBoo 15.
/// </summary>
public enum SfxClipType
{
    BallWhoosh = 0,
    Countdown,
    Fireworks,
    Hit,
    Pitch,
    VoFoul,
    VoOut,
    VoPlayBall,
    CrowdApplause,
    CrowdCheer,
    Organ,
    ScoreboardStinger,
    ScoreboardTick,
    SlideWhistle,
    CrowdAww,
    CrowdBoo,
}
