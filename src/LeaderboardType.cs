/// <summary>
/// One board per stadium, cast from the stadium index, so the order is Constants.STADIUMS.
/// </summary>
public enum LeaderboardType
{
    LB_NYC = 0,
    LB_CHICAGO,
    LB_DETROIT,
    LB_TEXAS,
    LB_SF,
    LB_PHILLY,
    COUNT
}
