/*
 * Exposes a static C# facade over a Java-side ValuePotion binder that is reached through Unity's
 * JNI classes: nearly every public method logs through Util and forwards its arguments to a
 * same-named or closely named Java method. Credentials live in inspector fields on a
 * ValuePotionManager component in the scene, found lazily by the instance property. Initialize
 * reads them through that property, so it throws a NullReferenceException when no such component
 * exists. The Java binder sends results back as JSON strings to HandleNativeEvent, which turns
 * each one into one of the static events. Deprecated calls that take dictionaries first flatten
 * them into query-string text.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;


public class ValuePotionManager : MonoBehaviour
{

    public delegate void ValuePotionCommonHandler(string placement);
    public delegate void ValuePotionErrorHandler(string placement, string errorMessage);
    public delegate void ValuePotionOpenUrlHandler(string placement, string url);
    public delegate void ValuePotionPurchaseHandler(string placement, string name, string productId, int quantity, string campaignId, string contentId);
    /// <summary>
    /// Each reward dictionary holds a "name" string and a "quantity" int, built by
    /// HandleNativeEvent.
    /// </summary>
    public delegate void ValuePotionRewardsHandler(string placement, Dictionary<string, object>[] rewards);

    /// <summary>
    /// These events are raised only from HandleNativeEvent, and only when they have at least one
    /// subscriber. Because they are static, subscribers stay referenced until they unsubscribe.
    /// </summary>
    public static event ValuePotionCommonHandler OnCacheInterstitial;
    public static event ValuePotionErrorHandler OnFailToCacheInterstitial;
    public static event ValuePotionCommonHandler OnOpenInterstitial;
    public static event ValuePotionErrorHandler OnFailToOpenInterstitial;
    public static event ValuePotionCommonHandler OnCloseInterstitial;
    public static event ValuePotionOpenUrlHandler OnRequestOpenUrl;
    public static event ValuePotionPurchaseHandler OnRequestPurchase;
    public static event ValuePotionRewardsHandler OnRequestRewards;
    public static event ValuePotionCommonHandler OnCompleteConversion;
    /// <summary>
    /// Compared with Unity's overloaded bool operator, so a destroyed component counts as missing
    /// and triggers a fresh lookup.
    /// </summary>
    private static ValuePotionManager _instance;

    /// <summary>
    /// Only the Android pair reaches the Java binder, through Initialize.
    /// </summary>
    public string iOS_ClientId = string.Empty;
    public string iOS_SecretKey = string.Empty;
    public string Android_ClientId = string.Empty;
    public string Android_SecretKey = string.Empty;

    /// <summary>
    /// Both values are passed to the Java init call next to the credentials.
    /// </summary>
    public static readonly string SDK_TYPE = "Unity";
    public static readonly string SDK_VERSION = "1.0.33";

    #region Application LifeCycle
    void OnApplicationQuit()
    {
        Util.getInst().Log("VP - OnApplicationQuit");
        // Ends the Java-side session through the binder's destroy call when the app quits.
        ValuePotionManager.Destroy();
    }
    #endregion
    // Update is called once per frame
    void Update()
    {
    }

    #region Instance
    /// <summary>
    /// Finds the component lazily and keeps it in _instance. If no component exists, it returns
    /// null, so the credential getters throw.
    /// </summary>
    public static ValuePotionManager instance
    {
        get
        {
            if(!_instance)
            {
                _instance = FindInstance();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Tries any active ValuePotionManager first, then a GameObject named "ValuePotionManager".
    /// GameObject.Find skips inactive objects, so an inactive holder leaves the result null.
    /// </summary>
    private static ValuePotionManager FindInstance()
    {
        ValuePotionManager instance = FindObjectOfType(typeof(ValuePotionManager)) as ValuePotionManager;
        
        if(!instance)
        {
            GameObject container = GameObject.Find("ValuePotionManager");
            if(container != null)
            {
                instance = container.GetComponent<ValuePotionManager>();
            }
        }
        
        return instance;
    }

    public static string Get_iOS_ClientId()
    {
        return instance.iOS_ClientId;
    }
    
    public static string Get_iOS_SecretKey()
    {
        return instance.iOS_SecretKey;
    }
    
    public static string Get_Android_ClientId()
    {
        return instance.Android_ClientId;
    }
    
    public static string Get_iAndroid_SecretKey()
    {
        return instance.Android_SecretKey;
    }
    #endregion

    #region VPBinder
    private static AndroidJavaObject _vpbinder;

    /// <summary>
    /// Reads the Java class's static gInstance field on first access and caches it. If that field
    /// is still null, the cache stays empty and the lookup repeats on the next access.
    /// </summary>
    static private AndroidJavaObject vpbinder
    {
        get
        {
            if(_vpbinder == null)
            {
                AndroidJavaClass VPUnityBinderClass = new AndroidJavaClass("com.valuepotion.sdk.unity.android.VPUnityBinder");
                _vpbinder = VPUnityBinderClass.GetStatic<AndroidJavaObject>("gInstance");
            }
            return _vpbinder;
        }
    }
    #endregion
    #region Initialization
    public static void Initialize()
    {
        Util.getInst().Log("VP - Initialize");
        // The argument order must match the Java init signature: client id, secret key, SDK type,
        // then SDK version.
        vpbinder.Call("init", Get_Android_ClientId(), Get_iAndroid_SecretKey(), SDK_TYPE, SDK_VERSION);
    }
    
    public static void Destroy()
    {
        Util.getInst().Log("VP - Destroy");
        vpbinder.Call("destroy");
    }
    
    public static void OnStart()
    {
        Util.getInst().Log("VP - OnStart");
        vpbinder.Call("unityOnStart");
    }
    
    public static void OnStop()
    {
        Util.getInst().Log("VP - OnStop");
        vpbinder.Call("unityOnStop");
    }
    #endregion
    #region Configuration
    public static void SetTest(bool isTest)
    {
        Util.getInst().Log("VP - SetTest: " + isTest);
        // Unlike the other setters, this one uses CallStatic, so setTest runs as a static method
        // on the binder's Java class rather than on gInstance.
        vpbinder.CallStatic("setTest", isTest);
    }
    
    [System.Obsolete("Method warning: Use [SetUserLevel, SetUserFriends, SetUserId, SetUserServerId, SetUserGender, SetUserBirth, SetUserAccountType, SetUserName] instead.")]
    public static void SetUserInfo(Dictionary<string, string> userInfo)
    {
        Util.getInst().Log("VP - SetUserInfo: " + userInfo);
        // The map is sent as one escaped "key=value&..." string, built by the string overload of
        // SerializeDictionary.
        vpbinder.Call("setUserInfo", SerializeDictionary(userInfo));
    }

    public static void SetUserLevel(double level)
    {
        Util.getInst().Log("VP - SetUserLevel: " + level);
        // Passed as a double, so the Java method must take a double. Level 5 arrives as 5.0.
        vpbinder.Call("setUserLevel", level);
    }
    
    public static void SetUserFriends(double friends)
    {
        Util.getInst().Log("VP - SetUserFriends: " + friends);
        vpbinder.Call("setUserFriends", friends);
    }
    
    public static void SetUserId(string userId)
    {
        Util.getInst().Log("VP - SetUserId: " + userId);
        vpbinder.Call("setUserId", userId);
    }
    
    public static void SetUserServerId(string serverId)
    {
        Util.getInst().Log("VP - SetUserServerId: " + serverId);
        vpbinder.Call("setUserServerId", serverId);
    }
    
    public static void SetUserGender(string gender)
    {
        Util.getInst().Log("VP - SetUserGender: " + gender);
        vpbinder.Call("setUserGender", gender);
    }
    
    public static void SetUserBirth(string birth)
    {
        Util.getInst().Log("VP - SetUserBirth: " + birth);
        vpbinder.Call("setUserBirth", birth);
    }
    
    public static void SetUserAccountType(string accountType)
    {
        Util.getInst().Log("VP - SetUserAccountType: " + accountType);
        vpbinder.Call("setUserAccountType", accountType);
    }
    #endregion
    
    #region Interstitial Actions
    public static bool HasCachedInterstitial(string placement = null) {
        Util.getInst().Log("VP - HasCachedInterstitial: " + placement);        
        bool hasCachedInterstitial = false;
        // The false default is always overwritten by the Java result, unless the call throws.
        hasCachedInterstitial = vpbinder.Call<bool>("hasCachedInterstitial", placement);
        return hasCachedInterstitial;
    }
    
    /// <summary>
    /// Returns right away. The outcome arrives later as OnCacheInterstitial or
    /// OnFailToCacheInterstitial through HandleNativeEvent.
    /// </summary>
    public static void CacheInterstitial(string placement = null)
    {
        Util.getInst().Log("VP - CacheInterstitial: " + placement);        
        vpbinder.Call("cacheInterstitial", placement);
    }
    
    public static void OpenInterstitial(string placement = null)
    {
        Util.getInst().Log("VP - OpenInterstitial: " + placement);        
        // The outcome comes back as OnOpenInterstitial or OnFailToOpenInterstitial, and later
        // OnCloseInterstitial.
        vpbinder.Call("openInterstitial", placement);
    }
    #endregion
    
    #region Tracker Actions
    public static void TrackEvent(string eventName)
    {
        Util.getInst().Log("VP - TrackEvent: " + eventName);
        vpbinder.Call("trackEvent", eventName);
    }
    
    public static void TrackEvent(string eventName, double eventValue)
    {
        Util.getInst().Log("VP - TrackEvent: " + eventName + ", " + eventValue);  
        // This and the four-argument overload share the Java name trackEventDouble, so JNI picks
        // the Java overload by argument count and types.
        vpbinder.Call("trackEventDouble", eventName, eventValue);
    }

    public static void TrackEvent(string category, string eventName, string label, double eventValue)
    {
        Util.getInst().Log("VP - TrackEvent: " + category + ", " + eventName + ", " + label + ", " + eventValue);		
        vpbinder.Call("trackEventDouble", category, eventName, label, eventValue);
    }

    [System.Obsolete("Method warning: Use [TrackEvent(string eventName, double eventValue), or TrackEvent(string category, string eventName, string label, double eventValue)] instead.")]
    public static void TrackEvent(string eventName, Dictionary<string, double> eventValues)
    {
        Util.getInst().Log("VP - TrackEvent: " + eventName + ", " + eventValues);
        // Values are written with invariant formatting by the double overload of
        // SerializeDictionary.
        vpbinder.Call("trackEventDict", eventName, SerializeDictionary(eventValues));
    }
    
    [System.Obsolete("Method warning: Use [TrackPurchaseEvent(string eventName, double revenueAmount, string currency), or TrackPurchaseEvent(string category, string eventName, string label, double revenueAmount, string currency)] instead.")]
    public static void TrackPurchaseEvent(string eventName, double revenueAmount, string currency)
    {
        Util.getInst().Log("VP - TrackPurchaseEvent: " + eventName + ", " + revenueAmount + ", " + currency);
        // Every purchase overload calls the same nine-argument Java method: category, event,
        // label, amount, currency, order, product, campaign, content. Here null fills category,
        // label and the last four slots.
        vpbinder.Call("trackPurchaseEvent", null, eventName, null, revenueAmount, currency, null, null, null, null);
    }
    
    public static void TrackPurchaseEvent(string eventName, double revenueAmount, string currency, string orderId, string productId)
    {
        Util.getInst().Log("VP - TrackPurchaseEvent: " + eventName + ", " + revenueAmount + ", " + currency + ", " + productId);
        // Same nine-slot call, with category, label, campaign and content left null.
        vpbinder.Call("trackPurchaseEvent", null, eventName, null, revenueAmount, currency, orderId, productId, null, null);
    }
    
    public static void TrackPurchaseEvent(string eventName, double revenueAmount, string currency, string orderId, string productId, string campaignId, string contentId)
    {
        Util.getInst().Log("VP - TrackPurchaseEvent: " + eventName + ", " + revenueAmount + ", " + currency + ", " + productId + ", " + campaignId + ", " + contentId);
        vpbinder.Call("trackPurchaseEvent", null, eventName, null, revenueAmount, currency, orderId, productId, campaignId, contentId);
    }

    public static void TrackPurchaseEvent(string category, string eventName, string label, double revenueAmount, string currency, string orderId, string productId, string campaignId, string contentId)
    {
        Util.getInst().Log("VP - TrackPurchaseEvent: " + category + ", " + eventName + ", " + label + ", " + revenueAmount + ", " + currency + ", " + orderId + ", " + productId + ", " + campaignId + ", " + contentId);
        // The only overload that fills all nine slots from its own arguments.
        vpbinder.Call("trackPurchaseEvent", category, eventName, label, revenueAmount, currency, orderId, productId, campaignId, contentId);
    }
    #endregion

    #region Notification Actions
    public static void SetPushEnable(bool enable)
    {
        Util.getInst().Log("VP - SetPushEnable: " + enable);
        vpbinder.Call("setPushEnable", enable);
    }
    
    public static bool IsPushEnabled()
    {
        bool isPushEnabled = true;
        // The true default is always replaced by the Java answer.
        isPushEnabled = vpbinder.Call<bool>("isPushEnabled");
        return isPushEnabled;
    }

    public static void RegisterPushToken(byte[] token)
    {
        Util.getInst().Log("VP - RegisterPushToken: " + token);
    }

    public static void ForwardPushInfo()
    {
        Util.getInst().Log("VP - ForwardPushInfo");
    }

    #endregion

    #region Notification Utilities
    public static void ShowToast(string message)
    {
        Util.getInst().Log("VP - ShowToast: " + message);  
        vpbinder.Call("showToastForce", message);
    }
    
    public static void ShowNotification(int id, string title, string message, bool isPopup, double afterSeconds)
    {
        Util.getInst().Log("VP - ShowNotification: " + id + ", " + title + ", " + message + ", " + isPopup);
        // afterSeconds is forwarded as a double delay, although the log line leaves it out.
        vpbinder.Call("showNotification", id, title, message, isPopup, afterSeconds);
    }
    
    public static void SetNotificationLights(int argb, int onMs, int offMs)
    {
        // The colour arrives packed as a single ARGB int. onMs and offMs go through unchanged.
        vpbinder.Call("setNotificationLights", argb, onMs, offMs);
    }
    
    public static void SetNotificationVibrate(long[] pattern)
    {
        // The long[] is forwarded as is, so the Java side receives the same pattern values.
        vpbinder.Call("setNotificationVibrate", pattern);
    }
    #endregion

    #region Native Events
    /// <summary>
    /// An instance method, so it must be called on the scene component, unlike the static API. It
    /// parses the JSON, reads handlerKey and placement, and raises the matching event. A key with
    /// no subscribers, or an unknown key, falls through every branch and does nothing.
    /// </summary>
    public void HandleNativeEvent(string json)
    {
        Util.getInst().Log("VP - HandleNativeEvent: " + json);

        JsonData jsonData = JsonMapper.ToObject(json);
        
        string handlerKey = (string)jsonData["handlerKey"];
        string placement = (string)jsonData["placement"];
        if(handlerKey == "OnCacheInterstitial" && OnCacheInterstitial != null)
        {
            OnCacheInterstitial(placement);
        }
        else if(handlerKey == "OnFailToCacheInterstitial" && OnFailToCacheInterstitial != null)
        {
            // Extra fields such as error, url or the purchase data are read only inside the branch
            // that needs them.
            string error = (string)jsonData["error"];
            OnFailToCacheInterstitial(placement, error);
        }
        else if(handlerKey == "OnOpenInterstitial" && OnOpenInterstitial != null)
        {
            OnOpenInterstitial(placement);
        }
        else if(handlerKey == "OnFailToOpenInterstitial" && OnFailToOpenInterstitial != null)
        {
            string error = (string)jsonData["error"];
            OnFailToOpenInterstitial(placement, error);
        }
        else if(handlerKey == "OnCloseInterstitial" && OnCloseInterstitial != null)
        {
            OnCloseInterstitial(placement);
        }
        else if(handlerKey == "OnRequestOpenUrl" && OnRequestOpenUrl != null)
        {
            string url = (string)jsonData["url"];
            OnRequestOpenUrl(placement, url);
        }
        else if(handlerKey == "OnRequestPurchase" && OnRequestPurchase != null)
        {
            string name = (string)jsonData["name"];
            string productId = (string)jsonData["productId"];
            // The int cast expects quantity to be a JSON integer.
            int quantity = (int)jsonData["quantity"];
            string campaignId = (string)jsonData["campaignId"];
            string contentId = (string)jsonData["contentId"];
            OnRequestPurchase(placement, name, productId, quantity, campaignId, contentId);
        }
        else if(handlerKey == "OnRequestRewards" && OnRequestRewards != null)
        {
            // Converts each element into its own dictionary. For example, rewards
            // [{"name":"gold","quantity":100}] gives a one-element array holding
            // {"name":"gold","quantity":100}.
            Dictionary<string, object>[] rewards = new Dictionary<string, object>[jsonData["rewards"].Count];
            for(int i = 0; i < jsonData["rewards"].Count; i++) 
            {
                Dictionary<string, object> reward = new Dictionary<string, object>();
                reward.Add("name", (string)jsonData["rewards"][i]["name"]);
                reward.Add("quantity", (int)jsonData["rewards"][i]["quantity"]);
                rewards[i] = reward;
            }
            OnRequestRewards(placement, rewards);
        }
        else if(handlerKey == "OnCompleteConversion" && OnCompleteConversion != null)
        {
            OnCompleteConversion(placement);
        }
    }
    #endregion

    #region Serialization Utilities
    /// <summary>
    /// Escapes both keys and values, then joins them as key=value pairs with '&amp;' in the
    /// dictionary's enumeration order. For example, {"id":"7","nick":"a b"} becomes
    /// "id=7&amp;nick=a+b". A null or empty dictionary gives an empty string.
    /// </summary>
    public static string SerializeDictionary(Dictionary<string, string> dictionary)
    {
        string string_dict = string.Empty;
        if(dictionary != null && dictionary.Count > 0)
        {
            foreach(KeyValuePair<string,string> keyVal in dictionary)
            {
                // An empty accumulator marks the first pair, so only later pairs get a leading
                // '&'.
                if(string_dict.Length == 0) 
                {
                    string_dict += WWW.EscapeURL(keyVal.Key) + "=" + WWW.EscapeURL(keyVal.Value);
                }
                else
                {
                    string_dict += ("&" + WWW.EscapeURL(keyVal.Key) + "=" + WWW.EscapeURL(keyVal.Value));
                }
            }
        }
        return string_dict;
    }
    
    /// <summary>
    /// Only keys are escaped here. Each double is written with a point as decimal separator, whatever
    /// the device's culture, so {"gold":1.5} gives "gold=1.5".
    /// </summary>
    public static string SerializeDictionary(Dictionary<string, double> dictionary)
    {
        string string_dict = string.Empty;
        if(dictionary != null && dictionary.Count > 0)
        {
            foreach(KeyValuePair<string,double> keyVal in dictionary)
            {
                // Joins pairs in the same way as the string overload.
                if(string_dict.Length == 0) 
                {
                    string_dict += WWW.EscapeURL(keyVal.Key) + "=" + keyVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    string_dict += ("&" + WWW.EscapeURL(keyVal.Key) + "=" + keyVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }
        
        return string_dict;
    }
    #endregion
}
