// Stand-in for the game server's QiuQiu table extension: the Gaple room's seats, computer players,
// result and double-or-nothing, with a QiuQiu round instead of tiles played: four tiles dealt to each
// seat, three shown at first ("-" for the fourth) and the fourth a few seconds later, the player's
// order changed by qiu.swap, then the showdown. A hand is two pairs, places 0-1 and 2-3, each worth
// its pips added up modulo 10; the better pair decides, then the other. Special hands beat any
// other (SFConstant.QQ_SPECIAL): 0 every tile of 6 pips, 1 four doubles, 2 small (9 pips or fewer
// in all), 3 big (39 or more). Messages as listed at the top of src/games/gameGaples/Game.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace Server {
	class QiuRoom : GapleRoom {
		const int FOURTH_S = 5, ARRANGE_S = 15;
		int phase; // 1: three tiles shown, 2: all four

		public static new void Register() {
			foreach (string c in new[] { "RoomExtension", "RoomTournamentExtension" })
				Zone.RoomExtensions["com.fenbevan.room.qiuqiu." + c] = r => new QiuRoom();
		}

		static int Pips(int t) => Tile(t).a + Tile(t).b;

		string Shown(int s) {
			if (s < 0 || hand[s] == null) return "----";
			return new string(hand[s].Select((c, i) => phase < 2 && i == 3 ? '-' : CODES[c]).ToArray());
		}

		void Deal(User u) {
			var o = new SFSObject();
			o.PutUtfString("cards", Shown(SeatOf(u)));
			Send("qiu.deal", o, u);
		}

		protected override void Start() {
			if (playing || !Zone.Rooms.Contains(Room) || Seated.Count() < 2 || !Seated.Any(i => !seat[i].IsNpc)) return;
			playing = true;
			phase = 1;
			var deck = Enumerable.Range(0, 28).OrderBy(_ => rnd.Next()).ToList();
			foreach (int i in Seated) {
				hand[i] = deck.Take(4).ToList();
				deck.RemoveRange(0, 4);
			}
			foreach (User u in Room.Users) Deal(u);
			due = DateTime.Now.AddSeconds(FOURTH_S);
		}

		public override void OnTick() {
			if (!playing || DateTime.Now < due) return;
			if (phase == 1) {
				phase = 2;
				foreach (User u in Room.Users) Deal(u);
				due = DateTime.Now.AddSeconds(ARRANGE_S);
			} else {
				End(-1);
			}
		}

		public override void OnRequest(User user, string cmd, ISFSObject d) {
			int s = SeatOf(user);
			switch (cmd) {
			case "gaple.sync":
				Seats(user);
				if (playing) Deal(user);
				break;
			case "qiu.swap":
				int from = d.GetInt("from"), to = d.GetInt("to");
				if (playing && s >= 0 && hand[s] != null && from >= 0 && from < 4 && to >= 0 && to < 4)
					(hand[s][from], hand[s][to]) = (hand[s][to], hand[s][from]);
				break;
			case "gaple.put":
			case "gaple.pass":
				break;
			default:
				base.OnRequest(user, cmd, d);
				break;
			}
		}

		// 0-3 a special hand, else 99
		static int Special(List<int> h) {
			if (h.All(c => Pips(c) == 6)) return 0;
			if (h.All(c => Tile(c).a == Tile(c).b)) return 1;
			int sum = h.Sum(Pips);
			if (sum <= 9) return 2;
			if (sum >= 39) return 3;
			return 99;
		}

		// bigger is better: a special hand first, then the better pair, then the other
		static int Rank(List<int> h) {
			int sp = Special(h);
			if (sp != 99) return 1000 - sp;
			int p1 = (Pips(h[0]) + Pips(h[1])) % 10, p2 = (Pips(h[2]) + Pips(h[3])) % 10;
			return Math.Max(p1, p2) * 10 + Math.Min(p1, p2);
		}

		// a computer player lays its tiles out at their best
		static List<int> Best(List<int> h) {
			var ways = new[] { new[] { 0, 1, 2, 3 }, new[] { 0, 2, 1, 3 }, new[] { 0, 3, 1, 2 } };
			return ways.Select(w => w.Select(i => h[i]).ToList()).OrderByDescending(Rank).First();
		}

		protected override void End(int winner) {
			var inHand = Seated.Where(i => hand[i] != null).ToList();
			foreach (int i in inHand) if (seat[i].IsNpc) hand[i] = Best(hand[i]);
			if (winner < 0 && inHand.Count > 0) winner = inHand.OrderByDescending(i => Rank(hand[i])).First();
			phase = 0;
			Result(inHand, winner);
		}

		protected override int SpecialOf(int i) => Special(hand[i]);
	}
}
