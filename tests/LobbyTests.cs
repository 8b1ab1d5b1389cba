// The lobby (J6-J14), run through the host: entry, bet boards, joining tables, tiers, rooms,
// tournament, escape and connection lost.
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

[Collection("server")]
public class LobbyTests {
	const string Msg = "dialogTrans/message_txt";

	// J6: bet buttons with player counts, header, daily bonus, ticker, countdown; the third entry asks to rate,
	// also with no sale running (a server of its own).
	[Fact]
	public void EntryShowsBoardHeaderPopupsAndRatePrompt() {
		const string twoLogins = "<isRemember2>false</isRemember2><isRateGame>false</isRateGame><login>facebook</login><login2 /><numLogin>2</numLogin>";
		using var h = HostSession.InLobby("6401", "Budi", HostSession.DataWithSettings("data-6401", twoLogins));
		string o = h.Show("table_content", "bet_txt \"100,000,000\"");
		Assert.Contains("bet_txt \"5,000\"", o);
		Assert.Contains("room_count \"0\"", o);
		o = h.Show("", "userName_txt \"Budi\"");
		Assert.Contains("userLevel_txt \"Level 1\"", o);
		Assert.Contains("gem_txt \"20\"", o);
		Assert.Contains("dailyBonusTrans/total \"1000\"", o);
		Assert.Contains("Welcome <color=#f68A1e> Budi</color>", o);
		Assert.Contains("tournament_txt \"23 hr", o); // a 24-hour tournament, its minutes shown as hours and minutes
		h.Show(Msg, "If You Love This App");
		int sfs = ServerFixture.FreePort(), web = ServerFixture.FreePort();
		Process server = ServerFixture.StartServer(sfs, web, sales: "0");
		string oldServer = Environment.GetEnvironmentVariable("GAPLE_SERVER"), oldWeb = Environment.GetEnvironmentVariable("GAPLE_WEB");
		Environment.SetEnvironmentVariable("GAPLE_SERVER", "127.0.0.1:" + sfs);
		Environment.SetEnvironmentVariable("GAPLE_WEB", "http://127.0.0.1:" + web + "/");
		var n = new HostSession("Loading", HostSession.Accounts("6420"), HostSession.DataWithSettings("data-6420", twoLogins));
		Environment.SetEnvironmentVariable("GAPLE_SERVER", oldServer);
		Environment.SetEnvironmentVariable("GAPLE_WEB", oldWeb);
		try {
			n.LoginToLobby();
			n.Show(Msg, "If You Love This App");
		} finally {
			n.Dispose();
			server.Kill();
		}
	}

	// J7: the diamond board, then the coin board again.
	[Fact]
	public void CoinAndDiamondBoardsSwitch() {
		using var h = HostSession.InLobby("6402");
		h.Show("table_content", "bet_txt \"5,000\"");
		string o = h.Do("Lobby.Set_Diamond", "wait 0.2", "show table_content");
		Assert.Contains("bet_txt \"50 Diamonds\"", o);
		Assert.DoesNotContain("bet_txt \"5,000\"", o);
		o = h.Do("Lobby.Set_Coin", "wait 0.2", "show table_content");
		Assert.Contains("bet_txt \"5,000\"", o);
		Assert.DoesNotContain("Diamonds", o);
	}

	// J8: a bet button subscribes its tier, makes a table with that bet and loads the game; back in
	// the lobby the tier's group is held again, so a tier change gives it up with no failure dialog.
	[Fact]
	public void BetButtonJoinsATable() {
		using var h = HostSession.InLobby("6403");
		h.Show("table_content", "bet_txt \"100,000\"");
		h.Do("Button_room#5.clicked");
		h.Until("Subscribed to room group pro");
		h.Until("bet = 100000");
		h.Show("Game", "scene: games");
		h.Do("Game.btnBackClick");
		h.Show("header", "scene: lobby");
		int from = h.Output.Length;
		h.Do("Lobby.Amateur_btnClicked");
		h.Until("unsubscribed from group, id: pro", from);
		h.Until("User Joined Room, name: LobbyGapleAmateur", from);
		Assert.DoesNotContain("message_txt", h.Do("wait 0.3", "show " + Msg));
	}

	// J9: play now makes (or joins) a table and loads the game (the join was taken for a lobby join).
	[Fact]
	public void PlayNowLoadsTheGame() {
		using var h = HostSession.InLobby("6404");
		h.Do("Lobby.btnPlayNowClick");
		h.Until("User Joined Room");
		h.Show("Game", "scene: games");
	}

	// J10: professional and world-class tiers need level 5.
	[Fact]
	public void HigherTiersNeedLevelFive() {
		using var h = HostSession.InLobby("6405");
		h.Do("Lobby.Pro_btnClicked");
		h.Show(Msg, "Reach level 5 to get access to Professional Room");
		h.Do("Dialog.btnOkClick", "Lobby.WC_btnClicked");
		h.Show(Msg, "Reach level 5 to get access to World Class Room");
	}

	// J10, J11, J8: a public room made with the chosen bet is listed to another professional player,
	// whose tier change after declining the tournament opens the tier's lobby, not a table (and no
	// failure dialog); a rich high-level player may not go back to amateur tables; the tier's bet then
	// reaches a table.
	[Fact]
	public void CreatedRoomIsListedAndAmateurRefusesStrongPlayers() {
		using var a = HostSession.InLobby("100003", "Citra");
		a.Do("Lobby.Pro_btnClicked");
		a.Until("User Joined Room, name: LobbyGaplePro");
		a.Do("RoomH.setGapleBet", "RoomH.betOnClick", "wait 0.2", "BtnScript#6.click 5", "wait 0.2");
		a.Show("bet_btn", "\"150,000\"");
		a.Do("RoomH.betOnClick", "RoomH.RoomTypeItemOnClick 1", "RoomH.playerCountItemOnClick 3", "Lobby.btnCreateClick");
		a.Show("Game", "scene: games");

		using var b = HostSession.InLobby("100001", "Ayu");
		b.Do("Lobby.btnTournamentClick false");
		b.Show(Msg, "You will spend 1 ticket to join");
		b.Do("Dialog.btnCancelClick", "Lobby.Pro_btnClicked");
		b.Until("User Joined Room, name: LobbyGaplePro");
		Assert.DoesNotContain("message_txt", b.Do("wait 0.3", "show " + Msg));
		b.Do("Lobby.Amateur_btnClicked");
		b.Show(Msg, "too powerful against Amateur players");
		b.Do("Dialog.btnOkClick", "Table.sort 1");
		b.Show("scroll_view_content", "bet_txt \"150,000\"");
		b.Do("Button_room#6.clicked");
		b.Show("Game", "scene: games");
	}

	// J12, J28: the ticket confirmation, then too few tickets; Gita (103003 in data.json) has a ticket: the
	// tournament room, where a round's result goes to her points in the current tournament's ranking; with a
	// chance left, the next click reaches a tournament table again, and a tier change after it shows no dialog.
	[Fact]
	public void TournamentNeedsATicketThenARoundScoresPoints() {
		using var h = HostSession.InLobby("6406");
		h.Do("Lobby.btnTournamentClick false");
		h.Show(Msg, "You will spend 1 ticket to join");
		h.Do("Dialog.btnOkClick");
		h.Show(Msg, "You need at least 1 ticket to join");
		using var g = HostSession.InLobby("103003", "Gita");
		g.Do("Lobby.btnTournamentClick false");
		g.Show(Msg, "You will spend 1 ticket to join");
		g.Do("Dialog.btnOkClick");
		g.Until("RoomTournamentExtension");
		g.Show("Game/seat", "\"Gita\"");
		var clock = Stopwatch.StartNew();
		while (!g.Output.Contains("command: gaple.result") && clock.Elapsed.TotalSeconds < 150)
			g.Do("Game.playCard 0", "Game.playCard 1", "Game.playCard 2", "Game.playCard 3", "Game.playCard 4", "Game.playCard 5", "Game.playCard 6", "wait 0.5");
		string won = Regex.Match(g.Output, "\"Gita\"\\s+win: \\(long\\) (-?\\d+)").Groups[1].Value;
		g.Do("Game.btnBackClick");
		g.Show("header", "scene: lobby");
		g.Do("Lobby.btnRankClick", "wait 0.5", "Ranking.initTournament");
		Assert.Contains("name_txt \"Gita\"", g.Show("ranking/scroll", "poin_txt \"" + won + "\""));
		// a chance left: the next click makes or joins a tournament table again; a tier change then shows no dialog
		g.Do("Ranking.close");
		int from = g.Output.Length;
		g.Do("Lobby.btnTournamentClick false");
		g.Until("RoomTournamentExtension", from);
		g.Do("Game.btnBackClick");
		g.Show("header", "scene: lobby");
		from = g.Output.Length;
		g.Do("Lobby.Amateur_btnClicked");
		g.Until("User Joined Room, name: LobbyGapleAmateur", from);
		Assert.DoesNotContain("message_txt", g.Do("wait 0.3", "show " + Msg));
	}

	// J11: in the QiuQiu lobby the bet list shows the stakes as they are, and a room made with the default
	// bet (the first) takes it: the stand-in's computer players sit down with 50 times the room's bet.
	[Fact]
	public void QiuQiuBetListShowsTheStakeARoomIsMadeWith() {
		using var h = new HostSession("main_menu", HostSession.Accounts("6409"));
		h.Until("qq bets initialized", 0, 30);
		h.Do("MainMenu.btnQiuClick");
		h.Show("header", "scene: lobby");
		h.Do("RoomH.setGapleBet", "RoomH.betOnClick", "wait 0.2");
		h.Show("bet_scroll_view", "bet_item_btn(Clone) \"1,000\"");
		h.Do("RoomH.betOnClick", "RoomH.RoomTypeItemOnClick 1", "RoomH.playerCountItemOnClick 3", "Lobby.btnCreateClick");
		h.Show("Game/seat2/", "level_txt \"Lv ");
		h.Do("SeatHandler.seatOnClick 1", "wait 0.5");
		h.Show("Profile_Tab/coin_txt", "\"50,000\"");
	}

	// J14: Escape (after closing an open invitation panel) asks to quit; a login elsewhere drops
	// the connection: the dialog, then back to "Loading".
	[Fact]
	public void EscapeAsksToQuitAndConnectionLostRestarts() {
		using var h = HostSession.InLobby("6407");
		string o = "";
		for (int i = 0; i < 3 && !o.Contains("Are you sure want to Quit??"); i++) o = h.Do("key Escape", "wait 0.2", "show " + Msg);
		Assert.Contains("Are you sure want to Quit??", o);
		h.Do("Dialog.btnCancelClick");
		using var other = HostSession.InLobby("6407");
		h.Show(Msg, "You have been disconnected from server, Restart?");
		h.Do("Dialog.btnOkClick");
		h.Show("Login", "scene: Loading");
	}

	// BtnScript (on RoomH's bet rows): one click is read once.
	[Fact]
	public void BetRowClickIsReadOnce() {
		using var h = HostSession.InLobby("6408");
		string o = h.Do("BtnScript.click 0", "BtnScript.getClickStatus", "BtnScript.getClickStatus");
		Assert.Matches(@"True\r?\nFalse", o);
	}

	// J25, J13: A at a table (a private room) opens the invite panel, which lists B sitting in the lobby,
	// and invites B: B's refusal reaches A's game log; the next invitation B accepts and watches A's table.
	[Fact]
	public void InvitationFromTheTableRefusedThenAccepted() {
		using var a = HostSession.InLobby("6451", "Andi");
		a.Do("RoomH.RoomTypeItemOnClick 0", "RoomH.playerCountItemOnClick 3", "Lobby.btnCreateClick");
		a.Show("Game", "scene: games");
		using var b = HostSession.InLobby("6452", "Bella");
		int from = a.Output.Length;
		a.Do("Friends.btnInviteClick");
		a.Until("command: gaple.get_invitee", from);
		a.Show("content_scroll", "friend_Name_txt \"Bella\"");
		a.Do("wait 0.2", "Friend_Item.Invite_Btn_Click", "Friends.Send_BtnClicked");
		b.Show(Msg, "Andi has invited you to join to his/her game");
		b.Do("Dialog.btnCancelClick");
		a.Show("logGame", "Bella refused your invitation");
		from = a.Output.Length;
		a.Do("Friends.btnInviteClick");
		a.Until("command: gaple.get_invitee", from);
		a.Do("wait 0.2", "Friends.ClickButton_SelectAll", "Friends.Send_BtnClicked");
		b.Show(Msg, "Andi has invited you");
		b.Do("Dialog.btnOkClick");
		string o = b.Show("name_txt", "\"Andi\"");
		Assert.Contains("scene: games", o);
		a.Show("logGame", "Bella accepted your invitation");
	}

	// J13: accepting after the inviter left (the room is gone) says why the invitation could not be answered.
	[Fact]
	public void AcceptingAfterTheRoomIsGoneSaysSo() {
		using var a = HostSession.InLobby("6453", "Andi");
		a.Do("RoomH.RoomTypeItemOnClick 0", "RoomH.playerCountItemOnClick 3", "Lobby.btnCreateClick");
		a.Show("Game", "scene: games");
		using var b = HostSession.InLobby("6454", "Bella");
		int from = a.Output.Length;
		a.Do("Friends.btnInviteClick");
		a.Until("command: gaple.get_invitee", from);
		a.Do("wait 0.2", "Friends.ClickButton_SelectAll", "Friends.Send_BtnClicked");
		b.Show(Msg, "Andi has invited you");
		a.Do("Game.btnBackClick");
		a.Show("header", "scene: lobby");
		b.Do("Dialog.btnOkClick");
		b.Show(Msg, "Could not answer the invitation: The requested room does not exist");
	}

	// J32: the ValuePotion interstitial closes and takes the loading overlay with it; the fifth play now
	// shows a Heyzap interstitial at the table.
	[Fact]
	public void InterstitialClosesAndFifthPlayShowsOne() {
		using var h = HostSession.InLobby("6480");
		Assert.Contains("loadingTrans", h.Do("Lobby.ValuePotion", "show loadingTrans"));
		Assert.DoesNotContain("loadingTrans", h.Do("wait 0.2", "show loadingTrans"));
		for (int i = 1; i <= 5; i++) {
			Assert.DoesNotContain("HZInterstitialAd shown", h.Output);
			h.Do("wait 1", "Lobby.btnPlayNowClick");
			h.Show("Game", "scene: games");
			if (i < 5) h.Do("wait 1", "Game.btnBackClick");
		}
		h.Until("Heyzap: HZInterstitialAd shown");
	}
}
