/*
 * Holds a minimum and a maximum roll value, both set by the constructor and publicly writable.
 */
using UnityEngine;

namespace boost
{
    public class RarityInfo
    {
        public int m_uiMinRoll;
        public int m_uiMaxRoll;

        public RarityInfo(int p_uiMin, int p_uiMax)
        {
            m_uiMinRoll = p_uiMin;
            m_uiMaxRoll = p_uiMax;
        }
    }
}
