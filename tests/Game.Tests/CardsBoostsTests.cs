/*
 * Drives the card, boost and onboarding screens through their public callbacks and through taps on
 * their buttons, letting frames run between steps so overlays can open and close. It then checks
 * the card and boost databases, the save and, after another boot on the same folder, what was
 * written to disk. Most tests start from ToTitleOnboarded, which boots, marks onboarding done,
 * runs its setup, saves and boots again, so they begin from saved state only. The onboarding tests
 * instead start from a new folder, where the tutorial manager is present. Private overlay fields
 * are read through Boot.Field.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardsBoostsTests
{
	// A player past onboarding (marked done and saved as its last step does) with the given setup saved, booted again.
	static string ToTitleOnboarded(Action p_setup = null)
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		Profile.SetPreGameTutCurrPage(14);
		UserSettingsManager.Instance.IsOnboardingDone = true;
		SaveMngr.Instance.SaveUserSettings();
		// The setup runs between the first boot and SavePlayerData, so whatever it adds in memory
		// is saved and survives the reboot. Setups that add currency also call AddCurrency on the
		// save themselves.
		if (p_setup != null) p_setup();
		SaveMngr.Instance.SavePlayerData();
		// The second boot resets statics, so the test sees only what the saves above wrote.
		Boot.ToTitle(dir);
		return dir;
	}

	// The loadout as the stadium select opens it.
	static CardsAndBoostsOverlay OpenLoadout()
	{
		Profile.SetGameMode(GameMode.SinglePlayer);
		BaseEventListener<MainMenuEventListener>.Instance.SetStadium(0);
		// Lets frames run so the overlay finishes opening before its instance is read.
		Player.RunSeconds(0.5f);
		return BaseCanvas<CardsAndBoostsOverlay>.Instance;
	}

	/// <summary>
	/// Passes null event data as the click. In these stubs a Button raises onClick only when it is
	/// active and interactable, so a tap on a disabled button does nothing.
	/// </summary>
	static void Tap(Component p_c) { p_c.GetComponent<Button>().OnPointerClick(null); Player.RunSeconds(0.5f); }

	[Fact]
	public void LoadoutEquipsAndUnequipsCardsAndABoostAndBuysASlot()
	{
		string dir = ToTitleOnboarded(() =>
		{
			card.Database.Instance().AddCard(1);
			card.Database.Instance().AddCard(3);
			boost.Database.Instance().AddAnotherCopy(2, 1);
			PlayerDataMngr.Instance.AddPlayerBucks(40);
			SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
		});
		var loadout = OpenLoadout();
		Assert.True(loadout.IsOpen);

		// A card from the collection into slot 1; the bars show its bonus.
		loadout.CallbackAddCard(0);
		Player.RunSeconds(0.5f);
		var collection = BaseCanvas<CardCollectionOverlay>.Instance;
		Assert.True(collection.IsOpen);
		Tap(collection.GetComponentsInChildren<CardView>().First(v => v.m_CardIndex == 1));
		Assert.True(loadout.IsOpen);
		// Slot index 0 now holds card 1, the card tapped in the collection.
		Assert.Equal(1, SaveMngr.Instance.GetEquipCard(0));
		Assert.True(Boot.Field<Image>(loadout, "m_imgBarPower").fillAmount > 0);

		// The second slot is bought with bucks, then takes the other card.
		Tap(Boot.Field<Transform>(loadout, "m_tCardSlot2").FindChild("box_locked"));
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Player.RunSeconds(2f);
		// Two seconds let the purchase finish; m_bIsBusy false shows the overlay is no longer
		// handling it.
		Assert.False(Boot.Field<bool>(loadout, "m_bIsBusy"));
		Assert.Equal(2, SaveMngr.Instance.GetCardSlots());
		// The player had 0 bucks after onboarding and the setup added 40, so the slot cost 40 − 10
		// = 30.
		Assert.Equal(10, PlayerDataMngr.Instance.Bucks);
		loadout.CallbackAddCard(1);
		Player.RunSeconds(0.5f);
		Tap(collection.GetComponentsInChildren<CardView>().First(v => v.m_CardIndex == 3));
		Assert.Equal(3, SaveMngr.Instance.GetEquipCard(1));

		// An owned boost from the boost list, then the first card off.
		loadout.CallbackAddBooster();
		Player.RunSeconds(0.5f);
		Assert.True(BaseCanvas<SelectBoostsOverlay>.Instance.IsOpen);
		Tap(BaseCanvas<SelectBoostsOverlay>.Instance.GetComponentsInChildren<SliderContentBoost>().First(b => b.m_BoosterIndex == 2).GetComponentInChildren<BoostView>());
		Assert.True(loadout.IsOpen);
		Assert.Equal(2, boost.Database.Instance().GetCurrentEquippedBoost().m_iNumber);
		// The test saves nothing after this, so the checks after the reboot show whether the
		// overlay's own actions were saved.
		loadout.UnequipCard(0);
		Assert.Empty(Player.Exceptions);

		Boot.ToTitle(dir);
		OpenLoadout();
		Assert.Empty(Player.Exceptions);
		// Accepts 0 or any negative value for the emptied slot.
		Assert.True(SaveMngr.Instance.GetEquipCard(0) <= 0);
		Assert.Equal(3, SaveMngr.Instance.GetEquipCard(1));
		Assert.Equal(2, SaveMngr.Instance.GetCardSlots());
		Assert.Equal(10, SaveMngr.Instance.GetCurrency(Currency.eBUCKS));
		Assert.Equal(2, boost.Database.Instance().GetCurrentEquippedBoost().m_iNumber);
		BaseCanvas<CardsAndBoostsOverlay>.Instance.UnequipBooster();
		Assert.False(boost.Database.Instance().IsBoostEquipped());
		// The boost must be cleared both in the boost database and in the saved value.
		Assert.Equal(0, SaveMngr.Instance.GetEquipBooster());
	}

	[Fact]
	public void TheCollectionOfFiveCardsScrollsAndTheInfoOpensForTheCardTapped()
	{
		ToTitleOnboarded(() => { for (int c = 1; c <= 5; c++) card.Database.Instance().AddCard(c); });
		OpenLoadout().CallbackAddCard(0);
		Player.RunSeconds(0.5f);
		Assert.True(Boot.Field<ScrollRect>(BaseCanvas<CardCollectionOverlay>.Instance.GetComponent<CardCollectionScrollSnap>(), "m_scrollRect").horizontal);
		// Opens the info of card 3 directly, without a tap.
		BaseCanvas<CardCollectionOverlay>.Instance.GetComponentsInChildren<CardView>().First(v => v.m_CardIndex == 3).ShowInfo();
		Player.RunSeconds(0.5f);

		Assert.Empty(Player.Exceptions);
		Assert.True(BaseCanvas<CardBackInfoOverlay>.Instance.IsOpen);
		Assert.Equal("Crowd Pleaser", Boot.Field<Text>(BaseCanvas<CardBackInfoOverlay>.Instance, "m_txtCardName").text);
		// The info overlay's card view must show the tapped card, not the first in the collection.
		Assert.Equal(3, Boot.Field<CardView>(BaseCanvas<CardBackInfoOverlay>.Instance, "m_cardView").m_CardIndex);
	}

	// The info of cards whose percentages are not exact floats: whole percentages, and no raw "|" in the description.
	[Fact]
	public void CardInfoShowsWholePercentagesAndNoBar()
	{
		int[] cards = { 6, 19, 21 };
		ToTitleOnboarded(() => { foreach (int c in cards) card.Database.Instance().AddCard(c); });
		OpenLoadout().CallbackAddCard(0);
		Player.RunSeconds(0.5f);
		var info = BaseCanvas<CardBackInfoOverlay>.Instance;
		foreach (int c in cards)
		{
			BaseCanvas<CardCollectionOverlay>.Instance.GetComponentsInChildren<CardView>().First(v => v.m_CardIndex == c).ShowInfo();
			Player.RunSeconds(0.5f);
			// Joins the three text fields so one pair of checks covers all of them.
			string text = string.Join("\n", new[] { "m_txtInfo", "m_txtDesc1", "m_txtDesc2" }.Select(f => Boot.Field<Text>(info, f).text));
			Assert.Contains("+15%", text);
			// Fails on a dot followed by digits and a percent sign, or on any "|". For example
			// "+15.000001%" matches and fails, while "+15%" passes.
			Assert.DoesNotMatch(@"\.\d*%|\|", text);
			// Closed before the next card so each ShowInfo opens the overlay anew.
			info.Close();
			Player.RunSeconds(0.5f);
		}
		Assert.Empty(Player.Exceptions);
	}

	static SliderContentCardPack ShopPack(int p_index)
	{
		// First throws if no pack in the container has this index.
		return BaseCanvas<CardPackShopOverlay>.Instance.m_PackContainer.GetComponentsInChildren<SliderContentCardPack>().First(p => p.CardPackIndex == p_index);
	}

	// Flips the three cards and steps the fusion to its end, as the overlay's buttons and clips do.
	static void OpenPack(bool p_skip = false)
	{
		var open = BaseCanvas<CardPackOpenOverlay>.Instance;
		Assert.True(open.IsOpen);
		foreach (GameObject back in Boot.Field<System.Collections.Generic.List<GameObject>>(open, "m_cardBacks"))
			open.OnCardOpen(back.GetComponent<Button>());
		// At most six Next clicks, 2.5 s apart, stopping as soon as the overlay closes; if it is
		// still open after six, the check below fails.
		for (int i = 0; i < 6 && open.IsOpen; i++)
		{
			open.OnClickNext();
			Player.RunSeconds(2.5f);
			// When skipping, Skip is pressed once, after the first Next only.
			if (p_skip && i == 0) { open.OnClickSkip(); Player.RunSeconds(1.5f); }
		}
		Assert.False(open.IsOpen);
	}

	[Fact]
	public void BuyingAPackTakesItsPriceAndOpensThreeCardsByItsRules()
	{
		// 1600 coins cover the bronze pack's price of 1500.
		ToTitleOnboarded(() => { PlayerDataMngr.Instance.AddPlayerCoins(1600); SaveMngr.Instance.AddCurrency(Currency.eCOINS); });
		int coins = PlayerDataMngr.Instance.Coins;
		BaseCanvas<TopBarHud>.Instance.OnClickCards();
		Player.RunSeconds(0.5f);
		Assert.True(BaseCanvas<CardPackShopOverlay>.Instance.IsOpen);

		// Each pack shows the icon of its own currency only.
		Assert.Equal(new[] { true, false }, new[] { "m_tIconCoin", "m_tIconBucks" }.Select(f => Boot.Field<Transform>(ShopPack(1), f).gameObject.activeSelf));
		// Pack 1 shows only the coin icon and pack 3 only the bucks icon.
		Assert.Equal(new[] { false, true }, new[] { "m_tIconCoin", "m_tIconBucks" }.Select(f => Boot.Field<Transform>(ShopPack(3), f).gameObject.activeSelf));

		// Not enough bucks for the gold pack: the code offers the shop and sells nothing.
		Tap(Boot.Field<Button>(ShopPack(3), "m_btnBuy"));
		Assert.Equal("Not Enough MLBucks", Boot.Field<Text>(BaseCanvas<ConfirmationOverlay>.Instance, "m_txtTitle").text);
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickNo();
		// A refused purchase leaves bucks at 0 and the collection empty.
		Assert.Equal(0, PlayerDataMngr.Instance.Bucks);
		Assert.Empty(card.Database.Instance().GetCards());

		// The bronze pack: 1500 coins, three cards with at least one uncommon.
		Tap(Boot.Field<Button>(ShopPack(1), "m_btnBuy"));
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Player.RunSeconds(0.5f);
		// A prompt follows the purchase and must be dismissed before the open overlay takes over.
		BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
		Player.RunSeconds(0.5f);
		OpenPack(true);

		Assert.Empty(Player.Exceptions);
		Assert.Equal(coins - 1500, PlayerDataMngr.Instance.Coins);
		Assert.Equal(coins - 1500, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
		var cards = card.Database.Instance().GetCards().Values;
		Assert.Equal(3, cards.Sum(c => c.GetNumCopiesOwned()));
		// A rarity type id of 1 or more is the "at least one uncommon" rule.
		Assert.Contains(cards, c => c.GetCardInfo().GetRarityInfo().GetTypeID() >= 1);
		// The saved card counts add up to the same three copies as the database.
		Assert.Equal(3, SaveMngr.Instance.GetCards().Values.Sum());
	}

	[Fact]
	public void BuyingOneAndFiveBoostsTakesTheirPriceAndTheEquippedOneIsUsedUp()
	{
		// The 1300 coins added cover one boost plus five, which cost 1250 together.
		string dir = ToTitleOnboarded(() => { PlayerDataMngr.Instance.AddPlayerCoins(1300); SaveMngr.Instance.AddCurrency(Currency.eCOINS); });
		int coins = PlayerDataMngr.Instance.Coins;
		OpenLoadout().CallbackAddBooster();
		Player.RunSeconds(0.5f);
		var steady = BaseCanvas<SelectBoostsOverlay>.Instance.GetComponentsInChildren<SliderContentBoost>().First(b => b.m_BoosterIndex == 2);
		Tap(steady.GetComponentInChildren<BoostView>());
		var purchase = BaseCanvas<PurchaseBoosterOverlay>.Instance;
		Assert.True(purchase.IsOpen);

		purchase.OnClickBuy(1);
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Player.RunSeconds(0.5f);
		Assert.True(BaseCanvas<BoughtBoosterOverlay>.Instance.IsOpen);
		BaseCanvas<BoughtBoosterOverlay>.Instance.Close();
		Tap(steady.GetComponentInChildren<BoostView>());
		// Once a copy is owned, tapping no longer opens the purchase overlay, so ShowPanelBuy
		// opens it for the batch of five.
		Assert.False(purchase.IsOpen);
		steady.ShowPanelBuy();
		purchase.OnClickBuy(5);
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Player.RunSeconds(0.5f);
		BaseCanvas<BoughtBoosterOverlay>.Instance.EquipBoughtBoost();
		Player.RunSeconds(0.5f);

		Assert.Empty(Player.Exceptions);
		Assert.Equal(coins - 1250, PlayerDataMngr.Instance.Coins);
		// One copy plus five makes 6, and the boost's label must show the same number.
		Assert.Equal(6, boost.Database.Instance().GetBoostInfo(2).m_uiNumOwned);
		Assert.Equal("6", steady.m_txtNumOwned.text);
		Assert.True(BaseCanvas<CardsAndBoostsOverlay>.Instance.IsOpen);
		Assert.Equal(2, SaveMngr.Instance.GetEquipBooster());

		// Into a game and out through pause and quit: the boost is used up, and the save says so. (The game screen's
		// own faults are the game job's, not checked here.)
		BaseCanvas<CardsAndBoostsOverlay>.Instance.OnClickNext();
		// Waits up to 30 s of game time for the game scene to load.
		Boot.RunUntil(() => BaseCanvas<AchievementsOverlay>.Instance != null && GameLoopMngr.Instance.Loaded, 30f);
		Player.RunSeconds(1f);
		BaseCanvas<TopBarHud>.Instance.OnClickPause();
		Player.RunSeconds(0.5f);
		BaseCanvas<AchievementsOverlay>.Instance.OnClickQuit();
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Player.RunSeconds(1f);
		// One of the six copies is used up by the game: 6 − 1 = 5.
		Assert.Equal(5, boost.Database.Instance().GetBoostInfo(2).m_uiNumOwned);
		Boot.ToTitle(dir);
		Assert.Empty(Player.Exceptions);
		Assert.Equal(coins - 1250, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
		// The reboot shows that the spent coins and the used boost were both saved.
		Assert.Equal(5, boost.Database.Instance().GetBoostInfo(2).m_uiNumOwned);
	}

	[Fact]
	public void CardsAtTheirTopLevelTurnIntoCoins()
	{
		ToTitleOnboarded(() =>
		{
			// Nine copies of each of the 24 cards, so every card the pack gives is counted as one
			// at its top level.
			for (int c = 1; c <= 24; c++) for (int n = 0; n < 9; n++) card.Database.Instance().AddCard(c);
			PlayerDataMngr.Instance.AddPlayerCoins(1500); SaveMngr.Instance.AddCurrency(Currency.eCOINS);
		});
		int coins = PlayerDataMngr.Instance.Coins;
		BaseCanvas<TopBarHud>.Instance.OnClickCards();
		Player.RunSeconds(0.5f);
		Tap(Boot.Field<Button>(ShopPack(1), "m_btnBuy"));
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Player.RunSeconds(0.5f);
		BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
		Player.RunSeconds(0.5f);
		var maxed = Boot.Field<System.Collections.Generic.List<int>>(BaseCanvas<CardPackOpenOverlay>.Instance, "m_lContentMaxCards");
		Assert.Equal(3, maxed.Count);
		// The expected refund is the coin value of each of the three maxed cards' rarities, added
		// up.
		int refund = maxed.Sum(c => card.Database.Instance().GetCardInfo(c).GetRarityInfo().GetCoinValue());
		OpenPack();

		Assert.Empty(Player.Exceptions);
		Assert.Equal(coins - 1500 + refund, PlayerDataMngr.Instance.Coins);
		Assert.Equal(coins - 1500 + refund, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
		// The pack added no copies: every card still has exactly 9.
		Assert.All(card.Database.Instance().GetCards().Values, c => Assert.Equal(9, c.GetNumCopiesOwned()));
	}

	static void Okay(string p_title)
	{
		// Checks the prompt's title before dismissing it, so a different prompt fails the step
		// instead of being skipped.
		Assert.Equal(p_title, Boot.Field<Text>(BaseCanvas<PromptOverlay>.Instance, "m_txtTitle").text);
		BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
		Player.RunSeconds(0.5f);
	}

	// The onboarding's rookie pack, from the loadout's shop: bought from the copy the arrow points at and opened.
	static void BuyTheRookiePack(CardsAndBoostsOverlay p_loadout)
	{
		p_loadout.OnClickShop();
		Player.RunSeconds(0.5f);
		Okay("Card Packs");
		var rookie = Boot.Field<GameObject>(BaseCanvas<CardPackShopOverlay>.Instance, "m_objDuplicateRookiePack");
		// The rookie copy must be showing, or the tap below could not reach its button.
		Assert.True(rookie.activeInHierarchy);
		Tap(Boot.Field<Button>(rookie.GetComponent<SliderContentCardPack>(), "m_btnBuy"));
		// The rookie purchase asks through a prompt titled "Confirmation", not through
		// ConfirmationOverlay.
		Okay("Confirmation");
		OpenPack();
	}

	[Fact]
	public void OnboardingRunsFromANewPlayerToItsEnd()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		int coins = PlayerDataMngr.Instance.Coins;
		Assert.NotNull(MonoManager<CardsBoostsTutorialMngr>.Instance);

		BaseCanvas<TopBarHud>.Instance.OnClickCards();
		Player.RunSeconds(2f);
		var loadout = BaseCanvas<CardsAndBoostsOverlay>.Instance;
		Assert.True(loadout.IsOpen);
		// Opening the cards screen for the first time during onboarding grants 4500 coins.
		Assert.Equal(coins + 4500, PlayerDataMngr.Instance.Coins);
		Okay("Welcome");

		// The rookie pack: cards 1, 6 and 13.
		BuyTheRookiePack(loadout);
		// Sorted, because the order of the dictionary keys is not what is being checked.
		Assert.Equal(new[] { 1, 6, 13 }, card.Database.Instance().GetCards().Keys.OrderBy(k => k));
		BaseCanvas<CardBackInfoOverlay>.Instance.Close();
		Okay("Gear Up!");

		// A card into the first slot; the stats arrow, then the boost prompts.
		loadout.CallbackAddCard(0);
		Player.RunSeconds(0.5f);
		Tap(BaseCanvas<CardCollectionOverlay>.Instance.GetComponentsInChildren<CardView>().First(v => v.m_CardIndex == 1));
		Player.RunSeconds(2.5f);
		Assert.Equal(1, SaveMngr.Instance.GetEquipCard(0));
		Okay("Equipped");
		Okay("Boosts");

		// The heavy hitter for the starting buck, equipped.
		loadout.CallbackAddBooster();
		Player.RunSeconds(0.5f);
		// The tutorial's boost entry is a private field of the boost shop manager, not one of the
		// list's regular entries.
		var tutorialBoost = Boot.Field<SliderContentBoost>(BoostShopManager.instanceShopManager.GetComponent<BoostShopManager>(), "m_fakeTutorialBoost");
		Tap(tutorialBoost.GetComponentInChildren<BoostView>());
		Assert.Equal(1, SaveMngr.Instance.GetEquipBooster());
		Okay("Be Prepared");
		Okay("Batter Up");
		// After the boost prompts, the tutorial stands at the step that points at Play.
		Assert.Equal((int)CardsBoostsTutorialSteps.ArrowPlay, Profile.GetPreGameTutCurrPage());

		loadout.OnClickNext();
		Assert.Empty(Player.Exceptions);
		Assert.True(UserSettingsManager.Instance.IsOnboardingDone);

		Boot.ToTitle(dir);
		Assert.Empty(Player.Exceptions);
		Assert.True(UserSettingsManager.Instance.IsOnboardingDone);
		// With onboarding saved as done, a new boot creates no tutorial manager.
		Assert.Null(MonoManager<CardsBoostsTutorialMngr>.Instance);
		// The 4500 granted end up 500 lower after the onboarding's purchases: coins + 4000.
		Assert.Equal(coins + 4000, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
		Assert.Equal(0, SaveMngr.Instance.GetCurrency(Currency.eBUCKS));
		Assert.Equal(1, SaveMngr.Instance.GetEquipCard(0));
		Assert.Equal(1, boost.Database.Instance().GetBoostInfo(1).m_uiNumOwned);
		Assert.Equal(3, card.Database.Instance().GetCards().Count);
	}

	[Fact]
	public void BackFromTheShopOpenedByTheCardPackScreenReturnsToIt()
	{
		ToTitleOnboarded();
		// Under 1500 coins, so buying the bronze pack below must be refused.
		Assert.True(PlayerDataMngr.Instance.Coins < 1500);
		BaseCanvas<TitleOverlay>.Instance.OnClickShop();
		BaseCanvas<ShopPortalOverlay>.Instance.OnClickCardPacks();
		Player.RunSeconds(0.5f);
		Tap(Boot.Field<Button>(ShopPack(1), "m_btnBuy"));
		Assert.Equal("Not Enough Coins", Boot.Field<Text>(BaseCanvas<ConfirmationOverlay>.Instance, "m_txtTitle").text);
		// Yes on the "Not Enough Coins" confirmation leads to the shop.
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Player.RunSeconds(1f);
		Assert.True(BaseCanvas<ShopOverlay>.Instance.IsOpen);

		BaseCanvas<ShopOverlay>.Instance.OnClickBack();
		Player.RunSeconds(0.5f);
		// Back from that shop returns to the card-pack screen that opened it, not to the portal.
		Assert.True(BaseCanvas<CardPackShopOverlay>.Instance.IsOpen);
		Assert.False(BaseCanvas<ShopPortalOverlay>.Instance.IsOpen);
		// The card-pack screen's own back still returns to the portal.
		BaseCanvas<CardPackShopOverlay>.Instance.OnClickBack();
		Assert.True(BaseCanvas<ShopPortalOverlay>.Instance.IsOpen);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void OnboardingInterruptedAfterTheRookiePackStartsAgainWithNoCardsInMemoryOrSaved()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		BaseCanvas<TopBarHud>.Instance.OnClickCards();
		Player.RunSeconds(2f);
		Okay("Welcome");
		BuyTheRookiePack(BaseCanvas<CardsAndBoostsOverlay>.Instance);
		// Three cards are saved before the restart, so the empty checks below show that the reset
		// cleared the save too.
		Assert.Equal(3, SaveMngr.Instance.GetCards().Count);

		// The app closed and started again: the onboarding starts over, its card reset clears memory and save alike.
		Boot.ToTitle(dir);
		Assert.NotNull(MonoManager<CardsBoostsTutorialMngr>.Instance);
		Assert.Empty(card.Database.Instance().GetCards());
		Assert.Empty(SaveMngr.Instance.GetCards());
		Assert.Empty(Player.Exceptions);
	}
}
