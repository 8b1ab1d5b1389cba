// Stand-in for the AdColony ads SDK: nothing is shown. Videos of the configured zones are
// available; showing one reports it finished, and a rewarded (V4VC) one reports its reward.
using System.Collections.Generic;

public static class AdColony {
	public delegate void VideoFinishedDelegate(bool adShown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;

	// The reward a V4VC zone grants (set on the ad service's side for the real one).
	const string RewardName = "coins";
	const int RewardAmount = 10000;

	static readonly List<string> zones = new List<string>();

	public static void Configure(string appVersion, string appId, params string[] zoneIds) {
		zones.AddRange(zoneIds);
	}

	public static bool IsVideoAvailable(string zoneId) {
		return zones.Contains(zoneId);
	}

	public static bool IsV4VCAvailable(string zoneId) {
		return zones.Contains(zoneId);
	}

	public static void ShowVideoAd(string zoneId) {
		if (OnVideoFinished != null) {
			OnVideoFinished(IsVideoAvailable(zoneId));
		}
	}

	public static void ShowV4VC(bool postPopup, string zoneId) {
		bool shown = IsV4VCAvailable(zoneId);
		if (OnVideoFinished != null) {
			OnVideoFinished(shown);
		}
		if (shown && OnV4VCResult != null) {
			OnV4VCResult(true, RewardName, RewardAmount);
		}
	}

	public static void OfferV4VC(bool postPopup, string zoneId) {
		ShowV4VC(postPopup, zoneId);
	}
}
