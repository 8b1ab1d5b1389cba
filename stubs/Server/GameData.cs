// Stand-in for the game servers' player database: the starting data (data.json beside the
// program) and every player's account (coins, diamonds, xp, wins, bag, badge, quests, history).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server {
	public class Account {
		public string Id, Name, GooglePic;
		public bool IsGoogle;
		public long Credit;
		public int Diamond, Xp, Win, Lose, Ticket, TPoin, Hof, FreeSpins, Equip, PendingSpin = -1, PopupSeen = -1;
		public bool PendingPremium;
		public DateTime EquipUntil, LastLogin, BadgeDone;
		public int LoginDays, BadgeLv = 1, BadgeUpg;
		public Dictionary<int, double> Bag = new Dictionary<int, double>();
		public Dictionary<int, DateTime> Boost = new Dictionary<int, DateTime>();
		public Dictionary<int, long> Quest = new Dictionary<int, long>();
		public List<string[]> History = new List<string[]>();

		public short Level {
			get {
				var t = GameData.D["nextLevelWins"].AsArray();
				int l = 1;
				while (l < t.Count && Xp >= (int)t[l]) l++;
				return (short)l;
			}
		}

		public void Log(string item, long amount, string status) =>
			History.Insert(0, new[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm"), item, amount.ToString(), status });
	}

	public static class GameData {
		public static JsonObject D;
		public static Dictionary<string, Account> Accounts = new Dictionary<string, Account>();

		public static void Load(string path) {
			D = JsonNode.Parse(File.ReadAllText(path)).AsObject();
			foreach (JsonNode u in D["users"].AsArray()) {
				var a = Get((string)u["id"], (string)u["name"]);
				a.Credit = (long)u["credit"];
				a.Diamond = (int)u["diamond"];
				a.Xp = (int)u["xp"];
				a.Win = (int)u["win"];
				a.Lose = (int)u["lose"];
				a.TPoin = (int)u["tpoin"];
				a.Hof = (int)u["hof"];
				if (u["bag"] != null) foreach (var kv in u["bag"].AsObject()) a.Bag[int.Parse(kv.Key)] = (int)kv.Value;
			}
		}

		public static int[] Ints(string key) => D[key].AsArray().Select(n => (int)n).ToArray();

		// The account of a player id, made with the starting coins, diamonds and xp when new.
		public static Account Get(string id, string name = null) {
			lock (Accounts) {
				if (!Accounts.TryGetValue(id, out var a)) {
					var s = D["start"];
					a = Accounts[id] = new Account { Id = id, Name = name ?? id, Credit = (long)s["credit"], Diamond = (int)s["diamond"], Xp = (int)s["xp"] };
				}
				if (!string.IsNullOrEmpty(name)) a.Name = name;
				return a;
			}
		}

		public static Account Find(string id) {
			lock (Accounts) return id != null && Accounts.TryGetValue(id, out var a) ? a : null;
		}
	}
}
