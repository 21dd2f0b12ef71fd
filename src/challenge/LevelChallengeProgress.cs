using System.Collections.Generic;
using UnityEngine;
using System;

namespace challenge
{
    /// <summary>
    /// Tracks one level challenge's targets, pairing each target from the challenge definition with
    /// a current count that starts at zero.
    /// </summary>
    public class LevelChallengeProgress : Progress
    {
        /// <summary>
        /// One target together with its running value; m_iCurValue is clamped to m_pTarget.m_iValue
        /// once the target is reached.
        /// </summary>
        public class TargetProgress
        {
            public LevelChallengeData.Target m_pTarget;
            public int                      m_iCurValue;

            public TargetProgress(LevelChallengeData.Target p_pTarget, int p_iCurValue)
            {
                m_pTarget   = p_pTarget;
                m_iCurValue = p_iCurValue;
            }
        }

        // Challenge constants
        private const int CHALLENGE_START = 1;
        
        private List<TargetProgress>                m_plCurTargetProgress;    // List of targets and progresses

        /// <summary>
        /// The definition must be a LevelChallengeData, since the cast below throws on any other
        /// Data subtype.
        /// </summary>
        public LevelChallengeProgress(Data p_pDefinition) : base(p_pDefinition)
        {
            this.m_plCurTargetProgress = new List<TargetProgress>();
            D.assert(this.m_plCurTargetProgress != null);

            // Attempt to cast p_pDefinition as a Level Challenge
            LevelChallengeData pData = (LevelChallengeData)GetDefinition();

            // Sets the Targets
            for (int i = 0; i < pData.m_plTargets.Count; ++i)
            {
                // The target is taken from the definition's list and given the challenge's ID, so
                // every target of one challenge shares the same m_iID and a lookup by ID matches
                // the first of them.
                LevelChallengeData.Target pNewTarget = pData.m_plTargets[i];
                pNewTarget.m_iID = pData.m_iID;

                this.m_plCurTargetProgress.Add(new TargetProgress(pNewTarget, 0));
            }
        }

        // ------------------------------------

        public delegate void UpdateEventChallengeDelegate();
        /// <summary>
        /// Raised by the static SetProgress for weekly data only, once per call that reaches or
        /// passes the target value.
        /// </summary>
        public static event UpdateEventChallengeDelegate completedEventChallenge;

        // Progress stuff
        public override Data.ChallengeType GetChallengeType()
        {
            return Data.ChallengeType.CT_LEVEL;
        }

        // ------------------------------------

        public override int GetID()
        {
            // Stays -1 only if the cast below yields null; a definition of another type throws
            // instead.
            int iOutID = -1;

            // Attempt to cast
            LevelChallengeData pData = (LevelChallengeData)base.GetDefinition();
            D.assert(pData != null);

            // Cast successful
            iOutID = pData.m_iID;

            return iOutID;
        }

        // ------------------------------------
        
        // Update activeWeek data
        public static bool Update(WeeklyChallengeData p_week, int p_iVal, int p_iTarget, LevelChallengeData.TargetType p_eType, 
                                    LevelChallengeData.TargetMode p_eMode, out WeeklyChallengeData p_outWeek, bool p_bOverrideExistingValue = true)
        {
            // Out of bounds
            if (p_eMode <= LevelChallengeData.TargetMode.TM_INVALID || p_eMode >= LevelChallengeData.TargetMode.NUM_TARGET_MODES)
            {
                // An out-of-range mode leaves the weekly data unchanged and reports no completion.
                p_outWeek = p_week;
                return false;
            }

            bool isDesiredChallenge = false;
            // Starts true so that the result depends only on whether SetProgress completed when
            // the type and mode match.
            bool hasCompleted       = true; 
            // Copy data
            // The caller's week is used as is, so any change SetProgress makes to its fields is
            // visible through p_week as well as the out value.
            WeeklyChallengeData updatedActiveWeek = p_week;

            // Update progress of Level Challenge
            if (p_week.eType == p_eType)
            {
                // Either mode is standard or set mode is equal to desired mode
                if(p_week.eMode == LevelChallengeData.TargetMode.TM_STANDARD || p_week.eMode == p_eMode)
                {
                    // A target in standard mode accepts updates from any mode; otherwise the modes
                    // must match exactly.
                    isDesiredChallenge = true;
                    if(!SetProgress(p_iVal, p_week, out updatedActiveWeek, p_bOverrideExistingValue))
                    {
                        // Level Challenge has finished its progress
                        hasCompleted = false;
                    }

                    // Debug check if result values are valid
                    Database.Instance().DebugCheckWeekChallengeData();
                }
            }

            // Returns true only if the weekly challenge matched the type and mode and reached its
            // target in this call.
            p_outWeek = updatedActiveWeek;
            return hasCompleted && isDesiredChallenge;
        }
        
        /// <summary>
        /// Returns true only when at least one target matched and every matching target is at its
        /// goal; a matching target still short of it makes the whole call false.
        /// </summary>
        public bool Update(int p_iVal, LevelChallengeData.TargetType p_eType, LevelChallengeData.TargetMode p_eMode, bool p_bOverrideExistingValue = true)
        {
            // Out of bounds
            if (p_eMode <= LevelChallengeData.TargetMode.TM_INVALID || p_eMode >= LevelChallengeData.TargetMode.NUM_TARGET_MODES)
                return false;

            bool isDesiredChallenge = false;
            bool hasCompleted       = true; // For returning false if one Specific Target Challenge has completed but not all
            
            // Each target matching the type and mode is updated with the same value.
            for (int i = 0; i < m_plCurTargetProgress.Count; ++i)
            {
                TargetProgress pProgress = m_plCurTargetProgress[i];

                // Update progress of Level Challenge
                if (pProgress.m_pTarget.m_eType == p_eType)
                {
                    // Either mode is standard or set mode is equal to desired mode
                    if(pProgress.m_pTarget.m_eMode == LevelChallengeData.TargetMode.TM_STANDARD || pProgress.m_pTarget.m_eMode == p_eMode)
                    {
                        isDesiredChallenge = true;
                        // The target is passed directly, so the ID lookup in SetProgress is
                        // skipped.
                        if(!SetProgress(pProgress.m_pTarget.m_iID, p_iVal, pProgress, p_bOverrideExistingValue))
                        {
                            // Level Challenge has finished its progress
                            hasCompleted = false;
                        }
                    }
                }
            }
            return hasCompleted && isDesiredChallenge;
        }

        /// <summary>
        /// A negative value adds one; otherwise the value replaces or is added to the current
        /// count. For example, with current 3, target 5 and value 4 without override, the count
        /// becomes 7, is clamped to 5 and the call completes.
        /// </summary>
        public static bool SetProgress(int p_iProgressValue, WeeklyChallengeData p_weekData, out WeeklyChallengeData p_outWeekData, bool p_bOverrideExistingValue = true)
        {
            bool hasCompleted = false;
            // Challenge IDs below CHALLENGE_START are rejected: the data passes through unchanged
            // and an empty error is logged.
            if (p_weekData.iChallengeID >= LevelChallengeProgress.CHALLENGE_START)
            {
                // Progress Value is valid
                if (p_iProgressValue >= 0)
                {
                    // Override existing value
                    if (p_bOverrideExistingValue)
                        p_weekData.iCurrentValue =  p_iProgressValue;
                    else
                        p_weekData.iCurrentValue += p_iProgressValue;
                }
                else// Progress Value is unspecified, just increment by 1
                    p_weekData.iCurrentValue++;

                // A count of zero never completes, even when the target value is zero or less.
                if (p_weekData.iCurrentValue != 0 && p_weekData.iCurrentValue >= p_weekData.iTargetValue)
                {
                    // The count is clamped so that it never shows more than the target.
                    p_weekData.iCurrentValue = p_weekData.iTargetValue;
                    hasCompleted = true;
                }
            }
            else
            {
                DUtil.AssertMessage(string.Empty);
            }

            // Output
            p_outWeekData = p_weekData;

            // Notify completion if the event challenge has completed
            if (hasCompleted && completedEventChallenge != null)
                completedEventChallenge.Invoke();

            // Completion is reported again on every later call while the count stays at or above
            // the target.
            return hasCompleted;
        }

        // Show list of target progris
        public List<TargetProgress> GetProgress()
        {
            // Returns the live list, so callers that change it change this challenge's state.
            return m_plCurTargetProgress;
        }

        // Set progress //
        public bool SetProgress(int p_iTargetID, int p_iProgressValue, TargetProgress p_pTargetProgress = null, 
                                bool p_bOverrideExistingValue = true)
        {
            // Same rules as the static overload: a negative value adds one, the count is clamped
            // to the target and zero never completes.
            bool hasCompleted = false;
            TargetProgress pEditProgress = p_pTargetProgress;

            // Feed in the pair if not specified
            if (pEditProgress == null)
            {
                // Without a given progress, the first target whose ID matches is used.
                for (int i = 0; i < m_plCurTargetProgress.Count; ++i)
                {
                    TargetProgress pProgress = m_plCurTargetProgress[i];
                    if (pProgress.m_pTarget.m_iID == p_iTargetID)
                    {
                        pEditProgress = pProgress;
                        break;
                    }
                }
            }

            // Found target progress
            if (pEditProgress != null)
            {
                // Progress Value is valid
                if (p_iProgressValue >= 0)
                {
                    // Override existing value
                    if (p_bOverrideExistingValue)
                        pEditProgress.m_iCurValue =  p_iProgressValue;
                    else
                        pEditProgress.m_iCurValue += p_iProgressValue;
                }
                else// Progress Value is unspecified, just increment by 1
                    pEditProgress.m_iCurValue++;

                if (pEditProgress.m_iCurValue != 0 && pEditProgress.m_iCurValue >= pEditProgress.m_pTarget.m_iValue)
                {
                    pEditProgress.m_iCurValue = pEditProgress.m_pTarget.m_iValue;
                    hasCompleted = true;        // Level Challenge has completed
                }
            }
            else
                D.assert(pEditProgress != null);

            // Returns false when no target with that ID exists.
            return hasCompleted;
        }

        // ------------------------------------
        
        // Called that counts break-able objects broken
        public static void OnLevelObjectBroken(LevelChallengeData.TargetType p_eTargetType)
        {
            // Every break counts in standard mode, so a standard or any other mode target with a
            // matching type receives it.
            LevelChallengeData.TargetMode   eTModeToUse = LevelChallengeData.TargetMode.TM_INVALID;

            // Check if the level object is broken within Standard Mode
            eTModeToUse = LevelChallengeData.TargetMode.TM_STANDARD;

            // Count every broken object except coins
            if(p_eTargetType != LevelChallengeData.TargetType.TT_COIN)
            {
                // Update only TT_OBJECT_BREAK
                if(Database.Instance() != null)
                {
                    // A value of -1 with no override adds one break to the general object-break
                    // count.
                    Database.Instance().UpdateLevelChallengeProgress(
                        -1,                                                 // Default to valid value
                        LevelChallengeData.TargetType.TT_OBJECT_BREAK,     // Target type to update: TT_OBJECT_BREAK
                        eTModeToUse,                                       // Target mode to update
                        false);                                             // True if override with given value, false if increment by given value (-1 value is fine too)
                }
            }
            
            // Update all the levelupdateframes that only count ONE target
            switch(p_eTargetType)
            {
                // Bench and roof breaks also count toward their own target type, so one break can
                // advance two challenges.
                case LevelChallengeData.TargetType.TT_BENCH_BREAK:
                case LevelChallengeData.TargetType.TT_ROOF_BREAK:
                {
                    if(Database.Instance() != null)
                    {
                        Database.Instance().UpdateLevelChallengeProgress(
                            -1,                                                 // Default to valid value
                            p_eTargetType,                                      // Target type to update
                            eTModeToUse,                                       // Target mode to update
                            false);                                             // True if override with given value, false if increment by given value (-1 value is fine too)
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Only the listed hit types update progress, each adding one; all other types are ignored.
        /// </summary>
        public static void OnLevelObjectHit(LevelChallengeData.TargetType p_eTargetType)
        {
            LevelChallengeData.TargetMode   eTModeToUse = LevelChallengeData.TargetMode.TM_INVALID;

            // Check if the level object is hit within Standard Mode
            eTModeToUse = LevelChallengeData.TargetMode.TM_STANDARD;

            // Each listed hit adds one to the target of the same type in standard mode.
            switch(p_eTargetType)
            {
                case LevelChallengeData.TargetType.TT_CAR_HIT:
                case LevelChallengeData.TargetType.TT_TREE_HIT:
                case LevelChallengeData.TargetType.TT_LANDMARK_HIT:
                case LevelChallengeData.TargetType.TT_UFO_HIT:
                case LevelChallengeData.TargetType.TT_BALLOON_HIT:
                case LevelChallengeData.TargetType.TT_KITE_HIT:
                case LevelChallengeData.TargetType.TT_PLANE_HIT:
                {
                    if(Database.Instance() != null)
                    {
                        Database.Instance().UpdateLevelChallengeProgress(
                            -1,                                                 // Default to valid value
                            p_eTargetType,                                      // Target type to update
                            eTModeToUse,                                       // Target mode to update
                            false);                                             // True if override with given value, false if increment by given value (-1 value is fine too)
                    }
                }
                break;
            }
        }

        // ------------------------------
    }
}
