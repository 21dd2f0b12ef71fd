/*
 * Describes one level challenge: its id, name, description, weighted rewards and a list of
 * targets. AddReward and AddTarget turn configuration strings into enum values and append the
 * result to the lists. A string that matches no known value leaves the INVALID member in place.
 * AddReward and the mode check in AddTarget pass a range test to D.assert, but the entry is
 * appended either way. Type identifies these records as CT_LEVEL.
 */
using System;
using System.Collections.Generic;

namespace challenge
{
    public class LevelChallengeData : Data
    {
        public int m_iID;
        public string m_strName;
        public string m_strDescription;
        public RewardData m_tRewardData = new RewardData();
        public List<Target> m_plTargets = new List<Target>();

        /// <summary>
        /// Leaves the name and description null and the lists empty.
        /// </summary>
        public LevelChallengeData()
        {
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one passes non-null checks on the name and
        /// description to D.assert.
        /// </summary>
        public LevelChallengeData(int p_iId, string p_strName, string p_strDesc)
        {
            m_iID = p_iId;
            m_strName = p_strName;
            D.assert(m_strName != null);
            m_strDescription = p_strDesc;
            D.assert(m_strDescription != null);
        }

        public override ChallengeType Type()
        {
            return ChallengeType.CT_LEVEL;
        }

        public enum RewardType
        {
            RT_INVALID = -1,
            RT_COIN = 0,
            RT_CYVERA_BUCK,
            /// <summary>
            /// Used as the exclusive upper bound in AddReward's range check; it equals 2, the
            /// number of real reward kinds.
            /// </summary>
            NUM_REWARD_TYPES
        };

        /// <summary>
        /// A value type, so a Target read from m_plTargets is a copy, and changing it does not
        /// update the list entry.
        /// </summary>
        public struct Target
        {
            public int m_iID;
            public TargetMode m_eMode;
            public TargetType m_eType;
            public int m_iValue;

            public Target( int p_iID, TargetMode p_eMode, TargetType p_eType, int p_iValue )
            {
                m_iID = p_iID;
                m_eMode = p_eMode;
                m_eType = p_eType;
                m_iValue = p_iValue;
            }
        }

        public class Reward
        {
            /// <summary>
            /// Filled from the weight passed to AddReward, which expects a value from 0 to 1.
            /// </summary>
            public float m_fChanceToEarnIt;
            public int m_iValueGiven;
            public RewardType m_eCurrencyType;

            public Reward( RewardType p_eType, int p_iValue, float p_fWeight )
            {
                m_eCurrencyType = p_eType;
                m_iValueGiven = p_iValue;
                m_fChanceToEarnIt = p_fWeight;
            }
        }

        public class RewardData
        {
            public List<Reward> m_plRewards;
                
            public RewardData()
            {
                m_plRewards = new List<Reward>();
            }
        }

        public enum TargetMode
        {
            TM_INVALID = -1,
            TM_ANY = 0,
            TM_STANDARD,
            TM_MULTIPLAYER,
            /// <summary>
            /// Its value of 3 is the exclusive upper bound in AddTarget's mode range check.
            /// </summary>
            NUM_TARGET_MODES
        };

        public enum TargetType
        {
            TT_INVALID = -1,
            TT_SCORE = 0,
            TT_COIN,
            TT_BALLOON_HIT,
            TT_KITE_HIT,
            TT_OBJECT_BREAK,
            TT_PLANE_HIT,
            TT_ATMOSPHERE,
            TT_HOMERUN_ROW,
            TT_HIT_ROW,
            TT_STADIUM_500,
            TT_STADIUM_1500,
            TT_INFIELD,
            TT_CAR_HIT,
            TT_TREE_HIT,
            TT_LANDMARK_HIT,
            TT_FLY,
            TT_BENCH_BREAK,
            TT_ROOF_BREAK,
            TT_TRAVEL,
            TT_UFO_HIT,
            TT_HOMERUN,
            TT_DISTANCE,
            NUM_TARGET_TYPES
        };

        public void AddReward( string p_strType, int p_iValue, float p_fWeight )
        {
            // The weight is only checked, not clamped, so a value such as 1.5 is still stored.
            D.assert( p_fWeight >= 0f && p_fWeight <= 1f );
            // A negative amount is reported to D.assert and then stored as 0; for example, -5
            // becomes 0.
            if( p_iValue < 0 )
            {
                D.assert( p_iValue >= 0 );
                p_iValue = 0;
            }
            RewardType eType = RewardType.RT_INVALID;
            // Matching is exact on the strings "coins" and "bucks"; any other string keeps
            // RT_INVALID.
            if( p_strType.CompareTo( "coins" ) == 0 )
            {
                eType = RewardType.RT_COIN;
            }
            else if( p_strType.CompareTo( "bucks" ) == 0 )
            {
                eType = RewardType.RT_CYVERA_BUCK;
            }
            // Any type outside 0 to NUM_REWARD_TYPES - 1 fails this check, but the reward is still
            // added on the next line.
            D.assert( (int)eType > (int)RewardType.RT_INVALID && (int)eType < (int)RewardType.NUM_REWARD_TYPES );
            m_tRewardData.m_plRewards.Add( new Reward( eType, p_iValue, p_fWeight ) );
        }

        public void AddTarget( int p_iId, string p_strType, int p_iValue, string p_strMode )
        {
            D.assert( p_strType != null );
            D.assert( p_strMode != null );
            TargetMode eMode = TargetMode.TM_INVALID;
            TargetType eType = TargetType.TT_INVALID;
            // Mode strings are compared case-sensitively, so "Standard" must be capitalized while
            // "any" and "multiplayer" must be lowercase.
            if( p_strMode == "any" )
            {
                eMode = TargetMode.TM_ANY;
            }
            else if( p_strMode == "multiplayer" )
            {
                eMode = TargetMode.TM_MULTIPLAYER;
            }
            else if( p_strMode == "Standard" )
            {
                eMode = TargetMode.TM_STANDARD;
            }
            
            // An unrecognized mode leaves TM_INVALID (-1), which fails this range check.
            D.assert( (int)eMode > (int)TargetMode.TM_INVALID && (int)eMode < (int)TargetMode.NUM_TARGET_MODES );
            // The type chain is not followed by a range check, so an unmatched type string is
            // stored as TT_INVALID.
            if( p_strType.CompareTo( "score" ) == 0 )
            {
                eType = TargetType.TT_SCORE;
            }
            else if( p_strType.CompareTo( "coin" ) == 0 )
            {
                eType = TargetType.TT_COIN;
            }
            else if( p_strType.CompareTo( "balloonHit" ) == 0 )
            {
                eType = TargetType.TT_BALLOON_HIT;
            }
            else if( p_strType.CompareTo( "kiteHit" ) == 0 )
            {
                eType = TargetType.TT_KITE_HIT;
            }
            else if( p_strType.CompareTo( "objectBreak" ) == 0 )
            {
                eType = TargetType.TT_OBJECT_BREAK;
            }
            else if (p_strType.CompareTo("planeHit") == 0)
            {
                eType = TargetType.TT_PLANE_HIT;
            }
            else if( p_strType.CompareTo( "atmosphere" ) == 0 )
            {
                eType = TargetType.TT_ATMOSPHERE;
            }
            else if (p_strType.CompareTo("homerunRow") == 0)
            {
                eType = TargetType.TT_HOMERUN_ROW;
            }
            else if (p_strType.CompareTo("hitRow") == 0)
            {
                eType = TargetType.TT_HIT_ROW;
            }
            else if (p_strType.CompareTo("stadium500") == 0)
            {
                eType = TargetType.TT_STADIUM_500;
            }
            else if (p_strType.CompareTo("stadium1500") == 0)
            {
                eType = TargetType.TT_STADIUM_1500;
            }
            else if (p_strType.CompareTo("infield") == 0)
            {
                eType = TargetType.TT_INFIELD;
            }
            else if (p_strType.CompareTo("carHit") == 0)
            {
                eType = TargetType.TT_CAR_HIT;
            }
            else if (p_strType.CompareTo("treeHit") == 0)
            {
                eType = TargetType.TT_TREE_HIT;
            }
            else if (p_strType.CompareTo("landmarkHit") == 0)
            {
                eType = TargetType.TT_LANDMARK_HIT;
            }
            else if (p_strType.CompareTo("fly") == 0)
            {
                eType = TargetType.TT_FLY;
            }
            else if (p_strType.CompareTo("benchBreak") == 0)
            {
                eType = TargetType.TT_BENCH_BREAK;
            }
            else if (p_strType.CompareTo("roofBreak") == 0)
            {
                eType = TargetType.TT_ROOF_BREAK;
            }
            else if (p_strType.CompareTo("travel") == 0)
            {
                eType = TargetType.TT_TRAVEL;
            }
            else if( p_strType.CompareTo("ufoHit") == 0 )
            {
                // None of these strings maps to TT_HOMERUN or TT_DISTANCE.
                eType = TargetType.TT_UFO_HIT;
            }

            // Targets are appended in call order, and nothing rejects duplicate ids.
            m_plTargets.Add( new Target(p_iId, eMode, eType, p_iValue) );
        }
    }
}
