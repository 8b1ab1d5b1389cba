// J20-J23: profile tabs and history, badges, quests, prize wheel (J24, the level-up popup: SocialTests).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;
using Xunit;

[Collection("server")]
public class ProfileTests {
	static long Coins(string shown) => long.Parse(Regex.Match(shown, "point_txt \"([0-9,]+)\"").Groups[1].Value.Replace(",", ""));

	static HostSession Lobby(string id) {
		var host = HostSession.InLobby(id);
		host.Do("Dialog.btnCancelClick"); // the rate prompt
		return host;
	}

	// J20 + J21: profile tab, history from the web; badge upgrade with coins, then skip with a diamond; the
	// next page of badges (one picture per 7, one mark per badge) and a badge on it.
	[Fact]
	public void ProfileHistoryAndBadgeUpgradeSkip() {
		using var host = Lobby("4101");
		host.Do("Header.Open_Profile");
		host.Show("Profile_Tab/", "level_txt \"Level 1\"");
		host.Do("Profile.Open_History");
		host.Show("History_Tab", "item_txt \"Daily bonus day 1\"");
		host.Do("Profile.Open_Achievement");
		host.Show("Achievement_Tab", "upgrade_cost_txt \"20,000 Coins\"");
		Assert.Contains("upgrade badge with 20,000 coins", host.Do("Badge_Page.upgradeBtnClick", "show dialogTrans"));
		host.Do("Dialog.btnOkClick");
		host.Show("Achievement_Tab", "upgrade_cost_txt \"1 Diamonds\"");
		Assert.Equal(81000, Coins(host.Show("header/", "81,000")));
		host.Do("Badge_Page.upgradeBtnClick", "Dialog.btnOkClick");
		string shown = host.Show("Achievement_Tab", "current_txt \"Current Level: Blue 2\"");
		Assert.Contains("next_level_txt \"Next Level: Blue 3\"", shown);
		host.Show("header/", "gem_txt \"19\"");
		host.Do("Badge_Page.rightClick", "set Badge#4.isClicked true"); // #1 is the header's badge: #4 is badge 10
		host.Show("Achievement_Tab", "next_level_txt \"Level: Yellow 3\"");
	}

	// J22: quests with progress; a finished quest (progress == amount) is paid once, then starts over.
	[Fact]
	public void QuestListAndClaim() {
		using var host = Lobby("4102");
		string shown = host.Show("Quest_Tab", "\"Log in today\"");
		Assert.Contains("progress_txt \"1/3\"", shown);
		Assert.Contains("progress_txt \"1/1\"", shown);
		long before = Coins(host.Do("show header/"));
		host.Do("Quest_Page.claimClick 4");
		host.Show("Quest_Tab", "progress_txt \"0/1\"");
		Assert.Equal(before + 2000, Coins(host.Show("header/", (before + 2000).ToString("N0"))));
		host.Do("Quest_Page.claimClick 1"); // 1/3: refused
		Assert.Equal(before + 2000, Coins(host.Do("wait 1", "show header/")));
	}

	// J23: the bonus spin is free even when the wheel was opened as a paid one (Gactha_Page.cs:252 sent the
	// coin cost), the result shown is what the server pays; a premium spin costs diamonds.
	[Fact]
	public void PrizeWheelFreeThenPremium() {
		using var host = Lobby("4103");
		long before = Coins(host.Do("show header/"));
		host.Do("Gactha_Page.Gactha_Clicked", "Gactha_Page.setFreemium false");
		host.Show("Gactha/spin_btn", "\"Free Spin\"");
		host.Do("Gactha_Page.spinWheel");
		var won = Regex.Match(host.Show("Gactha/result_total", "s\"", 40), "result_total \"([0-9,]+) (Coins|Diamonds)\"");
		long amount = long.Parse(won.Groups[1].Value.Replace(",", ""));
		if (won.Groups[2].Value == "Coins") Assert.Equal(before + amount, Coins(host.Show("header/", (before + amount).ToString("N0"))));
		else host.Show("header/", "gem_txt \"" + (20 + amount) + "\""); // a diamond slot (Gactha_Page.cs:316 showed it as coins)
		host.Do("Gactha_Page.Close_result", "Gactha_Page.setPremium", "Gactha_Page.spinWheel");
		host.Show("dialogTrans", "Spin for 5 diamond ?");
		host.Do("Dialog.btnOkClick");
		string prize = host.Show("Gactha/result", "Gactha/result_page", 40); // the first result's text stays until then
		Assert.Matches("result_total \"[0-9,]+ (Diamonds|Coins)\"", prize);
	}

	// ---- the rules, in-process ----

	static User Me(short level, int badge) {
		var u = (User)Activator.CreateInstance(typeof(User), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { 1, "4199", null }, null);
		var vars = (Dictionary<string, UserVariable>)typeof(User).GetField("vars", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(u);
		var stat = new SFSObject();
		stat.PutShort("level", level);
		stat.PutLong("credit", 5000);
		stat.PutInt("diamond", 3);
		stat.PutInt("xp", 0);
		var b = new SFSObject();
		b.PutInt("lv_badge", badge);
		b.PutInt("lv_badge_upg", 0);
		b.PutInt("timeleft", 0);
		b.PutBool("is_upgrade", false);
		vars["stat"] = new SFSUserVariable("stat", stat);
		vars["badge"] = new SFSUserVariable("badge", b);
		return u;
	}

	static T Add<T>() where T : MonoBehaviour {
		T made = null;
		Engine.SceneBuilder = _ => made = new GameObject(typeof(T).Name).AddComponent<T>();
		Engine.LoadScene("rules");
		return made;
	}

	static void Data() {
		var m = Main.getInst();
		m.badges = new SFSArray();
		for (int id = 1; id <= 49; id++) {
			var o = new SFSObject();
			o.PutInt("id", id);
			o.PutUtfString("level", "L" + id);
			foreach (string k in new[] { "bonus1", "bonus2", "bonus3", "cost", "time" }) o.PutInt(k, id);
			m.badges.AddSFSObject(o);
		}
		m.levelSettings = new List<int> { 0, 20, 60, 120, 200, 300, 420, 560 };
		m.player = new Player { name = "Budi" };
		m.settings = new Settings();
	}

	// Badge_Page.cs:137: the badge page opens on the page holding the owned badge (seven a page, ids from 1):
	// level 7 on the first, the top level 49 on the last (page 7 does not exist).
	[Theory]
	[InlineData(7, 1)]
	[InlineData(49, 43)]
	public void BadgePageOpensOnOwnedBadge(int badge, int first) {
		Data();
		Main.getInst().BitmapBadge = new List<Sprite>(new Sprite[7]);
		Main.getInst().cardCode = new List<Sprite>(new Sprite[49]);
		var page = Add<Badge_Page>();
		page.init_user(Me(1, badge));
		Assert.Equal(first, page.badge_cont.GetChild(0).GetComponent<Badge>()._idBadge);
	}

	// Quest_Page.cs:38 (>) vs Lobby.cs:2543 (==): a quest is claimable once its progress reaches the amount,
	// as the server pays it (progress >= amount).
	[Theory]
	[InlineData(2, false)]
	[InlineData(3, true)]
	[InlineData(4, true)]
	public void QuestClaimableFromItsAmount(long ct, bool claimable) {
		Data();
		var q = new SFSObject();
		q.PutLong("id", 1);
		q.PutUtfString("name", "Log in 3 days");
		q.PutInt("bonus", 5000);
		q.PutUtfString("bonus_type", "coins");
		q.PutInt("amount", 3);
		Main.getInst().questList = new SFSArray();
		Main.getInst().questList.AddSFSObject(q);
		var user = Me(1, 1);
		var done = new SFSObject();
		done.PutLong("id_quest", 1);
		done.PutLong("ct", ct);
		var progress = new SFSArray();
		progress.AddSFSObject(done);
		((Dictionary<string, UserVariable>)typeof(User).GetField("vars", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(user))["quest"] = new SFSUserVariable("quest", progress);
		Main.getInst().player.user = user;
		var page = Add<Quest_Page>();
		page.reset();
		Assert.Equal(claimable, page.Quest_Content.GetChild(0).GetComponent<Quest_Item>().claim_btn.interactable);
	}
}
