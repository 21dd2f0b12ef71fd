/*
 * Shows one card pack's background art and guarantee line, using pack data looked up by
 * m_CardPackIndex in the card database. Start loads the data and fills the layout, except for
 * reward packs, which keep the loaded data but leave the layout untouched until SetLayoutContents
 * is called. ShowPackInfo opens the pack description in the prompt overlay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CardPack : MonoBehaviour
{
    [SerializeField]
    public int m_CardPackIndex;
    card.Pack m_packData;

    [SerializeField]
    Text m_textCardCount;

    [SerializeField]
    private Text m_tGuaranteed;

    [SerializeField]
    Text m_textRarityCount;

    [SerializeField]
    Text m_textRarity;

    [SerializeField]
    Transform m_tBg;

    [SerializeField]
    bool m_bIsRewarded;

    void Start()
    {
        m_packData = card.Database.Instance().GetPackInfo(m_CardPackIndex);

        //reward-card-pack have their own initialization
        if (m_bIsRewarded) {
            return;
        }

        SetLayoutContents();
    }

    public void SetLayoutContents(){
        // The data is fetched again here, so a changed m_CardPackIndex takes effect when the
        // layout is refreshed.
        m_packData = card.Database.Instance().GetPackInfo(m_CardPackIndex);
        m_tBg.GetComponent<Image>().sprite = MonoManager<ImageRefMngr>.Instance.GetCardPack(ShopConstants.CARD_PACK_ICONSRC[m_CardPackIndex]);
        // Only the first guarantee is shown. Its rarity ID indexes CARD_RARITY, so it must be a
        // valid index there.
        if(m_packData.m_plGuarantees.Count > 0){
            m_tGuaranteed.gameObject.SetActive(true);
            m_textRarityCount.gameObject.SetActive(true);
            m_textRarity.gameObject.SetActive(true); 
            m_textRarityCount.text =  m_packData.m_plGuarantees[0].m_uiNum.ToString();
            m_textRarity.text = " " + Constants.CARD_RARITY[m_packData.m_plGuarantees[0].m_eRarityID].ToUpper();
        }else{
            m_tGuaranteed.gameObject.SetActive(false);
            m_textRarityCount.gameObject.SetActive(false);
            // Packs without guarantees keep the rarity label visible but show a fixed label
            // instead of a count.
            m_textRarity.gameObject.SetActive(true); 
            m_textRarity.text = "rookie pack";
        }
    }

    /// <summary>
    /// This uses whatever pack data Start or SetLayoutContents last loaded.
    /// </summary>
    public void ShowPackInfo(){
        BaseCanvas<PromptOverlay>.Instance.Open("INFO", m_packData.m_strDesc, null);
        BaseCanvas<PromptOverlay>.Instance.ResizeText();
    }
}
