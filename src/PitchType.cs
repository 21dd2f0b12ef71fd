/// <summary>
/// Order of the pitch chances in PitchFrequency and of the DebugBall pitch toggles.
/// </summary>
public enum PitchType
{
    Easy = 0,
    Highball,
    Fastball,
    Curveball,
    Changeup,
}
