// J1-J5: start-up, sign-in with Facebook and Google, their failures, and the main menu.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[Collection("server")]
public class SignInTests {
	// A stand-in server of the test's own (to announce another version, to be unreachable or killed).
	sealed class OwnServer : IDisposable {
		readonly Process p;
		public readonly string Web;

		public OwnServer(int sfs, string version = null) {
			int web = ServerFixture.FreePort();
			Web = "http://127.0.0.1:" + web + "/";
			p = ServerFixture.StartServer(sfs, web, version);
		}

		public void Dispose() {
			try { p.Kill(); p.WaitForExit(); } catch { }
		}
	}

	// The host started with one setting changed (HostSession copies the environment when it starts).
	static HostSession Start(string scene, string signin, string name, string value) {
		string old = Environment.GetEnvironmentVariable(name);
		Environment.SetEnvironmentVariable(name, value);
		try {
			return new HostSession(scene, signin);
		} finally {
			Environment.SetEnvironmentVariable(name, old);
		}
	}

	static string Settings(HostSession host) => File.ReadAllText(Path.Combine(host.Data, "SettingsGoGaple.xml"));

	// J1 + J2: the first start writes the default settings and shows the login page; the Facebook
	// login reaches the lobby with the name and coins in the header; remember-me signs in by itself
	// on the next start.
	[Fact]
	public void FacebookLoginEntersLobbyAndIsRemembered() {
		string data;
		using (var host = new HostSession("Loading", HostSession.Accounts("5001", "Budi"))) {
			host.Show("Login_Page", "Login_Page");
			Assert.Contains("<isMusicOn>true</isMusicOn>", Settings(host));
			Assert.Contains("<login />", Settings(host));
			host.Do("set Loading_screen.rememberMe true", "Loading_screen.Login_FB");
			string header = host.Show("header", "userName_txt \"Budi\"", 60);
			Assert.Contains("scene: lobby", header);
			Assert.Matches("point_txt \"[1-9][0-9,]*\"", header);
			Assert.Contains("user name: 5001", host.Output); // the SmartFox user is the Facebook id
			Assert.Contains("<login>facebook</login>", Settings(host));
			Assert.Contains("<isRemember>true</isRemember>", Settings(host));
			data = host.Data;
		}
		using var again = new HostSession("Loading", HostSession.Accounts("5001", "Budi"), data);
		again.Show("header", "userName_txt \"Budi\"", 60);
	}

	// J3: the Google login, with the Google id as the SmartFox user and the Google name.
	[Fact]
	public void GoogleLoginEntersLobby() {
		using var host = new HostSession("Loading", HostSession.Accounts("5002", "Ayu"));
		host.Show("Login_Page", "Login_Page");
		host.Do("Loading_screen.Login_Google");
		host.Show("header", "userName_txt \"Ayu\"", 60);
		Assert.Contains("user name: g-5002", host.Output);
		Assert.Contains("<login>google</login>", Settings(host));
		Assert.Contains("<isRemember>false</isRemember>", Settings(host));
	}

	// J1: a newer version in the market (1.10.0 is newer than 1.8.7, though not as text) asks to
	// update instead of showing the login page: OK opens the market, Cancel quits.
	[Theory]
	[InlineData("Dialog.btnOkClick", "Application.OpenURL http")]
	[InlineData("Dialog.btnCancelClick", "Application.Quit")]
	public void NewerVersionAsksToUpdate(string answer, string result) {
		using var server = new OwnServer(ServerFixture.FreePort(), "1.10.0");
		using var host = Start("Loading", HostSession.Accounts("5003"), "GAPLE_WEB", server.Web);
		host.Show("dialogTrans", "There is a new version in the market, are you going to update?");
		Assert.DoesNotContain("\nLogin_Page", host.Do("show Login_Page"));
		host.Do(answer);
		host.Until(result);
	}

	// J4: sign-in refused by Facebook or Google, or the Facebook profile request failing (a network
	// error): the dialog, remember-me off, OK shows the login page.
	[Theory]
	[InlineData("Loading_screen.Login_FB", "Login Facebook Failed", "\"ok\":false")]
	[InlineData("Loading_screen.Login_Google", "Login Google Failed", "\"ok\":false")]
	[InlineData("Loading_screen.Login_FB", "Login Facebook Failed", "\"graphError\":\"Network error\"")]
	public void RefusedSignInShowsDialogAndLoginPageAgain(string login, string message, string account) {
		using var host = new HostSession("Loading", HostSession.Accounts("5004").Replace("\"ok\":true", account));
		host.Show("Login_Page", "Login_Page");
		host.Do("set Loading_screen.rememberMe true", login);
		host.Show("dialogTrans", message);
		Assert.DoesNotContain("\nLogin_Page", host.Do("show Login_Page"));
		host.Do("Dialog.btnOkClick");
		host.Show("Login_Page", "Login_Page");
		Assert.DoesNotContain("user name:", host.Output);
		Assert.DoesNotContain("<isRemember>true</isRemember>", Settings(host));
	}

	// J4: the server unreachable, then refusing the login (no access token), then lost: each
	// dialog, and the retry from the login page reaches the lobby once the server is back.
	[Fact]
	public void ServerFailuresShowDialogsAndRetryReachesLobby() {
		int port = ServerFixture.FreePort();
		string noToken = HostSession.Accounts("5005").Replace("\"tok-5005\"", "\"\"");
		using var host = Start("Loading", noToken, "GAPLE_SERVER", "127.0.0.1:" + port);
		host.Show("Login_Page", "Login_Page");
		host.Do("Loading_screen.Login_FB");
		host.Show("dialogTrans", "Cannot connect to the server");
		host.Do("Dialog.btnOkClick");
		host.Show("Login_Page", "Login_Page");
		var server = new OwnServer(port);
		try {
			host.Do("Loading_screen.Login_FB");
			host.Show("dialogTrans", "Login Error : Invalid Facebook access token");
			host.Do("Dialog.btnOkClick");
			host.Show("Login_Page", "Login_Page");
			server.Dispose();
			host.Show("dialogTrans", "You have been disconnected from server");
			File.WriteAllText(Path.Combine(host.Data, "signin.json"), HostSession.Accounts("5005"));
			server = new OwnServer(port);
			host.Do("Dialog.btnOkClick", "Loading_screen.Login_FB");
			host.Show("header", "userName_txt \"Budi\"", 60);
		} finally {
			server.Dispose();
		}
	}

	// J5: started on "main_menu": Facebook login, the daily bonus panel of the first login of the
	// day and its close, then a game choice loads the lobby.
	[Fact]
	public void MainMenuLogsInShowsDailyBonusAndLoadsLobby() {
		using var host = new HostSession("main_menu", HostSession.Accounts("5006"));
		host.Until("Smartfox login successful: me");
		host.Show("dailyBonusTrans", "dailyBonusTrans");
		Assert.DoesNotContain("\ndailyBonusTrans", host.Do("MainMenu.CloseDailyBonus", "show dailyBonusTrans"));
		host.Do("MainMenu.btncmxClick");
		host.Show("Lobby", "scene: lobby");
	}

	// J5: the profile request failing (a network error) on the main menu: the loading overlay closes
	// and the dialog says so.
	[Fact]
	public void MainMenuFailedProfileShowsDialog() {
		using var host = new HostSession("main_menu", HostSession.Accounts("5007").Replace("\"ok\":true", "\"graphError\":\"Network error\""));
		host.Show("dialogTrans", "Login failed , Network error");
		Assert.DoesNotContain("\nMainMenu/loadingTrans", host.Do("show loadingTrans"));
	}

	// J5: each main-menu button chooses its game type for the lobby.
	[Theory]
	[InlineData("btnGapleClick", "GAPLEAMATEUR")]
	[InlineData("btnQiuClick", "QIUQIU")]
	[InlineData("btncmxClick", "CEMEK")]
	public void MainMenuButtonChoosesGameType(string button, string type) {
		var menu = new GameObject("MainMenu").AddComponent<screen.MainMenu>();
		typeof(screen.MainMenu).GetMethod(button).Invoke(menu, null);
		var expected = typeof(config.GameType).GetField(type).GetValue(null);
		Assert.Same(expected, Main.getInst().gameType);
		Assert.Equal(2, Main.getInst().Game_State);
	}
}
