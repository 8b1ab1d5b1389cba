using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Accepts only the SKUs listed in validSkus.
/// </summary>
public class GoogleMobileAdsDemoHandler : IInAppPurchaseHandler {
	// The product SKUs that the app supports.
	private readonly string[] validSkus = new string[] {
		"android.test.purchased",
	};
	
	public void OnInAppPurchaseFinished(IInAppPurchaseResult result) {
		// Every result is completed without any check first.
		result.FinishPurchase();
	}
	
	public bool IsValidPurchase(string sku) {
		// sku is valid if it is in the validSkus array.
		foreach (string validSku in validSkus) {
			if (sku == validSku) {
				return true;
			}
		}
		return false;
	}

	public string AndroidPublicKey {
		get {
			return null;
		}
	}
}
