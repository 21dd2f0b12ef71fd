// Stand-in for the game's own server (the JSON game API: data versions and downloads, app version,
// users and tokens, cloud progress, gifts, the weekly event, multiplayer challenges and messages)
// and for the account service's SOAP identify/create endpoint. Plain HTTP on 127.0.0.1, all state
// in memory; it answers each request from what it was sent. Data downloads serve the JSON that
// Resources/SaveDataTextFiles bundles. Tests seed it through this object's members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml;

public class GameServer
{
	public class User
	{
		public int Id;
		public string FacebookId, FirstName = "", Uuid, Token, Device;
		public int DataVersion;
		// Uploaded progress by part (currency, event, booster, card, progress, misc, settings, slots).
		public Dictionary<string, JsonNode> Progress = new Dictionary<string, JsonNode>();
		public string LocalChallenges = "[]";
	}

	public class Challenge
	{
		public int Id, From, To, FromScore, ToScore = int.MinValue;
		public string Context, Status = "pending";
		public float Award;
		public bool ToRead, FromRead;
	}

	public class Gift { public int Id, Type, Count; public string Data; }
	public class GiftBundle { public int Id; public string Name, Message; public List<Gift> Gifts = new List<Gift>(); }

	// The seven data sets: version key -> (download path, version, body).
	public static readonly string[][] DataSets =
	{
		new[] { "level_rewards", "/level_reward/retrieve.json", "bGV2ZWxSZXdhcmREYXRh" },
		new[] { "star_ratings", "/star_rating/retrieve.json", "cmF0aW5ncw==" },
		new[] { "packs", "/pack/retrieve.json", "cGFja2RhdGE=" },
		new[] { "boosts", "/boost/retrieve.json", "Ym9vc3RzRGF0YQ==" },
		new[] { "local_challenges", "/local_challenge/retrieve.json", "bG9jYWxDaGFsbGVuZ2VEYXRh" },
		new[] { "stadiums", "/stadium/retrieve.json", "c3RhZGl1bWRhdGE=" },
		new[] { "swipe_settings", "/swipe_setting/retrieve.json", null },
	};
	public const string AccountPath = "/pubajaxws/services/IdentityPointService";

	public readonly Dictionary<string, string> Versions = new Dictionary<string, string>();
	public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
	public string AppVersion = "1.5", ForceUpdate = "";
	public int RatingReward = 100;
	public JsonObject WeeklyEvent;				// null: no event
	public readonly List<User> Users = new List<User>();
	public readonly List<Challenge> Challenges = new List<Challenge>();
	public readonly List<GiftBundle> Gifts = new List<GiftBundle>();
	public readonly List<int> ClaimedGifts = new List<int>();
	public readonly List<string> Messages = new List<string>();	// "<kind> <from> -> <to>"
	public readonly Dictionary<string, string> Accounts = new Dictionary<string, string>();	// e-mail -> password
	public readonly List<string> Requests = new List<string>();		// "METHOD /path body", in order
	public readonly Dictionary<string, int> Busy = new Dictionary<string, int>();	// path -> how many more requests to it are answered 500

	public int Port { get; private set; }
	public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }
	public string AccountUrl { get { return "http://127.0.0.1:" + Port + AccountPath; } }

	HttpListener m_listener;
	int m_iNextId = 1;
	readonly object m_lock = new object();

	public static int Main(string[] p_args)
	{
		GameServer server = Start(p_args.Length > 0 ? int.Parse(p_args[0]) : 8080);
		Console.WriteLine("game server stand-in on " + server.Url + " (account service " + server.AccountUrl + "); Ctrl+C stops it");
		var stop = new System.Threading.ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		stop.WaitOne();
		server.Stop();
		return 0;
	}

	public static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Starts serving on 127.0.0.1:port; the data sets come from the Resources folder
	/// (default: GAME_RESOURCES_DIR, else the Resources/ folder found above the working folder).</summary>
	public static GameServer Start(int p_iPort, string p_strResources = null)
	{
		var server = new GameServer { Port = p_iPort };
		string dir = p_strResources ?? Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") ?? FindResources();
		foreach (string[] set in DataSets)
		{
			server.Versions[set[0]] = "1.0";
			string file = set[2] == null ? null : Path.Combine(dir, "SaveDataTextFiles", set[2] + ".txt");
			server.Data[set[0]] = file != null && File.Exists(file) ? File.ReadAllText(file) : "{\"power\":2.0,\"accuracy\":0.5,\"scale\":1.0}";
		}
		server.m_listener = new HttpListener();
		server.m_listener.Prefixes.Add(server.Url);
		server.m_listener.Start();
		server.m_listener.BeginGetContext(server.OnContext, null);
		return server;
	}

	static string FindResources()
	{
		for (string d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
			if (File.Exists(Path.Combine(d, "Game.sln"))) return Path.Combine(d, "Resources");
		return "Resources";
	}

	public void Stop() { m_listener.Close(); }

	// ---- seeding (tests) ----
	public User AddUser(string p_strFacebookId, string p_strFirstName)
	{
		lock (m_lock) { var u = new User { Id = m_iNextId++, FacebookId = p_strFacebookId, FirstName = p_strFirstName, Uuid = Guid.NewGuid().ToString("N") }; Users.Add(u); return u; }
	}

	public User FindUser(string p_strFacebookId) { lock (m_lock) return Users.FirstOrDefault(u => u.FacebookId == p_strFacebookId); }

	public Challenge AddChallenge(int p_iFrom, int p_iTo, int p_iScore, string p_strContext, float p_fAward = 0)
	{
		lock (m_lock) { var c = new Challenge { Id = m_iNextId++, From = p_iFrom, To = p_iTo, FromScore = p_iScore, Context = p_strContext, Award = p_fAward }; Challenges.Add(c); return c; }
	}

	/// <summary>Adds a bundle; each gift is (gift_type, count, data): 0 coins, 1 bucks, 2 boost, 3 pack, 4 card.</summary>
	public GiftBundle AddGiftBundle(string p_strName, string p_strMessage, params (int type, int count, string data)[] p_gifts)
	{
		lock (m_lock)
		{
			var b = new GiftBundle { Id = m_iNextId++, Name = p_strName, Message = p_strMessage };
			foreach (var g in p_gifts) b.Gifts.Add(new Gift { Id = m_iNextId++, Type = g.type, Count = g.count, Data = g.data });
			Gifts.Add(b);
			return b;
		}
	}

	public void SetWeeklyEvent(int p_iId, int p_iType, int p_iTarget, string p_strDescription, int p_iCoins, int p_iBucks, DateTime p_endsAt)
	{
		WeeklyEvent = new JsonObject { ["challenge_id"] = p_iId, ["challenge_type"] = p_iType, ["target"] = p_iTarget, ["description"] = p_strDescription,
			["cards"] = "", ["boosters"] = "", ["coins"] = p_iCoins, ["bucks"] = p_iBucks, ["ends_at"] = p_endsAt.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ") };
	}

	/// <summary>Serves a new version of one data set (a DataSets key); a null body keeps the current one.</summary>
	public void SetData(string p_strKey, string p_strVersion, string p_strBody = null)
	{
		lock (m_lock) { Versions[p_strKey] = p_strVersion; if (p_strBody != null) Data[p_strKey] = p_strBody; }
	}

	// ---- HTTP ----
	void OnContext(IAsyncResult p_result)
	{
		HttpListenerContext ctx;
		try { ctx = m_listener.EndGetContext(p_result); m_listener.BeginGetContext(OnContext, null); }
		catch (Exception) { return; }	// stopped
		int code = 200;
		string body, type = "application/json";
		try
		{
			string request = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			string path = Regex.Replace(ctx.Request.Url.AbsolutePath, "/+", "/");
			lock (m_lock)
			{
				Requests.Add(ctx.Request.HttpMethod + " " + path + (request.Length > 0 ? " " + request : ""));
				if (path == AccountPath) { type = "text/xml"; body = Account(ctx.Request.Headers["SOAPAction"] ?? "", request); }
				else body = Answer(ctx.Request.HttpMethod, path, ctx.Request.Headers["x-user-token"], request, out code);
			}
		}
		catch (Exception e) { code = 500; body = new JsonObject { ["message"] = e.Message }.ToJsonString(); }
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		ctx.Response.StatusCode = code;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	// Form bodies are key=<raw JSON>, split on the first '=' (and on "&" before a next key=).
	static Dictionary<string, string> Form(string p_strBody)
	{
		var d = new Dictionary<string, string>();
		foreach (Match m in Regex.Matches(p_strBody, @"(?:^|&)(\w+)=(.*?)(?=&\w+=|$)", RegexOptions.Singleline)) d[m.Groups[1].Value] = m.Groups[2].Value;
		return d;
	}

	static JsonNode Json(Dictionary<string, string> p_form, string p_strKey) { return p_form.TryGetValue(p_strKey, out var s) && s.Length > 0 ? JsonNode.Parse(s) : null; }
	static string Str(JsonNode p_node) { return p_node == null ? null : p_node.ToString(); }
	static string Hash(string p_str) { return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(p_str))).ToLowerInvariant(); }
	static string Ok() { return "{}"; }

	string Answer(string p_strMethod, string p_strPath, string p_strToken, string p_strBody, out int p_iCode)
	{
		p_iCode = 200;
		var form = Form(p_strBody);
		if (Busy.TryGetValue(p_strPath, out int iBusy) && iBusy > 0) { Busy[p_strPath] = iBusy - 1; p_iCode = 500; return "{\"message\":\"server is busy\"}"; }
		foreach (string[] set in DataSets) if (p_strPath == set[1]) return Data[set[0]];
		switch (p_strPath)
		{
			case "/application_version/get_ios_version.json": return new JsonObject { ["version"] = AppVersion, ["force_update"] = ForceUpdate }.ToJsonString();
			case "/data_version/validate.json": var v = new JsonObject(); foreach (var kv in Versions) v[kv.Key] = kv.Value; return v.ToJsonString();
			case "/rating_reward/get_reward.json": return "{\"coins\":" + RatingReward + "}";
			case "/event_challenge/retrieve.json":
				// Only a running event is served.
				if (WeeklyEvent == null || DateTime.Parse(Str(WeeklyEvent["ends_at"])).ToUniversalTime() <= DateTime.UtcNow) return "{}";
				var ev = (JsonObject)WeeklyEvent.DeepClone(); ev["time"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"); return ev.ToJsonString();
			case "/user/validate_user.json":
			{
				User u = FindUser(Str(Json(form, "data")?["facebook_id"]));
				return u == null ? "{\"status\":\"unregistered\"}" : new JsonObject { ["status"] = "registered", ["user_id"] = u.Id, ["uuid"] = u.Uuid }.ToJsonString();
			}
			case "/user/create_user.json":
			{
				string fb = Str(Json(form, "user")?["facebook_id"]);
				User u = FindUser(fb) ?? AddUser(fb, "");
				return new JsonObject { ["uuid"] = u.Uuid, ["user_id"] = u.Id }.ToJsonString();
			}
			case "/user/login_user.json":
			{
				JsonNode j = Json(form, "user");
				string hash = Str(j?["uuid"]), device = Str(j?["device_id"]);
				User u = Users.FirstOrDefault(x => Hash(x.Uuid) == hash || x.Uuid == hash);
				if (u == null) { p_iCode = 404; return "{\"message\":\"unknown user\"}"; }
				if (u.Token != null && u.Device != device && Str(j["force_login"]) != "True") return "{\"error\":\"still logged on to another device\"}";
				u.Device = device;
				u.Token = Guid.NewGuid().ToString("N");
				return new JsonObject { ["uuid"] = u.Uuid, ["authtoken"] = u.Token }.ToJsonString();
			}
			case "/purchase_validation/verify.json": case "/user_data_version/validate_upload.json": case "/user_data_version/validate_download.json":
			case "/item/list.json": case "/user/accounts.json": case "/user.json": case "/user/authenticate.json": case "/user/register.json":
				return Ok();
		}
		// The rest acts for the user whose token came with the request.
		User me = Users.FirstOrDefault(x => x.Token != null && x.Token == p_strToken);
		if (me == null) { p_iCode = 422; return "{\"message\":\"invalid token\"}"; }
		var p = me.Progress;
		switch (p_strPath)
		{
			case "/user/update_user.json": me.FirstName = Str(Json(form, "user")?["first_name"]) ?? me.FirstName; return Ok();
			case "/user/register_device.json": return Ok();
			case "/user_data_version/check_progress.json": return CheckProgress(me);
			case "/user/upload_currency.json": p["currency"] = Json(form, "data"); return Ok();
			case "/user/download_currency.json": return Str(p.GetValueOrDefault("currency")) ?? "{\"coins\":0,\"bucks\":0}";
			case "/event_challenge_progress/upload.json": if (form.ContainsKey("event")) p["event"] = Json(form, "event"); return Ok();
			case "/event_challenge_progress/download.json": return "{\"progress_value\":" + (Str(p.GetValueOrDefault("event")?["progress_value"]) ?? "0") + "}";
			case "/inventory_item/create_multiple_2.json":
				var items = Json(form, "items").AsArray();
				if (items.Count > 0) p[Str(items[0]["context"])] = items;
				return Ok();
			case "/inventory_item/retrieve_inventory.json":
				var all = new JsonArray();
				foreach (string c in new[] { "card", "booster" }) foreach (JsonNode i in p.GetValueOrDefault(c)?.AsArray() ?? new JsonArray()) if (Str(i["quantity"]) != "0") all.Add(i.DeepClone());
				return all.ToJsonString();
			case "/inventory_stage/upload_progress.json": p["progress"] = Json(form, "progress"); return Ok();
			case "/inventory_stage/progress.json": return Str(p.GetValueOrDefault("progress")) ?? "[]";
			case "/miscellaneous/upload.json": p["misc"] = Json(form, "properties"); return Ok();
			case "/miscellaneous/download.json": return Str(p.GetValueOrDefault("misc")) ?? "[]";
			case "/user_setting/upload.json": p["settings"] = Json(form, "properties"); return Ok();
			case "/user_setting/download.json": return Str(p.GetValueOrDefault("settings")) ?? "[]";
			case "/card_boost_slot/update.json": p["slots"] = Json(form, "data"); return Ok();
			case "/card_boost_slot/retrieve.json": return Str(p.GetValueOrDefault("slots")) ?? "{}";
			case "/user_data_version/update_version.json": me.DataVersion++; return "{\"version\":\"" + me.DataVersion + "\"}";
			case "/user_data_version/get_version.json": return "{\"version\":\"" + me.DataVersion + "\"}";
			case "/challenge_local/upload_challenges.json": me.LocalChallenges = form.GetValueOrDefault("challenges") ?? p_strBody; return Ok();
			case "/challenge_local/retrieve_challenges.json": return me.LocalChallenges;
			case "/gift_bundle/retrieve.json": return GiftsJson();
			case "/gift_bundle/claim.json":
				int gift = int.Parse(Str(Json(form, "gift")?["gift_id"]));
				ClaimedGifts.Add(gift);
				foreach (GiftBundle b in Gifts) b.Gifts.RemoveAll(g => g.Id == gift);
				Gifts.RemoveAll(b => b.Gifts.Count == 0);
				return Ok();
			case "/user/challenges.json": return ChallengesJson(me);
			case "/user/random.json":
				User other = Users.Where(x => x != me).OrderBy(x => Random.Shared.Next()).FirstOrDefault();
				if (other == null) { p_iCode = 404; return "{\"message\":\"no opponent\"}"; }
				return "{\"id\":" + other.Id + "}";
			case "/challenge/create.json":
				JsonNode score = Json(form, "score");
				AddChallenge(me.Id, int.Parse(form["user_id"]), int.Parse(Str(score["score"])), Str(score["context"]));
				return Ok();
			case "/challenge/read.json":
				foreach (JsonNode id in Json(form, "challenge_ids").AsArray())
					foreach (Challenge c in Challenges.Where(c => c.Id.ToString() == Str(id))) { if (c.From == me.Id) c.FromRead = true; else c.ToRead = true; }
				return "{\"read\":\"OK\"}";
			case "/user/friend/list.json":
				var friends = new JsonArray();
				foreach (JsonNode fb in Json(form, "fbids").AsArray()) { User f = FindUser(Str(fb)); if (f != null) friends.Add(new JsonObject { ["id"] = f.Id, ["facebook_id"] = f.FacebookId, ["first_name"] = f.FirstName }); }
				return friends.ToJsonString();
		}
		Match m = Regex.Match(p_strPath, @"^/challenge/(\d+)/(can_challenge|complete|decline)\.json$");
		if (m.Success)
		{
			int id = int.Parse(m.Groups[1].Value);
			if (m.Groups[2].Value == "can_challenge")
				return "{\"can_challenge\":\"" + (Challenges.Any(c => c.Status == "pending" && (c.From == me.Id && c.To == id || c.From == id && c.To == me.Id)) ? "PENDING" : "OK") + "\"}";
			Challenge ch = Challenges.FirstOrDefault(c => c.Id == id && c.To == me.Id);
			if (ch == null) { p_iCode = 404; return "{\"message\":\"no such challenge\"}"; }
			if (m.Groups[2].Value == "decline") { ch.Status = "declined"; return "{\"decline\":\"OK\"}"; }
			ch.ToScore = int.Parse(Str(Json(form, "score")["score"]));
			ch.Status = "completed";
			return "{\"complete\":\"OK\"}";
		}
		m = Regex.Match(p_strPath, @"^/message/send_(\w+)_notification\.json$");
		if (m.Success) { Messages.Add(m.Groups[1].Value + " " + me.Id + " -> " + form.GetValueOrDefault("opponent_id")); return Ok(); }
		p_iCode = 404;
		return "{\"message\":\"not found\"}";
	}

	// The summary the game compares with its own: currency, the last unlocked stadium and its game
	// count, the number of card ids owned.
	static string CheckProgress(User p_user)
	{
		var p = p_user.Progress;
		if (!p.ContainsKey("currency")) return "{\"result\":\"no data\"}";
		int stadium = 1, game = 1, cards = 0;
		var stages = p.GetValueOrDefault("progress")?.AsArray() ?? new JsonArray();
		for (int i = 0; i < stages.Count; i++)
			if (i == 0 || Str(stages[i]["is_unlock"]) == "true") { stadium = i + 1; game = Math.Max(1, Str(stages[i]["score_per_game"]).Split(',').Length); }
		foreach (JsonNode c in p.GetValueOrDefault("card")?.AsArray() ?? new JsonArray()) if (Str(c["quantity"]) != "0") cards++;
		return new JsonObject { ["result"] = "data exist", ["coins"] = p["currency"]["coins"].DeepClone(), ["bucks"] = p["currency"]["bucks"].DeepClone(),
			["stadium"] = stadium, ["game"] = game, ["cards"] = cards, ["date"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") }.ToJsonString();
	}

	string GiftsJson()
	{
		var a = new JsonArray();
		foreach (GiftBundle b in Gifts)
		{
			var gifts = new JsonArray();
			foreach (Gift g in b.Gifts) gifts.Add(new JsonObject { ["id"] = g.Id, ["gift_type"] = g.Type, ["count"] = g.Count, ["data"] = g.Data });
			a.Add(new JsonObject { ["id"] = b.Id, ["name"] = b.Name, ["message"] = b.Message, ["gifts"] = gifts });
		}
		return a.ToJsonString();
	}

	// {"incoming":{status:[entry..]},"outgoing":{..}}; a side not there yet is the literal 0. An outgoing
	// challenge its challenger has read (its result claimed) is left out.
	string ChallengesJson(User p_me)
	{
		var result = new JsonObject { ["incoming"] = new JsonObject(), ["outgoing"] = new JsonObject() };
		foreach (Challenge c in Challenges.Where(c => c.From == p_me.Id && !c.FromRead || c.To == p_me.Id))
		{
			var side = (JsonObject)result[c.To == p_me.Id ? "incoming" : "outgoing"];
			if (side[c.Status] == null) side[c.Status] = new JsonArray();
			side[c.Status].AsArray().Add(new JsonObject { ["id"] = c.Id, ["award_amount"] = c.Award, ["is_to_read"] = c.ToRead, ["is_from_read"] = c.FromRead,
				["challenger"] = UserJson(c.From), ["challenger_score"] = new JsonObject { ["score"] = c.FromScore, ["context"] = c.Context },
				["challengee"] = UserJson(c.To), ["challengee_score"] = c.ToScore == int.MinValue ? 0 : new JsonObject { ["score"] = c.ToScore, ["context"] = c.Context } });
		}
		return result.ToJsonString();
	}

	JsonNode UserJson(int p_iId)
	{
		User u = Users.FirstOrDefault(x => x.Id == p_iId);
		return u == null ? 0 : new JsonObject { ["id"] = u.Id, ["first_name"] = u.FirstName };
	}

	// The account service: identify (login) and create (register) with an e-mail and password.
	// Codes: 1 done; -2000 create for an account that exists with that password; -3000 refused.
	string Account(string p_strAction, string p_strBody)
	{
		var doc = new XmlDocument { XmlResolver = null };
		doc.LoadXml(p_strBody);
		string email = doc.SelectSingleNode("//*[local-name()='address']")?.InnerText ?? "";
		string password = doc.SelectSingleNode("//*[local-name()='password']")?.InnerText ?? "";
		string code, message = "";
		bool known = Accounts.TryGetValue(email, out string stored);
		if (!email.Contains('@') || password.Length == 0) { code = "-3000"; message = " [Credential] invalid e-mail or password"; }
		else if (p_strAction.EndsWith("/create")) { code = !known ? "1" : stored == password ? "-2000" : "-3000"; message = code == "-3000" ? " account exists" : ""; if (!known) Accounts[email] = password; }
		else { code = known && stored == password ? "1" : "-3000"; message = code == "1" ? "" : " [Credential] no match"; }
		return "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body><response><code>" + code
			+ "</code><message>" + SecurityElement(message) + "</message></response></soapenv:Body></soapenv:Envelope>";
	}

	static string SecurityElement(string p_str) { return System.Security.SecurityElement.Escape(p_str); }
}
