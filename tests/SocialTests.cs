// The level-up popup, friends, invitations, ranking, buddies, ticker, options and video reward (J24-J32), run through the host.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("server")]
public class SocialTests {
	static long Coins(string shown) => long.Parse(Regex.Match(shown, "point_txt \"([0-9,]+)\"").Groups[1].Value.Replace(",", ""));

	// J28: every tab fills its rows from the web ranking; the world tab again after others
	// (rows of the last tab destroyed while new ones come) still lists the players.
	[Fact]
	public void RankingTabsListPlayers() {
		using var h = HostSession.InLobby("5101");
		h.Do("Lobby.btnRankClick");
		h.Show("ranking/scroll", "name_txt \"Ayu Lestari\"");
		h.Do("Ranking.initFriend");
		h.Show("ranking/scroll", "name_txt \"Budi\"");
		h.Do("Ranking.initTournament");
		h.Show("ranking/scroll", "poin_txt \"5400\"");
		h.Do("Ranking.initLastTourney");
		h.Show("rank1_name", "\"Ayu Lestari\"");
		h.Do("Ranking.initHallOfFame");
		h.Show("ranking/scroll", "rank_txt \"3\"");
		h.Do("Ranking.initGlobal");
		string o = h.Show("ranking/scroll", "name_txt \"Dedi Kurnia\"");
		Assert.Contains("poin_txt \"240\"", o);
	}

	// J29: the buddy list, a buddy not seen since the server started by its name (data.json); a refresh after a
	// buddy event keeps the chosen row; removing row 0 selects the row that is left, not the removed one;
	// coins are not sent to an offline buddy.
	[Fact]
	public void BuddyListKeepsSelection() {
		using var h = HostSession.InLobby("5102");
		h.Do("Lobby.Open_Buddy");
		h.Show("Online_Text", "Online = 0 / 2");
		Assert.Contains("name_txt \"Citra Dewi\"", h.Do("show name_txt"));
		h.Do("set BuddyItem#2.isClicked true", "wait 0.2", "BuddyLists.blockClick");
		h.Show("Block_btn", "\"Unblock\"");
		h.Do("wait 0.5");
		Assert.Contains("\"Unblock\"", h.Do("show Block_btn"));
		h.Do("set BuddyItem#1.isClicked true", "wait 0.2");
		Assert.Contains("\"Block\"", h.Do("show Block_btn"));
		Assert.Contains("\"Unblock\"", h.Do("BuddyLists.removeClick", "show Block_btn"));
		h.Show("Online_Text", "Online = 0 / 1");
		h.Do("BuddyLists.sendCoinClick");
		h.Show("_chatItem", "is Offline");
	}

	// J25, J26: the Facebook friends list; the invite-bonus panel opens by itself, select-all counts the
	// friends listed (five: 5000); sending again with nobody chosen pays nothing; the friend selector answers.
	[Fact]
	public void InviteFriendsForBonus() {
		string five = string.Join(",", "12345".Select(c => "{\"id\":\"5103" + c + "\",\"name\":\"Dewi\"}"));
		using var h = new HostSession("Loading", HostSession.Accounts("5103").Replace("{\"id\":\"51033\",\"name\":\"Dewi\"}", five));
		h.LoginToLobby();
		h.Show("content_scroll", "friend_Name_txt \"Dewi\"");
		h.Do("Invite.ClickButton_SelectAll", "Invite.Send_BtnClicked");
		h.Show("dialogTrans", "You got 5000 coins!");
		h.Do("Dialog.btnOkClick", "Invite.btnInviteClick", "wait 0.5", "Invite.Send_BtnClicked");
		h.Show("dialogTrans", "You got 0 coins!");
		h.Do("Dialog.btnOkClick", "InviteFbFriend.CallAppRequestAsFriendSelector");
		h.Until("fb invite friends response Success");
		h.Do("Lobby.btnFriendListClick");
		h.Show("content_scroll", "friend_Name_txt \"51032\"");
	}

	// J25: sixty friends chosen, not the first listed: every one is invited (two requests of up to 50).
	[Fact]
	public void InviteSendsEveryChosenFriend() {
		string many = string.Join(",", Enumerable.Range(10, 61).Select(n => "{\"id\":\"5108" + n + "\",\"name\":\"Dewi\"}"));
		using var h = new HostSession("Loading", HostSession.Accounts("5108").Replace("{\"id\":\"51083\",\"name\":\"Dewi\"}", many));
		h.LoginToLobby();
		h.Show("content_scroll", "friend_Name_txt \"Dewi\"");
		int from = h.Output.Length;
		h.Do("Invite.ClickButton_SelectAll", "Friend_Item.Invite_Btn_Click", "Invite.Send_BtnClicked");
		h.Show("dialogTrans", "You got 50000 coins!");
		Assert.Equal(60, Regex.Matches(h.Output.Substring(from), "name to invite ===").Count);
	}

	// J25, J27, J28: a Google player whose linked Facebook no longer signs in: the invite panel, the friends
	// list and the friends ranking tab close their loading overlays on the failed request (the tab can be
	// tried again, Escape closes it); an invitation sent then pays nothing and says so.
	[Fact]
	public void FriendListsAndInvitesWhenFacebookFails() {
		string data = HostSession.DataWithSettings("data-5107", "<isRemember2>true</isRemember2><isRateGame>true</isRateGame>"
			+ "<login>google</login><login2 /><numLogin>2</numLogin>");
		using var h = new HostSession("Loading", HostSession.Accounts("5107").Replace("{\"ok\":true,\"id\":\"5107\"", "{\"ok\":false,\"id\":\"5107\""), data);
		h.Show("Login_Page", "Login_Page");
		h.Do("Loading_screen.Login_Google");
		h.Show("dialogTrans", "Login Facebook Failed", 60);
		Assert.DoesNotContain("loading_Trans", h.Do("Dialog.btnOkClick", "wait 0.5", "show loading_Trans"));
		h.Do("Invite.Send_BtnClicked");
		h.Show("dialogTrans", "Invitation Cancelled");
		h.Do("Dialog.btnOkClick", "Lobby.btnFriendListClick", "wait 0.5");
		Assert.DoesNotContain("loadingTrans", h.Do("show loadingTrans"));
		h.Do("Friends.close", "Lobby.btnRankClick", "wait 1", "Ranking.initFriend", "wait 0.5");
		Assert.DoesNotContain("loadingTrans", h.Do("show loadingTrans"));
		Assert.Contains("loadingTrans", h.Do("Ranking.initFriend", "show loadingTrans"));
		h.Do("wait 0.5", "key Escape", "wait 0.2");
		Assert.DoesNotContain("rankTrans", h.Do("show rankTrans"));
	}

	// J27, J30, J31, J32: a video pays its coins; the ticker's welcome on the chat page; Facebook linked
	// to a Google login; music and sound kept in the settings file; help page; log out (confirmed) forgets the link and logs Facebook out.
	[Fact]
	public void VideoLinkOptionsAndLogOut() {
		using var h = new HostSession("Loading", HostSession.Accounts("5104"));
		h.Show("Login_Page", "Login_Page");
		h.Do("Loading_screen.Login_Google");
		h.Show("header", "scene: lobby", 60);
		h.Show("chatAll_Page", "Welcome");
		h.Do("Lobby.watchVideo");
		h.Show("dialogTrans", "Watch a video");
		h.Do("Dialog.btnOkClick");
		h.Show("dialogTrans", "You got 10000 coins!");
		h.Show("point_txt", "\"111,000\"");
		h.Do("Dialog.btnOkClick", "Lobby.FB_LoginIntegrate");
		h.Show("dialogTrans", "You're Loged In on Facebook as : Budi");
		string settings = Path.Combine(h.Data, "SettingsGoGaple.xml");
		Assert.Contains("<isRemember2>true", File.ReadAllText(settings));
		h.Do("Dialog.btnOkClick", "Header.Open_option_page", "wait 0.2", "Option_menu.setMusic", "Option_menu.SetSFX", "Option_menu.Open_Help_page");
		h.Show("Help_Page", "Help_Page");
		Assert.Contains("<isMusicOn>false", File.ReadAllText(settings));
		Assert.Contains("<isSFXOn>false", File.ReadAllText(settings));
		h.Do("Option_menu.LogOut_Clicked");
		h.Show("dialogTrans", "Are you sure you want to LogOut?");
		h.Do("Dialog.btnOkClick");
		h.Show("Login_Page", "scene: Loading");
		Assert.Contains("<isRemember2>false", File.ReadAllText(settings));
		int at = h.Output.Length;
		h.Do("Loading_screen.Login_FB"); // the linked Facebook was logged out too
		h.Until("fb initialized, status: False", at);
	}

	// Clicks the buddy row showing this name.
	static string Row(HostSession h, string name) =>
		"set BuddyItem#" + (Regex.Matches(h.Do("show buddyContent"), "name_txt \"(.*)\"").Select(m => m.Groups[1].Value).ToList().IndexOf(name) + 1) + ".isClicked true";

	// J29: online players: C and then A chat to a listed buddy (Dedi, a starting buddy), who sees them as new
	// rows (C's chat kept after A's), adds A and answers; A is refused sending coins below 110,000; Dedi sends
	// A 100,000 coins, the loading overlay closes on the answer and the coins and the note reach A.
	[Fact]
	public void BuddyChatAddAndCoinsBetweenTwoPlayers() {
		using var b = HostSession.InLobby("100004", "Dedi Kurnia");
		using var a = HostSession.InLobby("5105");
		using var c = HostSession.InLobby("5109", "Andi");
		c.Do("Lobby.Open_Buddy", "wait 0.5", "set BuddyLists.input_text halo dari Andi", "BuddyLists.sendChat");
		c.Show("_chatItem", "You : </color>halo dari Andi");
		a.Do("Lobby.Open_Buddy");
		a.Show("Online_Text", "Online = 1 / 2");
		a.Do("set BuddyLists.input_text halo Dedi", "BuddyLists.sendChat");
		a.Show("_chatItem", "You : </color>halo Dedi");
		b.Do("wait 0.5", "Lobby.Open_Buddy");
		b.Show("_chatItem", "Budi : </color>halo Dedi");
		b.Do(Row(b, "Andi"), "wait 0.2");
		b.Show("_chatItem", "Andi : </color>halo dari Andi");
		b.Do(Row(b, "Budi"), "wait 0.2");
		b.Show("_chatItem", "Budi : </color>halo Dedi");
		Assert.Contains("Buddy_Name \"Add Friend\"", b.Do("show Buddy_Name"));
		b.Do("BuddyLists.addFriendClick");
		b.Show("Online_Text", "Online = 1 / 2");
		b.Do(Row(b, "Budi"), "wait 0.2", "set BuddyLists.input_text halo juga", "BuddyLists.sendChat");
		a.Show("_chatItem", "Dedi Kurnia : </color>halo juga");
		a.Do("BuddyLists.sendCoinClick");
		a.Show("_chatItem", "Can not send coins, not enough coins!");
		b.Do("BuddyLists.sendCoinClick");
		b.Show("_chatItem", "You : </color>I sent you 100000 Coins");
		Assert.DoesNotContain("loadingTrans", b.Do("show loadingTrans"));
		a.Show("point_txt", "\"201,000\"");
		a.Show("_chatItem", "Dedi Kurnia : </color>I sent you 100000 Coins");
	}

	// J24, J30: nothing in the game sends fenbevan.pub_m; the server announces a level-up to everyone. Fajar
	// (103002 in data.json, 2 xp short of level 2) plays a round; the other player's ticker and chat page show it;
	// Fajar's level-up panel shows what the round brought, not the balance, and is shared once.
	[Fact]
	public void LevelUpPanelAndAnnouncementToOtherPlayersTicker() {
		using var b = HostSession.InLobby("5106");
		using var a = HostSession.InLobby("103002", "Fajar Nugroho");
		long before = Coins(a.Do("show header/"));
		a.Do("wait 2", "set Lobby.click_JoinRoom true", "Lobby.btnPlayNowClick");
		a.Show("Game/seat", "\"Fajar Nugroho\"");
		var clock = System.Diagnostics.Stopwatch.StartNew();
		string panel = "";
		while (!panel.Contains("\"You Reached Level 2!\"") && clock.Elapsed.TotalSeconds < 150)
			panel = a.Do("Game.playCard 0", "Game.playCard 1", "Game.playCard 2", "Game.playCard 3", "Game.playCard 4", "Game.playCard 5", "Game.playCard 6", "wait 0.5", "show LevelUp");
		Assert.Equal(Coins(a.Do("show header/")) - before, long.Parse(Regex.Match(panel, "coin_txt \"(-?[0-9]+)\"").Groups[1].Value));
		Assert.Contains("diamond_txt \"0\"", panel);
		Assert.Contains("LevelUp/Share_btn", panel);
		Assert.DoesNotContain("Share_btn", a.Do("LevelUp_Handler.Button_Share", "show LevelUp"));
		b.Show("Lobby/Chat_All", "\"FenbeVan: Fajar Nugroho reached level 2\"", 60);
		Assert.Contains("\nFenbeVan: Fajar Nugroho reached level 2\"", b.Do("show chatAll_Page"));
	}
}
