using System;
using challenge;

/// <summary>
/// The weekly event challenge. A class: the challenge code relies on sharing one instance.
/// </summary>
public class WeeklyChallengeData
{
    /// <summary>
    /// The server's id of this event; 0 or less means no event.
    /// </summary>
    public int iUniqueID;
    /// <summary>
    /// The challenge type id, cast to eType.
    /// </summary>
    public int iChallengeID;
    /// <summary>
    /// Below zero while no event was set: the event overlay reads that as "no event".
    /// </summary>
    public LevelChallengeData.TargetType eType = LevelChallengeData.TargetType.TT_INVALID;
    public LevelChallengeData.TargetMode eMode;
    public int iTargetValue;
    public int iCurrentValue;
    public string strDescription;
    public string strCards;
    public string strBooster;
    public int iCoins;
    public int iBucks;
    public DateTime dtDeadline;
    public DateTime dtTime;
}
