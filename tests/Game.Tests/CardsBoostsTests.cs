using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardsBoostsTests
{
	static void Call(object p_o, string p_method, params object[] p_args)
	{
		p_o.GetType().GetMethod(p_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(p_o, p_args);
	}

	static T Field<T>(object p_o, string p_name)
	{
		return (T)p_o.GetType().GetField(p_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(p_o);
	}

	// A player past onboarding (marked done and saved as its last step does) with the given setup saved, booted again.
	static string ToTitleOnboarded(Action p_setup = null)
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		Profile.SetPreGameTutCurrPage(14);
		UserSettingsManager.Instance.IsOnboardingDone = true;
		SaveMngr.Instance.SaveUserSettings();
		if (p_setup != null) p_setup();
		SaveMngr.Instance.SavePlayerData();
		Boot.ToTitle(dir);
		return dir;
	}

	// The loadout as the stadium select opens it.
	static CardsAndBoostsOverlay OpenLoadout()
	{
		Profile.SetGameMode(GameMode.SinglePlayer);
		BaseEventListener<MainMenuEventListener>.Instance.SetStadium(0);
		Player.RunSeconds(0.5f);
		return BaseCanvas<CardsAndBoostsOverlay>.Instance;
	}

	static void Tap(Component p_c) { p_c.GetComponent<Button>().onClick.Invoke(); Player.RunSeconds(0.5f); foreach (var e in Player.Exceptions) Console.WriteLine(e); }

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
		Assert.Equal(1, SaveMngr.Instance.GetEquipCard(0));
		Assert.True(Field<Image>(loadout, "m_imgBarPower").fillAmount > 0);

		// The second slot is bought with bucks, then takes the other card.
		Tap(Field<Transform>(loadout, "m_tCardSlot2").FindChild("box_locked"));
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Player.RunSeconds(2f);
		BaseCanvas<UnlockStadiumCanvas>.Instance.SendMessage("OnEventClose");
		Assert.Equal(2, SaveMngr.Instance.GetCardSlots());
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
		loadout.UnequipCard(0);
		Assert.Empty(Player.Exceptions);

		Boot.ToTitle(dir);
		OpenLoadout();
		Assert.Empty(Player.Exceptions);
		Assert.True(SaveMngr.Instance.GetEquipCard(0) <= 0);
		Assert.Equal(3, SaveMngr.Instance.GetEquipCard(1));
		Assert.Equal(2, SaveMngr.Instance.GetCardSlots());
		Assert.Equal(10, SaveMngr.Instance.GetCurrency(Currency.eBUCKS));
		Assert.Equal(2, boost.Database.Instance().GetCurrentEquippedBoost().m_iNumber);
		BaseCanvas<CardsAndBoostsOverlay>.Instance.UnequipBooster();
		Assert.False(boost.Database.Instance().IsBoostEquipped());
		Assert.Equal(0, SaveMngr.Instance.GetEquipBooster());
	}
}
