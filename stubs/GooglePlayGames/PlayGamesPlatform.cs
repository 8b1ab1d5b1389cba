// Stand-in for Google Play Games' PlayGamesPlatform: the social platform whose sign-in answers
// from the "google" account of the sign-in settings file (GAPLE_SIGNIN), a frame later.
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		static PlayGamesPlatform instance;
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		/// <summary>
		/// Has no effect here; in the real plugin it turns on the plugin's debug log.
		/// </summary>
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) {
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public string GetUserId() {
			return SignInSettings.Text(user.account, "id");
		}

		public string GetUserEmail() {
			return SignInSettings.Text(user.account, "email");
		}

		public string GetUserImageUrl() {
			return user.account == null ? null : SignInSettings.Picture(user.account);
		}

		public void SignOut() {
			user.account = null;
		}
	}

	public class PlayGamesLocalUser : ILocalUser {
		internal Dictionary<string, object> account;

		public string userName { get { return SignInSettings.Text(account, "name"); } }

		public void Authenticate(Action<bool> callback) {
			account = SignInSettings.Account("google");
			bool success = account != null;
			Later.Run(() => callback(success));
		}
	}
}
