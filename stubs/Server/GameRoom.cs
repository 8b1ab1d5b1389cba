// Stand-in for the game server's Gaple table extension: seats, plain computer players ("npc")
// on free seats, dealing, turns with a timer, tile checks, passes, the round's result with coins (diamonds at a diamond table),
// xp, wins and quests on the accounts. Messages as listed at the top of src/games/gameGaples/Game.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace Server {
	class GapleRoom : RoomExtension {
		protected const string CODES = "abcdefghijklmnopqrstuvwxyzAB";
		protected const int TURN_MS = 15000, SEATS = 4;
		protected static readonly Random rnd = Environment.GetEnvironmentVariable("GAPLE_SEED") is string seed ? new Random(int.Parse(seed)) : new Random();
		static int npcCount;

		protected readonly User[] seat = new User[SEATS];
		readonly List<User> npcs = new List<User>();
		protected readonly List<int>[] hand = new List<int>[SEATS];
		// double-or-nothing offers after a win, kept until answered (the screen stays open into the next round): (the offer wins, the amount)
		readonly Dictionary<User, (bool win, long amount)> offers = new Dictionary<User, (bool, long)>();
		readonly List<int> chain = new List<int>();
		int first = -1, head, tail, turn = -1, passes;
		protected bool playing;
		protected DateTime due = DateTime.MaxValue;

		public static void Register() {
			foreach (string c in new[] { "RoomExtension", "RoomDiamondExtension", "RoomBigBetExtension", "RoomTournamentExtension" })
				Zone.RoomExtensions["com.fenbevan.room.gaple." + c] = r => new GapleRoom();
		}

		static int A(int t) => Tile(t).a;
		protected static (int a, int b) Tile(int code) {
			for (int a = 0; ; a++) {
				if (code < 7 - a) return (a, a + code);
				code -= 7 - a;
			}
		}

		protected int Bet => Room.Variables.TryGetValue("bet", out object b) ? Convert.ToInt32(b) : 0;
		protected int SeatOf(User u) => Array.IndexOf(seat, u);
		protected IEnumerable<int> Seated => Enumerable.Range(0, SEATS).Where(i => seat[i] != null);

		protected void Send(string cmd, ISFSObject o, User to = null) {
			if (to != null) Zone.Send(to, cmd, o, Room);
			else Zone.Send(Room.Users, cmd, o, Room);
		}

		protected void Seats(User to = null) {
			var a = new SFSArray();
			foreach (int i in Seated) {
				var s = new SFSObject();
				s.PutInt("seat", i);
				s.PutInt("id", seat[i].Id);
				a.AddSFSObject(s);
			}
			var o = new SFSObject();
			o.PutSFSArray("seats", a);
			Send("gaple.seats", o, to);
		}

		public override void OnUserJoin(User user) {
			if (user.IsNpc) return;
			int free = Array.IndexOf(seat, null);
			if (free >= 0) seat[free] = user;
			Seats();
			Zone.Later(2, Fill);
		}

		public override void OnUserLeave(User user) {
			int s = SeatOf(user);
			if (s < 0) return;
			seat[s] = null;
			if (playing && hand[s] != null) hand[s] = null;
			Seats();
			if (playing && Seated.Count(i => hand[i] != null) < 2) End(Seated.FirstOrDefault(i => hand[i] != null, -1));
			else if (playing && turn == s) Next();
		}

		public override void OnRemove() {
			foreach (User u in npcs) Zone.RemoveUser(u);
		}

		// Computer players take the free seats while a person sits at the table.
		void Fill() {
			if (!Zone.Rooms.Contains(Room) || !Seated.Any(i => !seat[i].IsNpc)) return;
			var list = GameData.D["npc"].AsArray();
			for (int i = 0; i < SEATS; i++) {
				if (seat[i] != null) continue;
				JsonNode n = list[npcCount++ % list.Count];
				User npc = Zone.AddNpc("npc" + npcCount);
				npcs.Add(npc);
				var v = new SFSObject();
				v.PutUtfString("npc_pic", (string)n["pic"]);
				var stat = new SFSObject();
				stat.PutShort("level", (short)(1 + rnd.Next(10)));
				stat.PutLong("credit", Bet * 50L);
				stat.PutInt("diamond", 0);
				stat.PutInt("xp", 0);
				npc.Variables["npc"] = v;
				npc.Variables["stat"] = stat;
				npc.Variables["fb_name"] = (string)n["name"];
				seat[i] = npc;
				if (Zone.JoinRoom(npc, Room) != null) {
					seat[i] = null;
					Zone.RemoveUser(npc);
				}
			}
			Seats();
			if (!playing) Zone.Later(2, Start);
		}

		protected virtual void Start() {
			if (playing || !Zone.Rooms.Contains(Room) || Seated.Count() < 2 || !Seated.Any(i => !seat[i].IsNpc)) return;
			playing = true;
			var deck = Enumerable.Range(0, 28).OrderBy(_ => rnd.Next()).ToList();
			chain.Clear();
			first = -1;
			passes = 0;
			foreach (int i in Seated) {
				hand[i] = deck.Take(7).ToList();
				deck.RemoveRange(0, 7);
				var o = new SFSObject();
				o.PutUtfString("cards", new string(hand[i].Select(c => CODES[c]).ToArray()));
				o.PutInt("count", 7);
				Send("gaple.deal", o, seat[i]);
			}
			foreach (User u in Room.Users.Where(u => SeatOf(u) < 0)) {
				var o = new SFSObject();
				o.PutUtfString("cards", "");
				o.PutInt("count", 7);
				Send("gaple.deal", o, u);
			}
			// the highest double starts
			turn = Seated.OrderByDescending(i => hand[i].Where(c => A(c) == Tile(c).b).DefaultIfEmpty(-1).Max()).First();
			Turn();
		}

		void Turn() {
			var o = new SFSObject();
			o.PutInt("seat", turn);
			o.PutInt("time", TURN_MS);
			Send("gaple.turn", o);
			due = DateTime.Now.AddMilliseconds(seat[turn].IsNpc ? 1500 : TURN_MS);
		}

		// side 0 adds at the end of the chain, side 1 at its start; -1 when the tile fits nowhere.
		int Fits(int code, int side) {
			var (a, b) = Tile(code);
			if (first < 0) return 0;
			int open = side == 0 ? tail : head;
			return a == open || b == open ? side : -1;
		}

		public override void OnTick() {
			if (playing && DateTime.Now >= due) Auto();
		}

		// A computer player's move, or a person's when the turn timer ran out: the first tile that fits, else pass.
		void Auto() {
			foreach (int c in hand[turn])
				for (int side = 0; side < 2; side++)
					if (Fits(c, side) >= 0) {
						Put(turn, c, side);
						return;
					}
			Pass(turn);
		}

		public override void OnRequest(User user, string cmd, ISFSObject d) {
			int s = SeatOf(user);
			switch (cmd) {
			case "gaple.sync":
				Seats(user);
				if (!playing) break;
				var o = new SFSObject();
				o.PutUtfString("cards", s >= 0 && hand[s] != null ? new string(hand[s].Select(c => CODES[c]).ToArray()) : "");
				o.PutInt("count", s >= 0 && hand[s] != null ? hand[s].Count : 7);
				Send("gaple.deal", o, user);
				if (first >= 0) Send("gaple.play", Play(turn), user);
				var t = new SFSObject();
				t.PutInt("seat", turn);
				t.PutInt("time", (int)Math.Max(0, (due - DateTime.Now).TotalMilliseconds));
				Send("gaple.turn", t, user);
				break;
			case "gaple.change_seat":
				int to = d.GetInt("newPos");
				if (to >= 0 && to < SEATS && (seat[to] == null || seat[to].IsNpc && !(playing && hand[to] != null)) && !(playing && s >= 0 && hand[s] != null)) {
					if (seat[to] != null) Zone.RemoveUser(seat[to]);
					if (s >= 0) seat[s] = null;
					seat[to] = user;
				}
				Seats();
				break;
			case "gaple.put":
				int code = CODES.IndexOf(d.GetUtfString("code") ?? "?");
				if (playing && s == turn && code >= 0 && hand[s].Contains(code) && Fits(code, d.GetInt("side")) >= 0) Put(s, code, d.GetInt("side"));
				break;
			case "gaple.pass":
				if (playing && s == turn && !hand[s].Any(c => Fits(c, 0) >= 0 || Fits(c, 1) >= 0)) Pass(s);
				break;
			case "gaple.buy_myself":
			case "gaple.buy_other":
				Buy(user, cmd, d);
				break;
			case "gaple.double_bet":
				DoubleTaken(user);
				break;
			case "gaple.equip_myself":
				GameZone.Equip(user, d.GetInt("item_id"));
				break;
			default: // the zone handlers take the rest sent to the table (the invite panel's gaple.get_invitee, gaple.invite_friend)
				if (Zone.Handlers.TryGetValue(cmd, out var h)) h(user, d);
				break;
			}
		}

		void Put(int s, int code, int side) {
			var (a, b) = Tile(code);
			hand[s].Remove(code);
			if (first < 0) {
				first = code;
				chain.Add(code);
				head = a;
				tail = b;
			} else if (side == 0) {
				chain.Add(code);
				tail = a == tail ? b : a;
			} else {
				chain.Insert(0, code);
				head = a == head ? b : a;
			}
			passes = 0;
			Send("gaple.play", Play(s));
			if (hand[s].Count == 0) End(s);
			else Next();
		}

		void Pass(int s) {
			passes++;
			Send("gaple.play", Play(s));
			if (passes >= Seated.Count(i => hand[i] != null)) End(-1);
			else Next();
		}

		SFSObject Play(int s) {
			var o = new SFSObject();
			o.PutInt("seat", s);
			o.PutUtfString("chain", "--" + (first < 0 ? "" : CODES[first] + new string(chain.Select(c => CODES[c]).ToArray())));
			o.PutInt("count", s >= 0 && hand[s] != null ? hand[s].Count : 0);
			return o;
		}

		void Next() {
			do turn = (turn + 1) % SEATS; while (seat[turn] == null || hand[turn] == null);
			Turn();
		}

		// winner -1: the table is blocked, and the fewest pips win.
		protected virtual void End(int winner) {
			var inHand = Seated.Where(i => hand[i] != null).ToList();
			if (winner < 0 && inHand.Count > 0) winner = inHand.OrderBy(i => hand[i].Sum(c => Tile(c).a + Tile(c).b)).First();
			Result(inHand, winner);
		}

		// A seat's special hand in the result (99: none).
		protected virtual int SpecialOf(int i) => 99;

		// Pays the round, tells the table, offers double-or-nothing to a person who won; the next deal follows.
		protected void Result(List<int> inHand, int winner) {
			playing = false;
			due = DateTime.MaxValue;
			var players = new SFSArray();
			foreach (int i in inHand) {
				bool won = i == winner;
				long win = won ? (long)Bet * (inHand.Count - 1) : -Bet;
				int xp = (int)GameData.D[won ? "xpWin" : "xpLose"];
				if (!seat[i].IsNpc) Settle(seat[i], won, win, xp);
				var p = new SFSObject();
				p.PutInt("seat", i);
				p.PutUtfString("name", seat[i].Variables.TryGetValue("fb_name", out object n) ? (string)n : GameZone.Acc(seat[i]).Name);
				p.PutLong("win", win);
				p.PutInt("xp", xp);
				p.PutUtfString("cards", hand[i].Count == 0 ? "-" : new string(hand[i].Select(c => CODES[c]).ToArray()));
				p.PutInt("special", SpecialOf(i));
				players.AddSFSObject(p);
			}
			var o = new SFSObject();
			o.PutInt("winner", winner);
			o.PutSFSArray("players", players);
			Send("gaple.result", o);
			Offer(winner, (long)Bet * (inHand.Count - 1));
			for (int i = 0; i < SEATS; i++) hand[i] = null;
			Zone.Later(10, Start); // when the result's countdown (Result, from 10) ends
		}

		// Double-or-nothing for a person who won: two tiles of different pips, the bigger first; whether
		// the pick finds the bigger one is drawn here and settled when the answer (gaple.double_bet) comes.
		protected void Offer(int winner, long amount) {
			if (winner < 0 || seat[winner] == null || seat[winner].IsNpc || amount <= 0) return;
			int x, y;
			do { x = rnd.Next(28); y = rnd.Next(28); } while (Tile(x).a + Tile(x).b == Tile(y).a + Tile(y).b);
			if (Tile(x).a + Tile(x).b < Tile(y).a + Tile(y).b) (x, y) = (y, x);
			bool win = rnd.Next(2) == 0;
			offers[seat[winner]] = (win, amount);
			var o = new SFSObject();
			o.PutBool("win", win);
			o.PutUtfString("cards", "" + CODES[x] + CODES[y]);
			o.PutInt("bet", (int)amount);
			Send("gaple.double", o, seat[winner]);
		}

		void DoubleTaken(User u) {
			if (!offers.Remove(u, out var offer)) return;
			var a = GameZone.Acc(u);
			Pay(a, offer.win ? offer.amount : -offer.amount);
			a.Log("Double or nothing", offer.win ? offer.amount : -offer.amount, offer.win ? "Win" : "Lose");
			GameZone.Publish(u);
		}

		// a table's win or loss in its bets' money: diamonds at a diamond table, coins elsewhere
		void Pay(Account a, long amount) {
			if (Room.ExtensionClass.EndsWith("RoomDiamondExtension")) a.Diamond = (int)Math.Max(0, a.Diamond + amount);
			else a.Credit = Math.Max(0, a.Credit + amount);
		}

		protected void Settle(User u, bool won, long win, int xp) {
			var a = GameZone.Acc(u);
			short level = a.Level;
			if (win > 0 && GameZone.Boosted(a, 2)) win += win / 2;
			if (win < 0 && GameZone.Boosted(a, 3)) win /= 2;
			Pay(a, win);
			a.Xp += GameZone.Boosted(a, 1) ? xp + xp / 2 : xp;
			if (won) a.Win++; else a.Lose++;
			// a tournament round: its result goes to the current tournament's points, and uses one chance
			if (Room.ExtensionClass.EndsWith("RoomTournamentExtension")) {
				a.TPoin += (int)win;
				a.Ticket = Math.Max(0, a.Ticket - 1);
			}
			GameZone.Progress(a, "play");
			if (won) GameZone.Progress(a, "win");
			a.Log("Gaple bet " + Bet, win, won ? "Win" : "Lose");
			GameZone.Publish(u);
			if (a.Level > level) GameZone.Ticker(Zone.Users, "FenbeVan", a.Name + " reached level " + a.Level);
		}

		// A shop purchase at the table: paid by the sender; a gift (buy_other) goes to the target seat's player,
		// the buyer's own purchase (buy_myself) to the sender.
		void Buy(User u, string cmd, ISFSObject d) {
			var a = GameZone.Acc(u);
			int ts = d.GetInt("target_seat") - 1, id = d.GetInt("item_id"), price = d.GetInt("price");
			User target = cmd == "gaple.buy_myself" ? u : ts >= 0 && ts < SEATS ? seat[ts] : null;
			bool diamond = d.GetInt("code") == 1;
			if (target == null || price < 0 || (diamond ? a.Diamond < price : a.Credit < price)) return;
			if (diamond) a.Diamond -= price; else a.Credit -= price;
			a.Log("Item " + id + " at the table", price, diamond ? "Diamond" : "Coin");
			if (!target.IsNpc) {
				var ta = GameZone.Acc(target);
				ta.Bag[id] = ta.Bag.GetValueOrDefault(id) + 1;
				if (cmd == "gaple.buy_myself") GameZone.Equip(target, id);
				GameZone.Publish(target);
			}
			GameZone.Publish(u);
			var o = new SFSObject();
			o.PutUtfString("sender", d.GetUtfString("sender") ?? a.Name);
			o.PutUtfString("target_name", d.GetUtfString("target_name") ?? "");
			Send(cmd, o, cmd == "gaple.buy_myself" ? u : null);
		}
	}
}
