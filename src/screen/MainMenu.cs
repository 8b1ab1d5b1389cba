/*
 * Drives the main menu and startup chain: Facebook init, login and profile lookup, then a SmartFox
 * connection and login, then the server's "gogaple.init" data. Each step starts the next from its
 * callback: onInitComplete, onFbLoggedIn, onFbAPIMe, sfConnect, OnConnection, sfLogin, sfOnLogin.
 * The chain runs only while Main's finishLoading flag is false. The results are kept on the shared
 * Main instance and the static TournamentData for later scenes. The classic button stays disabled
 * until init data arrives or loading already finished. SmartFox callbacks fire only because
 * FixedUpdate pumps ProcessEvents.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using LitJson;
using interfaces;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;

namespace screen {
	public class MainMenu : MonoBehaviour, IDialog {
		public Transform dialogTrans;
		public RectTransform loadingTrans;
		public RectTransform dailyBonusTrans;
		public Text debug_txt;
	
		public Button btnClassic;
		public Button btnQiu;
		public Button btnPoker;
		public Button btnTournament;
    
		public Button btnHelp;
		public Button btnShop;
		public Button btnSetting;

		public List<Sprite> BitmapBadge;
		public List<Sprite> cardCode;

		/// <summary>
		/// Set by sfOnLogin; Update reads it to hide the loading overlay.
		/// </summary>
		private bool smartfoxConnected = false;

		private Dialog dialog;
		/// <summary>
		/// Copied from Util when the component is created; sfConnect uses these for the policy
		/// prefetch and Connect.
		/// </summary>
		private string serverName = Util.serverName;
		private int serverPort = Util.serverPort;
		private string statusMessage = string.Empty;
      
		void Start () {
			dialog = dialogTrans.gameObject.GetComponent<Dialog>();
			// Turns off the Button component so clicks are ignored until init data arrives.
			btnClassic.enabled = false;
		
			// Registered on every Start, including returns to this scene; OnDestroy clears it
			// again.
			Main.getInst().smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionResponse);
        
			Util.getInst();
			dialogTrans.gameObject.SetActive(false);
			// When debugFb is set, Start throws here and none of the later setup runs.
			if(Main.getInst().debugFb) throw new System.Exception();

			if(!Main.getInst().finishLoading){
				// Falls back to a new Settings when Load returns null.
				Main.getInst().settings = Settings.Load() ?? new Settings();
				Main.getInst().BitmapBadge = BitmapBadge;
				Main.getInst().cardCode = cardCode;
				loadingTrans.gameObject.SetActive(true);
				FB.Init(onInitComplete);
				Util.getInst().Log("fb init");
			} else {
				loadingTrans.gameObject.SetActive(false);
				btnClassic.enabled = true;
        	}
        
			GetComponent<Sound_Engine>().BGM_Play(0);
		}

		void OnDestroy(){
			Util.getInst().Log("Main Menu destroyed");
			// Clears every listener on the shared SmartFox instance, not only those added by this
			// menu; loading a lobby scene from the buttons below triggers this.
			Main.getInst().smartFox.RemoveAllEventListeners();
		}
    
		private void sfOnLoginError(BaseEvent e){
			Util.getInst().Log("smartfox login failed: " + e.Params);
			loadingTrans.gameObject.SetActive(false);
        
			// Dialog type 3 is used for connection and login failures, type 2 in the showDialog
			// helpers below.
			Util.inst.showDialog(3, dialog, "Login Error: " + e.Params["errorMessage"] + "", null, null);
		}
		private void sfOnExtensionResponse(BaseEvent e){
			ISFSObject data = (e.Params["params"] as SFSObject);
			Util.getInst().Log("MainPage: extension response, command: " + e.Params["cmd"] + "/data: " + (e.Params["params"] as SFSObject).GetDump());
			// Init payload: login bonus, badges, quests, bet tables for three game types, level
			// thresholds and optional tournament data, all stored on Main.
			if((string)e.Params["cmd"] == "gogaple.init"){
				//get login bonus
				ISFSObject loginBonus = data.GetSFSObject("loginBonus");
				int days = loginBonus.GetInt("days");
				int amount = loginBonus.GetInt("amount");
				ISFSArray bonusArray = loginBonus.GetSFSArray("array");
				Util.getInst().Log("dailyBonus: " + bonusArray);
				// The daily bonus panel opens only when both days and amount are positive;
				// CloseDailyBonus hides it.
				if(days > 0 && amount > 0){
					dailyBonusTrans.gameObject.SetActive(true);
				}
				// Stored as a two-entry list, index 0 days and index 1 amount.
				Main.getInst().dailyBonus = new List<int> { days, amount };
				Main.getInst().arrDailyBonus = new List<int>();
				for(int i = 0; i < bonusArray.Size(); i++){
					Main.getInst().arrDailyBonus.Add(bonusArray.GetInt(i));
				}
				Main.getInst().badges = data.GetSFSArray("badges");
				Main.getInst().questList = data.GetSFSArray("quest");
            
				//gaple bets
				ISFSArray gapleBets = data.GetSFSArray("gapleBets");
				Main.getInst().betLists = new List<int>();
				for(int i = 0; i < gapleBets.Size();i++){
					Main.getInst().betLists.Add(gapleBets.GetInt(i));
				}
				Util.getInst().Log("gaple bets initialized, size "+ Main.getInst().betLists.Count);
				Util.getInst().Log("gaple bets content: " + Main.getInst().betLists);
            
				//qq bets
				ISFSArray qqBets = data.GetSFSArray("qqBets");
				Main.getInst().qqBetLists = new List<int>();
				for(int i = 0; i < qqBets.Size();i++){
					Main.getInst().qqBetLists.Add(qqBets.GetInt(i));
				}
				Util.getInst().Log("qq bets initialized, size "+ Main.getInst().qqBetLists.Count);
            
				//cemek bets
				ISFSArray cemekBets = data.GetSFSArray("cemekBets");
				Main.getInst().cmxBetLists = new List<int>();
				for(int i = 0; i < cemekBets.Size();i++){
					Main.getInst().cmxBetLists.Add(cemekBets.GetInt(i));
				}
            
				// Each array is rebuilt into a fresh list, so a repeated init message replaces
				// rather than appends.
				ISFSArray nextLevelArr = data.GetSFSArray("nextLevelWins");
				Main.getInst().levelSettings = new List<int>();
				for(int i=0; i< nextLevelArr.Size(); i++){
					Main.getInst().levelSettings.Add(nextLevelArr.GetInt(i));
				}
            
				//tourna data
				ISFSObject tourna = data.GetSFSObject("tournament");
				// A missing tournament object marks the tournament inactive; end is reset to false
				// either way.
				if(tourna != null){
					TournamentData.active = true;
					TournamentData.end = false;
					TournamentData.id = tourna.GetInt("id");
					TournamentData.credit = tourna.GetInt("credit");
					TournamentData.timeLeft = tourna.GetInt("timeLeft");
					TournamentData.type = tourna.GetByte("type");
					// Records local Time.time when the data arrived, stored next to the server's
					// timeLeft.
					TournamentData.timerStart = Time.time;
            
				} else {
					TournamentData.active = false;
					TournamentData.end = false;
				}
            
				// Re-enabled only after the init payload is fully stored.
				btnClassic.enabled = true;
            
			} else if((string)e.Params["cmd"] == "tournament.end"){
            
			} else if((string)e.Params["cmd"] == "tournament.start"){
            
			}
		}
    
		private void sfOnLogin(BaseEvent e) {
			User user = (User)e.Params["user"];
			Util.getInst().Log("Smartfox login successful: me " + user.Id + "/user name: " + user.Name);
			Main.getInst().player.user = user;
			// Clears the picture URL before starting loadImageUrl, which runs as a coroutine on
			// this component.
			Main.getInst().player.fbPicUrl = string.Empty;
			Main.getInst().player.name = Main.getInst().fbUserName;
			smartfoxConnected = true;
			StartCoroutine(Main.getInst().player.loadImageUrl());
		
			//set user variable
			SFSUserVariable varData = new SFSUserVariable("fb_name", Main.getInst().player.name);
			List<UserVariable> variables = new List<UserVariable>();
			variables.Add(varData);
			Util.getInst().Log("set user variable request");
			Main.getInst().smartFox.Send(new SetUserVariablesRequest(variables));
		}
    
		public void OnConnectionLost(BaseEvent evt){
			statusMessage = "Connection lost; reason: " + (string)evt.Params["reason"];
			Util.getInst().Log(statusMessage);
        
			Util.inst.showDialog(3, dialog, "You have been disconnected from server", null, null);
		}
		public void OnConnection(BaseEvent evt) {
			// Check if connection was successful or not and display an aproppriate message
			var success = (bool)evt.Params["success"];
			Util.getInst().Log("smartfox connected, status connection : " + success);
			if (success) {
				statusMessage = "Connection successful!";
            
				// Login is sent only after a successful connection; the shop load starts at the
				// same time.
				sfLogin();
            
				GetComponent<ShopLoader>().startLoadShop();
            
			}
			else {
				statusMessage = "Can't connect to server!";

				Util.inst.showDialog(3, dialog, "Cannot connect to the server", null, null);
			}
		}
		public void OnDebugMessage(BaseEvent evt) {
			string message = (string)evt.Params["message"];
			Util.getInst().Log("[SFS DEBUG] " + message);
		}
    
		private void sfConnect(){
			// The socket policy prefetch waits up to 500 ms; a failure is only logged and Connect
			// is still attempted.
			if(Application.isWebPlayer || Application.isEditor){
				// Load the policy file from the server
				if(!Security.PrefetchSocketPolicy(serverName, serverPort, 500))
				{
					Util.getInst().Log("Security Exception. Policy file loading failed!");
				}
			}
        
			// Connection listeners are added each time sfConnect runs.
			Main.getInst().smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
			Main.getInst().smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        
			statusMessage = "Not connected (client API v" + Main.getInst().smartFox.Version + ")";
			Util.getInst().Log("connecting to server, serverName " + serverName + "/server port: " + serverPort);
			Main.getInst().smartFox.Connect(serverName, serverPort);
		}
    
		private void showLoading(string message){
		}
    
		private void sfLogin(){
			Util.getInst().Log("smart fox login");
			// Login result listeners are attached before the request is sent so neither reply is
			// missed.
			Main.getInst().smartFox.AddEventListener(SFSEvent.LOGIN, sfOnLogin);
			Main.getInst().smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, sfOnLoginError);
			SFSObject loginParam = SFSObject.NewInstance();
			loginParam.PutUtfString("accessToken", Main.getInst().fbAccessToken);
			loginParam.PutUtfString("name", Main.getInst().fbUserName);
			loginParam.PutUtfString("email", Main.getInst().fbUserEmail);
			// Logs in with the Facebook user id as user name, an empty password and zone
			// "GoGaple"; the access token, name and email go in the parameters object.
			Main.getInst().smartFox.Send(new LoginRequest(Main.getInst().fbUserId, string.Empty, "GoGaple", loginParam));
		}
		private void onFbAPIMe(FBResult result){
			// On a Graph API error the loading overlay is hidden and the chain stops here, with no
			// SmartFox connection attempted.
			if(result.Error != null){
				loadingTrans.gameObject.SetActive(false);
				showDialog("Login failed , " + result.Error);
				return;
			}
			JsonData data = JsonMapper.ToObject((string)result.Text);
        
			Util.getInst().Log("fb api on me result");
        
			Util.getInst().Log("text result: " + (result.Text));
			Util.getInst().Log(""+(string)data["id"]);
			Util.getInst().Log(""+(string)data["name"]);
			Main.getInst().fbAccessToken = FB.AccessToken;
			Main.getInst().fbUserName = (string)data["name"];
			Main.getInst().fbUserId = (string)data["id"];
			// Setting finishLoading makes later Starts skip the Facebook chain and enable the
			// classic button at once.
			Main.getInst().finishLoading = true;
			Main.getInst().DEFAULT_TEXT ="                                                                     Welcome "+ (string)data["name"]+", Enjoy GoGaple With Your Friends";
			// messageTxt is replaced by a new single-entry list only when a name was returned.
			if ((string)data["name"] != null){
				Main.getInst().messageTxt = new List<string>();
				Main.getInst().messageTxt.Add("Welcome <color=#f68A1e> "+Main.getInst().fbUserName+"</color>, Enjoy GoGaple With Your Friends");
			}
        
        
			sfConnect();
		}
		private void disableBtn(){
		}
		private void onFbLoggedIn(FBResult result){
			JsonData data = JsonMapper.ToObject((string)result.Text);
			// The login reply is parsed as JSON; only a true "is_logged_in" goes on to the profile
			// request.
			if((bool)data["is_logged_in"]){
				FB.API("/v2.5/me",HttpMethod.GET,onFbAPIMe);
			} else {
				loadingTrans.gameObject.SetActive(false);
				showDialog("Login failed , " + result.Text);
				debug_txt.text = result.Text;
			}
		}
    
		private void onInitComplete(){
			Util.getInst().Log("fb initialized, status: " + FB.IsLoggedIn);
			// An existing Facebook session skips the login prompt and hides the overlay before
			// requesting the profile.
			if(!FB.IsLoggedIn)
			{
				FB.Login("", onFbLoggedIn);
			} else {
				loadingTrans.gameObject.SetActive(false);
				FB.API("/v2.5/me",HttpMethod.GET,onFbAPIMe);
			}
		}

		void Update () {
			if(Main.getInst().player != null){
				// Polled each frame; each time shouldLoadImage is true a loadPicture coroutine
				// starts.
				if(Main.getInst().player.shouldLoadImage()){
					Util.getInst().Log("load player image");
					StartCoroutine(Main.getInst().player.loadPicture());
				}
            
				if(smartfoxConnected){
					loadingTrans.gameObject.SetActive(false);
				}
			}
			// Main's own per-frame update is driven from this menu's Update.
			Main.getInst().update();
        
			debug_txt.text = Time.time*1000 + "/" + (Time.time*1000);
		}

		public void onOkClick(string kontek){
        
		}

		public void onCancelClick(string kontek){
        
		}

		public void btnGapleClick(){
			// Each game button sets the game type and Game_State 2 on Main, then loads the "lobby"
			// scene.
			Main.getInst().gameType = config.GameType.GAPLEAMATEUR;
			Main.getInst().Game_State = 2;
			Application.LoadLevel("lobby");
		}
		public void btnQiuClick(){
			Main.getInst().gameType = config.GameType.QIUQIU;
			Main.getInst().Game_State = 2;
			Application.LoadLevel("lobby");
		}
		public void btncmxClick(){
			Main.getInst().gameType = config.GameType.CEMEK;
			Main.getInst().Game_State = 2;
			Application.LoadLevel("lobby");
		}
    
		private void showDialog(string msg){
			Util.inst.showDialog(2, dialog, msg, null, null);
		}
    
		private void showDialog(){
			Util.inst.showDialog(2, dialog, "The feature is not available yet", null, null);
		}

		void FixedUpdate()
		{
			// SmartFox queues events until ProcessEvents runs, so every listener in this class
			// fires from this call.
			Main.getInst().smartFox.ProcessEvents();
		}
    
		public void CloseDailyBonus(){
			dailyBonusTrans.gameObject.SetActive(false);
		}
	}
}
