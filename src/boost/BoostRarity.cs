/*
 * BR_INVALID is -1, and BR_NUM, at 2, counts the two real rarities.
 */
namespace boost
{
    public enum BoostRarity
    {
        BR_INVALID = -1,
        BR_COMMON = 0,
        BR_RARE,
        BR_NUM,
    }
}
