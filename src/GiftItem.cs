/*
 * One gift slot in the gift overlay, bound to a server Gift. Setup parses the gift's data string
 * as the item's value and takes its count as a sub-value. It then shows them by the
 * inspector-chosen GiftType: amount text for coins and bucks, a boost view with an optional
 * counter for boosters, and a card pack layout for packs. Claiming goes through the gift overlay
 * and GiftManager. OnClaim marks the item claimed and hides it, and ResetItem returns it to
 * Inactive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GiftItem : MonoBehaviour
{
    public enum GiftState  { Inactive, Active, Claimed }

    [SerializeField]
    private GiftType m_type = GiftType.Coin;

    [SerializeField]
    private Text m_textCurrency = null;

    [SerializeField]
    private GameObject m_grpCounter = null;

    [SerializeField]
    private Text m_textCounter = null;

    private Gift m_gift;
    private int m_value = 0;
    private int m_subValue = 0;
    private GiftState m_state = GiftState.Inactive;

    public GiftType Type  { get { return m_type; } }
    public int Value { get { return m_value; } }
    public int SubValue { get { return m_subValue; } }
    public GiftState State { get { return m_state; } }
    
    public void Setup(Gift p_gift)
    {
        gameObject.SetActive(true);
        m_gift = p_gift;

        // int.Parse throws on non-numeric data or a value outside int range; by then the object is
        // already active and m_gift assigned.
        m_value = int.Parse(m_gift.data);
        m_subValue = m_gift.count;
        m_state = GiftState.Active;

        // The counter is hidden first, so a reused item keeps no old count; only boosters
        // re-enable it.
        if (m_grpCounter != null)
        {
            m_grpCounter.SetActive(false);
        }
        
        if (m_type == GiftType.Coin || m_type == GiftType.Buck)
        {
            if (m_textCurrency != null)
            {
                m_textCurrency.text = m_value.ToString("n0");
            }
        }
        else if (m_type == GiftType.Booster)
        {
            // For boosters the value is the boost index given to the child BoostView, so data "3"
            // selects boost 3.
            BoostView boostView = transform.GetComponentInChildren<BoostView>();
            if (boostView != null)
            {
                boostView.m_BoosterIndex = m_value;
                boostView.UpdateUI();
            }

            // A single booster shows no counter; a count of 2 or more is displayed.
            if (m_subValue > 1)
            {
                if (m_grpCounter != null)
                {
                    m_grpCounter.SetActive(true);
                }

                if (m_textCounter != null)
                {
                    m_textCounter.text = m_subValue.ToString();
                }
            }
        }
        else if (m_type == GiftType.Pack)
        {
            // For packs the value is the card pack index handed to the child CardPack.
            CardPack cardPack = transform.GetComponentInChildren<CardPack>();
            if (cardPack != null)
            {
                cardPack.m_CardPackIndex = m_value;
                cardPack.SetLayoutContents();
            }
        }
    }

    /// <summary>
    /// Without internet, a network error is shown and nothing is claimed. Otherwise the item
    /// registers as the overlay's active gift before the claim request is sent.
    /// </summary>
    public void OnClickClaim()
    {
        if (!Utilities.CheckForInternet())
        {
            BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.", null);
            return;
        }

        BaseCanvas<GiftOverlay>.Instance.SetActiveGift(this);
        GiftManager.Instance.ClaimGift(m_gift);
    }

    public void OnClaim()
    {
        m_state = GiftState.Claimed;
        gameObject.SetActive(false);
    }

    public void OnDismissPrompt()
    {
        BaseCanvas<GiftOverlay>.Instance.CheckForDismissal();
    }

    /// <summary>
    /// Unlike Setup, this leaves m_gift unchanged; the next Setup overwrites it.
    /// </summary>
    public void ResetItem()
    {
        gameObject.SetActive(false);

        m_value = 0;
        m_subValue = 0;
        m_state = GiftState.Inactive;
    }
}
