/// <summary>
/// Stadium ids, in the order of Constants.STADIUMS and Constants.STADIUM_ID.
/// </summary>
public enum Stadiums
{
    NYC = 0,
    Chicago,
    Detroit,
    Texas,
    SF,
    Philly,
}
