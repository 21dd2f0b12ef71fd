using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Stadium and game selection, stadium unlock by stars and purchase with bucks (J6, J7).</summary>
public class StadiumSelectTests
{
	// Title → Play → the stadium select screen, its panels built and snapped; returns the panel of p_iStadium (0-based).
	static GameSelectMngr OpenStadiumSelect(int p_iStadium)
	{
		BaseCanvas<TitleOverlay>.Instance.OnClickPlay();
		Player.RunSeconds(3f);
		Assert.True(BaseCanvas<StadiumSelectOverlay>.Instance.IsOpen);
		return BaseCanvas<StadiumSelectOverlay>.Instance.GetComponentsInChildren<GameSelectMngr>()[p_iStadium];
	}

	static GameMngr Game { get { return NonMonoManager<GameMngr>.Instance; } }

	[Fact]
	public void PickingAStadiumPageAndAPlayedGameSetsWhatTheGameScreenLoads()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		// Stadium 2 open, claimed and played to game 8, as the ends of those games save it.
		for (int g = 1; g <= 8; g++) SaveMngr.Instance.SetStadium(2, g, 1000 + g, 300 + g, g == 7 ? 2 : 3);
		SaveMngr.Instance.StadiumClaimed = 1;
		SaveMngr.Instance.SaveProgress();
		SaveMngr.Instance.SaveMiscData();
		PlayerPrefs.SetInt("CurrentGame1", 7);
		Boot.ToTitle(dir);

		GameSelectMngr panel = OpenStadiumSelect(1);
		Assert.Equal(6, BaseCanvas<StadiumSelectOverlay>.Instance.GetComponentsInChildren<GameSelectMngr>().Length);
		ScrollSnap snap = BaseCanvas<StadiumSelectOverlay>.Instance.GetComponentInChildren<StadiumSelectMngr>().m_scrollSnap;
		snap.transform.FindChild("ButtonPanel").FindChild("Navigation").FindChild("btnNext").GetComponent<Button>().OnPointerClick(null);
		Player.RunSeconds(2f);
		Assert.Equal(1, snap.CurrentPage);
		Assert.True(panel.InteractableSelectBtn);
		Toggle[] games = panel.GameSelectContainer.GetComponentsInChildren<Toggle>();
		Assert.Equal(20, games.Length);
		Assert.Equal("8", panel.PrevGameSelectedToggle.name);   // the furthest game is picked on the page
		Assert.True(games[7].isOn);

		// The games are one toggle group: the tapped one turns the other off and stays on when tapped again.
		games[6].OnPointerClick(null);
		Assert.False(games[7].isOn);
		games[6].OnPointerClick(null);
		Assert.True(games[6].isOn);
		Assert.Equal("GAME 7", Boot.Field<Text>(panel, "m_textGameLabel").text);
		StarDisplayMngr stars = Boot.Field<StarDisplayMngr>(panel, "m_currGameStarDispMngr");
		Assert.Equal(new[] { true, true, false }, Boot.Field<List<Image>>(stars, "m_listStarImages").Select(i => i.sprite == Boot.Field<Sprite>(stars, "m_spriteStar")));
		Assert.Equal(new[] { true, true, false }, Boot.Field<List<Image>>(games[6].transform.FindChild("Stars").GetComponent<StarDisplayMngr>(), "m_listStarImages").Select(i => i.gameObject.activeSelf));
		Assert.Equal("BEST SCORE: 1,008", panel.BestScore.text);

		panel.OnClickSelectBtn();
		Player.RunSeconds(1f);
		Assert.Empty(Player.Exceptions);
		Assert.True(BaseCanvas<CardsAndBoostsOverlay>.Instance.IsOpen);
		Assert.Equal(1, Game.CurrentStage);
		Assert.Equal(7, Game.CurrentGamePerStage);
		Assert.Equal(StadiumDataMngr.Instance.GetScoreData(2, 7, StarType.eONE), Game.TargetScore);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentStadium"));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentMapLevel"));   // games 6-10 are map level 1
	}

	// The end of game p_iGame of stadium p_iStage (0-based), as GameMngr.EndGame runs it after the last pitch, scoring one star.
	static EndGameType EndGameWithOneStar(int p_iStage, int p_iGame)
	{
		Game.CurrentStage = p_iStage;
		Game.CurrentGamePerStage = p_iGame;
		Game.TargetScore = StadiumDataMngr.Instance.GetScoreData(p_iStage + 1, p_iGame, StarType.eONE);
		Game.CurrentPitch = Game.MaxPitch;
		ScoreMngr.Instance.ResetTotalScore();
		ScoreMngr.Instance.ClearScore();
		ScoreMngr.Instance.AddToScore(Game.TargetScore);
		ScoreMngr.Instance.RecoredScorePerInning();
		return Game.EndGame();
	}

	[Fact]
	public void AStadiumUnlocksOnlyWithTheStarsAndTheUnlockIsSaved()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		// Stadium 1 played to game 11 with 28 stars; stadium 2 needs 30.
		for (int g = 1; g <= 10; g++) SaveMngr.Instance.SetStadium(1, g, 1000, 300, g == 1 ? 1 : 3);
		SaveMngr.Instance.SetStadium(1, 11, 0, 0, 0);
		SaveMngr.Instance.SaveProgress();
		Boot.ToTitle(dir);

		// One star more (29) leaves stadium 2 locked: no unlock offered, only the purchase.
		Assert.Equal(EndGameType.EGT_NEXT_GAME, EndGameWithOneStar(0, 11));
		Assert.False(SaveMngr.Instance.GetCurrentStadiumData(2).bUnlock);
		Boot.ToTitle(dir);
		GameSelectMngr panel = OpenStadiumSelect(1);
		Assert.False(panel.UnlockButton.gameObject.activeSelf);
		Assert.True(panel.BuyButton.gameObject.activeSelf);
		Assert.Contains("requires 30 stars", panel.LockMsg.transform.FindChild("txtReqStars").GetComponent<Text>().text);

		// The thirtieth star opens it; the panel offers the unlock.
		EndGameWithOneStar(0, 12);
		Assert.True(SaveMngr.Instance.GetCurrentStadiumData(2).bUnlock);
		Boot.ToTitle(dir);
		panel = OpenStadiumSelect(1);
		Assert.True(panel.UnlockButton.gameObject.activeSelf);
		Assert.False(panel.SelectButton.gameObject.activeSelf);

		panel.OnClickUnlockBtn();
		Assert.Equal(1, SaveMngr.Instance.StadiumClaimed);
		Player.RunSeconds(2f);
		Assert.True(panel.SelectButton.gameObject.activeSelf);
		Assert.True(panel.GameSelectContainer.GetComponentsInChildren<Toggle>()[0].interactable);
		// The unlock clip has ended and freed the screen.
		Assert.False(BaseCanvas<UnlockStadiumCanvas>.Instance.gameObject.activeSelf);
		Assert.False(Boot.Field<bool>(BaseCanvas<StadiumSelectOverlay>.Instance, "m_bIsBusy"));
		Assert.Empty(Player.Exceptions);

		Boot.ToTitle(dir);
		Assert.Equal(1, SaveMngr.Instance.StadiumClaimed);
		Assert.True(OpenStadiumSelect(1).SelectButton.gameObject.activeSelf);
	}

	[Fact]
	public void BuyingAStadiumChargesItsPriceOrOffersTheShop()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		GameSelectMngr panel = OpenStadiumSelect(1);
		PlayerDataMngr player = NonMonoManager<PlayerDataMngr>.Instance;
		Assert.Equal("70", panel.BuyButton.transform.FindChild("price").GetComponent<Text>().text);
		ConfirmationOverlay confirm = BaseCanvas<ConfirmationOverlay>.Instance;

		player.ForceSetBucks(69);
		panel.OnClickBuy();
		confirm.OnClickYes();
		Assert.Equal(69, player.Bucks);
		Assert.False(SaveMngr.Instance.GetCurrentStadiumData(2).bUnlock);
		Assert.True(confirm.IsOpen);
		Assert.Equal("Not Enough MLBucks", Boot.Field<Text>(confirm, "m_txtTitle").text);
		confirm.OnClickYes();   // to the shop
		Player.RunSeconds(1f);

		player.ForceSetBucks(100);
		panel.OnClickBuy();
		confirm.OnClickYes();
		Assert.Equal(30, player.Bucks);
		Assert.Equal(1, SaveMngr.Instance.StadiumClaimed);
		Player.RunSeconds(2f);
		Assert.False(Boot.Field<bool>(BaseCanvas<StadiumSelectOverlay>.Instance, "m_bIsBusy"));
		Assert.True(panel.SelectButton.gameObject.activeSelf);
		Assert.Empty(Player.Exceptions);

		Boot.ToTitle(dir);
		Assert.Equal(30, SaveMngr.Instance.GetCurrency(Currency.eBUCKS));
		Assert.True(SaveMngr.Instance.GetCurrentStadiumData(2).bUnlock);
		Assert.Equal(1, SaveMngr.Instance.StadiumClaimed);
	}

	[Fact]
	public void AStadiumPlayedToItsLastGameOpensOnThatGame()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		// Stadiums 1 and 2 (bought) played to game 20 with one star each, too few to open the next.
		for (int s = 1; s <= 2; s++)
			for (int g = 1; g <= 20; g++) SaveMngr.Instance.SetStadium(s, g, 1000, 300, g < 20 ? 1 : 0);
		SaveMngr.Instance.StadiumClaimed = 1;
		SaveMngr.Instance.SaveProgress();
		SaveMngr.Instance.SaveMiscData();
		Boot.ToTitle(dir);

		// Game 20 won: no game past the stadium's last is saved.
		for (int s = 0; s <= 1; s++)
		{
			// The resume keys as the win of game 19 left them: game 20 of this stadium picked.
			PlayerPrefs.SetInt("PrevStadium", s);
			PlayerPrefs.SetInt("PrevGame", 19);
			PlayerPrefs.SetInt("CurrentGame" + s, 19);
			Assert.Equal(EndGameType.EGT_NEXT_STAGE, EndGameWithOneStar(s, 20));
			Assert.Equal(20, SaveMngr.Instance.GetCurrentStadiumData(s + 1).iGame);
			Boot.ToTitle(dir);
			OpenStadiumSelect(s).OnClickSelectBtn();
			Assert.Empty(Player.Exceptions);
			Assert.Equal(s, Game.CurrentStage);
			Assert.Equal(20, Game.CurrentGamePerStage);
			Assert.Equal(3, PlayerPrefs.GetInt("CurrentMapLevel"));
		}
	}
}
