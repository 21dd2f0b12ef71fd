using UnityEngine;

/// <summary>
/// The title's shop entrance: card packs, boosts and the coin and MLBucks shop. The shop it opens
/// returns here on back (ShouldReturnToPortal).
/// </summary>
public class ShopPortalOverlay : BaseAnimatedOverlay<ShopPortalOverlay>
{
	private static bool s_bReturnToPortal = false;

	/// <summary>
	/// True once for the shop opened from here; the asking shop takes the flag, so a later open
	/// from elsewhere does not come back here.
	/// </summary>
	public static bool ShouldReturnToPortal()
	{
		bool bReturn = s_bReturnToPortal;
		s_bReturnToPortal = false;
		return bReturn;
	}

	protected override void CheckDeviceBackButton()
	{
		// The top bar has no back button over this overlay, so it is not required here.
		if (ShouldTriggerBackButton(false))
		{
			OnClickBack();
		}
	}

	public void OnClickCardPacks()
	{
		Close();
		s_bReturnToPortal = true;
		BaseCanvas<CardPackShopOverlay>.Instance.Open();
		Analytics.StorePackOpen(Analytics.CardPackShopOpenedFrom.ShopPortal);
	}

	public void OnClickBoosts()
	{
		Close();
		s_bReturnToPortal = true;
		BaseCanvas<SelectBoostsOverlay>.Instance.Open();
	}

	public void OnClickCoinShop()
	{
		s_bReturnToPortal = true;
		if (Utilities.OpenShop())
		{
			Close();
			Analytics.StoreIAPOpen(Analytics.IAPShopOpenedFrom.ShopPortal);
		}
		else
		{
			s_bReturnToPortal = false;
		}
	}
}
