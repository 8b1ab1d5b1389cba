/*
 * Runs the startup screen. It loads or creates saved settings, checks for a newer app version, and
 * then either shows the login page or signs in again through Facebook or Google Play Games when a
 * remembered provider is saved. A successful provider sign-in copies identity fields onto the
 * shared Main singleton, connects to the SmartFox server and sends a login request built from
 * those fields. The server's init extension response then fills bonus, gacha, bet, level,
 * tournament and quest data on Main. Update drives the progress bar and, once the SmartFox login,
 * the player picture and the init response are all in, registers analytics and loads the lobby
 * scene. Most failures reset progress and offer a retry dialog that leads back to
 * InternetConnect_login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Facebook.MiniJSON;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using LitJson;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace screen {

	public class Loading_screen : MonoBehaviour, interfaces.IDialog {
		
		/// <summary>
		/// The server endpoint is copied from Util when the component is created; sfConnect uses it
		/// for the policy prefetch and for Connect.
		/// </summary>
		private string serverName = Util.serverName;
		private int serverPort 	= Util.serverPort;
	  
		/// <summary>
		/// Holds the latest connection status text; the handlers write it, but only
		/// OnConnectionLost logs it.
		/// </summary>
		private string statusMessage = string.Empty; 
		public Transform dialogTrans;
		public static string currentVersion = "1.8.7";
		public Transform rememberMe;
		public Transform loadingbar;
		public Transform loadingBG;
		/// <summary>
		/// Progress fraction that Update copies into the loading bar's fillAmount every frame.
		/// While loadingstart is set it grows by 0.05 per second, so time alone takes about 20
		/// seconds to go from 0 to 1. It is forced to 1 just before the lobby loads.
		/// </summary>
		private float loadingTotal;
		/// <summary>
		/// Gates the growth of loadingTotal; the login and failure paths turn it on and off.
		/// </summary>
		private bool loadingstart = false;
		public Transform loadingtrans;
		/// <summary>
		/// This flag and loadingInitActive are two of the three conditions Update waits for before
		/// entering the lobby; the third is the player picture being loaded.
		/// </summary>
		private bool smartfoxConnected = false;
		private bool loadingInitActive = false;
		private Dialog dialog;
		private screen.invites.InviteFbFriend inviteFbFriend;
		public Transform Login_Page;
		/// <summary>
		/// Chooses the Facebook or Google branch in sfLogin, sfOnLogin and the analytics
		/// registration in Update.
		/// </summary>
		private bool isFBlogin = false;
		

		
		TextWriter tw;
		TextReader tr;

		/// <summary>
		/// These sprite lists are filled in the inspector, and Start hands them to Main so other
		/// scenes can reach them.
		/// </summary>
		public List<Sprite> BitmapBadge;

		public List<Sprite> cardCode;
		
		// Use this for initialization
		void Start () {
			// Settings must be loaded first, because InternetConnect_login reads settings.login
			// and settings.isRemember to decide between the login page and automatic sign-in.
			loadSettings();
			
			Util.getInst ();
			
			dialog = dialogTrans.GetComponent<Dialog>();
			
		    Main.getInst().device_ID = SystemInfo.deviceUniqueIdentifier;

			loadingstart = false;
			loadingTotal= 0.0f;

			// The version check receives UpdateNewVersion and InternetConnect_login as callbacks.
			// Login only starts once the check calls InternetConnect_login.
			VersionChecker version = new VersionChecker(UpdateNewVersion, InternetConnect_login);
			StartCoroutine(version.CheckNewVersion());

			Main.getInst().BitmapBadge = new List<Sprite>();
			Main.getInst().cardCode = new List<Sprite>();
			
			// After these assignments Main refers to this component's own inspector lists, not to
			// the empty lists made just above.
			Main.getInst().BitmapBadge = BitmapBadge;
			Main.getInst().cardCode = cardCode;
		}

		void UpdateNewVersion(){
			// Two-button dialog: OK opens the store page and Cancel quits the application.
			Util.inst.showDialog((int)Dialog.DialogID.ASK_TWO, dialog, "There is a new version in the market, are you going to update?", new DelOk(goToMarket), new DelCancel(quitGame));
		}

		void goToMarket(){
			Application.OpenURL(VersionChecker.urlMarket);
		}

		void quitGame(){
			Application.Quit();
		}

		
		/// <summary>
		/// The settings file's existence in persistentDataPath decides the path taken. On first
		/// run, defaults are written with an empty login, so InternetConnect_login shows the login
		/// page. Otherwise the saved settings are loaded and the music and SFX switches are copied
		/// onto Main.
		/// </summary>
		void loadSettings(){
			string prefpath = Application.persistentDataPath;
			string finalpath = "SettingsGoGaple.xml";

			string totalpath = System.IO.Path.Combine(prefpath, finalpath);

			var theSourceFile = new System.IO.FileInfo (totalpath);
			if (!theSourceFile.Exists) {
				Util.getInst().Log("NOT EXIST!");

				Main.getInst().settings = new Settings();
				Main.getInst().settings.isMusicOn = true;
				Main.getInst().settings.isSFXOn = true;
				Main.getInst().settings.login = string.Empty;
				Main.getInst().settings.login2 = string.Empty;
				Main.getInst().settings.isRemember = false;
				Main.getInst().settings.isRemember2 = false;
				Main.getInst().settings.isRateGame = false;
				Main.getInst().settings.numLogin = 0;

				Main.getInst().settings.Save();				
			} else {
				Util.getInst().Log("EXIST!");
				Main.getInst().settings = Settings.Load();
				Main.getInst().Music_on = Main.getInst().settings.isMusicOn;
				Main.getInst().SFX_on = Main.getInst().settings.isSFXOn;
			}
		}
		
		/// <summary>
		/// Polls a ping every 0.1 seconds for at most 5 seconds, which is about 50 polls. A
		/// finished ping continues to InternetConnect_login; a timeout shows the retry dialog.
		/// </summary>
		IEnumerator CheckConnectionToMasterServer() {
			Ping pingMasterServer = new Ping("203.0.113.20");
			Util.getInst().Log (pingMasterServer.ip);
			
			float startTime = Time.time;
			
			while (!pingMasterServer.isDone && Time.time < (startTime + 5.0f)) {
				yield return new WaitForSeconds(0.1f);
			}
			
			if (pingMasterServer.isDone) {
				Util.getInst().Log ("ADA INTERNET");
				InternetConnect_login();
			} else {
				NoInternetConnection();
			}
		}

		void NoInternetConnection(){
			Util.getInst().Log("No internet Connection");

			// OK restarts through Restart_checkconnection; there is no cancel action.
			Util.inst.showDialog((int)Dialog.DialogID.ASK_ONE, dialog, "Can't Reach Server, Try Again?", new DelOk(Restart_checkconnection), null); 
		}

		/// <summary>
		/// Resets the progress and clears isRemember in memory. Because of that,
		/// InternetConnect_login shows the login page instead of signing in automatically again. A
		/// saved Facebook session is also logged out.
		/// </summary>
		void Restart_checkconnection(){
			Main.getInst().finishLoading = false;
			loadingstart = false;
			loadingbar.GetComponent<Image>().fillAmount = 0;
			loadingTotal = 0.0f;
			Main.getInst().settings.isRemember = false;
			if(Main.getInst().settings.login == "facebook"){
				FB.Logout ();
			}
			InternetConnect_login();
		}

		/// <summary>
		/// This is the entry point after the version check and on every retry. The extension
		/// listener of an earlier pass is removed before it is added again, so one handler stays
		/// registered; it is dropped in OnDestroy.
		/// </summary>
		void InternetConnect_login(){
			// Game_State is set to 0 here and to 2 in Update just before the lobby loads.
			Main.getInst().Game_State = 0;
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionResponse);
			Main.getInst().smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionResponse);
			// An empty login means no provider was ever saved. A saved provider only signs in
			// automatically when isRemember is true. Otherwise the user picks one on the login
			// page.
			if (Main.getInst ().settings.login == string.Empty ) {
				Login_Page.gameObject.SetActive(true);
				loadingbar.gameObject.SetActive(false);
				loadingBG.gameObject.SetActive(false);
			} else {
				if (Main.getInst().settings.isRemember == true) {
					if (Main.getInst ().settings.login == "facebook") {
						Login_FB ();
					} else if (Main.getInst ().settings.login == "google") {
						Login_Google ();
					}
				} else {
					Login_Page.gameObject.SetActive(true);
					loadingbar.gameObject.SetActive(false);
					loadingBG.gameObject.SetActive(false);
				}
			}
		            
            Util.getInst().Log("ID ===" + Main.getInst().device_ID);
			// finishLoading is set only after a Facebook profile is read in onFbAPIMe and is
			// cleared on restart, so analytics are initialised and "login" is tracked on each pass
			// until then.
			if(!Main.getInst().finishLoading){
				ValuePotionManager.Initialize();
				ValuePotionManager.TrackEvent("login");
			}
			GetComponent<ShopLoader>().startLoadShop();
		}

		/// <summary>
		/// Authentication finishes asynchronously in onInitGoogle. Meanwhile the loading bar is
		/// shown and loadingstart is set, so the bar starts filling while the user authenticates.
		/// </summary>
		public void Login_Google(){
			// Select the Google Play Games platform as our social platform implementation
			PlayGamesPlatform.DebugLogEnabled = false;
			PlayGamesPlatform.Activate();
	  		Social.localUser.Authenticate((bool success) => {
				onInitGoogle(success);
			});

			Login_Page.gameObject.SetActive(false);
			loadingbar.gameObject.SetActive(true);
			loadingBG.gameObject.SetActive(true);

			isFBlogin = false;
			loadingstart = true;
			ValuePotionManager.TrackEvent("guest");
		}

		

		/// <summary>
		/// FB.Init finishes asynchronously in onInitComplete. Unlike the Google path, loadingstart
		/// stays false, so the bar does not move until sfConnect sets it.
		/// </summary>
		public void Login_FB(){
			FB.Init(onInitComplete, null, null);
			
			Login_Page.gameObject.SetActive(false);
			loadingbar.gameObject.SetActive(true);
			loadingBG.gameObject.SetActive(true);

			isFBlogin = true;
			loadingstart = false;
				ValuePotionManager.TrackEvent("facebook");
		}

		/// <summary>
		/// The SmartFox client lives on Main and outlives this screen, so all its listeners are
		/// removed here. The interstitial handler that Update adds is unsubscribed as well.
		/// </summary>
		void OnDestroy(){
			Util.getInst().Log("Loading destroyed");
			Main.getInst().smartFox.RemoveAllEventListeners();
			ValuePotionManager.OnFailToCacheInterstitial -= OnFailToCacheInterstitialHandler;
		}
		

		/// <summary>
		/// Stops the bar and clears the in-memory remember flag, so the retry opens the login page.
		/// </summary>
		void sfOnLoginError(BaseEvent e){
			Util.getInst().Log("smartfox login failed: " + e.Params);
			loadingstart = false;
			Main.getInst().settings.isRemember = false;
			Util.inst.showDialog((int)Dialog.DialogID.ASK_ONE, dialog, "Login Error : " + e.Params["errorMessage"], new DelOk(Restart_checkconnection), null);;
		}


		/// <summary>
		/// Acts only on the init command. It copies the server's configuration lists onto Main and
		/// finally sets loadingInitActive, which is one of the three conditions Update checks
		/// before entering the lobby.
		/// </summary>
		private void sfOnExtensionResponse(BaseEvent e) {
			ISFSObject dataObj = e.Params["params"] as SFSObject;
			
			Util.getInst().Log("MainPage: extension response, command: " + e.Params["cmd"] + "/data: " + (e.Params["params"] as SFSObject).GetDump(true));
			
			if ((string)e.Params["cmd"] == "gogaple.init") {
	
				
				Main.getInst().badges = dataObj.GetSFSArray("badges");
				ISFSObject LoginBonus = dataObj.GetSFSObject ("loginBonus");

				// dailyBonus is positional: index 0 is the day count and index 1 is the amount.
				Main.getInst ().dailyBonus = new List<int> ();
				Main.getInst ().dailyBonus.Add (LoginBonus.GetInt ("days"));
				Main.getInst ().dailyBonus.Add (LoginBonus.GetInt ("amount"));

				ISFSArray array = LoginBonus.GetSFSArray ("array");

				Main.getInst().isInviteBonus = LoginBonus.GetBool ("isBonusInvite");
				Main.getInst().popupLastRank = dataObj.GetSFSObject("popup");


				Main.getInst().arrDailyBonus = new List<int>();
				
				for(int i=0;i<array.Size();i++){
					Main.getInst().arrDailyBonus.Add(array.GetInt(i));
				}
				Main.getInst().gacthaArr_Freemium = LoginBonus.GetSFSArray("gactha_free");
				Main.getInst().gacthaArr_Premium = LoginBonus.GetSFSArray("gactha_pre");

				ISFSArray gachaCostArray = LoginBonus.GetSFSArray("gactha_cost");
				Main.getInst().gacthaArr_Cost = new List<int>();
				for(int i=0;i<gachaCostArray.Size();i++){
					Main.getInst().gacthaArr_Cost.Add(gachaCostArray.GetInt(i));
				}

				// The default gacha cost is the first entry of the cost array, so the array must
				// hold at least one value. For example, costs [100, 250] give gacthaCost 100.
				Main.getInst().gacthaCost = Main.getInst().gacthaArr_Cost[0];

				Main.getInst().gacthaBonus = LoginBonus.GetInt("gactha_bonus");
				
				ISFSArray qqBetArray = dataObj.GetSFSArray("qqBets");
				Main.getInst().qqBetLists = new List<int>();
				for(int i=0;i<qqBetArray.Size();i++){
					Main.getInst().qqBetLists.Add(qqBetArray.GetInt(i));
				}
				Util.getInst().Log("qq bets initialized, size " + Main.getInst().qqBetLists.Count);

				ISFSArray cmxBetArray = dataObj.GetSFSArray("cemekBets");
				Main.getInst().cmxBetLists = new List<int>();
				for(int i=0;i<cmxBetArray.Size();i++){
					Main.getInst().cmxBetLists.Add(cmxBetArray.GetInt(i));
				}

				ISFSArray lvlSettings = dataObj.GetSFSArray("nextLevelWins");
				Main.getInst().levelSettings = new List<int>();
				for(int i=0;i<lvlSettings.Size();i++){
					Main.getInst().levelSettings.Add(lvlSettings.GetInt(i));
				}

				// With no tournament object the tournament is marked inactive. Otherwise its
				// fields are copied, and timerStart records Time.time when the response arrived.
				ISFSObject tournamentData = dataObj.GetSFSObject("tournament");
				if(tournamentData != null){
					TournamentData.active = true;
					TournamentData.end = false;
					TournamentData.id = tournamentData.GetInt("id");
					TournamentData.credit = tournamentData.GetInt("credit");
					TournamentData.timeLeft = tournamentData.GetInt("timeLeft");
					TournamentData.type = tournamentData.GetByte("type");
					TournamentData.timerStart = Time.time;
				}else{
					TournamentData.active = false;
					TournamentData.end = false;
				}

				// The sales field is optional. Only a positive value creates ItemSales and starts
				// its coroutine.
				if(dataObj.ContainsKey("itemSales")){
					Main.getInst().isSale = dataObj.GetLong("itemSales");
					if(Main.getInst().isSale > 0){
						Main.getInst().itemSales = new ItemSales();
						StartCoroutine(Main.getInst().itemSales.checkSalesEvent());
					}
				}
				
				Main.getInst().questList = new SFSArray();
				Main.getInst().questList = dataObj.GetSFSArray("quest");
				loadingInitActive = true;
			}
		}

		


		/// <summary>
		/// The player name comes from the provider that was used. A Facebook picture is fetched by
		/// a coroutine, while a Google picture URL is only recorded and marked loaded. The name is
		/// then published as the "fb_name" user variable, and ad networks are initialised with the
		/// SmartFox user name.
		/// </summary>
		private void sfOnLogin(BaseEvent e)
		{
			User user = (User)e.Params["user"];
			Util.getInst().Log("Smartfox login successful: me " + user.Id + "/user name: " + user.Name);
			Main.getInst().player.user = user;
			Main.getInst().player.fbPicUrl = string.Empty;
			if(isFBlogin)
				Main.getInst().player.name = Main.getInst().fbUserName;
			else
				Main.getInst().player.name = Main.getInst().googleUserName;


			smartfoxConnected = true;

			if(isFBlogin){
				StartCoroutine(Main.getInst().player.loadImageUrl());
			}else{
				Main.getInst().player.fbPicUrl = Main.getInst().googleUserPicURL;
				Main.getInst().player.fbPicUrlLoaded = true;
			}

			SFSUserVariable userNameFB = new SFSUserVariable("fb_name", Main.getInst().player.name );
			var list = new List<UserVariable>();
			list.Add(userNameFB);

			Util.getInst().Log("set user variable request");
			
			Main.getInst().smartFox.Send( new SetUserVariablesRequest(list) );
			
			Main.getInst().adsHandler.userID = Main.getInst().player.user.Name;
			Main.getInst().adsHandler.initAdColony();
			Main.getInst().adsHandler.initAppLovin();
		}

		

		
		/// <summary>
		/// The message dialog has no callbacks, so this path offers no retry.
		/// </summary>
		public void OnConnectionLost(BaseEvent evt) {
			loadingstart = false;
			statusMessage = "Connection lost; reason: " + (string)evt.Params["reason"];
			Util.getInst().Log(statusMessage);
			Util.inst.showDialog((int)Dialog.DialogID.MSG_ONE, dialog, "You have been disconnected from server", null, null);
		}

		/// <summary>
		/// Only a successful connection goes on to sfLogin; a failure stops the bar and offers a
		/// restart.
		/// </summary>
		public void OnConnection(BaseEvent evt)
		{
			bool success = (bool)evt.Params["success"];
			Util.getInst().Log("smartfox connected, status connection : " + success);
			
			if (success) 
			{

				statusMessage = "Connection successful!";
				sfLogin();
			}
			else
			{
				loadingstart = false;
				statusMessage = "Can't connect to server!";
				Util.inst.showDialog((int)Dialog.DialogID.ASK_ONE, dialog, "Cannot connect to the server", new DelOk(Restart_checkconnection), null);
			}
		}

		public void OnDebugMessage(BaseEvent evt) {
			string message = (string)evt.Params["message"];
			Util.getInst().Log("[SFS DEBUG] " + message);
		}
		
		/// <summary>
		/// When the shared client is already connected, the login is sent at once and the
		/// connection listeners are not registered again. A socket policy is prefetched with a 500
		/// ms timeout only in the web player or editor, and a failure there is only logged.
		/// </summary>
		private void sfConnect() {
			
			loadingstart = true;
			if (Main.getInst ().smartFox.IsConnected) {
				sfLogin ();
				return;
			}
			
			if (Application.isWebPlayer || Application.isEditor) 
			{
				bool bPolicy = Security.PrefetchSocketPolicy(serverName, serverPort, 500);
				if (!bPolicy)
				{
					Util.getInst().Log("Security Exception. Policy file loading failed!");
				}
			}

			// Add event listeners (those of an earlier attempt are removed first, so each fires once)
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.CONNECTION,	OnConnection);
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.CONNECTION_LOST,	OnConnectionLost);
			Main.getInst().smartFox.AddEventListener(SFSEvent.CONNECTION,	 	OnConnection);
			Main.getInst().smartFox.AddEventListener(SFSEvent.CONNECTION_LOST,  OnConnectionLost);
			
			statusMessage = "Not connected (client API v" + Main.getInst().smartFox.Version + ")";
			
			Util.getInst().Log ("connecting to server, serverName " + serverName + "/server port: " + serverPort);

			// Connect to SFS2X
			Main.getInst().smartFox.Connect(serverName,serverPort);
		}
		
		/// <summary>
		/// Logs the ad placement and error and shows them in a one-button dialog.
		/// </summary>
		public void OnFailToCacheInterstitialHandler(String placement, String errorMessage) {
			Util.getInst().Log("ora iso di cache ADS e NDES!!!! " + placement + " karena " + errorMessage);
			showDialog("ora iso di cache ADS e karena " + errorMessage);
		}
		
		private void showLoading(string message) {
			
		}
		
		/// <summary>
		/// The email is filled from Play Games when it is empty, even on the Facebook path, before
		/// the payload is built. The listeners are removed before being added so that a retry does
		/// not register them twice.
		/// </summary>
		private void sfLogin() {
			Util.getInst().Log("smart fox login");

			if (Main.getInst().googleUserEmail == null || Main.getInst().googleUserEmail == string.Empty){
				Main.getInst().googleUserEmail = PlayGamesPlatform.Instance.GetUserEmail();
			}
			
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.LOGIN, 		sfOnLogin);
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.LOGIN_ERROR, 	sfOnLoginError);
			Main.getInst().smartFox.AddEventListener(SFSEvent.LOGIN, 		sfOnLogin);
		   	Main.getInst().smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, 		sfOnLoginError);

			// Facebook sends the access token, name and email. Google sends isGoogle=true, the
			// name, the email (an empty string when null) and the picture URL.
			ISFSObject sendObj = SFSObject.NewInstance();
			if(isFBlogin){
				sendObj.PutUtfString("accessToken",Main.getInst().fbAccessToken);
				sendObj.PutUtfString("name",Main.getInst().fbUserName);
				sendObj.PutUtfString("email",Main.getInst().fbUserEmail);
			}else{
				sendObj.PutBool("isGoogle", true);
				sendObj.PutUtfString("name",Main.getInst().googleUserName);
				if(Main.getInst().googleUserEmail == null){
					sendObj.PutUtfString("email",string.Empty);
				}else{
					sendObj.PutUtfString("email",Main.getInst().googleUserEmail);
				}
				sendObj.PutUtfString("googlePic",Main.getInst().googleUserPicURL);
			}
			// The SmartFox user name is the provider's user id, the password is empty, and the
			// zone is a fixed name.
			if(isFBlogin)
				Main.getInst().smartFox.Send( new LoginRequest( Main.getInst().fbUserId, string.Empty, "GoGaple", sendObj ) );
			else
				Main.getInst().smartFox.Send( new LoginRequest( Main.getInst().googleUserID, string.Empty, "GoGaple", sendObj ) );
		}

		/// <summary>
		/// An error result clears isRemember and offers a retry through InternetConnect_login.
		/// Otherwise the JSON profile supplies the name, id and gender. The birthday is read only
		/// when that key is present.
		/// </summary>
		private void onFbAPIMe(FBResult result){
			if(result.Error != null){
				Main.getInst().settings.isRemember = false;
				Util.inst.showDialog((int)Dialog.DialogID.ASK_ONE, dialog, "Login Facebook Failed", new DelOk(InternetConnect_login), null);
				return;
			}
			JsonData datas = JsonMapper.ToObject(result.Text);
			Util.getInst().Log("fb api on me result");
			Util.getInst().Log("text result: " + result.Text);
			Util.getInst().Log(string.Empty+ datas["id"]);
			Util.getInst().Log(string.Empty+ datas["name"]);

			Main.getInst().fbAccessToken = FB.AccessToken;
			Main.getInst().fbUserName = (string)datas["name"];
			Main.getInst().fbUserId = (string)datas["id"];

			Main.getInst().finishLoading = true;


				Main.getInst().fbUserGender = datas["gender"].ToString();
				if(JsonDataContainsKey(datas, "birthday")){
					Main.getInst().fbUserBirth = datas["birthday"].ToString();
				}

			// The SmartFox connection starts before the welcome texts are built and the settings
			// are saved. Its callbacks are queued and only run when FixedUpdate calls
			// ProcessEvents.
			sfConnect();
			Main.getInst().DEFAULT_TEXT = "                                                                     " +
					"Welcome " + (string)datas["name"] + ", " +
					"Enjoy GoGaple With Your Friends";
			if((string)datas["name"] != null){
			Main.getInst().messageTxt = new List<string>();
			Main.getInst().messageTxt.Add("Welcome <color=#f68A1e> " + Main.getInst().fbUserName + "</color>, " +
				"Enjoy GoGaple With Your Friends");
			}
			// The Remember Me toggle, read at this moment, decides whether the next launch signs
			// in to Facebook automatically.
			Main.getInst().settings.isRemember = rememberMe.GetComponent<Toggle>().isOn;
			Main.getInst().settings.login = "facebook";
			Main.getInst().settings.Save();
			
		}

		private void disableBtn(){
		}
		
		/// <summary>
		/// The result text is parsed for "is_logged_in". If true, the profile is requested; if
		/// false, the progress is reset and the same retry dialog as a failed profile request is
		/// shown.
		/// </summary>
		private void onFbLoggedIn(FBResult result){
			//to decide player login successfully or not
			JsonData datas = JsonMapper.ToObject(result.Text);
			if((bool)datas["is_logged_in"]) {
				FB.API("/v2.5/me?fields=name,gender", Facebook.HttpMethod.GET, onFbAPIMe);
			} else {
				loadingstart = false;
				loadingbar.GetComponent<Image>().fillAmount = 0;
				loadingTotal = 0.0f;
				Main.getInst().settings.isRemember = false;
				Util.inst.showDialog((int)Dialog.DialogID.ASK_ONE, dialog, "Login Facebook Failed", new DelOk(InternetConnect_login), null); 
			}
		}
		
		/// <summary>
		/// Either way the profile query ends in onFbAPIMe. A user who is not logged in goes through
		/// FB.Login and onFbLoggedIn first.
		/// </summary>
		private void onInitComplete(){

			Util.getInst().Log("fb initialized, status: " + FB.IsLoggedIn);

			if(!FB.IsLoggedIn){
					FB.Login ("", onFbLoggedIn);
					loadingstart = false;
			} else {
				
				FB.API("/v2.5/me?fields=name,gender", Facebook.HttpMethod.GET, onFbAPIMe);
				loadingstart = false;
			}
		}

		/// <summary>
		/// On success, the Google identity and picture URL are stored on Main, the welcome texts
		/// are built, SmartFox connects and the provider is saved with the toggle's remember
		/// choice. On failure, the progress is reset and a retry is offered.
		/// </summary>
		private void onInitGoogle(bool success)
		{
			if(success) {
				Util.getInst().Log("LOGIN GOOGLEPLAY");
				
				Main.getInst().googleUserName = Social.localUser.userName;
				Main.getInst().googleUserID = PlayGamesPlatform.Instance.GetUserId();
				Main.getInst().googleUserEmail = PlayGamesPlatform.Instance.GetUserEmail();
				Main.getInst().googleUserPicURL = PlayGamesPlatform.Instance.GetUserImageUrl();

				Main.getInst().DEFAULT_TEXT = "                                                                     " +
					"Welcome " + Main.getInst().googleUserName + ", " +
					"Enjoy GoGaple With Your Friends";
				
				if(Main.getInst().googleUserName != null){
					Main.getInst().messageTxt = new List<string>();
					Main.getInst().messageTxt.Add("Welcome <color=#f68A1e> " + Main.getInst().googleUserName + "</color>, " +
					                              "Enjoy GoGaple With Your Friends");
				}


				Util.getInst().Log("googleUserID = " + Main.getInst().googleUserID);
				Util.getInst().Log("googleUserName = " + Main.getInst().googleUserName);
				Util.getInst().Log("googleUserEmail = " + Main.getInst().googleUserEmail);
				Util.getInst().Log("googleUserPicURL = " + Main.getInst().googleUserPicURL);
				sfConnect();
				Main.getInst().settings.isRemember = rememberMe.GetComponent<Toggle>().isOn;
				Main.getInst().settings.login = "google";
				Main.getInst().settings.Save();
			}else{
				loadingstart = false;
				loadingbar.GetComponent<Image>().fillAmount = 0;
				loadingTotal = 0.0f;
				Main.getInst().settings.isRemember = false;

				Util.getInst().Log("LOGIN FAILED");
				Util.inst.showDialog((int)Dialog.DialogID.ASK_ONE, dialog, "Login Google Failed", new DelOk(InternetConnect_login), null); 
			}
		}
		
		
		/// <summary>
		/// Runs every frame. It advances the progress, starts a picture download when the player
		/// asks for one, and waits for the SmartFox login, a loaded picture and the init data
		/// before leaving for the lobby.
		/// </summary>
		void Update(){
			if(Main.getInst().player != null){
				
				if(loadingstart){
					if(loadingTotal < 1.0f){
						loadingTotal += 0.05f * Time.deltaTime;
					}
				}
				
				//checking player image is available or not
				if(Main.getInst().player.shouldLoadImage()){
					Util.getInst().Log("LOAD PLAYER IMAGE");
					StartCoroutine(Main.getInst().player.loadPicture());
				}
				
				// loadingInitActive is cleared at the end of this block, so the lobby transition
				// runs once for each init response.
				if(smartfoxConnected && Main.getInst().player.fbPicLoaded && loadingInitActive){
					// A player at level 5 or above gets the world class game type; any lower level
					// gets amateur.
					if(Main.getInst().player.level >= 5){
						Main.getInst().gameType = config.GameType.GAPLEWORLDCLASS;
					}else if(Main.getInst().player.level >=5){
						Main.getInst().gameType = config.GameType.GAPLEPROFESSIONAL;
					}else{
						Main.getInst().gameType = config.GameType.GAPLEAMATEUR;
					}
					Main.getInst().Game_State = 2;
					
					Main.getInst().first_enterLobby = true;
					// The "lobby" room group is unsubscribed before the lobby scene loads.
					Main.getInst().smartFox.Send(new UnsubscribeRoomGroupRequest("lobby"));
					
					
					
					Util.getInst().Log("USER REGISTER TO VALUEPOTIONN");
					Util.getInst().Log("==================================");
					if(isFBlogin){
						ValuePotionManager.SetUserId(string.Empty + Main.getInst().fbUserId);
						if(!string.Equals(Main.getInst().fbUserBirth,string.Empty)){
							ValuePotionManager.SetUserBirth(string.Empty + Main.getInst().fbUserBirth);
						}
						// Any gender value other than "male" is reported as "F", including an
						// empty one.
						string strG = string.Empty;
						if(string.Equals(Main.getInst().fbUserGender,"male")){
							strG = "M";
						}else{
							strG = "F";
						}
						ValuePotionManager.SetUserGender(strG);
						ValuePotionManager.SetUserAccountType("facebook");
					}else{
						ValuePotionManager.SetUserId(string.Empty + Main.getInst().googleUserID);
						ValuePotionManager.SetUserAccountType("google");
					}
					
					// This subscription is removed again in OnDestroy when the scene changes.
					ValuePotionManager.OnFailToCacheInterstitial += OnFailToCacheInterstitialHandler;

					GC.Collect();
					loadingTotal = 1.0f;
					Loading loadingScript = loadingtrans.GetComponent<Loading> ();
					loadingScript.setText("ENTERING LOBBY...");
					loadingtrans.gameObject.SetActive(true);
					Application.LoadLevel("lobby");
					loadingInitActive = false;
				}
			}

			Main.getInst().update ();
			
			// The bar shows loadingTotal every frame, so resetting that value is enough to empty
			// the bar.
			loadingbar.GetComponent<Image>().fillAmount = loadingTotal;
		}
		
		public void onOkClick(string kontek){
			
		}
		
		public void onCancelClick(string kontek){
			
		}
		
		public void btnGapleClick(){
		}
		
		void showDialog(string msg){
			Util.inst.showDialog((int)Dialog.DialogID.ASK_ONE,dialog,msg,null,null);
		}
		
		void showDialog(){
			Util.inst.showDialog((int)Dialog.DialogID.ASK_ONE,dialog,"The feature is not available yet",null,null);
		}
		
		/// <summary>
		/// Stores the number of entries in the response's "data" array as the friend count.
		/// </summary>
		public void getFriends(FBResult result){
			JsonData datas = JsonMapper.ToObject(result.Text);
			Main.getInst().fbUserFriend = datas["data"].Count;
		}

		/// <summary>
		/// Returns false for a null value, for a non-object, or when the value cannot be viewed as
		/// an IDictionary. Otherwise it reports whether the key exists. This lets onFbAPIMe read
		/// "birthday" only when it is present.
		/// </summary>
		public static bool JsonDataContainsKey(JsonData data, string key)
		{
			bool containsKey = false;
			if (data == null)
			{
				return containsKey;
			}
			
			// JsonData is not a collection
			if (!data.IsObject)
			{
				return containsKey;
			}
			
			// no data in collection
			System.Collections.IDictionary dataDictionary = data as System.Collections.IDictionary;
			if (dataDictionary == null)
			{
				return containsKey;
			}
			
			// does the dictionary contain the key we are looking for?
			if (dataDictionary.Contains(key))
			{
				containsKey = true;
			}
			
			return containsKey;
		}

	    void FixedUpdate() {
	        // This must be called at every tick in the main thread, due to Unity's API constraints
	        Main.getInst ().smartFox.ProcessEvents();
	    }
	}
}
