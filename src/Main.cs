/*
 * Holds the game's shared client state as a lazily created singleton: login profile data, the
 * player, the SmartFox connection, bet lists, shop, buddy, sound and ads data. getInst builds the
 * instance on first use. init registers the SmartFox connection and user-variable listeners and
 * fills fixed labels and sound paths. When update is polled, it sends a queued credit refresh five
 * seconds after setRefreshTimer, and a keep-alive extension request every twenty seconds while
 * connected. The tournament handlers write into the static TournamentData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using objs;
using screen;
using Object = UnityEngine.Object;
using Scene = UnityEngine.SceneManagement.Scene;
using Soomla.Store;
using Soomla.Store.PlayStore;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class Main
{
    public const string SF2X_ZONE_NAME = "GoGaple";
    public string DEFAULT_TEXT;
    private const int SFS2X_KEEP_ALIVE = 100;

    /// <summary>
    /// Both timers in update share this Time.time mark. setRefreshTimer sets it, and each
    /// keep-alive resets it, so a keep-alive also delays a pending refresh by five more seconds.
    /// </summary>
    private float lastTime;

    /// <summary>
    /// getInst creates this instance. The constructor throws if one is already stored, so other
    /// code has to go through getInst rather than calling new.
    /// </summary>
    private static Main inst;

    public bool debugFb;
    public string debugFbUserId = "123456";
    public string debugFbUserName = "testUser";
    public bool debugSmartfox;

    public bool SFX_on = true;
    public bool Music_on = true;
    public int ava_selected;
    public int _xp;
    public List<int> levelSettings;

    public int Game_State;
    /// <summary>
    /// The option and profile screens read this when they close, to choose which Game_State to
    /// restore.
    /// </summary>
    public int Screen_State;

    //sound
    public AudioSource BGM_audio;
    public AudioSource SFX_buttonEffect;
    public List<AudioSource> SFX_event;


    //profile item
    public List<Shop_ItemHandler> Item_MallAll;
    public List<Shop_ItemHandler> Collectible;
    public List<Shop_ItemHandler> Booster;
    public List<Shop_ItemHandler> Coin;
    public List<Shop_ItemHandler> Diamonds;
    public List<Shop_ItemHandler> Owned;
    public List<ItemEffect> listEffect;
    public List<int> Item_Bundle;
    static PlayStoreAssets store;

	public ISFSArray questList;

	//Gatchaa slot
	public ISFSArray gacthaArr_Premium;
	public ISFSArray gacthaArr_Freemium;
	public List<int> gacthaArr_Cost;
	public int gacthaCost;
	public int gacthaBonus;

	//Buddy Interactive
	public int interactiveCost;

	//Buddy Chat
	public List<Buddy_Chat> BuddyChat_msg;
	public bool buddyPage_reset = false;

	//Buddy Badge
	public ISFSArray badges;
	public List<Sprite> BitmapBadge;

	//me cardCode
	public List<Sprite> cardCode;
	public List<string> interactive_Sfx;

	public List<Buddy> myBuddyList;

	public Main()
	{
		if (inst != null)
		{
			throw new Exception("singleton error");
		}
		init();
	}

	public string fbAccessToken
	{
		get;
		set;
	}
	public string fbUserName
	{
		get;
		set;
	}
	public string fbUserEmail
	{
		get;
		set;
	}
	public string fbUserId
	{
		get;
		set;
	}
	public string fbUserGender
	{
		get;
		set;
	}
	public string fbUserBirth
	{
		get;
		set;
	}
	public double fbUserFriend
	{
		get;
		set;
	}
	public string googleUserName
	{
		get;
		set;
	}
	public string googleUserID
	{
		get;
		set;
	}
	public string googleUserEmail
	{
		get;
		set;
	}
	public string googleUserPicURL
	{
		get;
		set;
	}
	public string googleUserGender
	{
		get;
		set;
	}
	public string googleUserBirth
	{
		get;
		set;
	}
	public double googleUserFriend
	{
		get;
		set;
	}
	public Player player
	{
		get;
		set;
	}
	public bool first_enterLobby {
		get;
		set;
	}
	public string device_ID
	{
		get;
		set;
	}
	public int seatNumber
	{
		get;
		set;
	}
	// to prevent unnecessary loading that reset player status, use this flag as a pass key to prevent loading entry scene over lobby scene
	public bool finishLoading
	{
		get;
		set;
	}
	public Room currentRoom
	{
		get;
		set;
	}
	public config.GameType gameType
	{
		get;
		set;
	}
	public List<int> betLists
	{
		get;
		set;
	}
	public List<int> qqBetLists
	{
		get;
		set;
	}
	public List<int> cmxBetLists
	{
		get;
		set;
	}
	public SmartFox smartFox
	{
		get;
		set;
	}
	public bool UserInfoReloaded
	{
		get;
		set;
	}
	public List<int> dailyBonus
	{
		get;
		set;
	}
	public List<int> arrDailyBonus
	{
		get;
		set;
	}
	public bool isInviteBonus
	{
		get;
		set;
	}

	public ISFSObject popupLastRank
	{
		get;
		set;
	}
	public long isSale
	{
		get;
		set;
	}
	public ItemSales itemSales
	{
		get;
		set;
	}
	public int Invitenum
	{
		get;
		set;
	}
	public AdsHandler adsHandler
	{
		get;
		set;
	}
	public int playClickAdsCounter
	{
		get;
		set;
	}
	public bool isGameInterstitialShow
	{
		get;
		set;
	}
	public bool isShowVideoAds
	{
		get;
		set;
	}
	public List<string> runningTxt{
		get;
		set;
	}
	public List<string> messageTxt
	{
		get;
		set;
	}
	
	public Settings settings 
	{
		get;
		set;
	}

	/// <summary>
	/// setRefreshTimer sets this flag and update clears it once the refresh is sent, so each
	/// setRefreshTimer call yields at most one request.
	/// </summary>
	bool isNeedUpdate = false;

	/// <summary>
	/// Example: setRefreshTimer at t=10 sets lastTime to 10. A poll at t=15.1 passes 10+5 and sends
	/// a refresh with tournament id -1. The keep-alive branch needs lastTime+20, so it fires at
	/// t=30.1 and resets lastTime to 30.1.
	/// </summary>
	public void update()
	{
		if (isNeedUpdate && Time.time > lastTime + 5)
		{
			tfSendServerUpdateRequest (-1);
			isNeedUpdate = false;
		}

		if (Time.time > lastTime + 20)
		{
			lastTime = Time.time;
			if (smartFox != null && smartFox.IsConnected)
			{
				// The keep-alive payload is sfsObj. sfOnUserVarUpdate replaces that object with
				// the latest stat object, so the payload is whatever was stored last.
				smartFox.Send (new ExtensionRequest ("keep-alive", sfsObj));
			}
		}
	}

	private void sfTournamentStart(BaseEvent e)
	{
		ISFSObject objs = e.Params["params"] as SFSObject;

		TournamentData.active = true;
		TournamentData.id = objs.GetInt ("id");
		TournamentData.type = objs.GetInt ("type");
		TournamentData.credit = objs.GetInt ("credit");
		TournamentData.timeLeft = objs.GetInt ("timeLeft");
		// Stores the local time at which the server's timeLeft arrived.
		TournamentData.timerStart = Time.time;
		TournamentData.end = false;
	}

	public void tournamentEndNotification()
	{
		if (TournamentData.active && TournamentData.selected && TournamentData.end)
		{
		}
		TournamentData.end = false;
	}

	/// <summary>
	/// Keeps the tournament id but marks the tournament inactive and ended.
	/// tournamentEndNotification later resets the end flag.
	/// </summary>
	void sfTournamentEnd(BaseEvent e)
	{
		ISFSObject objs = e.Params["params"] as SFSObject;

		TournamentData.id = objs.GetInt("id");
		TournamentData.active = false;
		TournamentData.end = true;
	}

	/// <summary>
	/// Fills the same fields as sfTournamentStart, but reads them from a direct response object
	/// instead of an event's params.
	/// </summary>
	private void tournamentUpdate(SFSObject resp)
	{
		TournamentData.active = true;
		TournamentData.id = resp.GetInt("id");
		TournamentData.type = resp.GetInt("type");
		TournamentData.credit = resp.GetInt("credit");
		TournamentData.timeLeft = resp.GetInt("timeLeft");
		TournamentData.timerStart = Time.time;
		TournamentData.end = false;
	}

    private void init()
    {
        player = new Player();
        betLists = new List<int>();
        fbAccessToken = string.Empty;
        fbUserEmail = string.Empty;
        fbUserName = string.Empty;
        finishLoading = false;
        smartFox = new SmartFox();
        smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, sfOnUserVarUpdate);

        // Fills the SFConstant.QQ_SPECIAL labels at keys 0 to 3 and 99; key 99 gets an empty
        // label.
        SFConstant.QQ_SPECIAL[99] = string.Empty;
        SFConstant.QQ_SPECIAL[0] = "6 - god";
        SFConstant.QQ_SPECIAL[1] = "4 - balak";
        SFConstant.QQ_SPECIAL[2] = "small";
        SFConstant.QQ_SPECIAL[3] = "big";
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        adsHandler = new AdsHandler();
        playClickAdsCounter = 0;
        isGameInterstitialShow = false;
        isShowVideoAds = false;

		//add sfx interactive path
		interactive_Sfx = new List<string>();
		interactive_Sfx.Add("interactive/sfx_Bomb");
		interactive_Sfx.Add("interactive/sfx_Egg");
		interactive_Sfx.Add("interactive/sfx_Water");
		interactive_Sfx.Add("interactive/sfx_Flower");
		interactive_Sfx.Add("interactive/sfx_Kiss");
		interactive_Sfx.Add("interactive/sfx_Softball");
		interactive_Sfx.Add("interactive/sfx_tissue");
		interactive_Sfx.Add("interactive/sfx_Tomato");
		interactive_Sfx.Add("interactive/sfx_Brick");
		interactive_Sfx.Add("interactive/sfx_Beer");
    }

    /// <summary>
    /// Marks UserInfoReloaded and copies the tournament credit when the change belongs to this
    /// user. It also refreshes the stored stat object and the player level whenever the user has a
    /// stat variable.
    /// </summary>
    private void sfOnUserVarUpdate(BaseEvent e)
    {
        User user = (User)e.Params["user"];
        ArrayList changedVars = (ArrayList)e.Params["changedVars"];
        UserInfoReloaded = true;
        Util.getInst().Log("user info updated");
        if (changedVars.IndexOf("tournament") != -1)
        {
            // Tournament credit belongs only to the local user. A change reported for another user
            // is logged as an error and ignored.
            if (user.IsItMe)
            {
                if (user.ContainsVariable("tournament"))
                {
                    ISFSObject tournament = user.GetVariable("tournament").GetSFSObjectValue();
                    TournamentData.userCredit = tournament.GetInt("credit");
                }
            }
            else
            {
                //the user variable is notme, error!
                Util.inst.debugStackTrace("tournament variable update error user is not me", true);
            }
        }
        // The stat block is read on every variable update, not only when stat changed, so the
        // level always follows the server's current value.
        if (user != null)
        {
            if (user.ContainsVariable("stat"))
            {
                sfsObj = user.GetVariable("stat").GetSFSObjectValue();
                Util.getInst().Log("user info reload, user status " + sfsObj.GetDump());

                getInst().player.level = sfsObj.GetShort("level");
            }
        }
    }

    // Handles the connection
    public void OnConnection(BaseEvent evt)
    {
        // Only logs the result; a failed connection is not retried here.
        bool success = (bool)evt.Params["success"];

        Util.getInst().Log("Main smartfox connected, status: " + success);
    }

    /// <summary>
    /// Starts as an empty object, so keep-alives sent before any stat update carry no fields.
    /// </summary>
    ISFSObject sfsObj = new SFSObject();
    public static Main getInst()
    {
        if (inst == null)
        {
            inst = new Main();
        }
        return inst;
    }

    /// <summary>
    /// Queues one refresh. update sends it once five seconds have passed since this call.
    /// </summary>
    public void setRefreshTimer()
    {
        isNeedUpdate = true;
        lastTime = Time.time;
    }

    /// <summary>
    /// A positive id attaches that tournament. Zero or a negative id, such as the -1 sent from
    /// update, sends a null tournamentID.
    /// </summary>
    public void tfSendServerUpdateRequest(int tournamentId)
    {
        SFSObject obj = new SFSObject ();
        if (tournamentId > 0) {
            //Tournament Credit is then sent to the server where it will be automatically added to User.credit. Old credit in the tournament will be automatically removed from User.credit.
            obj.PutInt ("tournamentID", tournamentId);
        } else {
            //Tournament Credit is completely removed from the game.
            obj.PutNull("tournamentID");
        }
        Util.getInst().Log("refresh user credit for qiu2 games, tournament Id: " + tournamentId);
        inst.smartFox.Send(new ExtensionRequest("gogaple.refresh_user", obj));
    }

    public void uiBlock()
    {
    }

    /// <summary>
    /// Creates the store assets and initializes SoomlaStore only on the first call; later calls
    /// reuse the same assets.
    /// </summary>
    public static PlayStoreAssets getStoreInst()
    {
        if (Main.store == null)
        {
            Main.store = new PlayStoreAssets();
            SoomlaStore.Initialize(Main.store);
        }
        return Main.store;
    }
}
