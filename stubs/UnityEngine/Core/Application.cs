// Stand-in for UnityEngine.Application, PlayerPrefs, Debug, Screen and SystemInfo (data folder from GAME_DATA_DIR).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>
		/// Always reports a local-network connection, whereas Unity reports the device's real
		/// reachability.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void LoadLevel(string p_name) { Player.LoadLevelAtEndOfFrame(p_name); }
		public static AsyncOperation LoadLevelAdditiveAsync(string p_name) { return Player.LoadAdditiveAsync(p_name); }

		public static void OpenURL(string p_url)
		{
			// Nothing is opened: the URL is only logged and kept in Player.LastOpenedURL, where
			// Unity hands it to the system browser.
			Debug.Log("Application.OpenURL: " + p_url);
			Player.LastOpenedURL = p_url;
		}

		public static void Quit()
		{
			// The process keeps running here, unlike Unity's Quit, which closes the player; calls
			// after the first do nothing.
			if (Player.QuitRequested) return;
			Player.QuitRequested = true;
			Player.SendToAll("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}
	}

	// Kept in memory, loaded lazily from PlayerPrefs.json in the data folder, written there on Save, Quit and Player.Reset.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> s_prefs;
		private static string s_file;

		private static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_prefs != null) return s_prefs;
				s_prefs = new Dictionary<string, object>();
				s_file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (File.Exists(s_file))
				{
					Dictionary<string, string[]> raw = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(s_file));
					foreach (KeyValuePair<string, string[]> pair in raw)
					{
						string v = pair.Value[1];
						System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
						s_prefs[pair.Key] = pair.Value[0] == "i" ? int.Parse(v, inv) : pair.Value[0] == "f" ? (object)float.Parse(v, inv) : v;
					}
				}
				return s_prefs;
			}
		}

		private static T Get<T>(string p_key, T p_default)
		{
			object v;
			return Prefs.TryGetValue(p_key, out v) && v is T ? (T)v : p_default;
		}

		public static int GetInt(string p_key) { return Get(p_key, 0); }
		public static int GetInt(string p_key, int p_default) { return Get(p_key, p_default); }
		public static float GetFloat(string p_key) { return Get(p_key, 0f); }
		public static float GetFloat(string p_key, float p_default) { return Get(p_key, p_default); }
		public static string GetString(string p_key) { return Get(p_key, ""); }
		public static string GetString(string p_key, string p_default) { return Get(p_key, p_default); }
		public static void SetInt(string p_key, int p_value) { Prefs[p_key] = p_value; }
		public static void SetFloat(string p_key, float p_value) { Prefs[p_key] = p_value; }
		public static void SetString(string p_key, string p_value) { Prefs[p_key] = p_value ?? ""; }
		public static bool HasKey(string p_key) { return Prefs.ContainsKey(p_key); }
		public static void DeleteKey(string p_key) { Prefs.Remove(p_key); }
		public static void DeleteAll() { Prefs.Clear(); }

		public static void Save()
		{
			Dictionary<string, string[]> raw = new Dictionary<string, string[]>();
			foreach (KeyValuePair<string, object> pair in Prefs)
			{
				string t = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				raw[pair.Key] = new string[] { t, Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture) };
			}
			File.WriteAllText(s_file, System.Text.Json.JsonSerializer.Serialize(raw));
		}

		// Saves what was loaded and drops the cache, so the next use reads the (possibly new) data folder.
		internal static void Flush()
		{
			if (s_prefs != null) Save();
			s_prefs = null;
		}
	}

	public static class Debug
	{
		public static void Log(object p_message) { Player.RaiseLog(LogType.Log, ToText(p_message)); }
		public static void LogWarning(object p_message) { Player.RaiseLog(LogType.Warning, ToText(p_message)); }
		public static void LogError(object p_message) { Player.RaiseLog(LogType.Error, ToText(p_message)); }
		public static void LogException(Exception p_exception) { Player.RaiseLog(LogType.Exception, p_exception.ToString()); }
		/// <summary>
		/// Draws nothing, where Unity draws the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 p_start, Vector3 p_dir, Color p_color) { }
		private static string ToText(object p_message) { return p_message == null ? "Null" : p_message.ToString(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Size and dpi are fixed here, not read from the real screen as in Unity.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
	}

	public static class SystemInfo
	{
		// Stable per data folder.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Path.GetFullPath(Application.persistentDataPath)));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// Only imported by src.
	public static class SceneManager { }
}
