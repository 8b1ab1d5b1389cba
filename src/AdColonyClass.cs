/*
 * Wraps the AdColony plugin. The constructor registers two result callbacks and configures one
 * zone. The play methods show an ad only when AdColony reports one available, and otherwise just
 * log. A V4VC reward result is passed on to the delegates held by Main's adsHandler.
 */
using UnityEngine;

public class AdColonyClass {

	public AdColonyClass (string appID, string zoneID)
	{
		AdColony.OnV4VCResult = OnV4VCResult;
		AdColony.OnVideoFinished = OnVideoFinished;
		// The options string combines the app's current version with the store name, and only the
		// single zone given here is registered.
		AdColony.Configure ("version:"+screen.Loading_screen.currentVersion+",store:google", appID, new string[]{zoneID});
	}

	public void PlayAVideo(string zoneID)
	{
		if(AdColony.IsVideoAvailable(zoneID))
		{
			Util.getInst().Log("Play AdColony Video");
			AdColony.ShowVideoAd(zoneID);
		}
		else
		{
			Util.getInst().Log("Video Not Available");
		}
	}

	public void PlayV4VCAd(string zoneID, bool prePopup, bool postPopup)
	{
		if(AdColony.IsV4VCAvailable(zoneID))
		{
			Util.getInst().Log("Play AdColony V4VC Ad");

			// prePopup picks OfferV4VC over ShowV4VC; postPopup is passed unchanged to both.
			if(prePopup)
			{
				AdColony.OfferV4VC (postPopup, zoneID);
			}
			else
			{
				AdColony.ShowV4VC(postPopup, zoneID);
			}
		}
		else
		{
			Util.getInst().Log("V4VC Ad Not Available");
		}
	}

	public bool isVideoAvailable(string zoneID)
	{
		return AdColony.IsV4VCAvailable(zoneID);
	}

	//	(Optional - just for logging purposes)
	//	This callback is triggered when a video has finished playing.
	private void OnVideoFinished(bool ad_was_shown) {
		Util.getInst ().Log ("On Video Finished show = " + ad_was_shown);
	}

	private void OnV4VCResult (bool success, string name, int amount)
	{
		if (success) {
			Util.getInst().Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
			// Each delegate is checked first because AdsHandler leaves them null until a caller
			// assigns one.
			if (Main.getInst ().adsHandler.doFunctionCloseVideo != null) {
				Main.getInst().adsHandler.doFunctionCloseVideo(name, amount);
			}
		} else {
			Util.getInst().Log("V4VC FAILED!");
			if (Main.getInst ().adsHandler.doFunctionErrorVideo != null) {
				Main.getInst().adsHandler.doFunctionErrorVideo();
			}
		}
	}
}
