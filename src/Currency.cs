/// <summary>
/// Cast from LevelChallengeData.RewardType, so the values match RT_COIN and RT_CYVERA_BUCK.
/// </summary>
public enum Currency
{
    eCOINS = 0,
    eBUCKS = 1,
}
