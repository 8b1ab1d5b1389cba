// Stand-in for the Google Mobile Ads plugin's in-app purchase interfaces, which the game's
// handler implements.
namespace GoogleMobileAds.Api {
	public interface IInAppPurchaseResult {
		void FinishPurchase();
	}

	public interface IInAppPurchaseHandler {
	}
}
