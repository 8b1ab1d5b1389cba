// The host started as a user starts it (dotnet Host.dll [scene]), typed commands on its standard input,
// its standard output read back while it runs frames.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

public sealed class HostSession : IDisposable {
	readonly Process host;
	readonly StringBuilder output = new StringBuilder();
	public readonly string Data = Path.Combine(ServerFixture.Dir, "data-" + Guid.NewGuid().ToString("N"));

	// A Facebook and a Google account, both signing in, for the sign-in settings file.
	public static string Accounts(string id, string name = "Budi", bool ok = true) =>
		"{\"facebook\":{\"ok\":" + (ok ? "true" : "false") + ",\"id\":\"" + id + "\",\"name\":\"" + name + "\",\"email\":\"" + id + "@example.com\",\"token\":\"tok-" + id
		+ "\",\"friends\":[{\"id\":\"" + id + "2\",\"name\":\"Sari\"}],\"invitable\":[{\"id\":\"" + id + "3\",\"name\":\"Dewi\"}]},"
		+ "\"google\":{\"ok\":" + (ok ? "true" : "false") + ",\"id\":\"g-" + id + "\",\"name\":\"" + name + "\",\"email\":\"g" + id + "@example.com\"}}";

	// scene: the first scene; signin: the sign-in settings (Accounts(...)); data: persistentDataPath.
	public HostSession(string scene = "Loading", string signin = null, string data = null) {
		if (data != null) Data = data;
		Directory.CreateDirectory(Data);
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + " " + scene) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
		};
		psi.Environment["GAPLE_DATA"] = Data;
		if (signin != null) {
			File.WriteAllText(Path.Combine(Data, "signin.json"), signin);
			psi.Environment["GAPLE_SIGNIN"] = Path.Combine(Data, "signin.json");
		}
		host = Process.Start(psi);
		host.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
		host.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
		host.BeginOutputReadLine();
		host.BeginErrorReadLine();
	}

	public string Output { get { lock (output) return output.ToString(); } }

	// Everything printed from now on, after the given commands.
	public string Do(params string[] lines) {
		int from = Output.Length;
		int shows = 1;
		foreach (string l in lines) {
			host.StandardInput.WriteLine(l);
			if (l.StartsWith("show")) shows++;
		}
		host.StandardInput.WriteLine("show \u0001"); // lists nothing but the scene's name: the end mark
		var clock = Stopwatch.StartNew();
		while (Count(Output.Substring(from), "scene: ") < shows && !host.HasExited && clock.Elapsed.TotalSeconds < 120) Thread.Sleep(50);
		return Output.Substring(from);
	}

	static int Count(string s, string t) {
		int n = 0;
		for (int i = s.IndexOf(t); i >= 0; i = s.IndexOf(t, i + 1)) n++;
		return n;
	}

	// Waits until the output (from a position) holds the text; asserts it came within the time.
	public string Until(string text, int from = 0, double seconds = 30) {
		var clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds) {
			string o = Output;
			if (o.IndexOf(text, Math.Min(from, o.Length), StringComparison.Ordinal) >= 0) return o.Substring(Math.Min(from, o.Length));
			if (host.HasExited) break;
			Thread.Sleep(50);
		}
		Assert.Fail("no \"" + text + "\" within " + seconds + " s; output:\n" + Tail());
		return null;
	}

	// Shows the scene (with a filter) until its listing holds the text.
	public string Show(string filter, string text, double seconds = 30) {
		var clock = Stopwatch.StartNew();
		string o;
		do {
			o = Do("show " + filter);
			if (o.Contains(text)) return o;
			Thread.Sleep(200);
		} while (clock.Elapsed.TotalSeconds < seconds);
		Assert.Fail("show " + filter + " never held \"" + text + "\":\n" + o);
		return null;
	}

	// A persistentDataPath of that name holding a settings file with these fields after the sound and remember-me ones.
	public static string DataWithSettings(string name, string fields) {
		string data = Path.Combine(ServerFixture.Dir, name);
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "SettingsGoGaple.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings><isMusicOn>true</isMusicOn>"
			+ "<isSFXOn>true</isSFXOn><isRemember>false</isRemember>" + fields + "</Settings>");
		return data;
	}

	// A host signed in with Facebook as this player, in the lobby.
	public static HostSession InLobby(string id, string name = "Budi", string data = null) {
		var h = new HostSession("Loading", Accounts(id, name), data);
		h.LoginToLobby();
		return h;
	}

	// Signs in with Facebook from the login page and waits for the lobby.
	public void LoginToLobby() {
		Show("Login_Page", "Login_Page");
		Do("Loading_screen.Login_FB");
		Show("header", "scene: lobby", 60);
	}

	public string Tail() { string o = Output; return o.Length > 6000 ? o.Substring(o.Length - 6000) : o; }

	public int Exit(double seconds = 20) {
		host.StandardInput.Close();
		host.WaitForExit((int)(seconds * 1000));
		return host.HasExited ? host.ExitCode : -1;
	}

	public void Dispose() {
		try { if (!host.HasExited) host.Kill(); } catch { }
	}
}
