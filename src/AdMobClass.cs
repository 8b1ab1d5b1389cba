// The AdMob side of the ads (AdsHandler keeps one; nothing more of it is used).
public class AdMobClass {
}

// What AdsHandler calls when an ad ends: an interstitial closed or failed to load, a rewarded video
// finished (reward name and amount) or failed.
public delegate void DoFunctionCloseInterstitial();
public delegate void DoFunctionFailedToLoadInterstitial();
public delegate void DoFunctionCloseVideo(string name, int amount);
public delegate void DoFunctionErrorVideo();
