/// <summary>
/// The 1-star (target), default 2-star and 3-star score thresholds.
/// </summary>
public enum StarType
{
    eONE = 0,
    eDEFAULT,
    eTHREE,
}
