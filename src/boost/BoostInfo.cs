/*
 * Holds the data for one boost item: display text, currency, rarity, six float stat bonuses, an
 * owned count and two purchase prices. The constructor copies its arguments into the fields one to
 * one, leaving the owned count at zero and both prices at zero.
 */
using UnityEngine;

namespace boost{
	public class BoostInfo{
		public int m_iNumber;
		public string m_strArt;
		public string m_strName;
		public string m_strDesc;
		public string m_strCurrency;
		public BoostRarity m_eRarity;

		public float m_fBonusPower;
		public float m_fBonusContact;
		public float m_fBonusCoins;
		public float m_fBonusGoldBall;
		public float m_fBonusScoreBall;
		public float m_fBonusScore;

		/// <summary>
		/// Starts at zero on every new instance because the constructor does not set it.
		/// </summary>
		public int m_uiNumOwned = 0;

		/// <summary>
		/// Neither cost is a constructor argument, so both stay 0 until assigned after
		/// construction.
		/// </summary>
		public int m_iBuyOneCost;
		public int m_iBuyFiveCost;
		
		// for displaying stat
		public string m_statFormat;

		public BoostInfo(int p_iNum, string p_strArt, string p_strName, string p_strDesc, string p_strCurrency, BoostRarity p_eRarity, float p_fPower, float p_fContact, float p_fCoins, float p_fGoldBall, float p_fScoreBall, float p_fScore, string p_strFmt){
			m_iNumber = p_iNum;
			m_strArt = p_strArt;
			m_strName = p_strName;
			m_strDesc = p_strDesc;
			m_strCurrency = p_strCurrency;
			m_eRarity = p_eRarity;
			m_fBonusPower = p_fPower;
			m_fBonusContact = p_fContact;
			m_fBonusCoins = p_fCoins;
			m_fBonusGoldBall = p_fGoldBall;
			m_fBonusScoreBall = p_fScoreBall;
			m_fBonusScore = p_fScore;
			m_statFormat = p_strFmt;
		}

		~BoostInfo(){
		}
	
	};
}
