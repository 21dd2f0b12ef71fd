/*
 * Holds a reward's amount and type as a pair of integers.
 */
namespace challenge
{
    public class CachedReward
    {
        public int rewardValue;
        public int rewardType;
    }
}
