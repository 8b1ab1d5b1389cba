// Stand-in for the game's servers: the SmartFox game server (socket, see Core.cs) and the web
// server. Listens on 127.0.0.1 only.
using System;
using System.Net;
using System.Net.Sockets;

namespace Server {
	static partial class Program {
		// The game part (handlers, data) registers itself on Zone here: static partial void Setup() { ... }
		static partial void Setup();

		static int Port(string env, int def) => int.TryParse(Environment.GetEnvironmentVariable(env), out int p) ? p : def;

		static void Main() {
			var listener = new TcpListener(IPAddress.Loopback, Port("GAPLE_SFS_PORT", 9933));
			listener.Start();
			Setup();
			Web.Start(Port("GAPLE_WEB_PORT", 8080));
			Zone.StartTimer();
			Console.WriteLine("listening " + ((IPEndPoint)listener.LocalEndpoint).Port);
			while (true) {
				TcpClient c = listener.AcceptTcpClient();
				c.NoDelay = true;
				new Session(c);
			}
		}
	}
}
