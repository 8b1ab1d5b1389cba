// Stand-in for the Unity engine's social API: Social.Active (the platform in use, set by a
// platform's Activate) and its local user.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
	}

	public interface ILocalUser {
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}
}
