/*
 * Xunit tests of the shops and the reward video. The coin shop reached through the portal lists
 * each store product with its name and a price formatted from GoogleIAB micros. A bucks purchase
 * credits only once the store reports payment, and the new balance survives a reboot. Watching the
 * video after a won game pays the end-game coins a second time. Items reads the open ShopOverlay's
 * item list, so callers let a second run after opening the shop first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopAndAdsTests
{
	static List<ShopItem> Items() { return Boot.Field<List<ShopItem>>(BaseCanvas<ShopOverlay>.Instance, "m_listItems"); }

	[Fact]
	public void ShopFromTheTitleListsTheStoreProductsAtTheirPrices()
	{
		Boot.ToTitle(Boot.NewDataFolder());
		BaseCanvas<TitleOverlay>.Instance.OnClickShop();
		BaseCanvas<ShopPortalOverlay>.Instance.OnClickCoinShop();
		Player.RunSeconds(1f);

		Assert.True(BaseCanvas<ShopOverlay>.Instance.IsOpen);
		Assert.False(BaseCanvas<LoadingOverlay>.Instance.IsOpen);
		List<ShopItem> items = Items();
		Assert.Equal(10, items.Count);
		for (int i = 0; i < items.Count; i++)
		{
			long micros = GoogleIAB.PriceMicros[ShopConstants.ShopItemProductID[i]];
			Assert.Equal(ShopConstants.ShopItemList[i], Boot.Field<Text>(items[i], "m_txtName").text);
			// Micros are millionths of a dollar: 990000 gives 0.99, shown as "$0.99"; the
			// invariant culture keeps the decimal point a dot whatever the machine's locale.
			Assert.Equal("$" + (micros / 1000000.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), Boot.Field<Text>(items[i], "m_txtFormattedPrice").text);
		}
		// Back from a shop opened through the portal returns to the portal.
		BaseCanvas<ShopOverlay>.Instance.OnClickBack();
		Assert.True(BaseCanvas<ShopPortalOverlay>.Instance.IsOpen);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void PurchaseCreditsOnlyWhenPaidOnceAndIsSaved()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		BaseCanvas<TopBarHud>.Instance.OnClickBucks();
		Player.RunSeconds(1f);
		// Index 6 is the stack worth 120 bucks, as the success message below states.
		ShopItem mediumStack = Items()[6];
		int bucks = NonMonoManager<PlayerDataMngr>.Instance.Bucks;
		try
		{
			mediumStack.OnClickBuy();
			Player.RunSeconds(1f);
			// Unpaid, the purchase changes nothing and reports failure.
			Assert.Equal(bucks, NonMonoManager<PlayerDataMngr>.Instance.Bucks);
			Assert.Equal("Purchase failed.", Boot.Field<Text>(BaseCanvas<PromptOverlay>.Instance, "m_txtMessage").text);
			Assert.False(BaseCanvas<LoadingOverlay>.Instance.IsOpen);

			GoogleIAB.SetPaidForTest(true);
			mediumStack.OnClickBuy();
			Player.RunSeconds(1f);
		}
		finally { GoogleIAB.SetPaidForTest(false); }
		Assert.Equal(bucks + 120, NonMonoManager<PlayerDataMngr>.Instance.Bucks);
		Assert.Equal("You have successfully purchased 120 MLBucks.", Boot.Field<Text>(BaseCanvas<PromptOverlay>.Instance, "m_txtMessage").text);
		Assert.False(BaseCanvas<LoadingOverlay>.Instance.IsOpen);
		Assert.Empty(Player.Exceptions);

		// Booting again on the same folder reloads saved data, so the balance must have been
		// written.
		Boot.ToTitle(dir);
		Assert.Equal(bucks + 120, NonMonoManager<PlayerDataMngr>.Instance.Bucks);
	}

	[Fact]
	public void WatchedVideoDoublesTheEndGameRewards()
	{
		// A returning player, past the in-game tutorial, picks the first stadium and plays.
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		// The setting is saved and the game rebooted so the play starts with the tutorial marked
		// done.
		UserSettingsManager.Instance.IsTutorialDone = true;
		SaveMngr.Instance.SaveUserSettings();
		Boot.ToTitle(dir);
		Profile.SetGameMode(GameMode.SinglePlayer);
		BaseEventListener<MainMenuEventListener>.Instance.SetStadium(0);
		BaseEventListener<MainMenuEventListener>.Instance.PlayBall();
		Boot.RunUntil(() => BaseCanvas<EndGameRewardOverlay>.Instance != null && GameLoopMngr.Instance.Loaded, 20f);
		Player.RunSeconds(1.5f);

		// The last pitch scored three stars: the end of the game as ContinueOverlay reaches it.
		GameMngr game = NonMonoManager<GameMngr>.Instance;
		NonMonoManager<ScoreMngr>.Instance.AddToBase(100000);
		NonMonoManager<ScoreMngr>.Instance.RecoredScorePerInning();
		// The pitch count at its maximum makes EndGame treat the game as finished.
		game.CurrentPitch = game.MaxPitch;
		Assert.Equal(EndGameType.EGT_NEXT_GAME, game.EndGame());
		int coins = NonMonoManager<PlayerDataMngr>.Instance.Coins;
		int reward = game.GetRewards().iCoins;
		Assert.True(reward > 0);
		BaseCanvas<EndGameOverlay>.Instance.OnClickNext();
		Assert.Equal(coins + reward, NonMonoManager<PlayerDataMngr>.Instance.Coins);

		// Next paid the reward once; the video offered three seconds later pays it again, so the
		// total is twice the reward.
		Player.RunSeconds(3f);
		Assert.True(AdsSubOverlay.Instance.IsOpen);
		AdsSubOverlay.Instance.OnClickWatch();
		Player.RunSeconds(2f);
		Assert.Equal(coins + 2 * reward, NonMonoManager<PlayerDataMngr>.Instance.Coins);
		Assert.Empty(Player.Exceptions);
	}
}
