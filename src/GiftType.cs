/// <summary>
/// Same order as GiftManager.GiftType.
/// </summary>
public enum GiftType
{
    Coin = 0,
    Buck,
    Booster,
    Pack,
}
