using System;

namespace challenge
{	
    /// <summary>
    /// progress contains a data instance, which represents the challenge def.
    /// this data instance can have many triggers.
    /// each time a trigger is hit, the progress will be updated for that
    /// particular trigger.
    /// for example a challenge may be with respect to 'coins'.  the challenge
    /// may be "collect 1334 coins", a trigger might be "picked up coin", etc.
    /// </summary>
    public class Progress
    {
        /// <summary>
        /// Challenge definition. It may be null when the default constructor argument is used.
        /// </summary>
        protected Data m_pDefinition;

        public Progress(Data p_pDefinition = null)
        {
            m_pDefinition = p_pDefinition;       
        }

        /// <summary>
        /// Base versions return false, CT_INVALID and 0. Subclasses such as LevelChallengeProgress
        /// override them for real behaviour.
        /// </summary>
        public virtual bool Update()
        {
            return false;
        }

        public virtual void Reset()
        {
        }

        public virtual Data.ChallengeType GetChallengeType()
        {
            return Data.ChallengeType.CT_INVALID;
        }

        public virtual Data GetDefinition()
        {
            return m_pDefinition;
        }
        public virtual int GetID()
        {
            return 0;
        }
    }
}
