/*
 * Holds the card game's static data (rarities, card definitions, a level table and purchasable
 * packs) and the player's owned card instances in one lazily created singleton, and rolls random
 * pack contents from them. LoadData fills rarities, the level table and card definitions from
 * CardDataXml. LoadPacks builds packs from the pack XML, merged with names and prices from a
 * hashed save file; both must run before any contents are picked. PickPackContents or
 * PickRandomCardList fill two lists of card numbers: cards still worth adding, and cards already
 * at the copy cap. ProcessLevelledUpCards then flags level-ups for the pack-opening overlay, and
 * AddContentsToInventory adds the copies or pays coins, with owned-card changes written through
 * SaveMngr.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LitJson;


namespace card
{
  //
  // Description:
  //
  public class Database
  {
    /// <summary>
    /// Exclusive upper bound for System.Random.Next, so every roll made with m_minRoll falls in
    /// 1..1000 inclusive; pack content ranges and rarity distribution ranges are compared against
    /// that value.
    /// </summary>
    private const int           m_maxRoll = 1001;
    private const int           m_minRoll = 1;
    /// <summary>
    /// Rarity definitions keyed by their type id; card infos and pack guarantees refer to rarities
    /// by this id.
    /// </summary>
    private Dictionary<int, RarityInfo> m_pmapRarityInfo;
    
    /// <summary>
    /// Static card definitions keyed by card number, filled by LoadData; AddCardInfo throws if two
    /// definitions share a number.
    /// </summary>
    private Dictionary<int, CardInfo>   m_pmapCardInfo;
    
    /// <summary>
    /// Cards the player owns, keyed by card number; a number is absent until its first copy is
    /// added or loaded from the save.
    /// </summary>
    private Dictionary<int, CardInstance> m_pmapCards;
    
    /// <summary>
    /// Copies required for each level, indexed by level minus one, so entry 0 is level 1 and holds
    /// 0; later entries must increase strictly.
    /// </summary>
    private int[]                       m_aLevelInfo;
    /// <summary>
    /// Length of m_aLevelInfo, which also serves as the maximum card level.
    /// </summary>
    private int                         m_uiNumLevelInfo;
    private bool                        m_bDidLevelUp = false;

    /// <summary>
    /// Packs keyed by pack id, rebuilt by LoadPacks.
    /// </summary>
    private Dictionary<int, Pack> m_pmapPacks;
  
    public delegate void UpdateCardssDelegate();
    /// <summary>
    /// Raised by LoadSavedCard once for each saved entry it processes, before that entry's instance
    /// is updated.
    /// </summary>
    public event UpdateCardssDelegate updateCards;
    /// <summary>
    /// Starts with the one-entry level table [0], so until LoadData extends it the maximum level is
    /// 1 and no copies are required.
    /// </summary>
    private Database()
    {
      m_pmapRarityInfo    = new Dictionary<int, RarityInfo>();
      m_pmapCardInfo      = new Dictionary<int, CardInfo>();
      m_pmapCards         = new Dictionary<int, CardInstance>();

      m_uiNumLevelInfo    = 1;
      m_aLevelInfo        = new int[m_uiNumLevelInfo];
      m_aLevelInfo[ 0 ]   = 0;

      m_pmapPacks     = new Dictionary<int, Pack>();
    }
    
    // Singleton Declarations
    private static Database   s_pSingletonInstance = null;

    /// <summary>
    /// Creates the singleton only if none exists; repeated calls keep the same instance and its
    /// loaded data.
    /// </summary>
    public static void Create()
    {
      if ( s_pSingletonInstance == null )
      {
        s_pSingletonInstance = new Database();
      }
    }

    /// <summary>
    /// Dropping the reference means the next Instance call builds an empty database, which then
    /// needs LoadData, LoadPacks and LoadSavedCard again.
    /// </summary>
    public static void Destroy()
    {
      if ( s_pSingletonInstance != null )
      {
        s_pSingletonInstance = null;
      }
    }

    /// <summary>
    /// Creates the singleton on demand, so callers never receive null.
    /// </summary>
    public static Database Instance()
    {
      Create();

      return s_pSingletonInstance;
    }

    ~Database()
    {

    }

    public void ClearPacks()
    {
      m_pmapPacks.Clear();
    }

    /// <summary>
    /// Builds one Pack from its XML entry and registers it under p_uiID; Dictionary.Add throws if
    /// that id is already present, which is why LoadPacks clears the packs first. The icon name is
    /// always the empty string.
    /// </summary>
    public Pack AddPack(PackDataXml.PackInfo p_packXmlInfo, string p_strName, string p_strDescription, int p_uiID)
    {
      int uiID                        = p_uiID;
      string strImageName   = string.Empty;
      string strName        = p_strName;              
      {
        D.assert(!(strName == null));
      }

      string strDescription = p_strDescription; 
      {
        D.assert(!(strDescription == null));
      }
      string strIconName      = strImageName;           
      {
        D.assert(!(strIconName == null));
      }

      Pack pNew = new Pack();
      pNew.InitPack(uiID, strName, strDescription, strIconName);
      
      PackDataXml.PackInfo pPackInfo = p_packXmlInfo;

      // Price and currency are read from the XML object, which LoadPacks has already overwritten
      // with the values from the saved file.
      pNew.m_price = pPackInfo.price;
      pNew.m_currency_name = pPackInfo.currency_name;

      // Only the first content entry is read, so each pack gets a single roll range, card count
      // and boost count.
      int iMinRoll            = pPackInfo.contentInfo[0].minRoll;
      int iMaxRoll            = pPackInfo.contentInfo[0].maxRoll;
      int iCards              = pPackInfo.contentInfo[0].cards;
      int iBoosts             = pPackInfo.contentInfo[0].boosts;
      
      PackContent pContents   = new PackContent();
      
      pContents.InitPackContent(iMinRoll, iMaxRoll, iCards, iBoosts);
      
      pNew.m_plContents.Add(pContents);

      // Maps guarantee strings to rarity type ids. Any type other than "boost" counts as a card
      // guarantee. For cards, legendary, rare, uncommon and common map to 3, 2, 1 and 0; for
      // boosts, every rarity except common maps to 1. Example: type "card" with rarity "rare"
      // gives PGT_CARD with id 2.
      for (int i = 0; i < pPackInfo.guaranteeInfo.Length; ++i)
      {
        int iNum              = pPackInfo.guaranteeInfo[i].num;
        string strType          = pPackInfo.guaranteeInfo[i].type;
        string strRarity        = pPackInfo.guaranteeInfo[i].rarity;

        PackGuaranteeType eType = PackGuaranteeType.PGT_CARD;
        if (string.Equals(strType, "card"))
        {
          eType = PackGuaranteeType.PGT_CARD;
        }
        else if (string.Equals(strType, "boost"))
        {
          eType = PackGuaranteeType.PGT_BOOST;
        }

        int iRarityID = -1;
        if (string.Equals(strRarity, "legendary"))
        {
          if (eType == PackGuaranteeType.PGT_CARD)
          {
            iRarityID = 3;
          }
          else
          {
            iRarityID = 1;
          }
        }
        else if (string.Equals(strRarity, "rare"))
        {
          if (eType == PackGuaranteeType.PGT_CARD)
          {
            iRarityID = 2;
          }
          else
          {
            iRarityID = 1;
          }
        }
        else if (string.Equals(strRarity, "uncommon"))
        {
          if (eType == PackGuaranteeType.PGT_CARD)
          {
            iRarityID = 1;
          }
          else
          {
            iRarityID = 1;
          }

        }
        else if ( string.Equals( strRarity, "common" ) )
        {
          if ( eType == PackGuaranteeType.PGT_CARD )
          {
            iRarityID = 0;
          }
          else
          {
            iRarityID = 0;
          }
        }
        // Any other rarity string leaves the id at -1; the assert flags it, but the guarantee is
        // still added with that id.
        D.assert(iRarityID != -1, "iRarityID != -1");

        PackGuarantee pGuarantee = new PackGuarantee();
        pGuarantee.InitPackGuarantee(iNum, iRarityID, eType);

        pNew.m_plGuarantees.Add(pGuarantee);
      }

      m_pmapPacks.Add(pNew.m_uiID, pNew);

      return pNew;
    }

    public Dictionary<int, Pack> GetPacks()
    {
      return m_pmapPacks;
    }

    /// <summary>
    /// Decides whether one more copy of a card would be wasted. An owned card already at the top
    /// level is capped. Otherwise, copies owned plus copies of the same number picked earlier in
    /// this roll are compared with the requirement for the top level. Example: with table [0,4,9],
    /// 7 owned and 2 already picked gives 9, so the card is capped. An unowned card counts only the
    /// earlier picks.
    /// </summary>
    private bool IsCardMaxedOut(CardInstance p_pCard, int p_uiCardID, List<int> p_plCardNumbers_Out)
    {
      bool isMaxedOut = false;

      if (p_pCard != null)
      {
        if (p_pCard.GetLevel() == m_uiNumLevelInfo)
        {
          isMaxedOut = true;
        }
        else
        {
          int iOwned = p_pCard.GetNumCopiesOwned();
          int iNumEquals = 0;
          for (int i = 0; i < p_plCardNumbers_Out.Count; ++i)
          {
            if (p_plCardNumbers_Out[i] == p_pCard.GetCardInfo().GetNumber())
            {
              iNumEquals++;
            }
          }

          int iSum = iOwned + iNumEquals;
          // The last table entry is the copy count needed for the maximum level.
          if (iSum >= m_aLevelInfo[m_uiNumLevelInfo - 1])
          {
            isMaxedOut = true;
          }
        }
      }
      else
      {
        int iNumEquals = 0;
        for (int i = 0; i < p_plCardNumbers_Out.Count; ++i)
        {
          if (p_plCardNumbers_Out[i] == p_uiCardID)
          {
            iNumEquals++;
          }
        }
        if (iNumEquals >= m_aLevelInfo[m_uiNumLevelInfo - 1])
        {
          isMaxedOut = true;
        }
      }

      return isMaxedOut;
    }

    /// <summary>
    /// Sends a chosen card number into the normal list or, if capped, into the capped list; each
    /// chosen number lands in exactly one of them.
    /// </summary>
    private void PickCard(int p_iCardID, RarityInfo p_pRarity, System.Random p_pRand, ref List<int> p_plCardNumbers_Out, ref List<int> p_plMaxCardNumbers_Out)
    {
      CardInstance pCard = null;
      bool isMaxedOut = false;
      // -1 means no card was chosen, so no instance is looked up and the card is treated as
      // unowned.
      if (p_iCardID != -1)
      {
        pCard = GetCard(p_iCardID);

      }
      if (!IsCardMaxedOut(pCard, p_iCardID, p_plCardNumbers_Out))
      {
        p_plCardNumbers_Out.Add(p_iCardID);
      }
      else
      {
        p_plMaxCardNumbers_Out.Add(p_iCardID);
      }

    }

    /// <summary>
    /// Picks one card of the given rarity, uniformly among the cards whose number is not already in
    /// either output list, so one roll never holds the same card twice. If every card of that
    /// rarity is taken, nothing is added and the output ends up one card shorter.
    /// </summary>
    private void PickRandomCard(RarityInfo p_pRarity, System.Random p_pRand, ref List<int> p_plCardNumbers_Out, ref List<int> p_plMaxCardNumbers_Out)
    {
      List<int> plCards = new List<int>();

      // Find the cards that have the rarity we are looking for,
      //  and add them to the possible list of cards to return
      foreach (KeyValuePair<int, CardInfo> kvPair in m_pmapCardInfo)
      {
        CardInfo pCardInfo = kvPair.Value;

        // Compares the card's rarity type id with the requested rarity's id.
        if (pCardInfo.GetRarityTypeID() == p_pRarity.GetTypeID())
        {
          int iNum = pCardInfo.GetNumber();

          bool shouldAddCard = true;

          // Make sure we aren't adding double cards 
          foreach (int selectedCardID in p_plCardNumbers_Out)
          {
            if (iNum == selectedCardID)
            {
              shouldAddCard = false;
              Debug.LogError("SELECTED ALREADY");
            }
          }

          foreach (int cardID in p_plMaxCardNumbers_Out)
          {
            if (iNum == cardID)
            {
              shouldAddCard = false;
              Debug.LogError("SELECTED MAX ALREADY");

            }
          }

          if (shouldAddCard)
          {
            plCards.Add(iNum);
          }

        }
      }

      bool isNoCardsValid = false;
      if (plCards.Count <= 0)
      {
        isNoCardsValid = true;
      }

      // Get a random card from the list
      int iRand = p_pRand.Next(0, plCards.Count);

      // Next was already called with the candidate count; for a count of 0 it returns 0, and that
      // value is discarded by the early return below.
      int iSelectedCardID = -1;
      if (!isNoCardsValid)
      {
        iSelectedCardID = plCards[(iRand)];
      }
      else
      {
        return;
      }

      PickCard(iSelectedCardID, p_pRarity, p_pRand, ref p_plCardNumbers_Out, ref p_plMaxCardNumbers_Out);
    }

    /// <summary>
    /// Collects every boost number whose rarity equals p_eRarity and returns one uniformly, using
    /// the caller's generator; returns -1 when none match.
    /// </summary>
    private int PickRandomBoost(boost.BoostRarity p_eRarity, System.Random p_pRand)
    {
      int iBoostID = -1;

      List<int> plBoosts = new List<int>();

      Dictionary<int, boost.BoostInfo> mapAllBoosts = boost.Database.Instance().GetAllBoostInfo();

      foreach (KeyValuePair<int, boost.BoostInfo> kvPair in mapAllBoosts)
      {
        boost.BoostInfo pBoostInfo = kvPair.Value;

        if (pBoostInfo.m_eRarity == p_eRarity)
        {
          plBoosts.Add(pBoostInfo.m_iNumber);
        }
      }

      D.assert(plBoosts.Count > 0);

      if (plBoosts.Count <= 0)
      {
        return -1;
      }

      int iRand = p_pRand.Next(0, plBoosts.Count);

      iBoostID = plBoosts[iRand];

      return iBoostID;
    }

    /// <summary>
    /// Same selection as the private overload, but creates a new System.Random on each call.
    /// </summary>
    public int PickRandomBoost(boost.BoostRarity p_eRarity)
    {
      int iBoostID = -1;

      List<int> plBoosts = new List<int>();

      Dictionary<int, boost.BoostInfo> mapAllBoosts = boost.Database.Instance().GetAllBoostInfo();

      foreach (KeyValuePair<int, boost.BoostInfo> kvPair in mapAllBoosts)
      {
        boost.BoostInfo pBoostInfo = kvPair.Value;

        if (pBoostInfo.m_eRarity == p_eRarity)
        {
          plBoosts.Add(pBoostInfo.m_iNumber);
        }
      }

      D.assert(plBoosts.Count > 0);

      if (plBoosts.Count <= 0)
      {
        return -1;
      }

      System.Random pRand = new System.Random();
      int iRand = pRand.Next(0, plBoosts.Count);

      iBoostID = plBoosts[iRand];

      return iBoostID;
    }

    /// <summary>
    /// Appends p_iNum values drawn with UnityEngine.Random.Range, whose integer overload excludes
    /// the upper bound, so each value lies between 1 and the boost count inclusive. Example: with 6
    /// boosts, values range over 1..6. Rarity is ignored, repeats are possible, and the list is
    /// appended to without being cleared.
    /// </summary>
    public void PickRandomBoost(int p_iNum, ref List<int> p_plBoost_Out)
    {
      Dictionary<int, boost.BoostInfo> mapAllBoosts = boost.Database.Instance().GetAllBoostInfo();

      int lowerRange = 1;
      int higherRange = mapAllBoosts.Count + 1;

      for(int i = 0; i < p_iNum; ++i)
      {
        int num = UnityEngine.Random.Range(lowerRange, higherRange);
        p_plBoost_Out.Add(num);
      }
    }

    /// <summary>
    /// Returns false if either list is null; otherwise empties both so the picks start from
    /// nothing. The asserts flag non-empty input, but the code still goes on by clearing it.
    /// </summary>
    private static bool ValidateLists(ref List<int> p_plCardNumbers_Out, ref List<int> p_plBoostIDs_Out)
    {
      D.assert(p_plCardNumbers_Out != null && p_plCardNumbers_Out.Count == 0);
      if (p_plCardNumbers_Out == null)
      {
        return false;
      }
      else if (p_plCardNumbers_Out.Count > 0)
      {
        p_plCardNumbers_Out.Clear();
      }

      D.assert(p_plBoostIDs_Out != null && p_plBoostIDs_Out.Count == 0);
      if (p_plBoostIDs_Out == null)
      {
        return false;
      }
      else if (p_plBoostIDs_Out.Count > 0)
      {
        p_plBoostIDs_Out.Clear();
      }

      return true;
    }

    /// <summary>
    /// Commits picked contents. Each normal card goes through AddCard, which records it with
    /// SaveMngr, creates or grows the instance and saves. Each capped card instead pays its
    /// rarity's coin value. Example: two capped cards of a rarity worth 50 coins add 100 coins. The
    /// final save writes the currency changes.
    /// </summary>
    public void AddContentsToInventory(List<int> p_lCardContents, List<int> p_lMaxCardContents)
    {
      List<int> lAddedCards = new List<int>();
      var database = Instance();

      for (int i = 0; i < p_lCardContents.Count; i++)
      {
        if (database.AddCard(p_lCardContents[i]))
        {
          lAddedCards.Add( p_lCardContents[i] );
        }
      }

      for ( int i = 0; i < p_lMaxCardContents.Count; i++ )
      {
        // Clears the flag that AddCard sets when a copy brings a card to its last required count.
        database.GetCard( p_lMaxCardContents[i] ).WasPreviouslyLevelMax = false;
        var maxValue = database.GetCardInfo( p_lMaxCardContents[i] ).GetRarityInfo().GetCoinValue();
        SaveMngr.Instance.AddCurrency( Currency.eCOINS, maxValue );
      }

      SaveMngr.Instance.SavePlayerData();
    }

    /// <summary>
    /// Fills the pack-opening overlay's per-slot level-up flags: one slot per normal card in list
    /// order, then one per capped card, which is always flagged true. CardLevelledUp adds a trial
    /// copy and removes it again, so owned counts do not change and the answer describes what the
    /// next copy would do. Called before AddContentsToInventory, it therefore predicts the
    /// level-ups the pack will cause. The overlay array must hold at least the two list counts
    /// combined.
    /// </summary>
    public void ProcessLevelledUpCards( List<int> p_lCardContents, List<int> p_lMaxCardContents )
    {
      List<int> lLevelledUpCards = new List<int>();
      int numCardContents = 0;
      for ( int i = 0; i < p_lCardContents.Count; i++ )
      {
        if ( Instance().CardLevelledUp( p_lCardContents[i] ) )
        {
          lLevelledUpCards.Add( p_lCardContents[i] );
          BaseCanvas<CardPackOpenOverlay>.Instance.m_lBIsCardLevelUp[numCardContents] = true;
        }
        else
        {
          BaseCanvas<CardPackOpenOverlay>.Instance.m_lBIsCardLevelUp[numCardContents] = false;
        }
        numCardContents++;
      }

      for ( int i = 0; i < p_lMaxCardContents.Count; i++ )
      {
        BaseCanvas<CardPackOpenOverlay>.Instance.m_lBIsCardLevelUp[numCardContents] = true;
        numCardContents++;
      }
    }

    /// <summary>
    /// Rolls the contents of one pack. A roll of 1..1000 selects the content entry whose inclusive
    /// range holds it. Card guarantees are filled first with their fixed rarity, then each
    /// remaining slot rolls its own rarity by distribution range. Both output lists are cleared
    /// first. Example: a content of 5 cards with one guarantee of 1 rare card yields 1 rare pick,
    /// then 4 picks with rolled rarities.
    /// </summary>
    public void PickPackContents(int p_uiPackID_In, ref List<int> p_plCardNumbers_Out, ref List<int> p_plMaxCardNumbers_Out)
    {
      if (!ValidateLists(ref p_plCardNumbers_Out, ref p_plMaxCardNumbers_Out))
      {
        return;
      }

      System.Random pRand = new System.Random();

      Pack pPack = null;
      if (m_pmapPacks != null && m_pmapPacks.Count > 0)
      {
        m_pmapPacks.TryGetValue(p_uiPackID_In, out pPack);
      }

      int iRandContents = pRand.Next(card.Database.m_minRoll, card.Database.m_maxRoll);

      PackContent pContent = null;
      for (int i = 0; i < pPack.m_plContents.Count; ++i)
      {
        PackContent pCurContent = pPack.m_plContents[i];

        if( iRandContents >= pCurContent.m_uiMinRoll && iRandContents <= pCurContent.m_uiMaxRoll)
        {
          pContent = pCurContent;
          break;
        }

      }

      // A roll outside every content range asserts and returns with both lists empty.
      if(pContent == null)
      {
        D.assert(!(pContent == null));
        return;
      }

      // The target size counts normal and capped picks together.
      int iNumToReserve = pContent.m_uiNumCards;

      int iNumReserved = 0;

      // Fill the guarantees
      for (int i = 0; i < pPack.m_plGuarantees.Count; ++i)
      {
        PackGuarantee pGuarantee = pPack.m_plGuarantees[i];

        // Only card guarantees are filled here; boost guarantees are passed over.
        if (pGuarantee.m_eType == PackGuaranteeType.PGT_CARD)
        {
          int iNumCardsReserved = pGuarantee.m_uiNum;

          int iGuaranteedRarityID = pGuarantee.m_eRarityID;

          RarityInfo pRarity = null;
          // Finds the guaranteed rarity by scanning for a matching type id and takes the first
          // match.
          foreach (KeyValuePair<int, RarityInfo> kvPair in m_pmapRarityInfo)
          {
            RarityInfo pCurRarity = kvPair.Value;

            D.assert(pCurRarity != null);
            if (pCurRarity == null)
            {
              continue;
            }

            if(pCurRarity.GetTypeID() == iGuaranteedRarityID)
            {
              pRarity = pCurRarity;
              break;
            }
          }

          if (pRarity == null)
          {
            D.assert(!(pRarity == null));
            continue;
          }

          for (int j = 0; j < iNumCardsReserved; ++j)
          {
            PickRandomCard(pRarity, pRand, ref p_plCardNumbers_Out, ref p_plMaxCardNumbers_Out);
          }
        }

        // Recomputed after each guarantee as the total picks so far, so a guarantee pick that
        // found no free card is made up by the random fill below.
        iNumReserved = (p_plCardNumbers_Out.Count + p_plMaxCardNumbers_Out.Count);
      }

      // Fill up the rest of the cards
      for (int i = 0; i < (iNumToReserve - iNumReserved); ++i)
      {
        // Each remaining slot rolls 1..1000 and takes the first rarity whose inclusive min..max
        // distribution holds the roll; if ranges overlapped, the dictionary's enumeration order
        // would decide. A roll that no rarity covers asserts, and that slot stays empty.
        int iRandRarity = pRand.Next(card.Database.m_minRoll, card.Database.m_maxRoll);

        RarityInfo pRarity = null;

        foreach (KeyValuePair<int, RarityInfo> kvPair in m_pmapRarityInfo)
        {
          RarityInfo pCurRarity = kvPair.Value;

          D.assert(pCurRarity != null);
          if (pCurRarity == null)
          {
            continue;
          }

          if( iRandRarity >= pCurRarity.GetMinDistribution() && iRandRarity <= pCurRarity.GetMaxDistribution())
          {
            pRarity = pCurRarity;
            break;
          }
        }

        if (pRarity == null)
        {
          D.assert(!(pRarity == null));
          continue;
        }

        PickRandomCard(pRarity, pRand, ref p_plCardNumbers_Out, ref p_plMaxCardNumbers_Out);
      }
    }

    /// <summary>
    /// Builds rarities, then the level table, then card definitions from CardDataXml. Rarities come
    /// first because card rarity names are resolved against the rarities already added.
    /// </summary>
    public void LoadData()
    {
      CardDataXml pCardData = CardDataXml.Load();
      CardDataXml.RarityInfo[] aRarityInfoXml = pCardData.rarityInfo;
      CardDataXml.BoostInfo[] aBoostInfoXml = pCardData.boostInfo;
      CardDataXml.CardInfo[] aCardInfoXml = pCardData.cardInfo;

      int uiNumRarities = aRarityInfoXml.Length;
      int uiNumBoosts = aBoostInfoXml.Length;
      int uiNumCards = aCardInfoXml.Length;
      

      // Rarity is a struct, so the array elements can be filled in place without constructing each
      // one.
      Rarity[] aRarities = new Rarity[aRarityInfoXml.Length];
      for (int i = 0; i < uiNumRarities; ++i)
      {
        aRarities[i].type = aRarityInfoXml[i].type;
        aRarities[i].minRoll = aRarityInfoXml[i].minRoll;
        aRarities[i].maxRoll = aRarityInfoXml[i].maxRoll;
        aRarities[i].coinValue = aRarityInfoXml[i].coinValue;
      }

      // ADD RARITY INFO
      for (int i = 0; i < uiNumRarities; ++i)
      {
        // The array index is passed as the rarity's first constructor argument, so rarities follow
        // their XML order.
        AddRarityInfo(new RarityInfo(i, aRarities[i].minRoll, aRarities[i].maxRoll, aRarities[i].coinValue, aRarities[i].type));
      }

      // Boost type names in XML order; a card boost's type id becomes its position in this list.
      string[] aBoostTypes = new string[uiNumBoosts];
      for (int i = 0; i < uiNumBoosts; ++i)
      {
        aBoostTypes[i] = aBoostInfoXml[i].type;
      }

      List<string> plBoostTypes = new List<string>();
      for (int i = 0; i < uiNumBoosts; ++i)
      {
        plBoostTypes.Add(aBoostTypes[i]);
      }

      CardInformation levelTable = new CardInformation();
      // Levels above 1 take their copy requirements from reqLevel, read at level minus two. Level
      // 2 needs 4 copies and level 3 needs 9, so with a maximum of 3 the table becomes [0,4,9].
      levelTable.init(Constants.CARD_LEVEL_MAX, 4, 9);

      // Levels are set in ascending order because SetNumCardsRequiredForLevel grows the table one
      // level at a time and checks that each entry is above the previous one.
      for (int i = 2; i <= levelTable.maxLevel; ++i)
      {
        SetNumCardsRequiredForLevel(i, levelTable.reqLevel[i - 2]);
      }

      Card[] aCards = new Card[uiNumCards];

      for (int i = 0; i < uiNumCards; ++i)
      {
        Card pCard = new Card();

        pCard.name = aCardInfoXml[i].name;
        pCard.desc = aCardInfoXml[i].desc;
        pCard.number = aCardInfoXml[i].number;
        pCard.rarity = aCardInfoXml[i].rarity;

        pCard.art = aCardInfoXml[i].art;
        pCard.fmt = aCardInfoXml[i].fmt;

        // Every card gets exactly CARD_BOOST_COUNT boost slots; slots beyond the XML's boosts keep
        // an empty name, level 0 and value 0.
        for (int j = 0; j < Constants.CARD_BOOST_COUNT; ++j)
        {
          int numBoosts = aCardInfoXml[i].boosts.Length;
          
          BoostInfo pBoost;
          pBoost.name = string.Empty;
          pBoost.level = 0;
          pBoost.value = 0.0f;
          if (j < numBoosts)
          {
            pBoost.name = aCardInfoXml[i].boosts[j].type;
            pBoost.level = aCardInfoXml[i].boosts[j].level;
            pBoost.value = aCardInfoXml[i].boosts[j].value;
          }

          pCard.boosts[j] = pBoost;
        }

        aCards[i] = pCard;
      }

      // Add cards
      for (int i = 0; i < uiNumCards; ++i)
      {
        string strName = aCards[i].name;
        string strDesc = aCards[i].desc;
        int uiNum = aCards[i].number;
        string strArt = aCards[i].art;
        string strFmt = aCards[i].fmt;

        string strRarity = aCards[i].rarity;
        int uiRarityTypeID = 0;

        int iRarityTypeID = 0;

        // The card's rarity string is matched against rarity names; with no match, the type id
        // stays 0.
        foreach (KeyValuePair<int, RarityInfo> kvPair in m_pmapRarityInfo)
        {
          iRarityTypeID = kvPair.Key;
          string strCurName = kvPair.Value.GetName();

          if (string.Equals(strCurName, strRarity))
          {
            uiRarityTypeID = iRarityTypeID;
            break;
          }
        }

        List<CardBoostInfo> plCardBoostInfo = new List<CardBoostInfo>();
        // Builds one CardBoostInfo for each boost type, reading the card's boost slots by
        // position; a slot whose name matches no type, such as an empty padded slot, gets type 0.
        for (int j = 0; j < uiNumBoosts; ++j)
        {
          string boostType = aCards[i].boosts[j].name;
          int uiBoostType = 0;
          for (int k = 0; k < plBoostTypes.Count; ++k)
          {
            if (string.Equals(boostType, plBoostTypes[k]))
            {
              uiBoostType = k;
              break;
            }
          }

          int uiBoostLevel = aCards[i].boosts[j].level;
          float fBoostValue = aCards[i].boosts[j].value;

          plCardBoostInfo.Add(new CardBoostInfo(uiBoostType, fBoostValue, uiBoostLevel, boostType));
        }

        AddCardInfo(new CardInfo(uiNum, plCardBoostInfo, uiRarityTypeID, strArt, strName, strDesc, strFmt));
        plCardBoostInfo.Clear();
      }

      plBoostTypes.Clear();

    }

    /// <summary>
    /// Returns the rarity for a type id, or null when the id is unknown or nothing is loaded;
    /// TryGetValue keeps a miss from throwing.
    /// </summary>
    public RarityInfo GetRarityInfo(int p_uiRarityTypeID)
    {
      RarityInfo pResult = null;

      D.assert(m_pmapRarityInfo != null, "card::Database::Rarity -- Rarity Info dictionary being used before being created");
      if (m_pmapRarityInfo != null && m_pmapRarityInfo.Count > 0)
      {
        m_pmapRarityInfo.TryGetValue(p_uiRarityTypeID, out pResult);
      }

      D.assert(!(pResult == null), "card::Database::Rarity -- Could not find the requested Rarity Info");
      return pResult;
    }

    /// <summary>
    /// Dictionary.Add throws if two rarities share a type id.
    /// </summary>
    private void AddRarityInfo(RarityInfo p_pRarityInfo)
    {
      D.assert(m_pmapRarityInfo != null, "card::Database::Rarity -- Rarity Info dictionary being used before being created");
      if (m_pmapRarityInfo != null)
      {
        D.assert(p_pRarityInfo != null, "card::Database::Rarity -- New Rarity Info cannot be NULL");
        if (p_pRarityInfo != null)
        {
          m_pmapRarityInfo.Add(p_pRarityInfo.GetTypeID(), p_pRarityInfo);
        }
      }
    }

    /// <summary>
    /// Uses the indexer rather than TryGetValue, so an unknown number in a non-empty map throws
    /// KeyNotFoundException instead of returning null.
    /// </summary>
    public CardInfo GetCardInfo(int p_uiCardNumber)
    {
      CardInfo pResult = null;

      D.assert(m_pmapCardInfo != null, "card::Database::Card -- Card Info dictionary being used before being created");
      if (m_pmapCardInfo != null && m_pmapCardInfo.Count > 0)
      {
        pResult = m_pmapCardInfo[p_uiCardNumber];
      }

      D.assert(pResult != null, "card::Database::Card -- Could not find the requested Card Info");
      return pResult;
    }

    public Dictionary<int, CardInfo> GetCardInfo()
    {
      return m_pmapCardInfo;
    }

    /// <summary>
    /// Counts card definitions, not owned cards; GetUnobtainedCardsList treats this count as the
    /// highest card number.
    /// </summary>
    public int GetNumCards()
    {
      return m_pmapCardInfo.Count;
    }

    private void AddCardInfo(CardInfo p_pCardInfo)
    {
      D.assert(m_pmapCardInfo != null, "card::Database::Card -- Card Info dictionary being used before being created");
      if (m_pmapCardInfo != null)
      {
        D.assert(p_pCardInfo != null, "card::Database::Card -- New Card Info cannot be NULL");
        if (p_pCardInfo != null)
        {
          m_pmapCardInfo.Add(p_pCardInfo.GetNumber(), p_pCardInfo);
        }
      }
    }

    /// <summary>
    /// Returns the copies needed to reach a level: 0 for level 1 or below and for levels past the
    /// table, otherwise the table entry. Example: with table [0,4,9], level 3 returns 9.
    /// </summary>
    public int GetNumCardsRequiredForLevel(int p_uiLevel)
    {
      int iResult = 0;

      if (p_uiLevel > 1)
      {
        D.assert(m_aLevelInfo != null, "card::Database::NumCardsRequiredForLevel -- Level Info being used before being created");
        if (m_aLevelInfo != null)
        {
          D.assert(p_uiLevel <= m_uiNumLevelInfo, "card::Database::NumCardsRequiredForLevel -- Level Info has not been set for that Level");
          if (p_uiLevel <= m_uiNumLevelInfo)
          {
            iResult = m_aLevelInfo[p_uiLevel - 1];
          }
        }
      }

      return iResult;
    }

    /// <summary>
    /// Stores the copy requirement for a level, growing the table when the level exceeds its
    /// length. The old values are copied into a zeroed array of length p_uiLevel, and that length
    /// becomes the new maximum level. Example: [0], then level 2 with 4 gives [0,4], then level 3
    /// with 9 gives [0,4,9]. Skipping a level leaves a 0 that fails the strictly increasing check,
    /// so levels must be set in order.
    /// </summary>
    private void SetNumCardsRequiredForLevel(int p_uiLevel, int p_uiNumRequiredCards)
    {
      D.assert(p_uiLevel != 1, "card::Database::SetNumCardsRequiredForLevel -- The Num Cards required for Level 1 is 0. Why are you setting that?");
      D.assert(p_uiLevel > 0, "card::Database::SetNumCardsRequiredForLevel -- Level must be > 0");
      if (p_uiLevel > 0)
      {
        D.assert(m_aLevelInfo != null, "card::Database::SetNumCardsRequiredForLevel -- Level Info being used before being created");
        if (m_aLevelInfo != null)
        {
          D.assert(m_aLevelInfo[p_uiLevel - 1 - 1] < p_uiNumRequiredCards, "card::Database::SetNumCardsRequiredForLevel -- Level Info for the current Level must be higher than the previous Level");
          if (p_uiLevel > m_uiNumLevelInfo)
          {
            int[] pTemp = new int[m_uiNumLevelInfo];

            for (int i = 0; i < m_uiNumLevelInfo; ++i)
            {
              pTemp[i] = m_aLevelInfo[i];
            }

            int uiNewSize = p_uiLevel;
            m_aLevelInfo = null;

            m_aLevelInfo = new int[uiNewSize];
            D.assert(m_aLevelInfo != null, "card::Database::SetNumCardsRequiredForLevel -- Could not allocate Level Info list");
            for (int i = 0; i < uiNewSize; ++i)
            {
              m_aLevelInfo[i] = 0;
            }

            for (int i = 0; i < m_uiNumLevelInfo; ++i)
            {
              m_aLevelInfo[i] = pTemp[i];
            }

            m_uiNumLevelInfo = uiNewSize;

            pTemp = null;
          }

          m_aLevelInfo[p_uiLevel - 1] = p_uiNumRequiredCards;

          // Checks after every write that the whole table is strictly increasing.
          for (int i = 0; i < m_uiNumLevelInfo; ++i)
          {
            if (i > 0)
            {
              D.assert(m_aLevelInfo[i - 1] < m_aLevelInfo[i], "card::Database::SetNumCardsRequiredForLevel -- Level Info for a previous Level must be lower than the next Level");
            }
          }
        }
      }
    }

    /// <summary>
    /// The maximum level equals the number of table entries.
    /// </summary>
    public int GetMaxLevel()
    {
      int iResult = 0;

      D.assert(m_aLevelInfo != null && m_uiNumLevelInfo > 0, "card::Database::MaxLevel -- Level Info being used before being created");
      iResult = m_uiNumLevelInfo;

      return iResult;
    }

    /// <summary>
    /// Sets the equip slot to -1 on every owned card that holds p_iEquippedSlot; nothing is saved
    /// here.
    /// </summary>
    public void UnequipCard(int p_iEquippedSlot)
    {
      int iCardNumber = -1;
      foreach (KeyValuePair<int, CardInstance> kvPair in m_pmapCards)
      {
        if (kvPair.Value.GetEquip() == p_iEquippedSlot)
        {
          iCardNumber = kvPair.Key;
          kvPair.Value.SetEquip(-1);
        }
      }
    }

    /// <summary>
    /// Rebuilds owned instances from SaveMngr's map of card number to copy count. The loop works on
    /// a copy of that map, and the key and value lists come from the same dictionary, so their
    /// positions line up. Card numbers of 25 and above are skipped. Player data is saved after all
    /// entries are processed.
    /// </summary>
    public void LoadSavedCard()
    {
      Dictionary<int, int> cards = new Dictionary<int, int>( SaveMngr.Instance.GetCards() );
      List<int> keys = cards.Keys.ToList();
      List< int > values = cards.Values.ToList();

      for ( int x = 0; x < keys.Count; x++ )
      {
        if ( keys[x] >= 25 )
        {
          continue;
        }
        if ( updateCards != null )
        {
          updateCards.Invoke();
        }

        D.assert( m_pmapCardInfo != null, "card::Database::AddCard -- Card Info dictionary being used before being created" );
        CardInstance pCurCard = GetCard( keys[x] );

        D.assert( m_pmapCards != null, "card::Database::AddCard -- Card Instance dictionary being used before being created" );
        if ( m_pmapCards != null )
        {
          if ( pCurCard == null )
          {
            // A card not yet in memory takes its saved copy count.
            CardInstance pNewCard = new CardInstance( keys[x], 0, values[x], -1 );
            D.assert( pNewCard != null, "card::Database::AddCard -- Failed to allocate memory for new Card Instance" );

            CardInfo pCardInfo = pNewCard.GetCardInfo();
            D.assert( pCardInfo != null, "card::Database::AddCard -- Failed to find existing Card Info for new Card Instance" );

            if ( pNewCard != null && pCardInfo != null )
            {
              m_pmapCards.Add( pCardInfo.GetNumber(), pNewCard );
            }
          }
          else
          {
            // A card already in memory (a reload) takes the saved count too, keeping its slot.
            m_pmapCards[keys[x]] = new CardInstance( keys[x], pCurCard.UniqueInstanceID(), values[x], pCurCard.GetEquip() );
          }
        }
      }
      SaveMngr.Instance.SavePlayerData();
    }

    /// <summary>
    /// Records the copy with SaveMngr, then updates memory. An unowned card gets an instance with
    /// one copy, marked new; an owned card gains a copy. Returns true only when that copy raised
    /// the level, which is also reported to analytics. The player data is saved on every call. A
    /// new instance without card info is not stored.
    /// </summary>
    public bool AddCard( int p_uiCardNumber, int p_iEquippedSlot = -1 )
    {
      SaveMngr.Instance.AddCards( p_uiCardNumber );

      D.assert( m_pmapCardInfo != null, "card::Database::AddCard -- Card Info dictionary being used before being created" );
      bool didLevelUp = false;

      CardInstance pCurCard = GetCard(p_uiCardNumber);

      D.assert(m_pmapCards != null, "card::Database::AddCard -- Card Instance dictionary being used before being created");
      if (m_pmapCards != null)
      {
        if (pCurCard == null)
        {
          CardInstance pNewCard = new CardInstance(p_uiCardNumber, 0, 1, p_iEquippedSlot);
          pNewCard.IsNew = true;
          pNewCard.WasPreviouslyLevelMax = false;
          D.assert(pNewCard != null, "card::Database::AddCard -- Failed to allocate memory for new Card Instance");

          CardInfo pCardInfo = pNewCard.GetCardInfo();
          D.assert(pCardInfo != null, "card::Database::AddCard -- Failed to find existing Card Info for new Card Instance");

          if (pNewCard != null && pCardInfo != null)
          {
            m_pmapCards.Add(pCardInfo.GetNumber(), pNewCard);
          }
        }
        else
        {
          int iPrevLevel = pCurCard.GetLevel();
          pCurCard.IsNew = false;
          // True when the copies owned before this one are one short of the top level's
          // requirement, so this copy completes it. Example: with 9 required, owning 8 sets the
          // flag.
          pCurCard.WasPreviouslyLevelMax = (pCurCard.GetNumCopiesOwned() == (GetNumCardsRequiredForLevel(Constants.CARD_LEVEL_MAX) - 1));
          pCurCard.AddAnotherCopy();
          int iCurLevel = pCurCard.GetLevel();

          if (iPrevLevel != iCurLevel)
          {
            if (iCurLevel > iPrevLevel)
            {
              didLevelUp = true;
              Analytics.CardLeveledUp( pCurCard.GetCardInfo().GetNumber(), pCurCard.GetCardInfo().GetName() + " - " + pCurCard.GetCardInfo().GetRarityInfo().GetName(), iCurLevel );
            }
            else
            {
              D.assert(iCurLevel > iPrevLevel, "card::Database::AddCard -- Added another copy of a Card but it leveled down");
            }
          }
        }
      }

      GameServiceHelper.ReportCardUpgrade();
      SaveMngr.Instance.SavePlayerData();

      return didLevelUp;
    }

    /// <summary>
    /// Predicts whether one more copy would raise the level by adding a trial copy, reading the
    /// level and removing the copy again, so owned counts end unchanged. An unowned card returns
    /// false.
    /// </summary>
    public bool CardLevelledUp( int p_uiCardNumber )
    {
      D.assert( m_pmapCardInfo != null, "card::Database::AddCard -- Card Info dictionary being used before being created" );
      bool didLevelUp = false;

      CardInstance pCurCard = GetCard( p_uiCardNumber );

      D.assert( m_pmapCards != null, "card::Database::AddCard -- Card Instance dictionary being used before being created" );
      if ( m_pmapCards != null )
      {
        if ( pCurCard != null )
        {
          int iPrevLevel = pCurCard.GetLevel();
          pCurCard.AddAnotherCopy();
          int iCurLevel = pCurCard.GetLevel();
          pCurCard.DeductCopy();

          if ( iPrevLevel != iCurLevel )
          {
            if ( iCurLevel > iPrevLevel )
            {
              didLevelUp = true;
            }
            else
            {
              D.assert( iCurLevel > iPrevLevel, "card::Database::AddCard -- Added another copy of a Card but it leveled down" );
            }
          }
        }
      }

      return didLevelUp;
    }

    /// <summary>
    /// Returns the owned instance or null; nothing is created on a miss.
    /// </summary>
    public CardInstance GetCard(int p_uiCardNumber)
    {
      CardInstance pResult = null;

      D.assert(m_pmapCards != null, "card::Database::GetCard -- Card Instance dictionary being used before being created");
      if (m_pmapCards != null && m_pmapCards.Count > 0)
      {
        m_pmapCards.TryGetValue(p_uiCardNumber, out pResult);
      }

      return pResult;
    }

    public Dictionary<int, CardInstance> GetCards()
    {
      return m_pmapCards;
    }

    /// <summary>
    /// Empties the in-memory owned cards and asks SaveMngr to unequip slots 0, 1 and 2.
    /// </summary>
    public void ClearCards()
    {
      if(m_pmapCards != null)
      {
        m_pmapCards.Clear();
      }

      for(int i = 0; i < 3; ++i)
      {
        SaveMngr.Instance.UnequipCard(i);
      }
    }

    public int GetNumCardsOwned()
    {
      return m_pmapCards.Count;
    }

    /// <summary>
    /// Sums the boosts of equipped cards by effect type into p_plBoostsByType_Out, counting only
    /// boost entries whose level equals the card's current level. The first match of a type adds a
    /// new CardBoostInfo, so later sums change that object and not the card's definition. Example:
    /// two equipped cards with power boosts of 0.1 and 0.2 at their levels give one entry of 0.3.
    /// The list is cleared first.
    /// </summary>
    public void GetEquippedCardBoostTotalValues(ref List<CardBoostInfo> p_plBoostsByType_Out)
    {
      D.assert(p_plBoostsByType_Out != null, "card::Database::GetCardBoostTotalValues -- You need a pointer to a OOI::List<CardBoostInfo*>");
      if (p_plBoostsByType_Out == null)
      {
        return;
      }
      D.assert(p_plBoostsByType_Out.Count == 0, "card::Database::GetCardBoostTotalValues -- Pointer to OOI::List<CardBoostInfo*> param should not already have values in it");
      if (p_plBoostsByType_Out.Count != 0)
      {
        p_plBoostsByType_Out.Clear();
      }

      D.assert(m_pmapCards != null, "card::Database::GetCardBoostTotalValues -- Card Instance dictionary being used before being created");
      if( m_pmapCards == null || m_pmapCards.Count == 0)
      {
        return;
      }

      // Iterate over all of the cards in our deck
      foreach ( KeyValuePair<int, CardInstance> kvPair in m_pmapCards )
      {
        // Don't pick cards that aren't in the deck
        if (!kvPair.Value.IsEquipped())
        {
          continue;
        }

        int iLevel = kvPair.Value.GetLevel();

        CardInfo pInfo = kvPair.Value.GetCardInfo();

        Dictionary <string, CardBoostInfo> mapBoostInfo = pInfo.GetBoostInfo();
        if (mapBoostInfo == null || mapBoostInfo.Count == 0)
        {
          continue;
        }

        foreach (KeyValuePair<string, CardBoostInfo> kvPairBoostInfo in mapBoostInfo)
        {
          CardBoostInfo pBoostInfo = kvPairBoostInfo.Value;

          if (pBoostInfo.GetLevel() != iLevel)
          {
            continue;
          }

          int iBoostEffectTypeID = pBoostInfo.GetEffectTypeID();

          float fValue = pBoostInfo.GetEffectValue();

          string strName = pBoostInfo.GetName();

          int iBoostLevel = pBoostInfo.GetLevel();

          int index = -1;
          // Search the list to see if there is already a boost with this type
          for (int i = 0; i < p_plBoostsByType_Out.Count; ++i)
          {
            if (p_plBoostsByType_Out[i].GetEffectTypeID() == iBoostEffectTypeID)
            {
              index = i;
              break;
            }
          }
          
          if( index != -1)
          {
            float fTotalValue = p_plBoostsByType_Out[index].GetEffectValue();
            p_plBoostsByType_Out[index].SetEffectValue(fTotalValue + fValue);
          }
          else
          {
            p_plBoostsByType_Out.Add(new CardBoostInfo(iBoostEffectTypeID, fValue, iBoostLevel, strName));
          }

        }

      }
    }

    /// <summary>
    /// Applies the same equipped and current-level filter as the list overload, summing one effect
    /// type only; returns 0 when nothing matches.
    /// </summary>
    public float GetEquippedCardBoostTotalValues(int p_uiBoostType)
    {
      float fTotalValue = 0;

      D.assert(m_pmapCards != null, "card::Database::GetCardBoostTotalValues -- Card Instance dictionary being used before being created");
      if (m_pmapCards != null && m_pmapCards.Count > 0)
      {
        foreach (KeyValuePair<int, CardInstance> kvPair in m_pmapCards)
        {
          if (!kvPair.Value.IsEquipped())
          {
            continue;
          }

          int iLevel = kvPair.Value.GetLevel();
          CardInfo pInfo = kvPair.Value.GetCardInfo();

          Dictionary<string, CardBoostInfo> mapBoostInfo = pInfo.GetBoostInfo();
          if (mapBoostInfo == null || mapBoostInfo.Count == 0)
          {
            continue;
          }

          foreach (KeyValuePair<string, CardBoostInfo> kvPairBoostInfo in mapBoostInfo)
          {
            CardBoostInfo pBoostInfo = kvPairBoostInfo.Value;

            if (pBoostInfo.GetLevel() != iLevel)
            {
              continue;
            }

            if( pBoostInfo.GetEffectTypeID() != p_uiBoostType)
            {
              continue;
            }

            float fValue = pBoostInfo.GetEffectValue();

            fTotalValue += fValue;
          }
        }
      }

      return fTotalValue;
    }

    /// <summary>
    /// Reloads CardDataXml and adds the current-level boost values of equipped cards into the six
    /// ref totals by type name, with "accuracy" feeding contact. The totals are added to, not
    /// reset, so a fresh sum needs zeros passed in. XML rows are indexed by card number minus one,
    /// so the XML must list cards in number order starting at 1.
    /// </summary>
    public void GetEquippedCardBoostTotalValues(ref float p_pfPower_Out, ref float p_pfContact_Out, ref float p_pfScore_Out, ref float p_pfCoins_Out, ref float p_pfGoldBall_Out, ref float p_pfScoreBall_Out)
    {
      float power = 0.0f;
      float contact = 0.0f;
      float score = 0.0f;
      float coins = 0.0f;

      CardDataXml pCardData = CardDataXml.Load();

      CardDataXml.CardInfo[] aCardInfoXml = pCardData.cardInfo;
      int uiNumCards = aCardInfoXml.Length;

      foreach (KeyValuePair<int, CardInstance> kvPair in Instance().GetCards())
      {
        int index = kvPair.Value.GetCardInfo().GetNumber() - 1;

        // A negative equip slot means the card is not equipped.
        if (kvPair.Value.GetEquip() < 0)
        {
          continue;
        }

        for (int j = 0; j < aCardInfoXml[index].boosts.Length; ++j)
        {
          if (string.Compare(aCardInfoXml[index].boosts[j].type, "power") == 0 && aCardInfoXml[index].boosts[j].level == kvPair.Value.GetLevel())
          {
            p_pfPower_Out += aCardInfoXml[index].boosts[j].value;
          }
          if (string.Compare(aCardInfoXml[index].boosts[j].type, "accuracy") == 0 && aCardInfoXml[index].boosts[j].level == kvPair.Value.GetLevel())
          {
            p_pfContact_Out += aCardInfoXml[index].boosts[j].value;
          }
          if (string.Compare(aCardInfoXml[index].boosts[j].type, "score") == 0 && aCardInfoXml[index].boosts[j].level == kvPair.Value.GetLevel())
          {
            p_pfScore_Out += aCardInfoXml[index].boosts[j].value;
          }
          if (string.Compare(aCardInfoXml[index].boosts[j].type, "coins") == 0 && aCardInfoXml[index].boosts[j].level == kvPair.Value.GetLevel())
          {
            p_pfCoins_Out += aCardInfoXml[index].boosts[j].value;
          }
          if (string.Compare(aCardInfoXml[index].boosts[j].type, "goldBall") == 0 && aCardInfoXml[index].boosts[j].level == kvPair.Value.GetLevel())
          {
            p_pfGoldBall_Out += aCardInfoXml[index].boosts[j].value;
          }
          if (string.Compare(aCardInfoXml[index].boosts[j].type, "scoreBall") == 0 && aCardInfoXml[index].boosts[j].level == kvPair.Value.GetLevel())
          {
            p_pfScoreBall_Out += aCardInfoXml[index].boosts[j].value;
          }
        }
      }
    }

    /// <summary>
    /// Picks p_uiNumCardsToPick cards with rolled rarities and no guarantees, using the same
    /// duplicate and cap rules as pack contents; capped cards go to the second list. A roll that
    /// matches no rarity skips that pick.
    /// </summary>
    public void PickRandomCardList(int p_uiNumCardsToPick, ref List<int> p_plCardNumbers_Out, ref List<int> p_plBoostIDs_Out)
    {
      if (!ValidateLists(ref p_plCardNumbers_Out, ref p_plBoostIDs_Out))
      {
        return;
      }

      System.Random pRand = new System.Random();

      for (int i = 0; i < p_uiNumCardsToPick; ++i)
      {
        int iRand = pRand.Next(card.Database.m_minRoll, card.Database.m_maxRoll);

        RarityInfo pRarity = null;

        foreach (KeyValuePair<int, RarityInfo> kvPair in m_pmapRarityInfo)
        {
          RarityInfo pCurRarity = kvPair.Value;

          D.assert(pCurRarity != null);
          if (pCurRarity == null)
          {
            continue;
          }

          if (iRand >= pCurRarity.GetMinDistribution() && iRand <= pCurRarity.GetMaxDistribution())
          {
            pRarity = pCurRarity;
            break;
          }
        }

        if (pRarity == null)
        {
          D.assert(!(pRarity == null));
          continue;
        }
        PickRandomCard(pRarity, pRand, ref p_plCardNumbers_Out, ref p_plBoostIDs_Out);
      }
    }

    /// <summary>
    /// Lists card numbers from 1 to the definition count that are unowned or have no copies; this
    /// relies on card numbers running contiguously from 1.
    /// </summary>
    public List<int> GetUnobtainedCardsList()
    {
      List<int> plListOfCardNumbers = new List<int>();

      for(int i = 1; i <= GetNumCards(); ++i)
      {
        CardInstance pCard = GetCard(i);
        if(pCard == null || pCard.GetNumCopiesOwned() <= 0)
        {
          plListOfCardNumbers.Add(i);
        }
      }

      return plListOfCardNumbers;
    }

    public bool GetCardIsNew( CardInstance p_cardInstance )
    {
      return p_cardInstance.IsNew;
    }

    /// <summary>
    /// Returns null for an unknown id or when no packs are loaded.
    /// </summary>
    public Pack GetPackInfo(int p_uiPackID)
    {
      Pack pInfo = null;

      if (m_pmapPacks != null && m_pmapPacks.Count > 0)
      {
        m_pmapPacks.TryGetValue(p_uiPackID, out pInfo);
      }

      
      return pInfo;
    }

    public int GetNumPacks()
    {
      if(m_pmapPacks != null)
      {
        return m_pmapPacks.Count;
      }

      return 0;
    }
    /// <summary>
    /// Rebuilds packs: definitions come from the pack XML, while names and prices come from a JSON
    /// save file. If that file is missing or fails its hash check, the bundled default text is
    /// saved in its place, the packs version is set, and the method runs again to read the new
    /// file.
    /// </summary>
    public void LoadPacks()
    {
      ClearPacks();

      PackDataXml pPackData = PackDataXml.Load();

      string saveFilePath = SaveConstants.APP_DATAPATH + "/SaveData/cGFja2RhdGE=.bin";
      bool fileExists = File.Exists( saveFilePath );
      bool isValid = SaveUtils.ValidateHash( "HashKeyCardPack", saveFilePath );
      if ( !fileExists || !isValid )
      {
        TextAsset txt = ( TextAsset )Resources.Load( "SaveDataTextFiles/cGFja2RhdGE=", typeof( TextAsset ) );
        SaveUtils.SaveData( SaveConstants.SaveDataTypes.Packs, txt.text );

        SaveMngr.Instance.SetPacksVersion( "1.0" );
		
		LoadPacks();
		return;
      }
      else
      {

        string saveFileData = File.ReadAllText( saveFilePath );

        JsonData packdataJson = JsonMapper.ToObject( saveFileData );
        // The file holds a "packs" array whose entries carry id, name, coins and bucks; an empty
        // array leaves no packs loaded.
        JsonData packs = packdataJson["packs"];

        if ( packs.Count == 0 )
        {
          return;
        }

        // Saved fields keyed by pack id as a string, so each XML pack finds its entry by id; every
        // XML pack id must appear here, because the lookup below uses the indexer.
        Dictionary<string, Dictionary<string, string>> packPriceData = new Dictionary<string, Dictionary<string, string>>();

        for (int i = 0; i < packs.Count; i++)
        {
          JsonData obj = JsonMapper.ToObject(packs[i].ToJson());
          Dictionary<string, string> packData = new Dictionary<string, string>();
          string id = obj["id"].ToString();
          string name = obj["name"].ToString();
          string coins = obj["coins"].ToString();
          string bucks = obj["bucks"].ToString();
          packData.Add("name", name);
          packData.Add("coins", coins);
          packData.Add("bucks", bucks);
          packPriceData.Add(id, packData);
        }
        
        for (int i = 0; i < pPackData.packInfo.Length; ++i)
        {
          PackDataXml.PackInfo pPackInfo = pPackData.packInfo[i];

          Dictionary<string, string> packData = packPriceData[pPackInfo.id.ToString()];

          pPackInfo.name = packData["name"];

          string strName = pPackInfo.name;
          string strDesc = pPackInfo.description;
          int id = pPackInfo.id;
          
          int coins = int.Parse(packData["coins"]);
          int bucks = int.Parse(packData["bucks"]);
          // A non-zero coin price wins; otherwise the pack is priced in the other currency with
          // the bucks value. Example: coins 0 and bucks 20 give a price of 20 in that currency.
          if(coins != 0)
          {
            pPackInfo.currency_name = "Coins";
            pPackInfo.price = coins;
          }
          else
          {
            pPackInfo.currency_name = "MLBucks";
            pPackInfo.price = bucks;
          }
          
          // Instance() returns this same singleton, so the pack is added to m_pmapPacks here.
          Instance().AddPack( pPackInfo, strName, strDesc, id );
        }
      }
    }

    /// <summary>
    /// Holds the maximum level and the copy requirements for levels 2 and 3 that LoadData uses to
    /// build the level table.
    /// </summary>
    private class CardInformation
    {
      public int maxLevel;
      public int[] reqLevel = new int[ 2 ];
      public CardInformation()
      {

      }
      public void init(int p_maxLevel, int p_levelA, int p_levelB)
      {
        maxLevel = p_maxLevel;
        reqLevel[0] = p_levelA;
        reqLevel[1] = p_levelB;
      }
    }

    /// <summary>
    /// Intermediate copy of one XML card row; boosts always has CARD_BOOST_COUNT slots, whatever
    /// the XML lists.
    /// </summary>
    private class Card
    {
      public string name;
      public string desc;
      public string desc2;
      public int number;
      public string rarity;
      public string art;
      public string fmt;

      public BoostInfo[] boosts = new BoostInfo[Constants.CARD_BOOST_COUNT];

      public Card()
      {
        // all of the default values
      }
    }

    /// <summary>
    /// One card boost slot as read from XML: type name, the card level it applies at, and its
    /// value.
    /// </summary>
    private struct BoostInfo
    {
      public string name;
      public int level;
      public float value;
    }

    /// <summary>
    /// One rarity row: name, inclusive roll range, and the coin value paid for a capped copy.
    /// </summary>
    private struct Rarity
    {
      public string type;
      public int minRoll;
      public int maxRoll;
      public int coinValue;
    }

  }
}
