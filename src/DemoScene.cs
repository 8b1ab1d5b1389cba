/*
 * At scene start, registers GCM and starts the ValuePotion bridge with a cached interstitial, then
 * tracks a login after 0.5 s and opens the interstitial after 2 s.
 */
using UnityEngine;


public class DemoScene : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

		GCM.Initialize();
		GCM.Register(new string[]{"YOUR_GCM_SENDER_ID"});
		ValuePotionManager.Initialize();
		ValuePotionManager.CacheInterstitial(null);
		Invoke("Login",0.5f);
		Invoke("ShowAd",2);
	}

	
	void Login()
	{
		ValuePotionManager.TrackEvent("login");
	}
	
	
	void ShowAd()
	{

		ValuePotionManager.OpenInterstitial(null);
		
	}
}
