using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Boots the game as the host does, on a data folder of the test's own, and steps frames without
/// sleeping. Each boot starts as a fresh process would: the engine is torn down and the game's
/// static state is put back to its initial values.
/// </summary>
public static class Boot
{
	static bool s_logging;

	// One folder per test process, emptied for each test: the game keeps the path it first sees
	// in statics, as a real process would.
	static readonly string s_dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Environment.ProcessId.ToString());

	/// <summary>A data folder of the test's own: empty, as on a new install.</summary>
	public static string NewDataFolder()
	{
		Player.Reset();
		if (Directory.Exists(s_dataDir)) Directory.Delete(s_dataDir, true);
		Directory.CreateDirectory(s_dataDir);
		return s_dataDir;
	}

	public static void Start(string p_dataDir)
	{
		Player.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", p_dataDir);
		ResetStatics(typeof(GameLoopMngr).Assembly);
		Player.LogToConsole = false;
		string log = Environment.GetEnvironmentVariable("GAME_TEST_LOG");
		if (log != null && !s_logging) { s_logging = true; Player.LogMessage += (type, text) => File.AppendAllText(log, "[" + type + "] " + text + "\n"); }
		GameScene.Start();
	}

	/// <summary>Boots and runs frames until the title screen is loaded and its intro has played.</summary>
	public static void ToTitle(string p_dataDir)
	{
		Start(p_dataDir);
		RunUntil(() => GameLoopMngr.Instance != null && GameLoopMngr.Instance.Loaded && BaseCanvas<TitleOverlay>.Instance != null, 30f);
		RunUntil(() => Field<bool>(BaseCanvas<TitleOverlay>.Instance, "m_bIdle"), 10f);
	}

	/// <summary>A component's serialized field, as the inspector would show it.</summary>
	public static T Field<T>(object p_o, string p_name)
	{
		return (T)p_o.GetType().GetField(p_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(p_o);
	}

	public static void RunUntil(Func<bool> p_done, float p_maxSeconds)
	{
		for (float t = 0; !p_done(); t += 1f / 60f)
		{
			if (t > p_maxSeconds) throw new TimeoutException("condition not met after " + p_maxSeconds + " s of game time");
			Player.Step(1f / 60f);
			// Server replies come back on other threads, in real time.
			System.Threading.Thread.Sleep(1);
		}
	}

	// The game's static state as a fresh process has it: taken once, before the first boot, and put
	// back before each later one (collections are copied, so a boot's changes don't leak).
	static List<(FieldInfo, object)> s_initial;

	static void ResetStatics(Assembly p_assembly)
	{
		if (s_initial == null)
		{
			s_initial = new List<(FieldInfo, object)>();
			foreach (Type t in p_assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral) s_initial.Add((f, Copy(f.GetValue(null))));
			}
			return;
		}
		foreach (var (f, v) in s_initial)
		{
			if (!f.IsInitOnly) f.SetValue(null, Copy(v));
			else if (v is IList && !(v is Array)) { var l = (IList)f.GetValue(null); l.Clear(); foreach (object o in (IList)v) l.Add(o); }
			else if (v is IDictionary) { var d = (IDictionary)f.GetValue(null); d.Clear(); foreach (DictionaryEntry e in (IDictionary)v) d[e.Key] = e.Value; }
		}
	}

	static object Copy(object p_v)
	{
		if (p_v is Array) return ((Array)p_v).Clone();
		if (p_v is UnityEngine.Object) return null;
		if ((p_v is IList || p_v is IDictionary) && p_v.GetType().IsGenericType) return Activator.CreateInstance(p_v.GetType(), p_v);
		return p_v;
	}
}
