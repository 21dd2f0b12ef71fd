using UnityEngine;

/// <summary>
/// The boost list (BoostShopManager child). Opened from the cards and boosts screen it equips
/// boosts and back returns there; opened from the shop portal it only sells them and back returns
/// to the portal.
/// </summary>
public class SelectBoostsOverlay : BaseAnimatedOverlay<SelectBoostsOverlay>
{
	private bool m_bFromShopPortal = false;

	/// <summary>
	/// The list wakes on the first open and registers the Heavy Hitter boost as the arrow target,
	/// so the onboarding arrow is shown after base.Open.
	/// </summary>
	public override void Open()
	{
		base.Open();
		m_bFromShopPortal = ShopPortalOverlay.ShouldReturnToPortal();

		if (Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.ArrowHeavyHitter))
		{
			GetComponent<CardsBoostsTutorialHelper>().ActivatePulsingArrowPanel(CardsBoostsTutorialSteps.ArrowHeavyHitter);
		}
	}

	public bool OpenedFromShopPortal()
	{
		return m_bFromShopPortal;
	}

	public override void OnClickBack()
	{
		base.OnClickBack();

		if (m_bFromShopPortal)
		{
			BaseCanvas<ShopPortalOverlay>.Instance.Open();
		}
		else
		{
			BaseCanvas<CardsAndBoostsOverlay>.Instance.Open();
		}
	}
}
