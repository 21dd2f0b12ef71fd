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
	private int m_iCoins;
	/// <summary>
	/// The player's total cash.
	/// </summary>
	private int m_iBucks;
	
	/// <summary>
	/// The player's total cash.
	/// Read only.
	/// </summary>
	public int Coins { get { return m_iCoins; } }
	public int Bucks { get { return m_iBucks; } }
	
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
		m_iCoins = SaveMngr.Instance.GetCurrency(Currency.eCOINS);
		m_iBucks = SaveMngr.Instance.GetCurrency(Currency.eBUCKS);
	}
	
	public void ForceSetCoins(int p_iCoins)
	{
		// Listeners receive the same value as old and new, with no animation. SaveMngr is told
		// only after the field changes.
		m_iCoins = p_iCoins;
		// let save mngr update deposited coins
		SaveMngr.Instance.AddCurrency(Currency.eCOINS);
		if (updateCoins != null)
		{
			updateCoins(m_iCoins, m_iCoins, false);
		}
	}

	public void ForceSetBucks(int p_iBucks)
	{
		m_iBucks = p_iBucks;
		// let save mngr update deposited bucks
		SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
		if (updateBucks != null)
		{
			updateBucks(m_iBucks, m_iBucks, false);
		}
	}

	/// <summary>
	/// Adds the cash.
	/// </summary>
	/// <param name="p_iCoins">The amount to add to player's coins.</param>
	public void AddPlayerCoins(int p_iCoins, bool p_bSfx = true)
	{
		if (p_bSfx) {
			SfxMngr.PlaySfxUI(SfxUiType.Coin);
		}

		int oldScore = m_iCoins;
		m_iCoins += p_iCoins;
		if (updateCoins != null) {
			updateCoins(oldScore, m_iCoins, true);
		}

		GameServiceHelper.ReportCoins(m_iCoins);
	}

	/// <summary>
	/// Deducts the cash.
	/// </summary>
	/// <param name="p_iCoins">Amount to deduct.</param>
	public void DeductPlayerCoins(int p_iCoins)
	{
		SfxMngr.PlaySfxUI(SfxUiType.Coin);
		int oldScore = m_iCoins;
		m_iCoins -= p_iCoins;
		if (updateCoins != null)
		{
			updateCoins(oldScore, m_iCoins, true);
		}
	}

	/// <summary>
	/// Adds the cash.
	/// </summary>
	/// <param name="p_iBucks">The amount to add to player's cash.</param>
	public void AddPlayerBucks(int p_iBucks)
	{
		SfxMngr.PlaySfxUI(SfxUiType.Buck);
		int oldScore = m_iBucks;
		m_iBucks += p_iBucks;
		if (updateBucks != null) { updateBucks(oldScore, m_iBucks, true); }
	}

	/// <summary>
	/// Deducts the cash.
	/// </summary>
	/// <param name="p_iBucks">Amount to deduct.</param>
	public void DeductPlayerBucks(int p_iBucks)
	{
		SfxMngr.PlaySfxUI(SfxUiType.Buck);
		int oldScore = m_iBucks;
		m_iBucks -= p_iBucks;
		if (updateBucks != null)
		{
			updateBucks(oldScore, m_iBucks, true);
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
