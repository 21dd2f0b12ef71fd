/// <summary>
/// One leaderboard entry.
/// </summary>
public struct LbProfile
{
    public int rank;
    public long score;
    public string id;
    public string name;
}
