// J33-J36: the tables ("games" and "qiu" scenes) driven through the host, against the stand-in server.
using System.Collections.Generic;
using System.Diagnostics;
using games.gameGaples;
using UnityEngine;
using Xunit;

[Collection("server")]
public class TableTests {
	static HostSession AtGapleTable(string id) {
		var host = HostSession.InLobby(id);
		host.Do("wait 2", "set Lobby.click_JoinRoom true", "Lobby.btnPlayNowClick");
		host.Show("Game/seat", "\"Budi\"");
		return host;
	}

	// J33: a seated player's profile, then a gift bought for them from the shop, told to the whole table.
	[Fact]
	public void SeatedPlayerProfileAndGift() {
		using var host = AtGapleTable("6601");
		string seat = host.Show("Game/seat2/", "level_txt \"Lv ");
		string name = seat.Substring(seat.IndexOf("seat2/name_txt \"") + 16).Split('"')[0];
		Assert.Contains("Profile_Tab/name_txt \"" + name + "\"", host.Do("SeatHandler.seatOnClick 1", "wait 0.5", "show Profile_Tab/name_txt"));
		host.Do("SeatHandler.Seat_BuyClicked 1", "wait 0.5", "Shop_ItemHandler.Item_Click", "wait 0.5");
		host.Show("dialogTrans", "Beer");
		host.Do("Dialog.btnOkClick");
		host.Show("logGame/chat_content", "Budi sent a gift to " + name);
		Assert.Contains("\"96,000\"", host.Show("header", "96,000"));
	}

	// J34: a round with computer players (seed 12's first deal): my tiles dealt, tiles played and passed by the
	// turn's rules (Agus passes on Rina's first tile 0-4, which stays alone on the desk), the result.
	[Fact]
	public void GapleRoundPlaysToResult() {
		var (server, host) = SeededTable("12", "6602");
		try {
			host.LoginToLobby();
			host.Do("wait 2", "set Lobby.click_JoinRoom true", "Lobby.btnPlayNowClick");
			Assert.Contains("CardHeldContainer/Card: ", host.Show("Game/CardHeldContainer", "Card: "));
			host.Show("logGame/chat_content", "\"Agus pass\"");
			Assert.Equal(1, Count(host.Do("show CardDeskContainer/"), "CardDeskContainer/04\n"));
			var clock = Stopwatch.StartNew();
			while (!host.Output.Contains("command: gaple.result") && clock.Elapsed.TotalSeconds < 150)
				host.Do("Game.playCard 0", "Game.playCard 1", "Game.playCard 2", "Game.playCard 3", "Game.playCard 4", "Game.playCard 5", "Game.playCard 6", "wait 0.5");
			string shown = host.Show("result/info", "status_txt \"WIN\"");
			Assert.Contains("Budi", shown);
			string log = host.Do("show logGame/chat_content");
			Assert.Contains("Budi put ", log);
			Assert.Contains(" wins\"", log);
			Assert.DoesNotContain("could not put", host.Output);
		} finally {
			host.Dispose();
			server.Kill();
		}
	}

	// J35: the chat, hidden 5 s after its last line, opened by its button; a line goes to the room and comes back into it.
	[Fact]
	public void ChatLineComesBackToTheRoom() {
		using var host = AtGapleTable("6603");
		Assert.DoesNotContain("chat/input_txt", host.Do("wait 6", "show chat/input_txt"));
		host.Do("Chat_TextHandler.showChat", "set Chat_TextHandler.input_txt halo semua", "Chat_TextHandler.send_btnClick");
		Assert.Contains(":halo semua", host.Show("chat/chat_content", "halo semua"));
	}

	// J35: the game log lays out its rows newest first.
	[Fact]
	public void GameLogShowsNewestRowFirst() {
		using var host = new HostSession("games");
		string shown = host.Do("logGame_Text.addInfo first", "logGame_Text.addInfo second", "show chat_content/");
		Assert.True(shown.IndexOf("\"second\"") < shown.IndexOf("\"first\"") && shown.IndexOf("\"first\"") > 0, shown);
	}

	// J36 (with J5): QiuQiu chosen in the main menu, its lobby, play now; three covered tiles, then four;
	// opened they show both pair values, and a swap of places 0 and 2 shows the new pairs' values.
	[Fact]
	public void QiuQiuHandOpensSwapsAndShowsValues() {
		using var host = new HostSession("main_menu", HostSession.Accounts("6604", "Budi"));
		host.Until("qq bets initialized", 0, 30);
		host.Do("MainMenu.btnQiuClick");
		host.Show("header", "scene: lobby");
		host.Do("wait 1", "Lobby.btnPlayNowClick");
		host.Until("command: qiu.deal", 0, 60);
		Assert.Equal(3, Count(host.Show("CardHeldContainer", "/Pirit"), "/Pirit\n")); // the cover (Card.cs: its Pirit child)
		host.Until("command: qiu.deal", host.Output.LastIndexOf("command: qiu.deal") + 10, 20);
		string held = host.Do("show CardHeldContainer/");
		var pips = new List<int>();
		foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(held, "CardHeldContainer/(\\d)(\\d)\\n"))
			pips.Add(int.Parse(m.Groups[1].Value) + int.Parse(m.Groups[2].Value));
		Assert.Equal(4, pips.Count);
		Assert.Equal(4, Count(held, "/Pirit\n"));
		string open = host.Do("GameQiu.openCard 0", "GameQiu.openCard 1", "GameQiu.openCard 2", "GameQiu.openCard 3", "wait 0.5", "show nilai");
		Assert.Contains("nilai1Trans \"" + (pips[0] + pips[1]) % 10 + "\"", open);
		Assert.Contains("nilai2Trans \"" + (pips[2] + pips[3]) % 10 + "\"", open);
		string swapped = host.Do("GameQiu.pickCard 0", "GameQiu.dropCard 2", "wait 0.5", "show nilai");
		Assert.Contains("card idx: 2/0", swapped);
		Assert.Contains("nilai1Trans \"" + (pips[2] + pips[1]) % 10 + "\"", swapped);
		Assert.Contains("nilai2Trans \"" + (pips[0] + pips[3]) % 10 + "\"", swapped);
		host.Show("result/info", "PlayerWinInfo00/name_txt", 30);
		Assert.DoesNotContain("Exception", host.Output);
	}

	static int Count(string s, string t) => s.Split(t).Length - 1;

	// CardHandler.cs:54-57: laying out the hand detaches every old child of the hand's row.
	[Fact]
	public void HandLayoutDetachesEveryOldTile() {
		var go = new GameObject("g");
		var row = new GameObject("row");
		var cards = go.AddComponent<CardHandler>();
		cards.CardHeldContainer = row.transform;
		for (int i = 0; i < 5; i++) new GameObject("t" + i).transform.SetParent(row.transform, false);
		var hand = new List<Transform> { new GameObject("a").transform, new GameObject("b").transform };
		cards.cardHeldRender(hand);
		Assert.Equal(2, row.transform.childCount);
		Assert.Same(hand[1], row.transform.GetChild(1));
	}

	// J33: an empty seat tapped before the computer players fill the table moves me there, and they fill the
	// rest; in a hand a tap on a seat (an empty one too) opens a profile and sends no seat change.
	[Fact]
	public void ChangeSeatBeforeTheHandOnly() {
		using var host = HostSession.InLobby("6611");
		host.Do("wait 2", "set Lobby.click_JoinRoom true", "Lobby.btnPlayNowClick");
		host.Until("Game: extension response, command: gaple.seats");
		host.Do("SeatHandler.seatOnClick 2");
		host.Show("Game/seat3/name_txt", "\"Budi\"");
		string filled = host.Show("Game/seat1/level_txt", "\"Lv ");
		Assert.DoesNotContain("\"Budi\"", filled);
		host.Until("command: gaple.deal");
		string inHand = host.Do("SeatHandler.seatOnClick 4", "wait 0.5", "show Game/seat3/name_txt", "show Profile_Tab/name_txt");
		Assert.DoesNotContain("click on seat idx", inHand);
		Assert.Contains("Game/seat3/name_txt \"Budi\"", inHand);
		Assert.Contains("Profile_Tab/name_txt \"Budi\"", inHand);
	}

	// A stand-in server of its own started with GAPLE_SEED, and a host pointed at it (the fixture's settings put back).
	static (Process, HostSession) SeededTable(string seed, string id) {
		int Port() { var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0); l.Start(); int p = ((System.Net.IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p; }
		int sfs = Port(), web = Port();
		var psi = new ProcessStartInfo("dotnet", System.IO.Path.Combine(System.AppContext.BaseDirectory, "Server.dll")) {
			RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = System.AppContext.BaseDirectory
		};
		psi.Environment["GAPLE_SFS_PORT"] = sfs.ToString();
		psi.Environment["GAPLE_WEB_PORT"] = web.ToString();
		psi.Environment["GAPLE_SEED"] = seed;
		var server = Process.Start(psi);
		while (server.StandardOutput.ReadLine() is string line && !line.StartsWith("listening")) { }
		new System.Threading.Thread(() => server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
		string oldServer = System.Environment.GetEnvironmentVariable("GAPLE_SERVER"), oldWeb = System.Environment.GetEnvironmentVariable("GAPLE_WEB");
		System.Environment.SetEnvironmentVariable("GAPLE_SERVER", "127.0.0.1:" + sfs);
		System.Environment.SetEnvironmentVariable("GAPLE_WEB", "http://127.0.0.1:" + web + "/");
		try {
			return (server, new HostSession("Loading", HostSession.Accounts(id, "Budi")));
		} finally {
			System.Environment.SetEnvironmentVariable("GAPLE_SERVER", oldServer);
			System.Environment.SetEnvironmentVariable("GAPLE_WEB", oldWeb);
		}
	}

	// J34: double-or-nothing after a win. Seed 11's first deal, my tiles played in hand order, is won by me
	// (bet 5,000 from three: +15,000); the offer, 3-5 against 1-3, finds the bigger tile. Answered after the
	// next deal it is still settled (the server had dropped the offer at the next deal while the screen said "You win").
	[Fact]
	public void DoubleOrNothingAfterAWin() {
		var (server, host) = SeededTable("11", "6612");
		try {
			host.LoginToLobby();
			host.Do("wait 2", "set Lobby.click_JoinRoom true", "Lobby.btnPlayNowClick");
			host.Until("command: gaple.deal");
			var clock = Stopwatch.StartNew();
			while (!host.Output.Contains("command: gaple.double") && clock.Elapsed.TotalSeconds < 90)
				host.Do("Game.playCard 0", "Game.playCard 1", "Game.playCard 2", "Game.playCard 3", "Game.playCard 4", "Game.playCard 5", "Game.playCard 6", "wait 0.5");
			string offer = host.Show("doubleBet", "FIND THE BIGGER CARD");
			Assert.Contains("win_txt \"Add more 15,000 Coins\"", offer);
			Assert.Contains("ok_btn/child0 \"No, Thanks\"", offer);
			host.Show("header", "\"116,000\"");
			host.Until("command: gaple.deal", host.Output.IndexOf("command: gaple.double"));
			string picked = host.Do("doubleBetScreen.showCard 1", "wait 0.5", "show doubleBet/");
			Assert.Contains("doubleBet/card2/35\n", picked);
			Assert.Contains("doubleBet/card1/13\n", picked);
			Assert.Contains("result_txt \"You win 15,000 Coins!\"", picked);
			host.Show("header", "\"131,000\"");
		} finally {
			host.Dispose();
			server.Kill();
		}
	}
}
