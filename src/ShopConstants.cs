/*
 * Defines the shop catalogue as parallel ten-entry arrays indexed by item position, so index i in
 * each of them describes the same product. Indices 0–4 are the cup items and 5–9 are the stack
 * items. The class also holds the card pack icon names, the bundle ids and the prefab resource
 * paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class ShopConstants
{
	public static string [] CARD_PACK_ICONSRC = new string [] {"cardPack_rookie", "cardPack_bronze", "cardPack_silver", "cardPack_gold"};
	public static string [] ShopItemList = new string [] {"Small Cup", "Medium Cup", "Large Cup", "Jumbo Cup", "Mega Cup", "Small Stack", "Medium Stack", "Large Stack", "Jumbo Stack", "Mega Stack"};
	public static string [] ShopItemImage = new string [] {"smallCup", "mediumCup", "largeCup", "jumboCup", "megaCup", "smallStack", "mediumStack", "largeStack", "jumboStack", "megaStack"};
	/// <summary>
	/// Prices are display strings, not numbers.
	/// </summary>
	public static string [] ItemPrices = new string [] { "1.99", "9.99", "19.99", "49.99", "99.99", "1.99", "9.99", "19.99", "49.99", "99.99" };
	/// <summary>
	/// For example, index 2 is Large Cup, priced 19.99, granting 35000, with the image largeCup and
	/// the product id largecup.
	/// </summary>
	public static int [] ItemQuantities = new int [] { 2000, 15000, 35000, 100000, 250000, 20, 120, 300, 850, 2000 };
	public static string [] ShopItemProductID = new string [] { "smallcup", "mediumcup", "largecup", "jumbocup", "megacup", "smallstack", "mediumstack", "largestack", "jumbostack", "megastack" };
	public const string CYVERA_BUNDLE_TEST_ID					= "com.altevex.linedrive";
	public const string CYVERA_BUNDLE_DISTR_ID					= "com.cyvera.slamcity";

	public static string PREFAB_PATH_SHOPITEM				= "Prefabs/Shop/ShopItem";
	public static string PREFAB_PATH_SHOPITEMCOINS			= "Prefabs/Shop/ShopItemCoins";
	public static string PREFAB_PATH_SHOPITEMBUCKS			= "Prefabs/Shop/ShopItemBucks";
}
