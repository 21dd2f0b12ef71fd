/*
 * Wraps a serialized sprite list with a name-to-index dictionary for lookups. Initialize must run
 * once before GetSprite. Two sprites with the same name make Dictionary.Add throw, and unknown
 * names return null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Reference
{
    #region Properties

    [SerializeField]
    private List<Sprite> m_sprites = null;

    private Dictionary<string, int> m_dict = new Dictionary<string, int>();

    #endregion Properties

    #region Methods

    public void Initialize()
    {
        for (int i = 0, iCount = m_sprites.Count; i < iCount; ++i) {
            m_dict.Add(m_sprites[i].name, i);
        }
    }

    public Sprite GetSprite(string p_name)
    {
        if (!m_dict.ContainsKey(p_name))
            return null;
        var idx = m_dict[p_name];
        if (idx < 0 || idx >= m_sprites.Count)
            return null;

        return m_sprites[idx];
    }

    #endregion Methods
}
