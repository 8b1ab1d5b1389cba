// Stand-in for the game server's zone extension ("GoGaple"): login, the "gogaple.init" data,
// the user variables the game reads, and the lobby commands (shop, inventory, badges, quests,
// prize wheel, buddy coins, daily bonus, tournament join, room counts, ticker), each computed
// from the request, the data file and the player's account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace Server {
	static partial class Program {
		static partial void Setup() => GameZone.Register();
	}

	// The lobby rooms' extension: their commands go to the zone handlers.
	class LobbyExtension : RoomExtension {
		public override void OnRequest(User user, string cmd, ISFSObject data) {
			if (Zone.Handlers.TryGetValue(cmd, out var h)) h(user, data);
		}
	}

	public static class GameZone {
		static readonly Random rnd = new Random();
		static readonly DateTime tournamentEnd = DateTime.Now;
		static JsonNode D => GameData.D;

		public static Account Acc(User u) => (Account)u.Properties["acc"];

		public static void Register() {
			GameData.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
			Zone.DefaultGroups.Add("lobby");
			foreach (JsonNode n in D["lobbies"].AsArray()) {
				var r = Zone.CreateRoom(new Zone.RoomSpec { Name = (string)n, GroupId = "lobby", MaxUsers = 1000, RemoveWhenEmpty = false });
				r.Extension = new LobbyExtension { Room = r };
			}
			GapleRoom.Register();
			QiuRoom.Register();
			Zone.OnLogin = Login;
			var h = Zone.Handlers;
			h["keep-alive"] = (u, d) => { };
			h["gogaple.refresh_user"] = (u, d) => Publish(u);
			h["gogaple.buy_item"] = BuyItem;
			h["gogaple.buy_coin"] = BuyCoin;
			h["gogaple.equip"] = (u, d) => Equip(u, d.GetInt("item_id"));
			h["gogaple.craft_item"] = Craft;
			h["gogaple.open_bundle"] = OpenBundle;
			h["gogaple.activate_item"] = Activate;
			h["fenbevan.upgrade_b"] = UpgradeBadge;
			h["fenbevan.skip_b"] = SkipBadge;
			h["gogaple.claim_q"] = ClaimQuest;
			h["fenbevan.gactha_spin"] = Spin;
			h["fenbevan.gactha_res"] = SpinResult;
			h["fenbevan.watch_video"] = WatchVideo;
			h["fenbevan.send_c"] = SendCoins;
			h["gogaple.invite"] = InviteBonus;
			h["fenbevan.get_room"] = GetRoom;
			h["tournament.join"] = JoinTournament;
			h["gaple.get_invitee"] = GetInvitees;
			h["gaple.invite_friend"] = InviteToRoom;
		}

		// ---- login and init ----

		static void Login(User user, string name, string pass, ISFSObject p, ISFSObject outData) {
			bool google = p.ContainsKey("isGoogle") && p.GetBool("isGoogle");
			if (name == "") throw new LoginError("Missing user id");
			if (!google && string.IsNullOrEmpty(p.GetUtfString("accessToken"))) throw new LoginError("Invalid Facebook access token");
			var a = GameData.Get(name, p.GetUtfString("name"));
			a.IsGoogle = google;
			a.GooglePic = google ? p.GetUtfString("googlePic") : null;
			user.Properties["acc"] = a;
			// the lobby opens on the tier of the player's level (wc from level 5), whose group a tier change leaves
			user.Groups.Add(a.Level >= 5 ? "wc" : "amateur");
			// a new player's buddy list starts with the data file's players (a returning one gets its own back)
			foreach (JsonNode b in D["startBuddies"].AsArray()) if ((string)b != a.Id) user.Buddies.Add((string)b);
			int days = 0, amount = 0;
			DateTime today = DateTime.Today;
			if (a.LastLogin.Date < today) {
				days = a.LastLogin.Date == today.AddDays(-1) ? a.LoginDays % 7 + 1 : 1;
				amount = GameData.Ints("loginBonus")[days - 1] * (100 + Badge(a.BadgeLv)["bonus1"].GetValue<int>()) / 100;
				a.LoginDays = days;
				a.Credit += amount;
				a.FreeSpins = (int)D["gacthaBonus"] + Badge(a.BadgeLv)["bonus2"].GetValue<int>();
				a.Log("Daily bonus day " + days, amount, "Success");
				Progress(a, "login");
			}
			a.LastLogin = DateTime.Now;
			foreach (var kv in Vars(a)) user.Variables[kv.Key] = kv.Value;
			if (google) {
				var g = new SFSObject();
				g.PutUtfString("googlePic", a.GooglePic ?? "");
				user.Variables["isGoogle"] = g;
			}
			Zone.Later(0, () => SendInit(user, days, amount));
		}

		static void SendInit(User user, int days, int amount) {
			var a = Acc(user);
			var o = new SFSObject();
			var badges = new SFSArray();
			foreach (JsonNode b in D["badges"].AsArray()) badges.AddSFSObject(Obj(b));
			o.PutSFSArray("badges", badges);
			var lb = new SFSObject();
			lb.PutInt("days", days);
			lb.PutInt("amount", amount);
			lb.PutSFSArray("array", Ints("loginBonus"));
			lb.PutBool("isBonusInvite", (bool)D["isBonusInvite"]);
			lb.PutSFSArray("gactha_free", Ints("gacthaFree"));
			lb.PutSFSArray("gactha_pre", Ints("gacthaPre"));
			lb.PutSFSArray("gactha_cost", Ints("gacthaCost"));
			lb.PutInt("gactha_bonus", a.FreeSpins);
			o.PutSFSObject("loginBonus", lb);
			foreach (string k in new[] { "gapleBets", "qqBets", "cemekBets", "nextLevelWins" }) o.PutSFSArray(k, Ints(k));
			var last = D["lastTournament"];
			int place = last["winners"].AsArray().Select(n => (string)n).ToList().IndexOf(a.Id);
			if (place >= 0 && a.PopupSeen != (int)last["id"]) {
				a.PopupSeen = (int)last["id"];
				int bonus = GameData.D["lastTournament"]["bonus"].AsArray()[place].GetValue<int>();
				a.Credit += bonus;
				a.Log("Tournament prize", bonus, "Success");
				var pop = new SFSObject();
				pop.PutInt("bonus", bonus);
				o.PutSFSObject("popup", pop);
			}
			int left = TournamentLeft();
			if (left > 0) {
				var t = new SFSObject();
				t.PutInt("id", (int)D["tournament"]["id"]);
				t.PutInt("credit", (int)D["tournament"]["credit"]);
				t.PutInt("timeLeft", left / 60); // minutes: the lobby shows them as days, hours and minutes
				t.PutByte("type", (byte)(int)D["tournament"]["type"]);
				o.PutSFSObject("tournament", t);
			}
			// the sales running: GAPLE_SALES when set (0: none), else data.json's
			o.PutLong("itemSales", Environment.GetEnvironmentVariable("GAPLE_SALES") is string sales ? long.Parse(sales) : D["sales"].AsArray().Count);
			var q = new SFSArray();
			foreach (JsonNode n in D["quests"].AsArray()) {
				var e = Obj(n);
				e.PutLong("id", (int)n["id"]);
				q.AddSFSObject(e);
			}
			o.PutSFSArray("quest", q);
			Zone.Send(user, "gogaple.init", o);
			Publish(user);
			Ticker(new[] { user }, "FenbeVan", (string)D["welcome"]);
		}

		static int TournamentLeft() => (int)Math.Max(0, (tournamentEnd.AddHours((double)D["tournament"]["hours"]) - DateTime.Now).TotalSeconds);

		// The user variables computed from the account.
		static Dictionary<string, object> Vars(Account a) {
			DateTime now = DateTime.Now;
			if (a.BadgeUpg > 0 && now >= a.BadgeDone) {
				a.BadgeLv = a.BadgeUpg;
				a.BadgeUpg = 0;
			}
			var stat = new SFSObject();
			stat.PutShort("level", a.Level);
			stat.PutLong("credit", a.Credit);
			stat.PutInt("diamond", a.Diamond);
			stat.PutInt("xp", a.Xp);
			stat.PutInt("win", a.Win);
			stat.PutInt("lose", a.Lose);
			stat.PutInt("credit_ticket", a.Ticket);
			var boost = new SFSObject();
			string[] keys = { "xp_i_time", "coin_i_time", "coin_d_time" };
			for (int e = 1; e <= 3; e++) boost.PutInt(keys[e - 1], Boosted(a, e) ? 1 : 0);
			var ba = new SFSArray();
			ba.AddSFSObject(boost);
			stat.PutSFSArray("status_booster", ba);
			var gs = new SFSObject();
			gs.PutInt("win", a.Win);
			gs.PutInt("lose", a.Lose);
			var badge = new SFSObject();
			badge.PutInt("lv_badge", a.BadgeLv);
			badge.PutInt("lv_badge_upg", a.BadgeUpg);
			badge.PutInt("timeleft", a.BadgeUpg > 0 ? (int)(a.BadgeDone - now).TotalHours : 0);
			badge.PutBool("is_upgrade", a.BadgeUpg > 0);
			var inv = new SFSObject();
			var bag = new SFSArray();
			foreach (var kv in a.Bag.Where(kv => kv.Value > 0)) {
				var it = new SFSObject();
				it.PutLong("item_id", kv.Key);
				it.PutDouble("qty", kv.Value);
				bag.AddSFSObject(it);
			}
			inv.PutSFSArray("bag", bag);
			bool eq = a.Equip > 0 && a.EquipUntil > now;
			inv.PutInt("equip", eq ? a.Equip : 0);
			inv.PutInt("time_eq", eq ? (int)Math.Ceiling((a.EquipUntil - now).TotalDays) : 0); // days left, as the inventory shows it
			var quest = new SFSArray();
			foreach (var kv in a.Quest) {
				var e = new SFSObject();
				e.PutLong("id_quest", kv.Key);
				e.PutLong("ct", kv.Value);
				quest.AddSFSObject(e);
			}
			return new Dictionary<string, object> { ["stat"] = stat, ["gapleStat"] = gs, ["badge"] = badge, ["inventory"] = inv, ["quest"] = quest };
		}

		// Sends the account's current state to the user (and whoever shares a room with it).
		public static void Publish(User u) {
			if (u != null && u.Properties.ContainsKey("acc")) Zone.SetUserVariables(u, Vars(Acc(u)));
		}

		public static void Ticker(IEnumerable<User> to, string sender, string msg) {
			var o = new SFSObject();
			o.PutUtfString("sender", sender);
			o.PutUtfString("msg", msg);
			Zone.Send(to, "fenbevan.pub_m", o);
		}

		// Counts a quest step ("login", "play", "win") for every quest of that kind.
		public static void Progress(Account a, string kind) {
			foreach (JsonNode q in D["quests"].AsArray())
				if ((string)q["kind"] == kind) a.Quest[(int)q["id"]] = a.Quest.GetValueOrDefault((int)q["id"]) + 1;
		}

		public static bool Boosted(Account a, int effect) => a.Boost.TryGetValue(effect, out var t) && t > DateTime.Now;

		static JsonNode Badge(int id) => D["badges"].AsArray().First(b => (int)b["id"] == id);
		static JsonNode Item(int id) => D["items"][id.ToString()];

		static SFSArray Ints(string key) {
			var a = new SFSArray();
			foreach (int i in GameData.Ints(key)) a.AddInt(i);
			return a;
		}

		static SFSObject Obj(JsonNode n) {
			var o = new SFSObject();
			foreach (var kv in n.AsObject())
				if (kv.Value.GetValueKind() == System.Text.Json.JsonValueKind.String) o.PutUtfString(kv.Key, (string)kv.Value);
				else if (kv.Value.GetValueKind() == System.Text.Json.JsonValueKind.Number) o.PutInt(kv.Key, (int)kv.Value);
			return o;
		}

		static void Reply(User u, string cmd, string key = null, int val = 0) {
			var o = new SFSObject();
			if (key != null) o.PutInt(key, val);
			Publish(u);
			Zone.Send(u, cmd, o);
		}

		// A refused shop request: no purchase (id_item 0), only the loading panel is closed.
		static void Refuse(User u) => Reply(u, "fenbevan.buy_diamond", "id_item", 0);

		// Takes a price in coins (code 2) or diamonds (code 1); false when the balance is short.
		static bool Pay(Account a, int code, long price) {
			if (price < 0) return false;
			if (code == 1) {
				if (a.Diamond < price) return false;
				a.Diamond -= (int)price;
			} else {
				if (a.Credit < price) return false;
				a.Credit -= price;
			}
			return true;
		}

		// ---- shop and inventory ----

		static void BuyItem(User u, ISFSObject d) {
			var a = Acc(u);
			int id = d.GetInt("id"), price = d.GetInt("price"), code = d.GetInt("code");
			if (Item(id) == null || !Pay(a, code, price)) {
				Refuse(u);
				return;
			}
			a.Bag[id] = a.Bag.GetValueOrDefault(id) + 1;
			a.Log("Item " + id, price, code == 1 ? "Diamond" : "Coin");
			Reply(u, "fenbevan.buy_item", "id_item", id);
		}

		static void BuyCoin(User u, ISFSObject d) {
			var a = Acc(u);
			int id = d.GetInt("id");
			var pack = D["coinPacks"][id.ToString()];
			if (pack == null || !Pay(a, 1, (int)pack[0])) {
				Refuse(u);
				return;
			}
			a.Credit += (int)pack[1];
			a.Log("Coins " + (int)pack[1], (int)pack[0], "Diamond");
			Reply(u, "fenbevan.buy_coin", "id_item", id);
		}

		public static bool Equip(User u, int id) {
			var a = Acc(u);
			if (a.Bag.GetValueOrDefault(id) <= 0 || (string)Item(id)?["type"] != "A002") return false;
			a.Equip = id;
			a.EquipUntil = DateTime.Now.AddDays((int)Item(id)["days"]);
			Publish(u);
			return true;
		}

		static bool Take(Account a, int id, string type, int qty) {
			if ((string)Item(id)?["type"] != type || a.Bag.GetValueOrDefault(id) < qty) return false;
			a.Bag[id] -= qty;
			if (a.Bag[id] <= 0) a.Bag.Remove(id);
			return true;
		}

		static void Craft(User u, ISFSObject d) {
			var a = Acc(u);
			int id = d.GetInt("item_id");
			if (!Take(a, id, "A001", 3)) {
				Refuse(u);
				return;
			}
			int made = (int)Item(id)["craft"];
			a.Bag[made] = a.Bag.GetValueOrDefault(made) + 1;
			Reply(u, "fenbevan.craft_item", "id_item", made);
		}

		static void OpenBundle(User u, ISFSObject d) {
			var a = Acc(u);
			int id = d.GetInt("item_id");
			var o = new SFSArray();
			if (Take(a, id, "A004", 1))
				foreach (JsonNode n in Item(id)["bundle"].AsArray()) {
					a.Bag[(int)n] = a.Bag.GetValueOrDefault((int)n) + 1;
					o.AddInt((int)n);
				}
			var r = new SFSObject();
			r.PutSFSArray("bundle_array", o);
			Publish(u);
			Zone.Send(u, "fenbevan.open_bundle", r);
		}

		static void Activate(User u, ISFSObject d) {
			var a = Acc(u);
			int id = d.GetInt("item_id");
			var it = Item(id);
			if (it == null || (string)it["type"] != "A003" || Boosted(a, (int)it["effect"]) || !Take(a, id, "A003", 1)) {
				Refuse(u);
				return;
			}
			a.Boost[(int)it["effect"]] = DateTime.Now.AddHours((int)it["hours"]);
			Reply(u, "fenbevan.activate_item", "id_item", id);
		}

		// ---- badges, quests, prize wheel, rewards ----

		static void UpgradeBadge(User u, ISFSObject d) {
			var a = Acc(u);
			if (d.GetInt("lv") == a.BadgeLv && a.BadgeUpg == 0 && a.BadgeLv < D["badges"].AsArray().Count && Pay(a, 2, (int)Badge(a.BadgeLv)["cost"])) {
				a.BadgeUpg = a.BadgeLv + 1;
				a.BadgeDone = DateTime.Now.AddHours((int)Badge(a.BadgeLv)["time"]);
				a.Log("Badge upgrade", (int)Badge(a.BadgeLv)["cost"], "Coin");
			}
			Reply(u, "fenbevan.upgrade_b");
		}

		static void SkipBadge(User u, ISFSObject d) {
			var a = Acc(u);
			int cost = Math.Max((int)(a.BadgeDone - DateTime.Now).TotalHours, 1);
			if (a.BadgeUpg > 0 && d.GetInt("lv") == a.BadgeUpg && Pay(a, 1, cost)) {
				a.BadgeLv = a.BadgeUpg;
				a.BadgeUpg = 0;
				a.Log("Badge skip", cost, "Diamond");
			}
			Reply(u, "fenbevan.skip_b");
		}

		static void ClaimQuest(User u, ISFSObject d) {
			var a = Acc(u);
			int id = d.GetInt("quest");
			var q = D["quests"].AsArray().FirstOrDefault(n => (int)n["id"] == id);
			if (q != null && a.Quest.GetValueOrDefault(id) >= (int)q["amount"]) {
				a.Quest[id] = 0;
				if ((string)q["bonus_type"] == "diamonds") a.Diamond += (int)q["bonus"]; else a.Credit += (int)q["bonus"];
				a.Log("Quest " + (string)q["name"], (int)q["bonus"], (string)q["bonus_type"]);
			}
			Reply(u, "fenbevan.claim_q");
		}

		static void Spin(User u, ISFSObject d) {
			var a = Acc(u);
			bool premium = d.GetBool("ispremium");
			int[] cost = GameData.Ints("gacthaCost");
			bool ok = premium ? Pay(a, 1, cost[1])
				: d.GetInt("cost") == -1 && a.FreeSpins > 0 ? a.FreeSpins-- > 0 : Pay(a, 2, cost[0]);
			a.PendingSpin = ok ? rnd.Next(10) : -1;
			a.PendingPremium = premium;
			var o = new SFSObject();
			o.PutInt("gactha_result", Math.Max(a.PendingSpin, 0));
			o.PutBool("ispremium", premium);
			Publish(u);
			if (ok) Zone.Send(u, "fenbevan.gactha_spin", o);
			else Refuse(u);
		}

		static void SpinResult(User u, ISFSObject d) {
			var a = Acc(u);
			int res = d.GetInt("gac_res");
			if (res == a.PendingSpin) {
				int[] wheel = GameData.Ints(a.PendingPremium ? "gacthaPre" : "gacthaFree");
				if (wheel[res * 2 + 1] != 0) a.Diamond += wheel[res * 2]; else a.Credit += wheel[res * 2];
				a.Log("Prize wheel", wheel[res * 2], wheel[res * 2 + 1] != 0 ? "Diamond" : "Coin");
				a.PendingSpin = -1;
			}
			Reply(u, "fenbevan.gactha_res", "gac_res", res);
		}

		static void WatchVideo(User u, ISFSObject d) {
			var a = Acc(u);
			int amount = Math.Min(d.GetInt("amount"), (int)D["videoReward"]["amount"]);
			if ((d.GetUtfString("name") ?? "").ToLower().StartsWith("diamond")) a.Diamond += amount; else a.Credit += amount;
			a.Log("Video reward", amount, "Success");
			Publish(u);
		}

		static void SendCoins(User u, ISFSObject d) {
			var a = Acc(u);
			var to = GameData.Find(d.GetUtfString("to"));
			int amount = (int)D["sendCoins"], fee = (int)D["sendFee"];
			if (to == null || to == a || !Pay(a, 2, amount + fee)) {
				Refuse(u);
				return;
			}
			to.Credit += amount;
			a.Log("Coins to " + to.Name, amount + fee, "Success");
			to.Log("Coins from " + a.Name, amount, "Success");
			Publish(Zone.GetUser(to.Id));
			Reply(u, "fenbevan.send_c");
		}

		static void InviteBonus(User u, ISFSObject d) {
			var a = Acc(u);
			int n = Math.Max(0, d.GetInt("number"));
			a.Credit += n * (int)D["inviteBonus"];
			a.Log("Invite bonus", n * (int)D["inviteBonus"], "Success");
			Publish(u);
		}

		// ---- lobby ----

		// Who can be invited to my room: the other players in the named lobby room, or in the lobby in no
		// room at all (the lobby joins its tier's room only when the tier changes), with their names.
		static void GetInvitees(User u, ISFSObject d) {
			var list = new SFSArray();
			var lobby = Zone.GetRoom(d.GetUtfString("room") ?? "");
			foreach (User x in Zone.Users.Where(x => x.Rooms.Count == 0 || (lobby != null && x.Rooms.Contains(lobby))).ToList()) {
				if (x == u || x.IsNpc) continue;
				var e = new SFSObject();
				e.PutUtfString("id", x.Name);
				e.PutUtfString("name", x.Properties.ContainsKey("acc") ? Acc(x).Name : x.Name);
				list.AddSFSObject(e);
			}
			var o = new SFSObject();
			o.PutSFSArray("users", list);
			Zone.Send(u, "gaple.get_invitee", o);
		}

		// The chosen players get an invitation to the room named in the request.
		static void InviteToRoom(User u, ISFSObject d) {
			var to = (d.GetUtfStringArray("users") ?? new string[0]).Select(n => Zone.GetUser(n)).Where(x => x != null && x != u);
			Zone.Invite(u, to, 30, d);
		}

		// Players per coin table tier (amateur, pro, world class; four bets each), then per diamond bet.
		static void GetRoom(User u, ISFSObject d) {
			var list = new SFSArray();
			string[] groups = { "amateur", "pro", "wc" };
			int[] bets = GameData.Ints("gapleBets");
			for (int i = 0; i < 12; i++) list.AddInt(Count(groups[i / 4], bets[i]));
			foreach (int b in GameData.Ints("diamondBets")) list.AddInt(Count("wc", b));
			var o = new SFSObject();
			o.PutSFSArray("room_list", list);
			Zone.Send(u, "fenbevan.get_room", o);
		}

		static int Count(string group, int bet) => Zone.GetRoomsInGroup(group)
			.Where(r => r.Variables.TryGetValue("bet", out object b) && Convert.ToInt32(b) == bet).Sum(r => r.UserCount);

		// result: 0 joined, 1 no tournament, 2 confirm paying, 4 not enough tickets.
		static void JoinTournament(User u, ISFSObject d) {
			var a = Acc(u);
			var t = D["tournament"];
			byte result;
			if (TournamentLeft() <= 0 || d.GetInt("id") != (int)t["id"]) result = 1;
			else if (a.Ticket > 0) result = 0;
			else if (!d.GetBool("isFirstTime")) result = 2;
			else if (!Take(a, (int)t["ticketItem"], "A000", (int)t["credit"])) result = 4;
			else {
				a.Ticket = (int)t["chances"];
				result = 0;
			}
			if (result == 0) {
				var tv = new SFSObject();
				tv.PutInt("credit", (int)t["roomCredit"]);
				u.Variables["tournament"] = tv;
				Zone.SetUserVariables(u, new Dictionary<string, object> { ["tournament"] = tv });
			}
			Publish(u);
			var o = new SFSObject();
			o.PutByte("result", result);
			Zone.Send(u, "tournament.join", o);
		}
	}
}
