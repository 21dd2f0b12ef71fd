// Stand-in for UnityEngine.Resources, TextAsset and WWW: text assets from the Resources folder (GAME_RESOURCES_DIR),
// blank placeholders for missing prefabs and art, and plain HTTP GETs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private byte[] m_bytes = new byte[0];
		private string m_text = "";
		public TextAsset() { }
		public TextAsset(string p_text) { m_text = p_text ?? ""; m_bytes = System.Text.Encoding.UTF8.GetBytes(m_text); }
		internal TextAsset(byte[] p_bytes)
		{
			m_bytes = p_bytes;
			int skip = p_bytes.Length >= 3 && p_bytes[0] == 0xEF && p_bytes[1] == 0xBB && p_bytes[2] == 0xBF ? 3 : 0;
			m_text = new System.Text.UTF8Encoding(false).GetString(p_bytes, skip, p_bytes.Length - skip);
		}
		public string text { get { return m_text; } }
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return m_text; }
	}

	public static class Resources
	{
		private static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		internal static void Reset() { s_cache.Clear(); }

		private static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (!string.IsNullOrEmpty(dir)) return dir;
				foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return Path.Combine(d.FullName, "Resources");
				return "Resources";
			}
		}

		private static string FindFile(string p_path)
		{
			string full = Path.Combine(Folder, p_path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files) if (!f.EndsWith(".meta")) return f;
			return null;
		}

		public static T Load<T>(string p_path) where T : Object { return Load(p_path, typeof(T)) as T; }
		public static Object Load(string p_path) { return Load(p_path, typeof(Object)); }

		// Text files load as TextAsset (null when none); a prefab is a blank placeholder kept out of the scene;
		// art (Sprite, Texture2D, AudioClip, Material, ...) is a blank asset.
		public static Object Load(string p_path, Type p_type)
		{
			string key = p_type.FullName + ":" + p_path;
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && cached != null) return cached;
			string last = p_path.Substring(p_path.LastIndexOf('/') + 1);
			Object result = null;
			if (p_type == typeof(TextAsset) || p_type == typeof(Object))
			{
				string file = FindFile(p_path);
				if (file != null) result = new TextAsset(File.ReadAllBytes(file)) { name = last };
			}
			// Where Unity's Resources.Load gives null for a path with no asset, a request here for
			// a GameObject or Component gets a blank placeholder prefab kept out of the scene, and
			// one for other art gets a blank asset; only TextAsset requests can give null.
			if (result == null && (p_type == typeof(Object) || p_type == typeof(GameObject) || typeof(Component).IsAssignableFrom(p_type)))
			{
				Object prefab;
				if (!s_cache.TryGetValue("prefab:" + p_path, out prefab) || prefab == null)
				{
					GameObject go = Placeholder.NewBlank(last, 0);
					go.m_asset = true;
					Action<GameObject> fill;
					if (Player.PlaceholderPrefabs.TryGetValue(p_path, out fill) || Player.PlaceholderPrefabs.TryGetValue(p_path.Substring(0, p_path.LastIndexOf('/') + 1), out fill)) fill(go);
					s_cache["prefab:" + p_path] = prefab = go;
				}
				result = p_type == typeof(Object) || p_type == typeof(GameObject) ? prefab : ((GameObject)prefab).GetComponent(p_type);
			}
			else if (result == null && p_type != typeof(TextAsset) && typeof(Object).IsAssignableFrom(p_type))
				result = Placeholder.Asset(p_type, last);
			if (result != null) s_cache[key] = result;
			return result;
		}

		/// <summary>
		/// UnloadUnusedAssets frees nothing in this stub and returns an operation already done,
		/// unlike Unity, which unloads unreferenced assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_done = true }; }
	}

	public class WWW : IDisposable
	{
		private static readonly HttpClient s_client = new HttpClient();
		private Task<HttpResponseMessage> m_request;
		private bool m_done;
		private string m_error, m_text = "";
		private byte[] m_bytes = new byte[0];

		public WWW(string p_url)
		{
			url = p_url;
			if (p_url != null && (p_url.StartsWith("http://") || p_url.StartsWith("https://")))
			{
				try { m_request = s_client.GetAsync(p_url); }
				catch (Exception e) { m_error = e.Message; m_done = true; }
			}
			else
			{
				m_error = "Unsupported URL";
				m_done = true;
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached in this stub, unlike Unity, which keeps
		/// downloads in its cache by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string p_url, int p_version) { return new WWW(p_url); }

		public string url { get; private set; }
		public bool isDone
		{
			get
			{
				if (m_done || !m_request.IsCompleted) return m_done;
				m_done = true;
				try
				{
					HttpResponseMessage response = m_request.Result;
					m_bytes = response.Content.ReadAsByteArrayAsync().Result;
					m_text = System.Text.Encoding.UTF8.GetString(m_bytes);
					if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { m_error = (e.InnerException ?? e).Message; }
				return true;
			}
		}
		public string error { get { return isDone ? m_error : null; } }
		public string text { get { return isDone ? m_text : ""; } }
		public void Dispose() { }
	}
}
