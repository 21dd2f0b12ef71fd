// Runs the game: builds the first scene and steps frames in real time until Application.Quit,
// Ctrl+C, or the number of game seconds given on the command line.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] p_args)
	{
		float fLimit = p_args.Length > 0 && float.TryParse(p_args[0], out var f) ? f : float.PositiveInfinity;
		bool bStop = false;
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; bStop = true; };

		GameScene.Start();
		var clock = Stopwatch.StartNew();
		double dLast = 0;
		while (!bStop && !Player.QuitRequested && Time.time < fLimit)
		{
			double dNow = clock.Elapsed.TotalSeconds;
			Player.Step((float)Math.Min(dNow - dLast, 0.1));
			dLast = dNow;
			Thread.Sleep(16);
		}
		Player.Reset();
		return 0;
	}
}
