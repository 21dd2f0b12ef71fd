/*
 * Looks up sprites by name in a serialized list of Reference objects, one per image category. Each
 * enum value is the index of its list, so the inspector order must be cards, boosters, card packs,
 * shop items. An index outside the list, or an unknown name, returns null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ImageRefMngr : MonoManager<ImageRefMngr>
{
    #region Properties

    private enum ImageRefType
    {
        Cards = 0,
        Boosters = 1,
        CardPacks = 2,
        ShopItems = 3,
    }

    [SerializeField]
    private List<Reference> m_references;

    #endregion Properties

    #region Methods

    /// <summary>
    /// Each Reference builds its name index here, before any lookup can run.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        foreach (var reference in m_references)
            reference.Initialize();
    }

    private Sprite GetImage(string p_name, ImageRefType p_type)
    {
        var _refIdx = (int)p_type;
        if (_refIdx < 0 || _refIdx >= m_references.Count)
            return null;

        var _ref = m_references[_refIdx];
        return _ref.GetSprite(p_name);
    }

    public Sprite GetCard(string p_name)
    {
        return GetImage(p_name, ImageRefType.Cards);
    }

    public Sprite GetBooster(string p_name)
    {
        return GetImage(p_name, ImageRefType.Boosters);
    }

    public Sprite GetShopItem(string p_name)
    {
        return GetImage(p_name, ImageRefType.ShopItems);
    }

    public Sprite GetCardPack(string p_name)
    {
        return GetImage(p_name, ImageRefType.CardPacks);
    }

    #endregion Methods
}
