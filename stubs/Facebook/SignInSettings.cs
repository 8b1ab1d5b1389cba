// Stand-in helper for the Facebook and Google sign-in stand-ins: reads who is signed in from the
// JSON file named by GAPLE_SIGNIN ({"facebook":{...},"google":{...}}).
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;

namespace Facebook {
	internal static class SignInSettings {
		// The account of that section, or null when the file or section is missing or "ok" is false.
		public static Dictionary<string, object> Account(string section) {
			string path = Environment.GetEnvironmentVariable("GAPLE_SIGNIN");
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
				return null;
			}
			Dictionary<string, object> all = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
			object account;
			if (all == null || !all.TryGetValue(section, out account)) {
				return null;
			}
			Dictionary<string, object> dict = account as Dictionary<string, object>;
			object ok;
			if (dict == null || (dict.TryGetValue("ok", out ok) && !(ok is bool && (bool)ok))) {
				return null;
			}
			return dict;
		}

		public static string Text(Dictionary<string, object> dict, string key) {
			object value;
			return dict != null && dict.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
		}

		// A person's picture address: "picture" from the file, else an image on the web stand-in.
		public static string Picture(Dictionary<string, object> person) {
			string picture = Text(person, "picture");
			if (picture != string.Empty) {
				return picture;
			}
			string web = Environment.GetEnvironmentVariable("GAPLE_WEB");
			if (string.IsNullOrEmpty(web)) {
				web = "http://127.0.0.1:8080/";
			}
			return web.TrimEnd('/') + "/image/" + Text(person, "id") + ".png";
		}
	}
}
