using System;
using UnityEngine;

/// <summary>
/// This will be the class that manages all player data.
/// </summary>
public class PlayerDataMngr : NonMonoManager<PlayerDataMngr> {

	/// <summary>
	/// Delegate used for updating currency of player.
	/// </summary>
	public delegate void UpdateBucksDelegate(int p_oldScore, int p_newScore, bool p_bAnimate);
	
	/// <summary>
	/// Occurs when the player's currency is updated.
	/// </summary>
	public event PlayerDataMngr.UpdateBucksDelegate updateBucks;

	/// <summary>
	/// Delegate used for updating currency of player.
	/// </summary>
	public delegate void UpdateCoinsDelegate(int p_oldScore, int p_newScore, bool p_bAnimate);
	
	/// <summary>
	/// Occurs when the player's currency is updated.
	/// </summary>
	public event PlayerDataMngr.UpdateCoinsDelegate updateCoins;
	
	/// <summary>
	/// The player's total cash.
	/// </summary>
	private int m_fCoins;
	/// <summary>
	/// The player's total cash.
	/// </summary>
	private int m_fBucks;
	
	/// <summary>
	/// The player's total cash.
	/// Read only.
	/// </summary>
	public int Coins { get { return m_fCoins; } }
	public int Bucks { get { return m_fBucks; } }
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PlayerDataMngr"/> class.
	/// </summary>
	public PlayerDataMngr()
	{
		// SaveMngr.Instance must be usable whenever this manager is first created.
		LoadPlayerData();
	}
	
	/// <summary>
	/// Loads the player data.
	/// </summary>
	public void LoadPlayerData()
	{
		m_fCoins = SaveMngr.Instance.GetCurrency(Currency.eCOINS);
		m_fBucks = SaveMngr.Instance.GetCurrency(Currency.eBUCKS);
	}
	
	public void ForceSetCoins(int p_fCoin)
	{
		// Listeners receive the same value as old and new, with no animation. SaveMngr is told
		// only after the field changes.
		m_fCoins = p_fCoin;
		// let save mngr update deposited coins
		SaveMngr.Instance.AddCurrency(Currency.eCOINS);
		if (updateCoins != null)
		{
			updateCoins(m_fCoins, m_fCoins, false);
		}
	}

	public void ForceSetBucks(int p_fBucks)
	{
		m_fBucks = p_fBucks;
		// let save mngr update deposited bucks
		SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
		if (updateBucks != null)
		{
			updateBucks(m_fBucks, m_fBucks, false);
		}
	}

	/// <summary>
	/// Adds the cash.
	/// </summary>
	/// <param name="p_fCoin">The amount to add to player's coins.</param>
	public void AddPlayerCoins(int p_fCoin, bool p_bSfx = true)
	{
		if (p_bSfx) {
			SfxMngr.PlaySfxUI(SfxUiType.Coin);
		}

		int oldScore = m_fCoins;
		m_fCoins += p_fCoin;
		if (updateCoins != null) {
			updateCoins(oldScore, m_fCoins, true);
		}

		GameServiceHelper.ReportCoins(m_fCoins);
	}

	/// <summary>
	/// Deducts the cash.
	/// </summary>
	/// <param name="p_fCoin">Amount to deduct.</param>
	public void DeductPlayerCoins(int p_fCoin)
	{
		SfxMngr.PlaySfxUI(SfxUiType.Coin);
		int oldScore = m_fCoins;
		m_fCoins -= p_fCoin;
		if (updateCoins != null)
		{
			updateCoins(oldScore, m_fCoins, true);
		}
	}

	/// <summary>
	/// Adds the cash.
	/// </summary>
	/// <param name="p_fBucks">The amount to add to player's cash.</param>
	public void AddPlayerBucks(int p_fBucks)
	{
		SfxMngr.PlaySfxUI(SfxUiType.Buck);
		int oldScore = m_fBucks;
		m_fBucks += p_fBucks;
		if (updateBucks != null) { updateBucks(oldScore, m_fBucks, true); }
	}

	/// <summary>
	/// Deducts the cash.
	/// </summary>
	/// <param name="p_fBucks">Amount to deduct.</param>
	public void DeductPlayerBucks(int p_fBucks)
	{
		SfxMngr.PlaySfxUI(SfxUiType.Buck);
		int oldScore = m_fBucks;
		m_fBucks -= p_fBucks;
		if (updateBucks != null)
		{
			updateBucks(oldScore, m_fBucks, true);
		}
	}
	
	/// <summary>
	/// The in-memory total changes before SaveMngr is told. SavePlayerData runs for every type,
	/// including ones matched by neither case.
	/// </summary>
	public void ProcessRewards(Currency p_rewardType, int p_iRewardValue)
	{
		switch (p_rewardType)
		{
		case Currency.eCOINS:
			AddPlayerCoins(p_iRewardValue);
			SaveMngr.Instance.AddCurrency(Currency.eCOINS);
			break;
		case Currency.eBUCKS:
			AddPlayerBucks(p_iRewardValue);
			SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
			break;
		}
		SaveMngr.Instance.SavePlayerData();
	}
}
