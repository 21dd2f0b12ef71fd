/*
 * Two end-to-end tests on a data folder emptied by Boot.NewDataFolder. The first checks what the
 * first boot loads and seeds, and that it saves. The second saves changes and boots again on the
 * same folder. Because each boot resets the game's statics, every value read after that second
 * boot can only come from the files the first one wrote.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstBootLoadsTheDataAndOpensTheTitle()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);

		// An empty Player.Exceptions means none of the frames stepped so far threw.
		Assert.Empty(Player.Exceptions);
		Assert.Equal(24, card.Database.Instance().GetCardInfo().Count);
		Assert.Equal(13, boost.Database.Instance().GetAllBoostInfo().Count);
		Assert.Equal(4, card.Database.Instance().GetNumPacks());
		// Only non-null entries count, so exactly three of the current challenge slots must be
		// filled on a first run.
		Assert.Equal(3, challenge.Database.Instance().GetCurrentProgress().Count(p => p != null));
		Assert.True(GameLoopMngr.Instance.Loaded);
		Assert.True(BaseCanvas<TitleOverlay>.Instance.IsOpen);
		Assert.Contains(MonoManager<BgmTitleMngr>.Instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);

		// A first run seeds the six stadiums with only the first unlocked, and saves them.
		Assert.False(SaveMngr.Instance.IsFirstRun());
		Assert.True(SaveMngr.Instance.GetCurrentStadiumData(1).bUnlock);
		for (int i = 2; i <= 6; i++) Assert.False(SaveMngr.Instance.GetCurrentStadiumData(i).bUnlock);
		// The seeded stadiums must already be on disk, not only in memory.
		Assert.True(File.Exists(Path.Combine(dir, "SaveData", "index02.bin")));
	}

	[Fact]
	public void ProgressSavedInOneRunIsLoadedByTheNext()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		// Read before any change, so the later checks stay relative to whatever a first run
		// grants: 250 added here must come back as iCoins + 250.
		int iCoins = SaveMngr.Instance.GetCurrency(Currency.eCOINS);
		// Past onboarding, whose start resets the cards.
		UserSettingsManager.Instance.IsOnboardingDone = true;
		SaveMngr.Instance.SaveUserSettings();
		// These calls only change memory; the three saves that follow are what the second boot can
		// read back.
		SaveMngr.Instance.AddCurrency(Currency.eCOINS, 250);
		card.Database.Instance().AddCard(5);
		SaveMngr.Instance.SetStadium(1, 1, 900, 420, 3);
		SaveMngr.Instance.SavePlayerData();
		SaveMngr.Instance.SaveProgress();

		Boot.ToTitle(dir);

		Assert.Empty(Player.Exceptions);
		Assert.Equal(iCoins + 250, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
		// Checked in both the save and the player data manager, so the loaded amount must reach
		// each of them.
		Assert.Equal(iCoins + 250, NonMonoManager<PlayerDataMngr>.Instance.Coins);
		Assert.NotNull(card.Database.Instance().GetCard(5));
		// The last argument given to SetStadium is the star count that comes back here as 3.
		Assert.Equal(3, SaveMngr.Instance.GetSpecificGameData(1, 1).iStars);
		Assert.True(SaveMngr.Instance.GetCurrentStadiumData(1).bUnlock);
		Assert.False(SaveMngr.Instance.GetCurrentStadiumData(2).bUnlock);
	}
}
