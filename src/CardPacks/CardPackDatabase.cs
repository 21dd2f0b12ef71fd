/*
 * Holds the card packs read from the pack XML in a lazily created static singleton. LoadData walks
 * every XML pack entry, copies a subset of its fields plus its first content entry into a
 * CardPackItem, and keeps only entries whose type is "card_packs". Callers read the filtered list
 * whole or by position. Destroy drops the instance, so the next Instance call starts with an empty
 * list that needs LoadData again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CardPacks {
    /// <summary>
    /// LoadData fills only price, item_id, currency_name, id, type and the four pack content
    /// fields. Every other property keeps its default value: 0, false or null.
    /// </summary>
    public class CardPackItem {
        public float     price { get; set; }
        public int       inventory_available { get; set; }
        public int       item_id { get; set; }
        public int       quantity { get; set; }
        public string    currency_name { get; set; }
        public object    action_quantity { get; set; }
        public object    available_at { get; set; }
        public string    action_item { get; set; }
    	public string    name { get; set; }
    	public object    store_identifier { get; set; }
    	public object    action_type { get; set; }
    	public int       application_id { get; set; }
    	public int       item_type_id { get; set; }
    	public string    description { get; set; }
    	public object    expires_at { get; set; }
    	public string    state { get; set; }
    	public int       id { get; set; }
    	public bool      is_consumable { get; set; }
    	public string    type { get; set; }
    	public int       max_purchase_count { get; set; }
    	public string    platform { get; set; }
    	public bool      req_store_verification { get; set; }
    	public int       weight { get; set; }

        /// <summary>
        /// These four come from the pack's first content entry only.
        /// </summary>
        public int packContentMinRoll { get; set; }
        public int packContentMaxRoll { get; set; }
        public int packContentCards { get; set; }
        public int packContentBoosts{ get; set; }
    }

    public class Database {
        public List<CardPackItem> m_listCardPacks;
        
        public Database(){
            m_listCardPacks = new List<CardPackItem>();
        }

        /// <summary>
        /// Created on first Instance call. Instance never returns null because Create runs first.
        /// </summary>
        static Database s_pSingletonInstance = null;

        private static void Create(){
            if( s_pSingletonInstance == null ){
                s_pSingletonInstance = new Database();
            }
        }

        public static void Destroy(){
            if( s_pSingletonInstance != null ){
                s_pSingletonInstance = null;
            }
        }
        
        public static Database Instance(){
            Create();
            return s_pSingletonInstance;
        }

        /// <summary>
        /// Appends without clearing, so a second call adds every matching pack again.
        /// </summary>
        public void LoadData()
        {
            PackDataXml packsXml = PackDataXml.Load();
            for (int i = 0; i < packsXml.packInfo.Length; ++i)
            {
                CardPackItem packItem = new CardPackItem();
                
                packItem.price = packsXml.packInfo[i].price;
                packItem.item_id = packsXml.packInfo[i].item_id;
                packItem.currency_name = packsXml.packInfo[i].currency_name;
                packItem.id = packsXml.packInfo[i].id;
                packItem.type = packsXml.packInfo[i].type;

                // Every XML pack needs at least one content entry, or indexing [0] throws.
                packItem.packContentMinRoll = packsXml.packInfo[i].contentInfo[0].minRoll;
                packItem.packContentMaxRoll = packsXml.packInfo[i].contentInfo[0].maxRoll;
                packItem.packContentCards = packsXml.packInfo[i].contentInfo[0].cards;
                packItem.packContentBoosts = packsXml.packInfo[i].contentInfo[0].boosts;


                // This is an exact, case-sensitive match. Items of any other type are built and
                // then discarded.
                if (string.Equals(packItem.type, "card_packs"))
                {
                    m_listCardPacks.Add(packItem);
                }
            }
        }

        public List<CardPackItem> GetCardPacks(){
            return m_listCardPacks;
        }

        /// <summary>
        /// The index counts positions in the filtered list, not item ids. An index outside the list
        /// throws.
        /// </summary>
        public CardPackItem GetInfoAtIndex(int p_idx){
            return m_listCardPacks[p_idx];
        }
    }
}
