// The stand-in server on free loopback ports, the settings pointed at it, and the host driven in-process.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ServerFixture : IDisposable {
	public static readonly string Dir = Path.Combine(Path.GetTempPath(), "gaple-tests-" + Environment.ProcessId);
	readonly Process server;

	public static int FreePort() {
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	public ServerFixture() {
		Directory.CreateDirectory(Dir);
		int sfs = FreePort(), web = FreePort();
		// These settings are process-wide, which is why test parallelization is disabled for the
		// assembly.
		Environment.SetEnvironmentVariable("GAPLE_SERVER", "127.0.0.1:" + sfs);
		Environment.SetEnvironmentVariable("GAPLE_WEB", "http://127.0.0.1:" + web + "/");
		Environment.SetEnvironmentVariable("GAPLE_SIGNIN", Path.Combine(Dir, "signin.json"));
		server = StartServer(sfs, web);
	}

	// The stand-in server on these ports (and announcing this version, these sales), once it listens.
	public static Process StartServer(int sfs, int web, string version = null, string sales = null) {
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Server.dll")) {
			RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
		};
		psi.Environment["GAPLE_SFS_PORT"] = sfs.ToString();
		psi.Environment["GAPLE_WEB_PORT"] = web.ToString();
		if (version != null) psi.Environment["GAPLE_VERSION"] = version;
		if (sales != null) psi.Environment["GAPLE_SALES"] = sales;
		Process p = Process.Start(psi);
		string line;
		// Blocks until the server reports it is listening; if it exits first, ReadLine returns
		// null and the process is returned anyway.
		while ((line = p.StandardOutput.ReadLine()) != null && !line.StartsWith("listening")) { }
		// Keeps draining the rest of the output so the server never stalls writing to a full
		// stdout pipe.
		new System.Threading.Thread(() => p.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
		return p;
	}

	public void Dispose() {
		// Kill throws if the server has already exited; that is ignored.
		try { server.Kill(); } catch { }
	}
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }
