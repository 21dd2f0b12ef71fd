/*
 * Lists the boost kinds, numbered from 0; NUM_BOOST_TYPE comes last, so its value, 13, is the
 * count of real kinds.
 */
using UnityEngine;

namespace boost
{
    public class BoostData
    {
        public enum BOOST_TYPE
        {
            HeavyHitter = 0,
            LaserFocus,
            DoubleThreat,
            ScoreMultiplier,
            Blowout
            ,SpareChange
            ,MoneyBags
            ,ClutchPower
            ,GapHitter
            ,ChokeUp
            ,GoodEye
            ,HomeFieldAdvantage
            ,MoneyPitch

			,NUM_BOOST_TYPE
        }
    };
};
