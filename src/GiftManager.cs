/*
 * Holds gift bundles received as JSON and tracks one gift claim at a time. StoreGifts replaces the
 * bundle list with the parsed bundles, and the first bundle is treated as the current one.
 * ClaimGift sends a claim for a gift; ClaimSuccess then removes that gift from the first bundle.
 * ClaimFailed and FetchFailed show an error prompt. Every callback closes the loading overlay
 * first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One gift inside a bundle; type is a plain int parsed from gift_type.
/// </summary>
[System.Serializable]
public class Gift
{
    public int id;
    public int type;
    public int count;
    public string data;

    public Gift()
    {
    }
}

public class GiftManager : MonoBehaviour
{
    #region Public enums

    public enum GiftType
    {
        COINS = 0,
        BUCKS = 1,
        BOOSTS = 2,
        PACKS = 3,
        CARDS = 4,
    }

    #endregion Public enums

    #region Properties

    private static GiftManager m_instance;
    private List<Bundle> m_bundles = new List<Bundle>();
    private Gift m_giftToReceive;

    #endregion Properties

    #region Properties

    /// <summary>
    /// On first access, finds an existing GiftManager in the scene, or creates a new GameObject
    /// holding one.
    /// </summary>
    public static GiftManager Instance
    {
        get {
            if (m_instance == null) {
                m_instance = GameObject.FindObjectOfType<GiftManager>();
                if (m_instance == null) {
                    var giftManager = new GameObject("Gift Manager");
                    m_instance = giftManager.AddComponent<GiftManager>();
                }
            }

            return m_instance;
        }
    }

    public List<Bundle> Bundles
    {
        get { return m_bundles; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Throws if no bundles are stored.
    /// </summary>
    public Bundle GetCurrentBundle()
    {
        return m_bundles[0];
    }

    public void RemovedCurrentBundle()
    {
        m_bundles.RemoveAt(0);
    }

    public void StoreGifts(string p_data)
    {
        BaseCanvas<LoadingOverlay>.Instance.Close();

        // Null or empty data leaves the previous bundles in place; otherwise the list is cleared
        // and rebuilt. Each bundle needs id, name, message and gifts, and each gift needs id,
        // gift_type, count and data. Numbers go through int.Parse, so non-numeric values throw.
        if (!string.IsNullOrEmpty(p_data))
        {
            m_bundles.Clear();

            JsonData bundles = JsonMapper.ToObject(p_data);

            for (int i = 0; i < bundles.Count; i++) {
                JsonData _bundle = bundles[i];
                Bundle bundle = new Bundle();
                bundle.id = int.Parse(_bundle["id"].ToString());
                bundle.bundleName = _bundle["name"].ToString();
                bundle.message = _bundle["message"].ToString();

                var _gifts = _bundle["gifts"];
                List<Gift> gifts = new List<Gift>();
                for (int j = 0; j < _gifts.Count; j++) {
                    var _gift = _gifts[j];
                    var gift = new Gift();
                    gift.id = int.Parse(_gift["id"].ToString());
                    gift.type = int.Parse(_gift["gift_type"].ToString());
                    gift.count = int.Parse(_gift["count"].ToString());
                    gift.data = _gift["data"].ToString();
                    gifts.Add(gift);
                }
                bundle.gifts = gifts;
                m_bundles.Add(bundle);
            }
        }
    }

    public void FetchFailed()
    {
        BaseCanvas<LoadingOverlay>.Instance.Close();
        BaseCanvas<PromptOverlay>.Instance.Open("Gift", "Failed to fetch gifts", null);
    }

    public void ClaimGift(Gift p_gift)
    {
        BaseCanvas<LoadingOverlay>.Instance.Open();
        m_giftToReceive = p_gift;
        // The gift is remembered so ClaimSuccess can remove it when the server reports success.
        CYVERAServer.ClaimGift(m_giftToReceive.id);
    }

    public void ClaimSuccess()
    {
        BaseCanvas<LoadingOverlay>.Instance.Close();

        // Remove claimed gift
        m_bundles[0].gifts.Remove(m_giftToReceive);
        // Only the first bundle is searched for the claimed gift; clearing the reference ends the
        // pending claim.
        m_giftToReceive = null;

        // Update all components
        BaseCanvas<GiftOverlay>.Instance.ConfirmClaim();

    }

    public void ClaimFailed()
    {
        BaseCanvas<LoadingOverlay>.Instance.Close();
        BaseCanvas<PromptOverlay>.Instance.Open("Gift", "Failed to claim gift", null);
    }

    public void DeleteGifts()
    {
        m_bundles.Clear();
    }

    #endregion Methods
}
