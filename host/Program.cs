// Runs the game: builds the first scene and steps frames in real time until Application.Quit,
// Ctrl+C, or the number of game seconds given on the command line (last). With --server it first starts the
// game server stand-in on a free loopback port and points the game at it (GAME_SERVER_URL, GAME_ACCOUNT_URL);
// --debug adds the debug tools.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] p_args)
	{
		GameServer server = null;
		if (Array.IndexOf(p_args, "--server") >= 0)
		{
			server = GameServer.Start(GameServer.FreePort());
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			Environment.SetEnvironmentVariable("GAME_ACCOUNT_URL", server.AccountUrl);
			Console.WriteLine("[host] game server stand-in on " + server.Url);
			p_args = Array.FindAll(p_args, a => a != "--server");
		}
		GameScene.DebugTools = Array.IndexOf(p_args, "--debug") >= 0;
		float fLimit = p_args.Length > 0 && float.TryParse(p_args[p_args.Length - 1], out var f) ? f : float.PositiveInfinity;
		bool bStop = false;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; bStop = true; };

		GameScene.Start();
		var clock = Stopwatch.StartNew();
		double dLast = 0;
		bool bLoaded = false;
		while (!bStop && !Player.QuitRequested && Time.time < fLimit)
		{
			double dNow = clock.Elapsed.TotalSeconds;
			Player.Step((float)Math.Min(dNow - dLast, 0.1));
			dLast = dNow;
			// Says which screen the game shows whenever a new one has loaded.
			if (GameLoopMngr.Instance != null && GameLoopMngr.Instance.Loaded != bLoaded && (bLoaded = GameLoopMngr.Instance.Loaded))
				Console.WriteLine("[host] screen loaded: " + ScreenName());
			Thread.Sleep(16);
		}
		Player.Reset();
		server?.Stop();
		return 0;
	}

	static string ScreenName()
	{
		foreach (var type in new[] { typeof(GameDataLoader), typeof(HomeScreenLoader), typeof(GameScreenLoader), typeof(SplashScreenLoader) })
			if (UnityEngine.Object.FindObjectOfType(type) != null)
				return type.Name + (BaseCanvas<TitleOverlay>.Instance != null && BaseCanvas<TitleOverlay>.Instance.IsOpen ? " (title screen open)" : "");
		return "?";
	}
}
