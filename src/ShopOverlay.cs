using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The in-app shop: five coin items then five MLBucks items (ShopConstants order), bought through
/// ShopIAPMngr. The store's product data is asked for on the first open that lacks it; UpdateView
/// fills the items when it arrives.
/// </summary>
public class ShopOverlay : BaseAnimatedOverlay<ShopOverlay>
{
	[SerializeField]
	private ScrollRect m_scrollRect;
	[SerializeField]
	private Transform m_itemContainer;

	private List<ShopItem> m_listItems = new List<ShopItem>();
	private bool m_bFromShopPortal = false;

	protected override void Awake()
	{
		base.Awake();

		for (int i = 0; i < ShopConstants.ShopItemProductID.Length; ++i)
		{
			GameObject objItem = Instantiate(Resources.Load(ShopConstants.PREFAB_PATH_SHOPITEM)) as GameObject;
			ShopItem item = objItem.GetComponent<ShopItem>();
			item.m_idxNumber = i;
			// Indexes 0 to 4 are coins and 5 onward bucks, as InAppEventListener grants them.
			item.Currency = (i < 5) ? ShopItem.ShopItemType.Coins : ShopItem.ShopItemType.Bucks;
			item.Identifier = ShopConstants.ShopItemProductID[i];
			// Set up while the item is still active: its OnEnable caches what SetUpUI uses.
			item.SetUpUI();

			objItem.transform.SetParent(m_itemContainer);
			objItem.transform.localScale = Vector3.one;
			m_listItems.Add(item);
		}
	}

	public override void Open()
	{
		base.Open();
		// A shop opened over the card-pack screen leaves the portal's flag to that screen's back.
		m_bFromShopPortal = !BaseCanvas<CardPackShopOverlay>.Instance.IsOpen && ShopPortalOverlay.ShouldReturnToPortal();

		if (MonoManager<ShopIAPMngr>.Instance.ProductHasBeenReceived())
		{
			UpdateView();
		}
		else
		{
			// Closed by the inventory answer, or at once when billing is not supported.
			BaseCanvas<LoadingOverlay>.Instance.Open();
			MonoManager<ShopIAPMngr>.Instance.RequestProductData();
		}
	}

	public override void OnClickBack()
	{
		base.OnClickBack();

		if (m_bFromShopPortal)
		{
			BaseCanvas<ShopPortalOverlay>.Instance.Open();
		}
	}

	/// <summary>
	/// Items the store did not list keep their last look. The largest pack of each currency gives
	/// the most per price, so it is the best buy.
	/// </summary>
	public void UpdateView()
	{
		Dictionary<string, ShopItem.ShopItemStruct> shopItems = MonoManager<ShopIAPMngr>.Instance.GetShopItemInfo();
		foreach (ShopItem item in m_listItems)
		{
			ShopItem.ShopItemStruct itemInfo;
			if (shopItems.TryGetValue(MonoManager<ShopIAPMngr>.Instance.FormatShopString(item.Identifier), out itemInfo))
			{
				item.UpdateUI(itemInfo);
			}
			item.SetItemAsBestBuy(item.m_idxNumber % 5 == 4);
		}
	}

	/// <summary>
	/// The coins come first in the list and the MLBucks last.
	/// </summary>
	public void AutoScroll(bool p_bBucks)
	{
		m_scrollRect.horizontalNormalizedPosition = p_bBucks ? 1.0f : 0.0f;
	}
}
