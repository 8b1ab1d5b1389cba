// Stand-in for the Heyzap ads SDK: nothing is shown. A fetched ad is available; showing it tells
// the display listener it was shown and closed (a rewarded video: watched to the end).
namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_NO_OPTIONS = 0;
		public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;

		public static void Start(string publisherId, int options) {
			if ((options & FLAG_DISABLE_AUTOMATIC_FETCHING) == 0) {
				HZInterstitialAd.Fetch();
				HZIncentivizedAd.Fetch();
			}
		}
	}

	public static class HZInterstitialAd {
		public delegate void AdDisplayListener(string state, string tag);

		static readonly AdSlot slot = new AdSlot();

		public static void SetDisplayListener(AdDisplayListener listener) {
			slot.listener = (state, tag) => listener(state, tag);
		}

		public static void Fetch() {
			slot.Fetch();
		}

		public static bool IsAvailable() {
			return slot.available;
		}

		public static void Show() {
			slot.Show("show", "hide");
		}
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string state, string tag);

		static readonly AdSlot slot = new AdSlot();

		public static void SetDisplayListener(AdDisplayListener listener) {
			slot.listener = (state, tag) => listener(state, tag);
		}

		public static void Fetch() {
			slot.Fetch();
		}

		public static bool IsAvailable() {
			return slot.available;
		}

		public static void Show() {
			slot.Show("show", "incentivized_result_complete", "hide");
		}
	}

	// One kind of ad: its listener and whether a fetched ad is waiting to be shown.
	class AdSlot {
		public System.Action<string, string> listener = delegate { };
		public bool available;

		public void Fetch() {
			available = true;
			listener("available", "default");
		}

		public void Show(params string[] states) {
			if (!available) {
				listener("failed", "default");
				return;
			}
			available = false;
			foreach (string state in states) {
				listener(state, "default");
			}
		}
	}

	public class HZBannerShowOptions {
		public string Position;
	}

	public static class HZBannerAd {
		public static void ShowWithOptions(HZBannerShowOptions options) {
		}

		public static void Hide() {
		}

		public static void Destroy() {
		}
	}
}
