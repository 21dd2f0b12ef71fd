using System.Collections.Generic;

/// <summary>
/// The saved progress of one stadium.
/// </summary>
public class SavedStadiumInfo
{
    public bool bUnlock;
    /// <summary>
    /// The latest game reached (1-based); games 1 to iGame are playable.
    /// </summary>
    public int iGame;
    /// <summary>
    /// The stadium's best score.
    /// </summary>
    public int iScore;
    /// <summary>
    /// The stadium's best distance.
    /// </summary>
    public int iDistance;
    /// <summary>
    /// The saved record of each game, keyed by the 1-based game number.
    /// </summary>
    public Dictionary<int, SavedStadiumData> DictData = new Dictionary<int, SavedStadiumData>();
}
