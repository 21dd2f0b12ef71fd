/// <summary>
/// The rewards earned by the game just played, summed over the star levels reached.
/// </summary>
public class LevelRewardData
{
    public int iCoins;
    public int iBucks;
    public int iCardCount;
    public int iBoosterCount;
}
