/*
 * AdsConfig holds AdColony identifiers, and AdsHandler inherits them while driving Heyzap
 * interstitial, rewarded and banner ads. The constructor starts Heyzap with automatic fetching
 * off, installs display listeners that turn ad states into calls on the public delegate
 * properties, and fetches the first ads. Because fetching is manual, each listener refetches after
 * an ad ends, and callers can poll the availability methods before showing.
 */
using UnityEngine;
using Heyzap;
using GoogleMobileAds.Api;

public class AdsConfig {
	
	public readonly string AdColonyZoneID = "YOUR_ADCOLONY_ZONE_ID";
	public readonly string AdColonyADCAppID = "YOUR_ADCOLONY_APP_ID";
	
}

public class AdsHandler : AdsConfig {
	
	public AdMobClass adMob {get; set;}
	public AdColonyClass adColony {get; set;}
	
	public bool isUseAdMob {get; set;}
	public bool isUseAdColony {get; set;}
	public bool isUseVungle {get; set;}
	public bool isUseAppLovin {get; set;}
	public bool isUseBanner {get; set;}
	
	public string userID {get;set;}
	
	public DoFunctionCloseInterstitial doFunctionCloseInterstitial {get; set;}
	public DoFunctionFailedToLoadInterstitial doFunctionFailedToLoadInterstitial {get; set;}
	
	public DoFunctionCloseVideo doFunctionCloseVideo {get; set;}
	public DoFunctionErrorVideo doFunctionErrorVideo {get; set;}

	public AdsHandler ()
	{

		// With automatic fetching disabled, the Fetch calls in this class are what keep ads
		// loaded.
		HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);

		// A "hide" state fires the close delegate and then fetches the next interstitial; "failed"
		// and "fetch_failed" both go to the failed-to-load delegate and fetch nothing.
		HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag) {
			
			//Check why the ad was closed
			if (adState.Equals("hide"))
			{
				if(doFunctionCloseInterstitial != null)
					doFunctionCloseInterstitial();
				
				//Fetch a new ad for next time ad.show is called
				HZInterstitialAd.Fetch();
			}
			
			//An ad network has failed to fetch an impression
			if (adState.Equals("failed"))
			{
				if(doFunctionFailedToLoadInterstitial != null)
					doFunctionFailedToLoadInterstitial();
			}
			
			if (adState.Equals("fetch_failed")){
				if(doFunctionFailedToLoadInterstitial != null)
					doFunctionFailedToLoadInterstitial();
			}
		};
			
		HZInterstitialAd.SetDisplayListener(listener);

		// Completed and incomplete rewarded views both refetch; only completion pays, always as
		// 10000 of "coins".
		HZIncentivizedAd.AdDisplayListener adListener = delegate(string adState, string adTag) {
			
			if (adState.Equals("incentivized_result_complete"))
			{
				if(doFunctionCloseVideo != null)
					doFunctionCloseVideo("coins", 10000);
				
				HZIncentivizedAd.Fetch();

			}
			
			if (adState.Equals("incentivized_result_incomplete"))
			{
				if (doFunctionErrorVideo != null)
					doFunctionErrorVideo();
				
				HZIncentivizedAd.Fetch();
			}
			
		};

		HZIncentivizedAd.SetDisplayListener(adListener);
		
		HZIncentivizedAd.Fetch();
		RequestInterstitial();
	}

	public void initAdMob()
	{
	}

	public void initVungle()
	{
	}

	public void initAdColony()
	{
	}

	public void initAppLovin()
	{
	}

	#region Banner
	public void RequestBanner()
	{
		if (!isUseBanner)
			return;
	}
	
	public void ShowBanner()
	{
		// isUseBanner defaults to false, so every banner call returns at once until a caller
		// enables it.
		if (!isUseBanner)
			return;
		
		HZBannerShowOptions bannerOptions = new HZBannerShowOptions ();
		// Position ad in bottom of screen.
		bannerOptions.Position = "bottom";

		HZBannerAd.ShowWithOptions (bannerOptions );

	}
	
	public void HideBanner()
	{
		if (!isUseBanner)
			return;

		HZBannerAd.Hide ();
	}
	
	public void DestroyBanner()
	{
		if (!isUseBanner)
			return;

		HZBannerAd.Destroy ();
	}
	#endregion
	
	#region Interstitial
	public void RequestInterstitial()
	{
		// Clearing the close delegate here drops any handler assigned before this call, so
		// doFunctionCloseInterstitial must be assigned after requesting.
		doFunctionCloseInterstitial = null;
		HZInterstitialAd.Fetch ();
	}
	
	public void ShowInterstitial()
	{
		HZInterstitialAd.Show ();
	}
	
	public bool IsInterstitialLoaded()
	{
		return HZInterstitialAd.IsAvailable ();
	}
	#endregion

	public bool isVideoAvailable()
	{
		return HZIncentivizedAd.IsAvailable ();
	}

	public void PlayRewardVideo()
	{
		HZIncentivizedAd.Show ();
	}

	void onVungleAdFinishedEvent(){

		if(doFunctionCloseVideo != null)
			doFunctionCloseVideo("coins", 10000);
	}

}
