/*
 * Stores one card boost effect as a type ID, a float value, a level and a name, all assigned
 * through the setters when constructed and read back through the getters. The static
 * GetEffectValue looks up a boost's value by name across a list of these objects.
 */
using System.Collections.Generic;
using System;

namespace card
{
    public class CardBoostInfo
    {
        int m_uiEffectTypeID; // This identifies the type of card effect
        float m_fEffectValue; // Data as required by the effect type ID
        int m_uiLevel;
        string m_strName;

        // Constructor
        public CardBoostInfo(int p_uiEffectTypeID, float p_fEffectValue, int p_uiLevel, string p_strName)
        {
            SetEffectTypeID(p_uiEffectTypeID);
            SetEffectValue(p_fEffectValue);
            SetLevel(p_uiLevel);
            SetName(p_strName);
        }

        // Accessor functions (setters)
        public void SetEffectTypeID(int p_Val)
        {
            m_uiEffectTypeID = p_Val;
        }
        public void SetEffectValue(float p_Val)
        {
            m_fEffectValue = p_Val;
        }

        public void SetLevel(int p_Val)
        {
            m_uiLevel = p_Val;
        }
        public void SetName(string p_strName)
        {
            m_strName = p_strName;
        }

        // Accessor functions (getters)
        public int GetEffectTypeID()
        {
            return m_uiEffectTypeID;
        }
        public float GetEffectValue()
        {
            return m_fEffectValue;
        }
        public int GetLevel()
        {
            return m_uiLevel;
        }
        public string GetName()
        {
            return m_strName;
        }

        /// <summary>
        /// Scans the list in order and returns the value of the first entry whose name matches
        /// exactly, so later duplicates are ignored: with "Speed" 1.5 then "Speed" 2.0 the result
        /// is 1.5. If nothing matches, or the list is empty, it returns 0.0f, which looks the same
        /// as a match whose value is zero.
        /// </summary>
        public static float GetEffectValue(List<CardBoostInfo> p_plEffects, string p_strEffectName)
        {
            for (int i = 0; i < p_plEffects.Count; i++)
            {
                CardBoostInfo pEffect = p_plEffects[i];

                // String.Compare returns 0 when both strings are null, so a null search name
                // matches an entry with a null name.
                if (String.Compare(pEffect.GetName(), p_strEffectName) == 0)
                {
                    return pEffect.GetEffectValue();
                }
            }
            return 0.0f;
        }
    }
}
