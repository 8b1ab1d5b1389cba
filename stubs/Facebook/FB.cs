// Stand-in for the Facebook SDK's FB class: sign-in, Graph queries and app requests answered from
// the "facebook" account of the sign-in settings file (GAPLE_SIGNIN). Callbacks come a frame later.
using System;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

// The kind of an app request (send, ask for, turn); the game passes none.
public sealed class OGActionType {
}

public static class FB {
	static Dictionary<string, object> account;
	static int requests;

	public static bool IsLoggedIn { get { return account != null; } }
	public static string UserId { get { return SignInSettings.Text(account, "id"); } }
	public static string AccessToken { get { return SignInSettings.Text(account, "token"); } }

	/// <summary>
	/// Only onInitComplete is used; onHideUnity is never called here, unlike the real SDK.
	/// </summary>
	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null) {
		Later.Run(() => onInitComplete());
	}

	public static void Login(string scope = "", FacebookDelegate callback = null) {
		account = SignInSettings.Account("facebook");
		string text = Json.Serialize(new Dictionary<string, object> {
			{ "is_logged_in", IsLoggedIn }, { "user_id", UserId }, { "access_token", AccessToken }
		});
		Answer(callback, new FBResult(text));
	}

	public static void Logout() {
		account = null;
	}

	/// <summary>
	/// Method and formData are ignored and nothing goes over the network: only the paths
	/// GraphAnswer knows get an answer, unlike the real SDK, which sends the request to the Graph
	/// API.
	/// </summary>
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null) {
		Answer(callback, GraphAnswer(query));
	}

	public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to, string data = "", string title = "", FacebookDelegate callback = null) {
		Answer(callback, RequestAnswer(to));
	}

	/// <summary>
	/// No dialog is shown and only the recipients are used; the message, filters and other
	/// arguments are ignored, unlike the real SDK's request dialog.
	/// </summary>
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIDs = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null) {
		Answer(callback, RequestAnswer(to));
	}

	// Posts to a wall; answers with the new post's id.
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", FacebookDelegate callback = null) {
		requests++;
		Answer(callback, !IsLoggedIn ? Failure("Not logged in") : new FBResult(Json.Serialize(new Dictionary<string, object> {
			{ "id", (toId != "" ? toId : UserId) + "_" + (1000 + requests) }
		})));
	}

	public static class Canvas {
		/// <summary>
		/// Always fails here, where the real SDK opens the Canvas payment dialog.
		/// </summary>
		public static void Pay(string product, string action = "purchaseitem", int quantity = 1, FacebookDelegate callback = null) {
			Answer(callback, Failure("Payments are not available"));
		}
	}

	static void Answer(FacebookDelegate callback, FBResult result) {
		if (callback != null) {
			Later.Run(() => callback(result));
		}
	}

	static FBResult Failure(string message) {
		string text = Json.Serialize(new Dictionary<string, object> {
			{ "error", new Dictionary<string, object> { { "message", message } } }
		});
		return new FBResult(text, message);
	}

	static FBResult RequestAnswer(string[] to) {
		if (!IsLoggedIn) {
			return Failure("Not logged in");
		}
		requests++;
		return new FBResult(Json.Serialize(new Dictionary<string, object> {
			{ "request", (1000 + requests).ToString() }, { "to", to ?? new string[0] }
		}));
	}

	// "[/v2.5]/me?fields=a,b", "/me/friends?…" and "/me/invitable_friends?limit=n".
	static FBResult GraphAnswer(string query) {
		if (!IsLoggedIn) {
			return Failure("An active access token must be used to query information about the current user.");
		}
		// "graphError" in the account: every Graph query fails with it (as on a network error)
		if (SignInSettings.Text(account, "graphError") != string.Empty) {
			return Failure(SignInSettings.Text(account, "graphError"));
		}
		string path = query;
		Dictionary<string, string> args = new Dictionary<string, string>();
		int q = query.IndexOf('?');
		if (q >= 0) {
			path = query.Substring(0, q);
			foreach (string pair in query.Substring(q + 1).Split('&')) {
				int eq = pair.IndexOf('=');
				if (eq > 0) {
					args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
			}
		}
		if (path.StartsWith("/v") && path.IndexOf('/', 1) > 0) {
			path = path.Substring(path.IndexOf('/', 1));
		}
		string fields;
		if (!args.TryGetValue("fields", out fields)) {
			fields = "name";
		}
		string[] wanted = fields.Split(',');
		switch (path.TrimEnd('/')) {
		case "/me":
			return new FBResult(Json.Serialize(Person(account, wanted)));
		case "/me/friends":
			List<object> friends = People("friends", wanted, int.MaxValue);
			return new FBResult(Json.Serialize(new Dictionary<string, object> {
				{ "data", friends }, { "summary", new Dictionary<string, object> { { "total_count", friends.Count } } }
			}));
		case "/me/invitable_friends":
			string limit;
			int max = args.TryGetValue("limit", out limit) ? int.Parse(limit) : 25;
			return new FBResult(Json.Serialize(new Dictionary<string, object> {
				{ "data", People("invitable", new[] { "name", "picture" }, max) }
			}));
		default:
			return Failure("Unknown path components: " + path);
		}
	}

	static List<object> People(string key, string[] wanted, int max) {
		List<object> list = new List<object>();
		object people;
		if (account.TryGetValue(key, out people) && people is List<object>) {
			foreach (object person in (List<object>)people) {
				if (list.Count < max && person is Dictionary<string, object>) {
					list.Add(Person((Dictionary<string, object>)person, wanted));
				}
			}
		}
		return list;
	}

	// The fields asked for: id always; name and gender always (public profile); others when known.
	static Dictionary<string, object> Person(Dictionary<string, object> person, string[] wanted) {
		Dictionary<string, object> answer = new Dictionary<string, object> { { "id", SignInSettings.Text(person, "id") } };
		foreach (string field in wanted) {
			if (field == "picture") {
				answer[field] = new Dictionary<string, object> {
					{ "data", new Dictionary<string, object> { { "is_silhouette", false }, { "url", SignInSettings.Picture(person) } } }
				};
			} else if (field == "name" || field == "gender" || person.ContainsKey(field)) {
				answer[field] = SignInSettings.Text(person, field);
			}
		}
		return answer;
	}
}
