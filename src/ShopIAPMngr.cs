using UnityEngine;
using InAppBilling;
using System.Collections.Generic;

public class ShopIAPMngr : MonoManager<ShopIAPMngr>
{
	private Dictionary<string, ShopItem.ShopItemStruct> m_pDictShopItems;

	protected override void Awake()
	{
		base.Awake();
		// The billing listener is initialised before any product request can be made through this
		// manager.
		InAppBilling.InAppEventListener.init();

		m_pDictShopItems = new Dictionary<string, ShopItem.ShopItemStruct>();
	}

	/// <summary>
	/// Request Product data
	/// </summary>
	public void RequestProductData()
	{
		InAppEventListener.RequestProductData();
	}

	/// <summary>
	/// Purchase Product specifics.
	/// </summary>
	public void PurchaseProductFromIdentifier(string p_identifier)
	{
		InAppEventListener.PurchaseProductFromIdentifier(p_identifier);
	}

	/// <summary>
	/// Clear Product Information.
	/// </summary>
	public void ClearProductList()
	{
		m_pDictShopItems.Clear();
	}

	/// <summary>
	/// Add product to our list.
	/// </summary>
	public void AddToProductList(string p_strProductID, ShopItem.ShopItemStruct p_item)
	{
		// Dictionary.Add throws on a duplicate product ID, so the list must be cleared before
		// being filled again.
		m_pDictShopItems.Add(p_strProductID, p_item);
	}

	/// <summary>
	/// Get the collection of the shop items.
	/// </summary>
	public Dictionary<string, ShopItem.ShopItemStruct> GetShopItemInfo()
	{
		return m_pDictShopItems;
	}

	public string FormatShopString(string p_str)
	{
		return "com.cyvera.slamcity." + p_str;
	}

	// Check if we have gotten the product list.
	public bool ProductHasBeenReceived()
	{
		return InAppEventListener.IsProductListLoaded;
	}

	/// <summary>
	/// Close the loading overlay after a short delay.
	/// </summary>
	public void DelayedCloseLoadingOverlay()
	{
		// Invoke finds the method by its name string, so renaming CloseLoadingOverlay breaks this
		// call without a compile error.
		Invoke("CloseLoadingOverlay", 0.3f);
	}

	/// <summary>
	/// Close Loading Overlay
	/// </summary>
	public void CloseLoadingOverlay()
	{
		if(BaseCanvas<LoadingOverlay>.Instance != null)
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
		}
	}

    public void DisplayPrompt(string p_strTitle, string p_strMessage)
    {
		if(BaseCanvas<PromptOverlay>.Instance != null)
		{
			BaseCanvas<PromptOverlay>.Instance.Open(p_strTitle, p_strMessage);
		}
    }
}
