using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Stadium and game selection, stadium unlock by stars and purchase with bucks (J6, J7).</summary>
public class StadiumSelectTests
{
	static T Field<T>(object p_o, string p_name) { return (T)p_o.GetType().GetField(p_name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(p_o); }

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

		games[6].OnPointerClick(null);
		Assert.Equal("GAME 7", Field<Text>(panel, "m_textGameLabel").text);
		StarDisplayMngr stars = Field<StarDisplayMngr>(panel, "m_currGameStarDispMngr");
		Assert.Equal(new[] { true, true, false }, Field<List<Image>>(stars, "m_listStarImages").Select(i => i.sprite == Field<Sprite>(stars, "m_spriteStar")));
		Assert.Equal(new[] { true, true, false }, Field<List<Image>>(games[6].transform.FindChild("Stars").GetComponent<StarDisplayMngr>(), "m_listStarImages").Select(i => i.gameObject.activeSelf));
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
}
