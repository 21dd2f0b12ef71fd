using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayGameTests
{
	[Fact]
	public void Explore()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		UserSettingsManager.Instance.IsOnboardingDone = true;
		UserSettingsManager.Instance.IsTutorialDone = true;
		SaveMngr.Instance.SaveUserSettings();
		Boot.ToTitle(dir);
		BaseCanvas<TitleOverlay>.Instance.OnClickPlay();
		Player.RunSeconds(2f);
		var sel = UnityEngine.Object.FindObjectOfType<GameSelectMngr>();
		Console.WriteLine("sel " + (sel != null));
		sel.OnClickSelectBtn();
		Player.RunSeconds(1f);
		BaseCanvas<CardsAndBoostsOverlay>.Instance.OnClickNext();
		Boot.RunUntil(() => BaseCanvas<PlayOverlay>.Instance != null && GameLoopMngr.Instance.Loaded, 30);
		Player.RunSeconds(2f);
		foreach (var e in Player.Exceptions) Console.WriteLine("EXC " + e);
		Assert.Empty(Player.Exceptions);
	}
}
