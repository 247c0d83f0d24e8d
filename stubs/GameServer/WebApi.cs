// Stand-in for the game's web API: answers each path WebProtocol.ToServer requests with {"code":0,"message":""}
// plus the fields the matching ToClient response reads, computed from the request and the user's data kept in
// memory. The user is the one the "auth" cookie names (set by the two login paths); without a cookie, the
// request's extern_id, else an anonymous user. Also the fixed addresses of the old table server (game/*, tarak/*:
// an AES-wrapped "datas" record, answered with the encrypted "ok"; a plain GET gets the encrypted date) and the ad
// config.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

public class WebApi
{
	public const int CODE_OK = 0;
	public const int CODE_BAD_REQUEST = 1;		// a field is missing or out of range
	public const int CODE_ALREADY_DONE = 2;		// today's mission was already rewarded
	public const int CODE_NO_RESURRECTION = 15;	// no revive item left (ContinuePanelManager offers to buy one)

	class CharacterData
	{
		public int weaponSkin, bodySkin, lastWeapon = 1;
		public SortedDictionary<int, int> weapon = new SortedDictionary<int, int> { { 1, 1 } };
		public SortedDictionary<int, int> skill = new SortedDictionary<int, int> { { 1, 1 } };
		public SortedDictionary<int, int> skin = new SortedDictionary<int, int>();
	}

	class UserData
	{
		public string nickname = string.Empty;
		public int attend;
		public DateTime lastAttend;
		public bool attendRewardDue;
		public int lastCharacter = 1, lastAngel = 1;
		public bool registered;		// its data came up once (RegistOldUser or UpdateGuestData)
		public int gold, blackSoul, redSoul;
		public int[] clear = new int[3];
		public bool[] mission = new bool[3];
		public DateTime missionDay;
		public SortedDictionary<int, int> angel = new SortedDictionary<int, int> { { 1, 1 } };
		public SortedDictionary<int, int> sundries = new SortedDictionary<int, int>();
		public List<int> package = new List<int>();
		public CharacterData[] characters = { new CharacterData(), new CharacterData() };
		public Dictionary<string, string> tables = new Dictionary<string, string>();

		public bool MissionDone(int level)
		{
			if (missionDay != DateTime.Today) { mission = new bool[3]; missionDay = DateTime.Today; }
			return mission[level];
		}
	}

	readonly object _lock = new object();
	readonly Dictionary<string, UserData> _users = new Dictionary<string, UserData>();
	readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
	readonly Random _random = new Random();

	public HttpResponse Handle(HttpRequest request)
	{
		lock (_lock)
		{
			switch (request.Path)
			{
				case "authorized/authorized.php": return Authorized(request);
				case "authorized/regist_old_user.php": return RegistOldUser(request);
				case "authorized/get_user_info.php": return GetUserInfo(request);
				case "authorized/update_local_data.php": return UpdateGuestData(request);
				case "consume/purchase.php": return Purchase(request);
				case "consume/exchange.php": return Exchange(request);
				case "consume/buy_weapon.php": return BuyWeapon(request);
				case "consume/buy_angel.php": return BuyAngel(request);
				case "consume/buy_sundries.php": return BuySundries(request);
				case "consume/buy_skill.php": return BuySkill(request);
				case "consume/buy_skin.php": return BuySkin(request);
				case "consume/buy_stage.php": return BuyStage(request);
				case "consume/revival.php": return Revival(request);
				case "play/clear_stage.php": return ClearStage(request);
				case "play/clear_mission.php": return ClearMission(request);
				case "play/roulette.php": return Roulette(request);
				case "ads.txt": return HttpResponse.Json(new Dictionary<string, object> { { "ads_frequency_type", "stage" }, { "ads_frequency", "3" } });
			}
			if (request.Path.StartsWith("game/") || request.Path.StartsWith("tarak/"))
				return Table(request);
			return new HttpResponse { Status = 404, Body = Answer(CODE_BAD_REQUEST, "no such path: " + request.Path) };
		}
	}

	// ---- users ----------------------------------------------------------------------------------------

	string UserId(HttpRequest request)
	{
		string token = request.Cookie("auth");
		if (token != null && _sessions.TryGetValue(token, out string id)) return id;
		return request.Field("extern_id") ?? string.Empty;
	}

	UserData User(string id)
	{
		if (!_users.TryGetValue(id, out UserData user)) _users[id] = user = new UserData();
		return user;
	}

	UserData User(HttpRequest request) { return User(UserId(request)); }

	/// <summary>Logs the request's extern_id (or uuid) in: a new session whose token goes in the auth cookie.</summary>
	string Login(HttpRequest request, out UserData user)
	{
		string id = request.Field("extern_id");
		if (string.IsNullOrEmpty(id)) id = request.Field("uuid") ?? string.Empty;
		user = User(id);
		string nickname = request.Field("nickname");
		if (!string.IsNullOrEmpty(nickname)) user.nickname = nickname;
		string token = Guid.NewGuid().ToString("N");
		_sessions[token] = id;
		return "auth=" + token + "; path=/";
	}

	static string Answer(int code, string message, Dictionary<string, object> fields = null)
	{
		Dictionary<string, object> body = new Dictionary<string, object> { { "code", code }, { "message", message ?? string.Empty } };
		if (fields != null) foreach (var f in fields) body[f.Key] = f.Value;
		return JsonSerializer.Serialize(body);
	}

	static HttpResponse Ok(Dictionary<string, object> fields = null) { return new HttpResponse { Body = Answer(CODE_OK, string.Empty, fields) }; }
	static HttpResponse Fail(int code, string message) { return new HttpResponse { Body = Answer(code, message) }; }

	Dictionary<string, object> Missions(UserData user)
	{
		return new Dictionary<string, object>
		{
			{ "easy_mission", user.MissionDone(0) ? 1 : 0 },
			{ "normal_mission", user.MissionDone(1) ? 1 : 0 },
			{ "hard_mission", user.MissionDone(2) ? 1 : 0 },
		};
	}

	// ---- authorized ---------------------------------------------------------------------------------------

	HttpResponse Authorized(HttpRequest request)
	{
		if (string.IsNullOrEmpty(request.Field("game_version")) || request.IntField("platform") == 0)
			return Fail(CODE_BAD_REQUEST, "game_version and platform are required");

		string cookie = Login(request, out UserData user);
		bool newAttend = user.lastAttend != DateTime.Today;
		if (newAttend)
		{
			user.attend++;
			user.lastAttend = DateTime.Today;
			user.attendRewardDue = true;
		}
		Dictionary<string, object> fields = Missions(user);
		fields["new"] = newAttend ? 1 : 0;
		fields["attend"] = user.attend;
		HttpResponse response = Ok(fields);
		response.SetCookie = cookie;
		return response;
	}

	HttpResponse RegistOldUser(HttpRequest request)
	{
		if (string.IsNullOrEmpty(request.Field("game_version")) || request.IntField("platform") == 0)
			return Fail(CODE_BAD_REQUEST, "game_version and platform are required");

		string cookie = Login(request, out UserData user);
		if (!user.registered) SaveAllData(request, user);
		HttpResponse response = Ok(Missions(user));
		response.SetCookie = cookie;
		return response;
	}

	HttpResponse UpdateGuestData(HttpRequest request)
	{
		UserData user = User(request);
		string nickname = request.Field("nickname");
		if (!string.IsNullOrEmpty(nickname)) user.nickname = nickname;
		SaveAllData(request, user);
		return Ok();
	}

	/// <summary>The AllData fields RegistOldUser and UpdateGuestData post; nested tables come as JSON.</summary>
	static void SaveAllData(HttpRequest request, UserData user)
	{
		user.registered = true;
		user.gold = request.IntField("gold", user.gold);
		user.blackSoul = request.IntField("blacksoul", user.blackSoul);
		user.redSoul = request.IntField("redsoul", user.redSoul);
		user.clear[0] = request.IntField("easyclear", user.clear[0]);
		user.clear[1] = request.IntField("normalclear", user.clear[1]);
		user.clear[2] = request.IntField("hardclear", user.clear[2]);
		if (request.Field("angel") != null) user.angel = IntTable(request.Field("angel"));
		if (request.Field("sundries") != null) user.sundries = IntTable(request.Field("sundries"));
		user.package = request.Field("package") != null ? IntTable(request.Field("package")).Values.ToList() : new List<int>();

		for (int i = 0; i < 2; i++)
		{
			string json = request.Field("character_" + (i + 1));
			if (json == null) continue;
			using JsonDocument doc = JsonDocument.Parse(json);
			JsonElement e = doc.RootElement;
			CharacterData c = user.characters[i];
			c.weaponSkin = IntOf(e, "weapon_skin");
			c.bodySkin = IntOf(e, "body_skin");
			c.weapon = IntTable(e, "weapon");
			c.skill = IntTable(e, "skill");
			c.skin = IntTable(e, "skins");
		}
	}

	// The ten-day attendance calendar DayRewardPanelManager shows: day 1 potions (sundries 1), 2/4/6 black souls,
	// 3/7 gold, 5/8/10 red souls, 9 a holy grail (sundries 2).
	static readonly int[] _attendRewardAmount = { 2, 500, 500, 1000, 5, 2000, 3000, 10, 1, 20 };

	/// <summary>A new day's attendance reward, credited with the first GetUserInfo after the login, so the device data
	/// the title uploads in between (RegistOldUser, UpdateGuestData) doesn't overwrite it.</summary>
	static void CreditAttendReward(UserData user)
	{
		if (!user.attendRewardDue) return;
		user.attendRewardDue = false;
		int day = (user.attend - 1) % 10 + 1, amount = _attendRewardAmount[day - 1];
		if (day == 2 || day == 4 || day == 6) user.blackSoul += amount;
		else if (day == 3 || day == 7) user.gold += amount;
		else if (day == 5 || day == 8 || day == 10) user.redSoul += amount;
		else
		{
			int slot = day == 1 ? 1 : 2;
			user.sundries.TryGetValue(slot, out int count);
			user.sundries[slot] = count + amount;
		}
	}

	HttpResponse GetUserInfo(HttpRequest request)
	{
		UserData user = User(request);
		CreditAttendReward(user);
		Dictionary<string, object> general = new Dictionary<string, object>
		{
			{ "attend", user.attend }, { "nickname", user.nickname },
			{ "last_character", user.lastCharacter }, { "last_angel", user.lastAngel },
			{ "clear_easy", user.clear[0] }, { "clear_normal", user.clear[1] }, { "clear_hard", user.clear[2] },
			{ "mission_easy", user.MissionDone(0) ? 1 : 0 }, { "mission_normal", user.MissionDone(1) ? 1 : 0 }, { "mission_hard", user.MissionDone(2) ? 1 : 0 },
		};
		Dictionary<string, object> wallet = new Dictionary<string, object> { { "gold", user.gold }, { "black_soul", user.blackSoul }, { "red_soul", user.redSoul } };

		List<object> characters = new List<object>(), skills = new List<object>(), weapons = new List<object>(), skins = new List<object>();
		for (int i = 0; i < 2; i++)
		{
			CharacterData c = user.characters[i];
			int idx = i + 1;
			characters.Add(new Dictionary<string, object> { { "character_idx", idx }, { "last_weapon", c.lastWeapon }, { "weapon_skin", c.weaponSkin }, { "body_skin", c.bodySkin } });
			foreach (var s in c.skill) skills.Add(new Dictionary<string, object> { { "character_idx", idx }, { "skill_idx", s.Key }, { "level", s.Value } });
			foreach (var w in c.weapon) weapons.Add(new Dictionary<string, object> { { "character_idx", idx }, { "weapon_idx", w.Key }, { "level", w.Value } });
			foreach (var s in c.skin) skins.Add(new Dictionary<string, object> { { "character_idx", idx }, { "skin_idx", s.Key }, { "progress", s.Value } });
		}

		return Ok(new Dictionary<string, object>
		{
			{ "general", general },
			{ "wallet", wallet },
			{ "angel", user.angel.Select(a => new Dictionary<string, object> { { "angel_idx", a.Key }, { "level", a.Value } }).ToList() },
			{ "sundries", user.sundries.Select(s => new Dictionary<string, object> { { "sundries_idx", s.Key }, { "count", s.Value } }).ToList() },
			{ "package", user.package.Select(p => new Dictionary<string, object> { { "package_idx", p } }).ToList() },
			{ "characters", characters },
			{ "characters_skill", skills },
			{ "characters_weapon", weapons },
			{ "characters_skin", skins },
		});
	}

	// ---- consume --------------------------------------------------------------------------------------------

	/// <summary>A store purchase: without a receipt (iOS) or signed data and signature (Android) it is refused.</summary>
	HttpResponse Purchase(HttpRequest request)
	{
		bool hasReceipt = !string.IsNullOrEmpty(request.Field("receipt"))
			|| (!string.IsNullOrEmpty(request.Field("signed_data")) && !string.IsNullOrEmpty(request.Field("signature")));
		if (string.IsNullOrEmpty(request.Field("product_id")) || !hasReceipt)
			return Fail(CODE_BAD_REQUEST, "no receipt");
		return Ok();
	}

	static readonly string[] _exchangeTypes = { "g1", "g2", "g3", "g4", "g5", "g6", "b1", "b2", "b3", "b4", "b5", "b6" };

	HttpResponse Exchange(HttpRequest request)
	{
		if (!_exchangeTypes.Contains(request.Field("exchange_type")))
			return Fail(CODE_BAD_REQUEST, "unknown exchange_type");
		return Ok();
	}

	bool Character(HttpRequest request, out CharacterData character)
	{
		int idx = request.IntField("character_idx");
		character = idx == 1 || idx == 2 ? User(request).characters[idx - 1] : null;
		return character != null;
	}

	/// <summary>upgrade 0 buys the weapon (level 1), 1000 and up is the evolved level, otherwise it adds enchant levels.</summary>
	HttpResponse BuyWeapon(HttpRequest request)
	{
		int idx = request.IntField("weapon_idx"), upgrade = request.IntField("upgrade");
		if (!Character(request, out CharacterData c) || idx < 1 || upgrade < 0)
			return Fail(CODE_BAD_REQUEST, "bad character_idx, weapon_idx or upgrade");
		c.weapon.TryGetValue(idx, out int level);
		if (upgrade == 0) c.weapon[idx] = Math.Max(level, 1);
		else if (upgrade >= 1000) c.weapon[idx] = upgrade;
		else c.weapon[idx] = Math.Max(level, 1) + upgrade;
		c.lastWeapon = idx;
		return Ok();
	}

	/// <summary>Buys the angel at level upgrade, or adds upgrade enchant levels to one held.</summary>
	HttpResponse BuyAngel(HttpRequest request)
	{
		int idx = request.IntField("angel_idx"), upgrade = request.IntField("upgrade");
		if (idx < 1 || upgrade < 0)
			return Fail(CODE_BAD_REQUEST, "bad angel_idx or upgrade");
		UserData user = User(request);
		user.angel[idx] = user.angel.TryGetValue(idx, out int level) ? level + upgrade : Math.Max(upgrade, 1);
		return Ok();
	}

	/// <summary>Adds upgrade items of the kind.</summary>
	HttpResponse BuySundries(HttpRequest request)
	{
		int idx = request.IntField("sundries_idx"), upgrade = request.IntField("upgrade");
		if (idx < 1 || upgrade < 0)
			return Fail(CODE_BAD_REQUEST, "bad sundries_idx or upgrade");
		UserData user = User(request);
		user.sundries.TryGetValue(idx, out int count);
		user.sundries[idx] = count + upgrade;
		return Ok();
	}

	/// <summary>Raises the skill one level (a skill not held yet gets level 1).</summary>
	HttpResponse BuySkill(HttpRequest request)
	{
		int idx = request.IntField("skill_idx");
		if (!Character(request, out CharacterData c) || idx < 1)
			return Fail(CODE_BAD_REQUEST, "bad character_idx or skill_idx");
		c.skill[idx] = c.skill.TryGetValue(idx, out int level) ? level + 1 : 1;
		return Ok();
	}

	/// <summary>Grants the skin (1 body, 2 weapon): its progress becomes 1000, owned (the game sends the unlock progress, 0).</summary>
	HttpResponse BuySkin(HttpRequest request)
	{
		int idx = request.IntField("skin_idx");
		if (!Character(request, out CharacterData c) || idx < 1)
			return Fail(CODE_BAD_REQUEST, "bad character_idx or skin_idx");
		c.skin[idx] = Math.Max(1000, request.IntField("progress"));
		return Ok();
	}

	static readonly int[] _stagePrice = { 0, 300, 500 };

	/// <summary>Opens the dungeon difficulty (1 Normal, 2 Hard) for its red souls: its first stage is reached.</summary>
	HttpResponse BuyStage(HttpRequest request)
	{
		int level = request.IntField("stage_level", -1);
		if (level < 0 || level > 2)
			return Fail(CODE_BAD_REQUEST, "bad stage_level");
		UserData user = User(request);
		user.redSoul -= _stagePrice[level];
		user.clear[level] = Math.Max(user.clear[level], 1);
		return Ok();
	}

	/// <summary>Uses one revive item (sundries 2); none left answers 15.</summary>
	HttpResponse Revival(HttpRequest request)
	{
		UserData user = User(request);
		if (!user.sundries.TryGetValue(2, out int count) || count <= 0)
			return Fail(CODE_NO_RESURRECTION, "no resurrection item");
		user.sundries[2] = count - 1;
		return Ok();
	}

	// ---- play -----------------------------------------------------------------------------------------------

	static readonly float[] _rewardValOfDifficulty = { 0.7f, 1.2f, 1.5f };

	/// <summary>
	/// Records the stage reached, as the title reads and uploads it (the next one; after the 45th, the next
	/// difficulty's first), and draws the reward as the game's guest mode does: gold 75% (25-30), black soul 20%
	/// (10-13), much gold 3% (60-70), red soul 2% (1-10), times the difficulty's multiplier and the stage number.
	/// </summary>
	HttpResponse ClearStage(HttpRequest request)
	{
		int level = request.IntField("stage_level", -1), stage = request.IntField("stage_idx");
		int character = request.IntField("use_character"), angel = request.IntField("use_angel");
		if (level < 0 || level > 2 || stage < 1 || stage > 45 || (character != 1 && character != 2))
			return Fail(CODE_BAD_REQUEST, "bad stage_level, stage_idx or use_character");

		UserData user = User(request);
		user.clear[level] = Math.Max(user.clear[level], Math.Min(45, stage + 1));
		if (stage == 45 && level < 2) user.clear[level + 1] = Math.Max(user.clear[level + 1], 1);
		user.lastCharacter = character;
		if (angel >= 1) user.lastAngel = angel;
		user.blackSoul += Math.Max(0, request.IntField("black_soul"));

		double draw = _random.NextDouble();
		string type;
		int amount;
		if (draw < 0.75) { type = "gold"; amount = _random.Next(25, 31); }
		else if (draw < 0.95) { type = "black_soul"; amount = _random.Next(10, 14); }
		else if (draw < 0.98) { type = "gold"; amount = _random.Next(60, 71); }
		else { type = "red_soul"; amount = _random.Next(1, 11); }
		int reward = (int)(amount * _rewardValOfDifficulty[level] * stage);

		if (type == "gold") user.gold += reward;
		else if (type == "black_soul") user.blackSoul += reward;
		else user.redSoul += reward;
		return Ok(new Dictionary<string, object> { { "reward_type", type }, { "reward", reward } });
	}

	static readonly int[] _missionBlackSoul = { 300, 0, 0 }, _missionGold = { 0, 600, 0 }, _missionRedSoul = { 0, 0, 3 };

	/// <summary>Today's mission of the level, rewarded once a day: 300 black souls, 600 gold or 3 red souls.</summary>
	HttpResponse ClearMission(HttpRequest request)
	{
		int level = request.IntField("mission_level", -1);
		if (level < 0 || level > 2)
			return Fail(CODE_BAD_REQUEST, "bad mission_level");
		UserData user = User(request);
		if (user.MissionDone(level))
			return Fail(CODE_ALREADY_DONE, "mission already rewarded today");
		user.mission[level] = true;
		user.blackSoul += _missionBlackSoul[level];
		user.gold += _missionGold[level];
		user.redSoul += _missionRedSoul[level];
		return Ok();
	}

	/// <summary>A paid spin (2 red souls): a multiplier from 1 to 4.</summary>
	HttpResponse Roulette(HttpRequest request)
	{
		UserData user = User(request);
		user.redSoul = Math.Max(0, user.redSoul - 2);
		return Ok(new Dictionary<string, object> { { "roulette", _random.Next(1, 5) } });
	}

	// ---- the old table server --------------------------------------------------------------------------------

	/// <summary>
	/// A post carries "datas", the game's Encoder.AES_encrypt of {"0":{"id":...,...}}: the record is kept for that
	/// id and path, and the answer is the encrypted "ok". A request without it gets the encrypted date.
	/// </summary>
	HttpResponse Table(HttpRequest request)
	{
		string datas = request.Field("datas");
		if (datas == null)
			return HttpResponse.Text(Encoder.AES_encrypt(DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));

		string json = Encoder.AES_decrypt(datas);
		if (json.Length == 0)
			return HttpResponse.Text(Encoder.AES_encrypt("fail"));
		try
		{
			using JsonDocument doc = JsonDocument.Parse(json);
			JsonElement record = doc.RootElement.TryGetProperty("0", out JsonElement r) ? r : doc.RootElement;
			string id = record.TryGetProperty("id", out JsonElement idElement) ? idElement.ToString() : string.Empty;
			User(id).tables[request.Path] = record.GetRawText();
		}
		catch (JsonException)
		{
			return HttpResponse.Text(Encoder.AES_encrypt("fail"));
		}
		return HttpResponse.Text(Encoder.AES_encrypt("ok"));
	}

	// ---- JSON helpers -------------------------------------------------------------------------------------------

	static SortedDictionary<int, int> IntTable(string json)
	{
		using JsonDocument doc = JsonDocument.Parse(json);
		return IntTable(doc.RootElement);
	}

	static SortedDictionary<int, int> IntTable(JsonElement parent, string name)
	{
		return parent.TryGetProperty(name, out JsonElement e) ? IntTable(e) : new SortedDictionary<int, int>();
	}

	static SortedDictionary<int, int> IntTable(JsonElement e)
	{
		SortedDictionary<int, int> table = new SortedDictionary<int, int>();
		if (e.ValueKind == JsonValueKind.Object)
		{
			foreach (JsonProperty p in e.EnumerateObject())
				if (int.TryParse(p.Name, out int key)) table[key] = IntOf(p.Value);
		}
		else if (e.ValueKind == JsonValueKind.Array)
		{
			for (int i = 0; i < e.GetArrayLength(); i++) table[i] = IntOf(e[i]);
		}
		return table;
	}

	static int IntOf(JsonElement parent, string name)
	{
		return parent.TryGetProperty(name, out JsonElement e) ? IntOf(e) : 0;
	}

	static int IntOf(JsonElement e)
	{
		if (e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i)) return i;
		if (e.ValueKind == JsonValueKind.String && int.TryParse(e.GetString(), out int s)) return s;
		return 0;
	}
}
