/*
 * Holds one card pack: its id, name, description and art, lists of contents, guarantees and forced
 * entries, and a currency name and price. InitPack sets the text fields and gives each list a new
 * empty instance, discarding any earlier lists; the currency and price are not set by it.
 */
using UnityEngine;
using System.Collections.Generic;  // list

namespace card
{
	public class Pack  
	{
		public int m_uiID;
		public string m_strArt;
		public string m_strName;
		public string m_strDesc;
		public List<PackContent>m_plContents;
		public List<PackGuarantee>m_plGuarantees;
		public List<PackForced>m_plForced;
		
		public string m_currency_name;
		public int m_price;
		
		public Pack()
		{
		}
		public void InitPack(int p_uiID, string p_strName, string p_strDesc, string p_strArt)
		{
			m_uiID = p_uiID;
			m_strArt = p_strArt;
			m_strName = p_strName;
			
			
			m_strName = p_strName;

			
			m_strDesc = p_strDesc;
			m_plContents = new List<PackContent>();
			m_plGuarantees = new List<PackGuarantee>();
			m_plForced = new List<PackForced>();
			
		}

		~Pack(){
		}
	} // class Pack
} // namespace card
