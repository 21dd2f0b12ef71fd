/// <summary>
/// The rewards for reaching a star count in one game of a stadium (stadium and game are 1-based).
/// </summary>
public struct LevelRewardDataPerStadium
{
    public int iStadium;
    public int iGame;
    public int iStar;
    public int iCoin;
    public int iBucks;
    public int iCards;
    public int iBoosts;
    public int iPacks;
}
