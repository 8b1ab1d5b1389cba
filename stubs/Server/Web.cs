// Stand-in for the game's web servers and the Facebook Graph: the version check, item sales,
// rankings, history, mobile payment (always refused), graph names and pictures, and blank
// pictures for every image address. Answers are JSON computed from GameData's accounts.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace Server {
	public static class Web {
		static string baseUrl;

		public static void Start(int port) {
			baseUrl = "http://127.0.0.1:" + port + "/";
			var l = new HttpListener();
			l.Prefixes.Add(baseUrl);
			l.Start();
			Console.WriteLine("web on " + baseUrl);
			new System.Threading.Thread(() => {
				while (l.IsListening) {
					var c = l.GetContext();
					System.Threading.ThreadPool.QueueUserWorkItem(_ => Serve(c));
				}
			}) { IsBackground = true }.Start();
		}

		static void Serve(HttpListenerContext c) {
			byte[] body;
			string type = "application/json";
			try {
				string path = c.Request.Url.AbsolutePath.Trim('/');
				var f = Form(c.Request);
				object answer;
				lock (Zone.Lock) answer = Answer(path, f);
				if (answer is byte[] b) {
					body = b;
					type = "image/png";
				} else body = Encoding.UTF8.GetBytes(((JsonNode)answer).ToJsonString());
			} catch (Exception e) {
				Console.Error.WriteLine("web error: " + e);
				c.Response.StatusCode = 500;
				body = Encoding.UTF8.GetBytes("{\"error\":\"" + e.Message.Replace("\"", "'") + "\"}");
			}
			c.Response.ContentType = type;
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body);
			c.Response.Close();
		}

		static object Answer(string path, Dictionary<string, string> f) {
			string[] p = path.Split('/');
			f.TryGetValue("fb_id", out string me);
			switch (p[0]) {
			// The Graph API answers a picture request with a redirect to the image unless
			// redirect=false is asked, and gives an error for an unknown id. This stub ignores
			// that parameter and any access token, and always gives the JSON form with
			// is_silhouette false. For an unknown id it gives the id itself as the name.
			case "graph":
				// graph/{id}/picture → JSON with data.url; graph/{id} → id and name
				if (p.Length > 2 && p[2] == "picture")
					return new JsonObject { ["data"] = new JsonObject { ["url"] = baseUrl + "image/" + p[1] + ".png", ["is_silhouette"] = false } };
				return new JsonObject { ["id"] = p[1], ["name"] = GameData.Find(p[1])?.Name ?? p[1] };
			case "version":
				// the version in the market: GAPLE_VERSION when set (to announce a newer one), else data.json's
				return new JsonObject { ["version"] = Environment.GetEnvironmentVariable("GAPLE_VERSION") ?? (string)GameData.D["version"] };
			case "sales":
				return new JsonObject { ["detail"] = GameData.D["sales"].DeepClone() };
			case "history":
				return new JsonObject { ["history"] = new JsonArray((GameData.Find(me)?.History ?? new List<string[]>()).Select(h =>
					(JsonNode)new JsonObject { ["date"] = h[0], ["item"] = h[1], ["amount"] = h[2], ["status"] = h[3] }).ToArray()) };
			case "payment":
				return new JsonObject { ["status"] = "0", ["message"] = "Mobile payment is not available" };
			case "rank":
				return Rank(p.Length > 1 ? p[1] : "", me, f);
			}
			return Png();
		}

		static JsonNode Rank(string kind, string me, Dictionary<string, string> f) {
			var all = GameData.Accounts.Values.ToList();
			switch (kind) {
			case "global": {
				var top = all.OrderByDescending(a => a.Win).ToList();
				int mine = top.FindIndex(a => a.Id == me) + 1;
				return new JsonObject {
					["top"] = Rows(top.Take(20), a => new JsonObject { ["num_win_Gaple"] = a.Win.ToString(), ["fb_user_id"] = a.Id, ["name"] = a.Name }),
					["ranking"] = mine > 0 ? mine.ToString() : "-",
				};
			}
			case "friend": {
				var ids = new HashSet<string> { me };
				if (f.TryGetValue("friends_fb_id", out string fr))
					foreach (JsonNode n in JsonNode.Parse(fr).AsArray()) ids.Add((string)n);
				return new JsonObject { ["ranking"] = Rows(all.Where(a => ids.Contains(a.Id)).OrderByDescending(a => a.Win),
					a => new JsonObject { ["num_win_Gaple"] = a.Win.ToString(), ["fb_user_id"] = a.Id }) };
			}
			case "current": // the running tournament's points (none for another id)
				bool now = f.TryGetValue("id_tournament", out string t) && t == GameData.D["tournament"]["id"].ToString();
				return new JsonObject { ["top"] = Rows(all.Where(a => now && a.TPoin != 0).OrderByDescending(a => a.TPoin).Take(20),
					a => new JsonObject { ["poin"] = a.TPoin.ToString(), ["user_id"] = a.Id, ["name"] = a.Name }) };
			case "hof":
				return new JsonObject { ["top"] = Rows(all.Where(a => a.Hof > 0).OrderByDescending(a => a.Hof).Take(20),
					a => new JsonObject { ["win"] = a.Hof.ToString(), ["user_id"] = a.Id, ["name"] = a.Name }) };
			case "last": {
				var last = GameData.D["lastTournament"];
				var w = last["winners"].AsArray().Select(n => (string)n).ToArray();
				var o = new JsonObject { ["last"] = last["id"].ToString() };
				for (int i = 0; i < 3; i++) {
					o["winner" + (i + 1)] = i < w.Length ? w[i] : "";
					o["nameWinner" + (i + 1)] = i < w.Length ? GameData.Find(w[i])?.Name ?? w[i] : "";
				}
				return o;
			}
			}
			throw new ArgumentException("unknown ranking " + kind);
		}

		static JsonArray Rows(IEnumerable<Account> list, Func<Account, JsonObject> row) => new JsonArray(list.Select(a => (JsonNode)row(a)).ToArray());

		// Fields of a urlencoded or multipart form, and of the query string.
		static Dictionary<string, string> Form(HttpListenerRequest r) {
			var d = new Dictionary<string, string>();
			foreach (string k in r.QueryString.AllKeys) if (k != null) d[k] = r.QueryString[k];
			if (!r.HasEntityBody) return d;
			string text = new StreamReader(r.InputStream, Encoding.UTF8).ReadToEnd();
			string ct = r.ContentType ?? "";
			int bi = ct.IndexOf("boundary=");
			if (bi >= 0) {
				string boundary = "--" + ct.Substring(bi + 9).Trim('"');
				foreach (string part in text.Split(boundary)) {
					int h = part.IndexOf("\r\n\r\n");
					int n = part.IndexOf("name=\"");
					if (h < 0 || n < 0 || n > h) continue;
					string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
					d[name] = part.Substring(h + 4).TrimEnd('\r', '\n', '-');
				}
			} else {
				foreach (string kv in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
					int e = kv.IndexOf('=');
					if (e > 0) d[WebUtility.UrlDecode(kv.Substring(0, e))] = WebUtility.UrlDecode(kv.Substring(e + 1));
				}
			}
			return d;
		}

		// A blank 2x2 white picture, a valid PNG made here.
		static byte[] png;
		static byte[] Png() {
			if (png != null) return png;
			var ms = new MemoryStream();
			ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(ms, "IHDR", new byte[] { 0, 0, 0, 2, 0, 0, 0, 2, 8, 2, 0, 0, 0 });
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = 0; y < 2; y++) {
					z.WriteByte(0);
					for (int i = 0; i < 6; i++) z.WriteByte(255);
				}
			Chunk(ms, "IDAT", raw.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return png = ms.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data) {
			byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(Be((uint)data.Length));
			s.Write(td);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in td) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(Be(~crc));
		}

		static byte[] Be(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
	}
}
