// Stand-in for the Heyzap ads SDK: nothing is shown, a shown ad is logged. A fetched ad is available;
// showing it tells the display listener it was shown and closed (a rewarded video: watched to the end).
namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;

		public static void Start(string publisherId, int options) {
			if ((options & FLAG_DISABLE_AUTOMATIC_FETCHING) == 0) {
				HZInterstitialAd.Fetch();
				HZIncentivizedAd.Fetch();
			}
		}
	}

	public sealed class HZInterstitialAd : HZAd<HZInterstitialAd> {
		public static void Show() {
			Display("show", "hide");
		}
	}

	public sealed class HZIncentivizedAd : HZAd<HZIncentivizedAd> {
		public static void Show() {
			Display("show", "incentivized_result_complete", "hide");
		}
	}

	// What both kinds of ad do; each kind (T) has its own listener and its own fetched ad, waiting to be shown.
	public abstract class HZAd<T> {
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener listener = delegate { };
		static bool available;

		public static void SetDisplayListener(AdDisplayListener displayListener) {
			listener = displayListener;
		}

		public static void Fetch() {
			available = true;
			listener("available", "default");
		}

		public static bool IsAvailable() {
			return available;
		}

		private protected static void Display(params string[] states) {
			if (!available) {
				listener("failed", "default");
				return;
			}
			available = false;
			UnityEngine.Debug.Log("Heyzap: " + typeof(T).Name + " shown");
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
