// Stand-in for the game's server: an HttpListener on 127.0.0.1, started in-process by the example
// and the tests. Each POST /api/<request> body is the game's AES text of "a=1&b=2" pairs; each
// answer is the JSON that the calling code reads, with "code" and "timestamp", encrypted the same
// way. Answers are computed from the in-memory state loaded from data.json (the configuration
// tables, users keyed by their Facebook id with their friends, scores, weapons and inboxes) and
// the request, which changes that state as its name says. A bad request answers another code with
// error_message. GET /picture/<id> serves a blank picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
	const int MAX_LIFE = 5;
	const int MAX_STAGE = 20;
	const int MAX_SLOT = 3;
	static readonly string[] BOOSTERS = { "final_attack", "time_boost", "double_bombs", "start_fever", "multiple_boost", "easy_combo", "with_a_friend" };
	static readonly string[] PRIVATE = { "friends", "scores", "invited", "inbox", "gift_sent" };
	static readonly byte[] BLANK_PNG = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/x8AAwMCAO+ip1sAAAAASUVORK5CYII=");

	sealed class Refused : Exception
	{
		public readonly int Code;

		public Refused(int _code, string _message) : base(_message) { Code = _code; }
	}

	readonly HttpListener mListener = new HttpListener();
	readonly Dictionary<string, string> mSessions = new Dictionary<string, string>();
	readonly Dictionary<string, string> mRoundFriend = new Dictionary<string, string>();
	readonly HashSet<string> mOrders = new HashSet<string>();
	readonly Random mRandom = new Random();
	int mNextId = 1;

	/// <summary>The whole state: everything data.json holds, as requests have changed it.</summary>
	public readonly JsonObject Data;
	/// <summary>The server's clock in seconds.</summary>
	public Func<long> Clock = () => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	public readonly string BaseUrl;
	/// <summary>The requests answered, by name, in order.</summary>
	public readonly List<string> Requests = new List<string>();

	public JsonObject Users { get { return Data["users"].AsObject(); } }
	JsonObject Config { get { return Data["configuration"].AsObject(); } }

	public GameServer(int _port, string _dataPath)
	{
		Data = JsonNode.Parse(File.ReadAllText(_dataPath)).AsObject();
		BaseUrl = "http://127.0.0.1:" + _port;
		mListener.Prefixes.Add(BaseUrl + "/");
		mListener.Start();
		Task.Run(Serve);
	}

	/// <summary>A server on a free loopback port, with the data.json that ships beside this code.</summary>
	public static GameServer Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return new GameServer(port, Path.Combine(AppContext.BaseDirectory, "GameServer", "data.json"));
	}

	public void Dispose()
	{
		mListener.Close();
	}

	public JsonObject User(string _id)
	{
		return Users[_id]?.AsObject();
	}

	async Task Serve()
	{
		while (mListener.IsListening)
		{
			HttpListenerContext ctx;
			try
			{
				ctx = await mListener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(ctx);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e);
				ctx.Response.StatusCode = 500;
			}
			ctx.Response.Close();
		}
	}

	void Answer(HttpListenerContext _ctx)
	{
		string path = _ctx.Request.Url.AbsolutePath;
		byte[] body;
		if (_ctx.Request.HttpMethod == "GET" && path.StartsWith("/picture/"))
		{
			body = BLANK_PNG;
			_ctx.Response.ContentType = "image/png";
		}
		else if (_ctx.Request.HttpMethod == "POST" && path.StartsWith("/api/"))
		{
			string text = new StreamReader(_ctx.Request.InputStream).ReadToEnd();
			string plain = AES256Cipher.AES_decrypt(text, AppGameData.AES_KEY);
			JsonObject answer;
			lock (Data) answer = Handle(path.Substring(5), plain, _ctx.Request.Headers["Authorization"]);
			body = Encoding.ASCII.GetBytes(AES256Cipher.AES_encrypt(answer.ToJsonString(), AppGameData.AES_KEY));
			_ctx.Response.ContentType = "text/plain";
		}
		else
		{
			_ctx.Response.StatusCode = 404;
			body = new byte[0];
		}
		_ctx.Response.OutputStream.Write(body, 0, body.Length);
	}

	JsonObject Handle(string _name, string _plain, string _authorization)
	{
		JsonObject answer;
		try
		{
			if (_plain == null) throw new Refused(400, "Unreadable request");
			Dictionary<string, string> p = new Dictionary<string, string>();
			foreach (string pair in _plain.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) p[pair.Substring(0, eq)] = pair.Substring(eq + 1);
			}

			if (_name == "update_check") answer = UpdateCheck(p);
			else if (_name == "configuration") answer = Config.DeepClone().AsObject();
			else if (_name == "authorize") answer = Authorize(p);
			else
			{
				string token = _authorization != null && _authorization.StartsWith("Bearer ") ? _authorization.Substring(7) : string.Empty;
				if (!mSessions.TryGetValue(token, out string id)) throw new Refused(401, "Please sign in again");
				if (_name == "logout")
				{
					mSessions.Remove(token);
					answer = new JsonObject();
				}
				else answer = Request(_name, User(id), p);
			}
			answer["code"] = 200;
			Requests.Add(_name);
		}
		catch (Refused e)
		{
			answer = new JsonObject { ["code"] = e.Code, ["error_message"] = e.Message };
		}
		answer["timestamp"] = Now();
		return answer;
	}

	JsonObject Request(string _name, JsonObject _u, Dictionary<string, string> _p)
	{
		switch (_name)
		{
			case "get_user": return View(_u);
			case "set_user": return SetUser(_u, _p);
			case "game_friends": return new JsonObject { ["friends"] = new JsonArray(Friends(_u).Select(f => FriendView(f, _u)).ToArray()) };
			case "rank": return Rank(_u, null);
			case "stage_rank": return Rank(_u, Int(_p, "stage").ToString());
			case "invited_friends": return InvitedFriends(_u);
			case "invite": return Invite(_u, _p);
			case "upgrade_fruits": return UpgradeFruits(_u);
			case "purchase_slot": return PurchaseSlot(_u);
			case "play": return Play(_u, _p);
			case "request_best_one": return RequestBestOne(_u);
			case "record": return Record(_u, _p);
			case "gift": return Gift(_u, _p);
			case "inbox": return new JsonObject { ["inbox"] = _u["inbox"].DeepClone() };
			case "receive_gift": return Receive(_u, Str(_p, "gift_id"));
			case "receive_gift_all": return Receive(_u, null);
			case "gacha_normal_weapon": return Gacha(_u, false);
			case "gacha_premium_weapon": return Gacha(_u, true);
			case "equip": return Equip(_u, _p);
			case "purchase_coin": return Purchase(_u, Str(_p, "item_id"), "meat", "coin");
			case "purchase_life": return Purchase(_u, Str(_p, "item_id"), "life", "life");
			case "iap_google": return IapGoogle(_u, _p);
			default: throw new Refused(404, "Unknown request " + _name);
		}
	}

	#region Helpers

	long Now()
	{
		return Clock();
	}

	static string Str(Dictionary<string, string> _p, string _key)
	{
		if (!_p.TryGetValue(_key, out string v) || v.Length == 0) throw new Refused(400, "Missing " + _key);
		return v;
	}

	static int Int(Dictionary<string, string> _p, string _key)
	{
		if (!int.TryParse(Str(_p, _key), out int v)) throw new Refused(400, "Bad " + _key);
		return v;
	}

	// Numbers read alike whether data.json or a request put them there.
	static long Long(JsonNode _n)
	{
		return long.Parse(_n.ToJsonString());
	}

	static int Num(JsonNode _n)
	{
		return (int)Long(_n);
	}

	static int Get(JsonObject _o, string _key)
	{
		return Num(_o[_key]);
	}

	static void Add(JsonObject _o, string _key, int _value)
	{
		_o[_key] = Get(_o, _key) + _value;
	}

	void Pay(JsonObject _u, string _currency, int _price)
	{
		if (Get(_u, _currency) < _price) throw new Refused(400, _currency == "money" ? "Not enough gems" : "Not enough meat");
		Add(_u, _currency, -_price);
	}

	string Url(string _path)
	{
		return string.IsNullOrEmpty(_path) || _path.Contains("://") ? _path : BaseUrl + _path;
	}

	JsonObject Pick(JsonObject _o, params string[] _keys)
	{
		JsonObject r = new JsonObject();
		foreach (string k in _keys) r[k] = _o[k]?.DeepClone();
		return r;
	}

	/// <summary>The user as InfoUser reads it.</summary>
	JsonObject View(JsonObject _u)
	{
		NormalizeLife(_u);
		JsonObject r = new JsonObject();
		foreach (KeyValuePair<string, JsonNode> kv in _u)
		{
			if (!PRIVATE.Contains(kv.Key)) r[kv.Key] = kv.Value?.DeepClone();
		}
		r["picture"] = Url((string)_u["picture"]);
		r["agreement"] = Url((string)_u["agreement"]);
		r["privacy"] = Url((string)_u["privacy"]);
		r["inbox_count"] = _u["inbox"].AsArray().Count;
		return r;
	}

	IEnumerable<JsonObject> Friends(JsonObject _u)
	{
		return _u["friends"].AsArray().Select(f => User((string)f)).Where(f => f != null);
	}

	bool CoolingDown(JsonObject _u, string _friend)
	{
		JsonNode sent = _u["gift_sent"][_friend];
		return sent != null && Long(sent) + Long(Data["gift_cooltime"]) > Now();
	}

	static int BestScore(JsonObject _u)
	{
		return _u["scores"].AsObject().Select(kv => Num(kv.Value)).DefaultIfEmpty(0).Max();
	}

	JsonObject FriendView(JsonObject _f, JsonObject _me)
	{
		string id = (string)_f["user_id"];
		string best = _f["inventory"].AsArray().Select(w => int.Parse((string)w["weapon_id"])).DefaultIfEmpty(0).Max().ToString();
		return new JsonObject
		{
			["user_id"] = id, ["name"] = (string)_f["name"], ["picture"] = Url((string)_f["picture"]), ["best_weapon_id"] = best,
			["score"] = BestScore(_f), ["allow_gift"] = (bool)_f["allow_gift"], ["is_cooltime"] = CoolingDown(_me, id),
			["stage"] = Get(_f, "stage"), ["rank"] = 0, ["is_invite"] = false,
		};
	}

	// Axes come back one each life_cooltime while fewer than five, counted from life_update_at.
	void NormalizeLife(JsonObject _u)
	{
		int cool = Get(Config, "life_cooltime");
		int life = Get(_u, "life");
		if (life >= MAX_LIFE || cool <= 0) return;
		long at = Long(_u["life_update_at"]);
		long gained = Math.Max(0, Now() - at) / cool;
		life = (int)Math.Min(MAX_LIFE, life + gained);
		_u["life"] = life;
		_u["life_update_at"] = life >= MAX_LIFE ? Now() : at + gained * cool;
	}

	#endregion

	#region Sign-in and settings

	JsonObject UpdateCheck(Dictionary<string, string> _p)
	{
		JsonObject check = Data["update_check"].AsObject();
		JsonObject r = Pick(check, "aosurl", "iosurl");
		r["require_update"] = Int(_p, "client_build") < Get(check, "min_build");
		return r;
	}

	// Signs in by Facebook id; an id the server has not seen signs up a new user.
	JsonObject Authorize(Dictionary<string, string> _p)
	{
		if (Str(_p, "auth_type") != "facebook") throw new Refused(400, "Unknown auth_type");
		Str(_p, "auth_access_token");
		string id = Str(_p, "auth_user_id");
		JsonObject u = User(id);
		if (u == null)
		{
			u = Data["new_user"].DeepClone().AsObject();
			u["user_id"] = id;
			u["auth_user_id"] = id;
			u["picture"] = "/picture/" + id;
			u["life_update_at"] = Now();
			Users[id] = u;
		}
		string token = Guid.NewGuid().ToString("N");
		mSessions[token] = id;
		JsonObject r = View(u);
		r["access_token"] = token;
		return r;
	}

	JsonObject SetUser(JsonObject _u, Dictionary<string, string> _p)
	{
		foreach (string key in new[] { "notification", "allow_gift" })
		{
			if (_p.ContainsKey(key)) _u[key] = Int(_p, key) != 0;
		}
		return Pick(_u, "notification", "allow_gift");
	}

	#endregion

	#region Friends, ranks, gifts and invitations

	// The player and the game friends, ranked from 1 by their best score, overall or on one stage.
	JsonObject Rank(JsonObject _u, string _stage)
	{
		List<JsonObject> list = new[] { _u }.Concat(Friends(_u)).Select(f =>
		{
			JsonObject v = FriendView(f, _u);
			if (_stage != null) v["score"] = f["scores"][_stage] == null ? -1 : Num(f["scores"][_stage]);
			return v;
		}).OrderByDescending(v => Num(v["score"])).ToList();
		for (int i = 0; i < list.Count; i++) list[i]["rank"] = i + 1;
		return new JsonObject { ["ranks"] = new JsonArray(list.ToArray()) };
	}

	JsonObject InvitedFriends(JsonObject _u)
	{
		JsonNode[] list = _u["invited"].AsArray().Select(id => (JsonNode)new JsonObject { ["type"] = "facebook", ["id"] = (string)id }).ToArray();
		return new JsonObject { ["invited_friends"] = new JsonArray(list) };
	}

	JsonObject Invite(JsonObject _u, Dictionary<string, string> _p)
	{
		if (Str(_p, "friend_type") != "facebook") throw new Refused(400, "Unknown friend_type");
		string id = Str(_p, "friend_id");
		if (_u["invited"].AsArray().Any(x => (string)x == id)) throw new Refused(400, "Already invited");
		_u["invited"].AsArray().Add(id);
		Add(_u, "coin", Get(Data, "invite_reward"));
		Add(_u, "today_invite_count", 1);
		Add(_u, "total_invite_count", 1);
		JsonObject r = Pick(_u, "coin", "today_invite_count", "total_invite_count");
		r["inbox_count"] = _u["inbox"].AsArray().Count;
		return r;
	}

	// Puts an axe in the friend's inbox; a friend may get one a gift_cooltime.
	JsonObject Gift(JsonObject _u, Dictionary<string, string> _p)
	{
		string id = Str(_p, "user_id");
		JsonObject friend = Friends(_u).FirstOrDefault(f => (string)f["user_id"] == id);
		if (friend == null) throw new Refused(400, "Not a game friend");
		if (!(bool)friend["allow_gift"]) throw new Refused(400, "This friend takes no gifts");
		if (CoolingDown(_u, id)) throw new Refused(400, "Already sent today");
		friend["inbox"].AsArray().Add(new JsonObject
		{
			["id"] = "gift-" + mNextId++, ["from_user_id"] = (string)_u["user_id"], ["category"] = "gift", ["from"] = (string)_u["name"],
			["type"] = "life", ["value"] = 1, ["remain_time"] = Long(Data["gift_cooltime"]), ["reg_at"] = Now(), ["is_get"] = false,
		});
		_u["gift_sent"][id] = Now();
		return new JsonObject();
	}

	// Adds what one gift (or every gift) holds to the player and takes it off the inbox.
	JsonObject Receive(JsonObject _u, string _giftId)
	{
		JsonArray inbox = _u["inbox"].AsArray();
		List<JsonNode> gifts = inbox.Where(g => _giftId == null || (string)g["id"] == _giftId).ToList();
		if (_giftId != null && gifts.Count == 0) throw new Refused(400, "No such gift");
		NormalizeLife(_u);
		foreach (JsonNode g in gifts)
		{
			string type = ((string)g["type"]).ToLowerInvariant();
			string key = type == "life" || type == "coin" || type == "money" || BOOSTERS.Contains(type) ? type : "life";
			Add(_u, key, Num(g["value"]));
			inbox.Remove(g);
		}
		return Pick(_u, new[] { "money", "coin", "life" }.Concat(BOOSTERS).ToArray());
	}

	#endregion

	#region Shops

	// The next level's price, in meat.
	JsonObject UpgradeFruits(JsonObject _u)
	{
		JsonArray fruits = Config["fruits"].AsArray();
		int level = Get(_u, "fruits");
		if (level >= fruits.Count) throw new Refused(400, "The fruit is at its highest level");
		Pay(_u, "coin", Num(fruits[level]["price"]));
		_u["fruits"] = level + 1;
		return Pick(_u, "coin", "fruits");
	}

	JsonObject PurchaseSlot(JsonObject _u)
	{
		if (Get(_u, "slot") >= MAX_SLOT) throw new Refused(400, "Every slot is open");
		Pay(_u, "money", Get(Config, "slot_price"));
		Add(_u, "slot", 1);
		return Pick(_u, "money", "slot");
	}

	JsonObject Purchase(JsonObject _u, string _itemId, string _type, string _gives)
	{
		JsonNode item = Config["shop"].AsArray().FirstOrDefault(i => (string)i["id"] == _itemId && (string)i["type"] == _type);
		if (item == null) throw new Refused(400, "No such item");
		NormalizeLife(_u);
		Pay(_u, "money", Num(item["price"]));
		Add(_u, _gives, Num(item["value"]));
		return Pick(_u, _gives, "money");
	}

	// A purchase the store reported, verified once by its order id; the gems are the IAP entry's.
	JsonObject IapGoogle(JsonObject _u, Dictionary<string, string> _p)
	{
		string product = Str(_p, "product_id");
		JsonNode purchase;
		try
		{
			purchase = JsonNode.Parse(Str(_p, "purchase_data"));
		}
		catch (System.Text.Json.JsonException)
		{
			throw new Refused(400, "Bad purchase_data");
		}
		int index = Array.IndexOf(GemShopManager.PIDS, product);
		string order = (string)purchase["orderId"];
		if (index < 0 || (string)purchase["productId"] != product || order == null) throw new Refused(400, "Purchase does not match");
		if (!mOrders.Add(order)) throw new Refused(400, "Purchase already used");
		JsonNode iap = Config["iap"][index];
		Add(_u, "money", Num(iap["amount"]) + Num(iap["bonus"]));
		_u["paid"] = true;
		return Pick(_u, "money");
	}

	// Normal draws give a bronze weapon for meat (free for the tutorial's first), premium a silver or
	// gold one for gems; a weapon drawn again goes up a level.
	JsonObject Gacha(JsonObject _u, bool _premium)
	{
		JsonArray inventory = _u["inventory"].AsArray();
		if (_premium) Pay(_u, "money", Get(Config, "gacha_premium_weapon_price"));
		else if (!(Get(_u, "tutorial_step") == 1 && inventory.Count == 0)) Pay(_u, "coin", Get(Config, "gacha_normal_weapon_price"));
		string id = (_premium ? mRandom.Next(11, 21) : mRandom.Next(1, 11)).ToString();
		JsonNode owned = inventory.FirstOrDefault(w => (string)w["weapon_id"] == id);
		if (owned == null) inventory.Add(new JsonObject { ["weapon_id"] = id, ["weapon_count"] = 1 });
		else owned["weapon_count"] = Num(owned["weapon_count"]) + 1;
		JsonObject r = Pick(_u, "coin", "money");
		r["weapon_id"] = id;
		return r;
	}

	JsonObject Equip(JsonObject _u, Dictionary<string, string> _p)
	{
		int slot = Int(_p, "slot_no");
		string id = Int(_p, "weapon_id").ToString();
		if (slot < 1 || slot > Get(_u, "slot")) throw new Refused(400, "The slot is locked");
		JsonNode owned = _u["inventory"].AsArray().FirstOrDefault(w => (string)w["weapon_id"] == id);
		if (owned == null) throw new Refused(400, "The weapon is not owned");
		List<JsonNode> weapons = _u["weapons"].AsArray().Where(w => Num(w["slot_no"]) != slot && (string)w["weapon_id"] != id)
			.Select(w => w.DeepClone()).ToList();
		weapons.Add(new JsonObject { ["slot_no"] = slot, ["weapon_id"] = id, ["weapon_count"] = Num(owned["weapon_count"]) });
		_u["weapons"] = new JsonArray(weapons.OrderBy(w => Num(w["slot_no"])).ToArray());
		return Pick(_u, "weapons");
	}

	#endregion

	#region A round

	// The round's friend's weapon: the next game friend with a weapon equipped.
	JsonObject NextFriend(JsonObject _u)
	{
		List<JsonObject> armed = Friends(_u).Where(f => f["weapons"].AsArray().Count > 0).ToList();
		if (armed.Count == 0) return null;
		string id = (string)_u["user_id"];
		int at = mRoundFriend.TryGetValue(id, out string last) ? armed.FindIndex(f => (string)f["user_id"] == last) + 1 : 0;
		JsonObject friend = armed[at % armed.Count];
		mRoundFriend[id] = (string)friend["user_id"];
		JsonNode weapon = friend["weapons"][0];
		return new JsonObject
		{
			["user_id"] = (string)friend["user_id"], ["auth_type"] = "facebook", ["auth_user_id"] = (string)friend["auth_user_id"],
			["name"] = (string)friend["name"], ["picture"] = Url((string)friend["picture"]),
			["weapon_id"] = (string)weapon["weapon_id"], ["weapon_count"] = Num(weapon["weapon_count"]),
		};
	}

	// Takes an axe, and for each booster one owned or else its price in meat (ALL: one price for all).
	JsonObject Play(JsonObject _u, Dictionary<string, string> _p)
	{
		NormalizeLife(_u);
		if (Get(_u, "life") <= 0) throw new Refused(400, "No axes left");
		JsonObject cost = Config["boost"].AsObject();
		bool all = Int(_p, "use_all") != 0;
		int price = 0;
		if (all)
		{
			if (Get(_u, "all_boost") > 0) Add(_u, "all_boost", -1);
			else price = Get(cost, "all");
		}
		else
		{
			foreach (string b in BOOSTERS.Where(b => Int(_p, "use_" + b) != 0))
			{
				if (Get(_u, b) > 0) Add(_u, b, -1);
				else price += Get(cost, b);
			}
		}
		Pay(_u, "coin", price);
		if (Get(_u, "life") >= MAX_LIFE) _u["life_update_at"] = Now();
		Add(_u, "life", -1);

		mRoundFriend.Remove((string)_u["user_id"]);
		JsonObject r = Pick(_u, new[] { "coin", "life", "life_update_at" }.Concat(BOOSTERS).ToArray());
		r["selected_friend"] = all || Int(_p, "use_with_a_friend") != 0 ? NextFriend(_u) : null;
		return r;
	}

	JsonObject RequestBestOne(JsonObject _u)
	{
		Pay(_u, "money", Get(Config, "request_best_one_price"));
		JsonObject r = Pick(_u, "money");
		r["selected_friend"] = NextFriend(_u);
		return r;
	}

	// Adds the round's meat and experience, keeps the stage's best, and moves the stage on when a
	// dinosaur was beaten. scores: each beaten dinosaur's running total, then the round's score.
	JsonObject Record(JsonObject _u, Dictionary<string, string> _p)
	{
		int[] scores;
		try
		{
			scores = Str(_p, "scores").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
		}
		catch (FormatException)
		{
			throw new Refused(400, "Bad scores");
		}
		if (scores.Length == 0) throw new Refused(400, "Bad scores");
		int coin = Int(_p, "coin");
		int beaten = scores.Length - 1;
		string stage = Get(_u, "stage").ToString();
		int score = scores[scores.Length - 1];
		int bonus = score * Get(_u, "level") / 100;
		int total = score + bonus;
		int exp = total / 100;
		int best = Math.Max(total, _u["scores"][stage] == null ? 0 : Num(_u["scores"][stage]));
		_u["scores"][stage] = best;

		Add(_u, "coin", coin);
		Add(_u, "exp", exp);
		bool levelup = false;
		while (Get(_u, "exp") >= Get(_u, "require_exp"))
		{
			Add(_u, "exp", -Get(_u, "require_exp"));
			Add(_u, "level", 1);
			_u["require_exp"] = Get(_u, "level") * Get(Data, "exp_per_level");
			levelup = true;
		}
		if (beaten > 0 && Get(_u, "stage") < MAX_STAGE) Add(_u, "stage", 1);

		JsonObject mission = _u["today_mission"].AsObject();
		string kind = (string)mission["id"];
		Add(mission, "count", kind == "1" ? beaten : kind == "2" ? total : 1);
		mission["is_clear"] = Get(mission, "count") >= Get(mission, "criteria");

		int step = Get(_u, "tutorial_step");
		if (step == 0 || (step == 1 && _p.TryGetValue("weapons", out string weapons) && weapons.Length > 0)) _u["tutorial_step"] = step + 1;

		NormalizeLife(_u);
		JsonObject r = Pick(_u, "stage", "coin", "money", "life", "exp", "require_exp", "level", "today_mission");
		r["stage_coin"] = coin;
		r["best_score"] = best;
		r["stage_total_score"] = total;
		r["stage_score"] = score;
		r["stage_bonus_score"] = bonus;
		r["stage_exp"] = exp;
		r["levelup"] = levelup;
		return r;
	}

	#endregion
}
