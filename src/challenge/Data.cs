/*
 * Base challenge record; Type reports CT_INVALID unless a subclass overrides it.
 */
using UnityEngine;

namespace challenge
{
    public class Data
    {
        public enum ChallengeType
        {
            CT_INVALID = -1,
            CT_LEVEL = 0,
            /// <summary>
            /// Follows the last valid type, so its value equals the count of real types.
            /// </summary>
            NUM_CHALLENGE_TYPES
        };
        public virtual ChallengeType Type()
        {
            return ChallengeType.CT_INVALID;
        }
    }
}
