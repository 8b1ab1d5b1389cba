// Stand-in for ValuePotion's native side (the Android VPUnityBinder that ValuePotionManager calls through
// the engine's Android bridge): nothing is shown. An opened interstitial is shown and closed, told to the
// scene's "ValuePotionManager" object through HandleNativeEvent in the next frame, as the native side does.
namespace ValuePotion {
	internal static class VPUnityBinder {
		public const string Class = "com.valuepotion.sdk.unity.android.VPUnityBinder";

		public static void Call(string method, object[] args) {
			if (method != "openInterstitial") return;
			foreach (string key in new[] { "OnOpenInterstitial", "OnCloseInterstitial" })
				UnityEngine.Engine.UnitySendMessage("ValuePotionManager", "HandleNativeEvent", "{\"handlerKey\":\"" + key + "\",\"placement\":\"" + args[0] + "\"}");
		}
	}
}
