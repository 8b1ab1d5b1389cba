/*
 * Runs the game lobby scene. It registers SmartFox handlers on the shared client held by Main,
 * asks the server for per-table player counts, and builds animated bet buttons from the reply. A
 * bet click, Play Now, a tier button or a tournament join first subscribes to a room group; the
 * subscribe reply then either joins the tier's lobby room, or quick-joins or creates a game room
 * with the matching bet. The shared fields state and click_JoinRoom carry the pending request
 * across these asynchronous replies: state picks the message in roomOnJoinError, and
 * click_JoinRoom decides whether a successful join loads a game scene. Update pumps SmartFox
 * events each frame and also drives the news ticker, the tournament countdown, quest and buddy
 * blinking, and rewarded-video playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Match;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Requests.Game;
using Sfs2X.Logging;
using Sfs2X.Entities.Invitation;
using Sfs2X.Requests.Buddylist;
using screen.invites;

using UnityEngine;
using UnityEngine.UI;

using Facebook;

using config;


namespace screen.lobbies
{
    /// <summary>
    /// Start expects RoomH, InviteFbFriend, Sound_Engine, Friends and Invite components on this
    /// same GameObject, and a Table and a Ranking among its children.
    /// </summary>
    public class Lobby : MonoBehaviour
    {
        public const int AMATEUR_LEVEL = 1;
        /// <summary>
        /// Level gate read by Pro_btnClicked, and by Amateur_btnClicked when it turns strong
        /// players away.
        /// </summary>
        public const int PROFESSIONAL_LEVEL = 5;
        /// <summary>
        /// Level gate read by WC_btnClicked; with the values shown, the professional and world
        /// class tiers open at the same level, 5.
        /// </summary>
        public const int WORLDCLASS_LEVEL = 5;

		protected bool canReceiveInvitation;

        //screen for room and user info
        protected const float BAR_Y1 = 120.0f;
        protected const float BAR_Y2 = 440.0f;
        protected const float CONTAINER_HEIGHT = 396.0f;
        protected const float CONTAINER_WIDTH = 414.0f;

        /// <summary>
        /// Names the request in flight so that roomOnJoinError can pick its message; each handler
        /// that finishes or fails a request sets it back to empty.
        /// </summary>
        protected string state;
        //state screen in lobby
        protected const string ST_JOIN_LOBBY = "st join lobby";
        /// <summary>
        /// The ST_ values are compared by string equality in roomOnJoinError, and a state of
        /// ST_GROUP, set while a group subscription is pending, falls through to that method's
        /// last, generic branch.
        /// </summary>
        protected const string ST_AUTO_JOIN = "st auto join";
        protected const string ST_JOIN_ROOM = "st join room";
        protected const string ST_JOIN_ROOM_ON_INVITED = "st join room on invited";
        protected const string ST_HOME = "st home";
        protected const string ST_GROUP = "st group";

        private const string SKU = "sku";

        /// <summary>
        /// Panels wired in the Inspector. Start hides most of them, and loadingTrans also serves as
        /// the busy overlay that blocks the Escape handling in Update while it is shown.
        /// </summary>
        public RectTransform dialogTrans;
        public RectTransform invitationTrans;
        public RectTransform loadingTrans;
        public RectTransform rankTrans;
        public RectTransform friendTrans;
        public RectTransform helpChoose;
        public RectTransform help;
        public RectTransform table_content;
        public RectTransform dailyBonusTrans;
        public RectTransform popupLastRank;
        public RectTransform shop;
        public RectTransform inventory;
        public Button friends_btn;
        public Transform tournament_btn;
        public Text tournament_txt;

        private Dialog dialog;
        protected Table tableHandler;
        protected Ranking ranking;
        protected RoomH roomH;
        public RectTransform header;
        protected InviteFbFriend inviteFbFriend;

		public Button FB_btn;

        private Button btn;
        private Image img;

        #region change new lobby setting

        /// <summary>
        /// Template cloned by set_room for every bet button; each clone is activated and parented
        /// under table_content.
        /// </summary>
        public Transform btn_room_prefab;


        /// <summary>
        /// set_room reads room_btn_sprite at indices 0 to 4, and room_btn_color and
        /// room_btn_highlight at indices 0 to 2, so each list needs at least that many entries.
        /// </summary>
        public List<Sprite> room_btn_sprite;
        public List<Sprite> room_btn_color;
        public List<Sprite> room_btn_highlight;
        /// <summary>
        /// Set true by every flow meant to end in a game scene: a bet click, Play Now, room
        /// creation, an accepted invitation or a tournament join. roomOnJoin loads the game only
        /// while it is true and then clears it, and groupOnSubscribe uses it to choose
        /// on_Room_Clicked over sfLobbyJoin.
        /// </summary>
        public bool click_JoinRoom = false;
        /// <summary>
        /// Bet amount chosen by JoinRoom_OnBet; on_Room_Clicked compares it with each room's bet
        /// variable.
        /// </summary>
        public int Bet_Selected = 0;

        /// <summary>
        /// Scrolling news line. Update feeds it from Main.runningTxt one message at a time, and
        /// textRunning stays true while a message is crossing.
        /// </summary>
        public Text Chat_All;
        bool textRunning = false;

        public Transform chatAll_Page;
        public Transform btn_watch;
        public Transform Quest_Tab, Buddy_Tab;
        public Transform profile_tab;

        /// <summary>
        /// room_animation is set by set_room and cleared by update_room once animation_counter
        /// reaches its target for the view shown.
        /// </summary>
        bool room_animation = false;
        int animation_counter = 0;
        int room_select = 0;

        public Button coin_btn, diamond_btn;

        /// <summary>
        /// Blink overlays for the quest and buddy tabs. The bool flags switch blinking on, and the
        /// param fields count frames within one blink cycle.
        /// </summary>
        public Image quest_blink, buddy_blink;
        public Sprite blinking;
        bool quest_bling = false, friend_bling = false;
        int quest_param = 0, buddy_param = 0;

        /// <summary>
        /// Colour per coin button index, so room_color needs at least 12 entries. room_count is
        /// filled from the fenbevan.get_room reply and indexed by set_room.
        /// </summary>
        public List<Color> room_color;
        List<int> room_count;

        /// <summary>
        /// createRoomName keeps the last generated room name; roomGroupCurrent records the group id
        /// that was current when a subscription started.
        /// </summary>
        protected string createRoomName = string.Empty;
        protected string roomGroupId = string.Empty;
        protected string roomGroupCurrent = string.Empty;
        protected int lastLevel = -1;

        #endregion

        /// <summary>
        /// Name pool for rooms created while the amateur game type is chosen; getRandomName adds an
        /// underscore and a number from 0 to 998.
        /// </summary>
        private string[] listRoomAmateur = new string[] { "Abu Dhabi", "Amsterdam", "Athens", "Bangkok", "bogota", "Buenos Aires", "Cairo", "Caracas", "Canc�n", "Cape town", "Delhi", "Dubai", "Dublin", "Hanoi", "Ho Chi Minh City", "Hong Kong", "Honolulu", "Jakarta", "Kuala Lumpur", "Los Angeles", "Manchester", "Melbourne", "Mexico City", "Miami", "Mumbai", "Phuket", "Prague", "Punta Cana", "San Francisco", "San Jos�", "Seoul", "Shanghai", "Singapore", "Tokyo", "Toronto" };
        /// <summary>
        /// Name pool for every other created room, tournament rooms included.
        /// </summary>
        private string[] listRoomPro = new string[] { "Antalya", "Bali", "Barcelona", "Berlin", "Bora Bora", "Cartagena", "Florence", "Ibiza", "Istanbul", "Kingston", "Las Vegas", "Luzern", "Lima", "Lisbon", "London", "Macau", "Madrid", "Milan", "Monte Carlo", "Montevideo", "Moscow", "Munich", "New York City", "Nice", "Paris", "Rio de Janeiro", "Rome", "santiago", "Santorini", "sao paolo", "St Moritz", "St. Petersburg", "Sydney", "Vancouver", "Venice", "Vienna", "Zurich" };

        /// <summary>
        /// Runs once when the scene loads, before Update first pumps SmartFox events, so the
        /// handlers added by sfSetListener are in place before the fenbevan.get_room reply can be
        /// dispatched.
        /// </summary>
        private void Start()
        {
            // Caps rendering at 40 frames per second. The per-frame steps in Update, such as the
            // 5-unit ticker move and the blink counters, are counted in frames, not in seconds.
            Application.targetFrameRate = 40;
            // On the first lobby entry, relinks Facebook when an earlier link was saved through
            // isRemember2.
            if(Main.getInst().settings.isRemember2 && Main.getInst().first_enterLobby)
            {
                FB_LoginIntegrate();
            }

            Screen.fullScreen = false;
            Main.getInst().Game_State = (int)GAME_STATE.STATE_LOBBY;
				Main.getInst().Screen_State = (int)GAME_STATE.SCREEN_LOBBY;


            // Cached references used by the handlers below; ranking is fetched later, in
            // btnRankClick.
            tableHandler = transform.GetComponentInChildren<Table>();
            roomH = GetComponent<RoomH>();
            dialog = dialogTrans.GetComponent<Dialog>();
            inviteFbFriend = GetComponent<InviteFbFriend>();

            // All these panels start hidden; checkDailyBonus and checkPopupLastRank, called right
            // after, may reopen two of them.
            dialogTrans.gameObject.SetActive(false);
            loadingTrans.gameObject.SetActive(false);
            rankTrans.gameObject.SetActive(false);
            friendTrans.gameObject.SetActive(false);
            dailyBonusTrans.gameObject.SetActive(false);
            popupLastRank.gameObject.SetActive(false);

            checkDailyBonus();
            checkPopupLastRank();

            sfSetListener();

            // The Facebook button is clickable only for a Google login that has not yet linked
            // Facebook. After a Facebook login it is hidden altogether.
            if(string.Equals(Main.getInst().settings.login,"google") && !Main.getInst().settings.isRemember2)
            {
                FB_btn.interactable = true;
            }
            else
            {
                FB_btn.interactable = false;
            }

            if(string.Equals(Main.getInst().settings.login,"facebook"))
            {
                FB_btn.gameObject.SetActive(false);
            }

            if(Main.getInst().debugSmartfox)
            {
                loadingTrans.gameObject.SetActive(false);
            }

            GetComponent<Sound_Engine>().BGM_Play(0);

            // Counts first lobby entries. On the third counted entry without a rating, the prompt
            // opens and the counter goes back to 0: counts 1, 2 and 3 lead to the prompt, then 0.
            // Without a rating, the prompt therefore comes back every third counted entry.
            if(Main.getInst().first_enterLobby)
            {
                Main.getInst().settings.numLogin++;
                if(Main.getInst().settings.numLogin >= 3 && !Main.getInst().settings.isRateGame)
                {
                    RateGame();
                    Main.getInst().settings.numLogin = 0;
                }
                Main.getInst().settings.Save();
                Main.getInst().first_enterLobby = false;
            }
            // Shows the sale badge on the shop while Main reports a sale.
            if(Main.getInst().isSale > 0)
            {
                shop.GetComponent<ShopHandler>().image_sale.gameObject.SetActive(true);
            }

            // Asks the server for per-table player counts. The fenbevan.get_room reply reaches
            // sfOnExtensionLobbyResponse, which builds the coin buttons from it.
            SFSObject data = new SFSObject();
            Main.getInst().smartFox.Send(new ExtensionRequest("fenbevan.get_room",data));

            // Queues a welcome line for the ticker; the list is created here when Main has none
            // yet.
            if(Main.getInst().runningTxt == null){Main.getInst().runningTxt = new List<string>();}
            Main.getInst().runningTxt.Add("Welcome <color=#f68A1e> " + Main.getInst().fbUserName + "</color>, Enjoy FenbeVan With Your Friends");
        }

        /// <summary>
        /// Rebuilds the bet buttons. Room 0 lays out twelve coin buttons in three rows of four:
        /// amateur, professional and world class. Any other value lays out one button per diamond
        /// bet in two columns. Each button starts far below its row, and update_room lifts it on
        /// later frames.
        /// </summary>
        private void set_room(int room, List<int> count_room)
        {
            // Each child is detached before Destroy because Destroy only takes effect at the end
            // of the frame. Without SetParent(null), childCount would not drop and this loop would
            // never end.
            while (table_content.childCount > 0)
            {
                Transform child = table_content.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }

            if (room == 0)
            {
                // Coin layout: dis_y = 280 - 1000 = -720 is the start height of the first button,
                // and each later index starts 100 lower. Traced: i = 0 starts at (-375, -720), i =
                // 3 at (375, -1020), i = 4 at (-375, -720 - 220 - 400) = (-375, -1340), and i = 8
                // at (-375, -1960).
                int start_pos_x = -375;
                int start_pos_y = 280;
                int dis_y = start_pos_y - 1000;
                for(int i=0;i<12;i++)
                {
                    Transform Room = Instantiate(btn_room_prefab);
                    Room.gameObject.SetActive(true);

                    if(i<4)
                    {
                        // The first row uses the amateur bets. The sixth argument is ten times the
                        // bet, and the eighth is this row's height, 280; the rows below pass 60
                        // and -160.
                        Room.GetComponent<Button_room>().init(i,room_btn_sprite[0],room_btn_color[0],room_btn_highlight[0],RoomGroup.betAmateur[i],RoomGroup.betAmateur[i]*10,0, start_pos_y ,room_count[i]);
                        Room.GetComponent<Button_room>().button_BG.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 35.5f);
                        Room.localPosition = new Vector2(start_pos_x + i * 250, dis_y - i*100);
                    }
                    else if(i>=4 && i<8)
                    {
                        Room.GetComponent<Button_room>().init(i, room_btn_sprite[1], room_btn_color[1], room_btn_highlight[0], RoomGroup.betProfessional[i-4], RoomGroup.betProfessional[i - 4] * 10,0, start_pos_y-220,room_count[i]);
                        Room.GetComponent<Button_room>().button_BG.GetComponent<RectTransform>().sizeDelta = new Vector2(180,35.5f);
                        // i % 4 restarts the column for the second row, so i = 5 sits at x = -125,
                        // the same column as i = 1.
                        Room.localPosition = new Vector2(start_pos_x + (i%4) * 250, dis_y - 220 - i *100);
                    }
                    else if(i>=8)
                    {
                        Room.GetComponent<Button_room>().init(i, room_btn_sprite[2], room_btn_color[2], room_btn_highlight[0], RoomGroup.betWorldClass[i - 8], RoomGroup.betWorldClass[i - 8] * 10,0, start_pos_y-440,room_count[i]);
                        Room.GetComponent<Button_room>().button_BG.GetComponent<RectTransform>().sizeDelta = new Vector2(230,35.5f);
                        // i % 8 gives columns 0 to 3 for i = 8 to 11 in the third row.
                        Room.localPosition = new Vector2(start_pos_x + (i%8)* 250, dis_y - 440 - i * 100);
                    }

                    Room.GetComponent<Button_room>().room_count.GetComponent<Text>().color = room_color[i];
                    Room.GetComponent<Button_room>().button_color.GetComponent<Image>().color = room_color[i];

                    Room.SetParent(table_content, false);
                }
                // While coin rooms are shown, only the diamond switch stays clickable; the diamond
                // branch below reverses both.
                coin_btn.interactable = false;
                diamond_btn.interactable = true;
            }
            else
            {
                // Diamond layout: two columns 480 apart, at x = -240 and x = 240, starting from
                // dis_y = 220 - 1000 = -780. Traced: i = 0 starts at (-240, -780), i = 1 at (240,
                // -880), i = 2 at (-240, -780 - 360 - 200) = (-240, -1340), and i = 3 at (240,
                // -1440).
                int start_pos_x = -240;
                int start_pos_y = 220;
                int dis_y = start_pos_y - 1000;
                for (int i =0;i<RoomGroup.betDiamond.Length;i++)
                {
                    Transform Room = Instantiate(btn_room_prefab);
                    Room.gameObject.SetActive(true);

                    if(i<2)
                    {
                        // Diamond buttons read room_count[i + 11], so with n diamond bets the list
                        // needs at least n + 11 entries. Here the sixth argument is the amateur
                        // bet at the same index.
                        Room.GetComponent<Button_room>().init(i, room_btn_sprite[3], room_btn_sprite[3], room_btn_highlight[1], RoomGroup.betDiamond[i], RoomGroup.betAmateur[i],1, start_pos_y, room_count[i+11]);
                        Room.localPosition = new Vector2(start_pos_x + i * 480, dis_y - i * 100);
                    }
                    else
                    {
                        Room.GetComponent<Button_room>().init(i, room_btn_sprite[4], room_btn_sprite[4], room_btn_highlight[2], RoomGroup.betDiamond[i], RoomGroup.betAmateur[i],1, start_pos_y-360, room_count[i + 11]);
                        Room.localPosition = new Vector2(start_pos_x + (i-2) * 480, dis_y - 360 - i * 100);
                    }
                    // Diamond buttons are drawn at 1.5 times their size and hide their player
                    // count.
                    Room.localScale = new Vector3(1.5f,1.5f,1f);
                    Room.GetComponent<Button_room>().room_count.gameObject.SetActive(false);
                    Room.GetComponent<Button_room>().button_BG.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 35.5f);
                    Room.SetParent(table_content, false);

                }
                coin_btn.interactable = true;
                diamond_btn.interactable = false;
            }

            // Starts the slide-in; update_room advances it on the following frames.
            room_animation = true;
        }

        /// <summary>
        /// Called every frame from Update. It first advances the slide-in, then turns any button
        /// flagged isSelected into a join attempt through JoinRoom_OnBet and clears the flag, so
        /// each click is handled once.
        /// </summary>
        private void update_room()
        {
            if (table_content.childCount > 0)
            {
                if (room_animation)
                {
                    for (int i = 0; i < table_content.childCount; i++)
                    {
                        // A button below endY rises 100 units per frame. A button sitting
                        // exactly at endY adds one to animation_counter on every frame it is
                        // there.
                        if (table_content.GetChild(i).localPosition.y < table_content.GetChild(i).GetComponent<Button_room>().endY)
                        {
                            table_content.GetChild(i).localPosition = new Vector2(table_content.GetChild(i).localPosition.x, table_content.GetChild(i).localPosition.y + 100);
                        }
                        else if (table_content.GetChild(i).localPosition.y == table_content.GetChild(i).GetComponent<Button_room>().endY)
                        {
                            animation_counter++;
                        }
                    }

                    // The first child's type tells which view is shown: the coin slide ends when
                    // animation_counter totals 12, the diamond slide when it totals 4.
                    if (table_content.GetChild(0).GetComponent<Button_room>().type == 0)
                    {
                        if (animation_counter == 12)
                        {
                            animation_counter = 0;
                            room_animation = false;
                        }
                    }
                    else
                    {
                        if (animation_counter == 4)
                        {
                            animation_counter = 0;
                            room_animation = false;
                        }
                    }
                }
                // Selection is checked during the slide-in too, so a click on a moving button
                // still starts a join.
                for (int i = 0; i < table_content.childCount; i++)
                {
                    if (table_content.GetChild(i).GetComponent<Button_room>().isSelected)
                    {
                        if (table_content.GetChild(i).GetComponent<Button_room>().type == 0)
                        {
                            // Type 0 passes a coin index from 0 to 11; any other type passes a
                            // diamond index from 0 to 3.
                            JoinRoom_OnBet(i, 0);
                        }
                        else
                        {
                            JoinRoom_OnBet(i, 1);
                        }

                        table_content.GetChild(i).GetComponent<Button_room>().isSelected = false;
                    }
                }
            }
        }

        private void RateGame()
        {
            // On OK, goToMarket runs; cancelling leaves isRateGame unset, so the login counter in
            // Start can show the prompt again later.
            Util.inst.showDialog(5, dialog, "If You Love This App, Please rate this game",
                    new DelOk(goToMarket),
                    null);
        }

        private void goToMarket()
        {
            // The game is marked as rated and saved before the store opens, so Start never prompts
            // again.
            Main.getInst().settings.isRateGame = true;
            Main.getInst().settings.Save();
            Application.OpenURL(VersionChecker.urlMarket);
        }

        private void OnDestroy()
        {
            // Runs when the lobby scene unloads. RemoveAllEventListeners clears every handler on
            // the shared SmartFox client, the buddy handlers included, and the two ad events are
            // unhooked so that no callback reaches this destroyed component.
            Util.getInst().Log("Lobby destroyed");
            Main.getInst().smartFox.RemoveAllEventListeners();
            ValuePotionManager.OnFailToOpenInterstitial -= OnFailToOpenInterstitialHandler;
            ValuePotionManager.OnCloseInterstitial -= OnCloseInterstitialHandler;
        }

        private void checkPopupLastRank()
        {
            // The popup shows whenever Main holds a last-rank object, with its bonus integer as
            // the reward text.
            if (Main.getInst().popupLastRank != null)
            {
                int bonus = Main.getInst().popupLastRank.GetInt("bonus");
                popupLastRank.GetComponent<PopupLastRank>().text_reward.text = string.Empty + bonus;
                popupLastRank.gameObject.SetActive(true);
            }
        }

        public void inviteFriend(){
        }

        public void OnConnectionLost(BaseEvent evt)
        {
            // The reason string comes from the event's reason parameter; the dialog then offers a
            // restart through RestartGame.
            string reason = "Connection lost; reason: " + (string) evt.Params["reason"];
            Util.getInst().Log(reason);

            Util.inst.showDialog(2, dialog, "You have been disconnected from server, Restart?",
                new DelOk(RestartGame),
                null);
        }

        public void RestartGame()
        {
            // Replaces the shared client and player with new instances and clears finishLoading
            // before loading the Loading scene, so that scene starts over from a fresh connection.
            Main.getInst().smartFox = new SmartFox(true);
            Main.getInst().player = new Player();
            Main.getInst().finishLoading = false;
            Application.LoadLevel("Loading");
        }

        private void Update()
        {
            // Set by doWatchVideo. The overlay stays up, and the flag stays set, on every frame
            // until the ads handler reports an available video; the video is then played once.
            if (Main.getInst().isShowVideoAds)
            {
                loadingTrans.gameObject.SetActive(true);
                if (Main.getInst().adsHandler.isVideoAvailable())
                {
                    Main.getInst().adsHandler.PlayRewardVideo();
                    Main.getInst().isShowVideoAds = false;
                }
            }
            // Escape is ignored while a dialog or the loading overlay is shown. In the lobby state
            // it closes the invitation panel if that is open, and otherwise asks to quit. In the
            // help state it closes both help panels and restores Game_State to in-game or lobby
            // according to Screen_State. The cancel sound plays for any Escape that passes this
            // guard.
            if (Input.GetKeyDown(KeyCode.Escape) && !dialog.gameObject.activeSelf && !loadingTrans.gameObject.activeSelf)
            {
                //quit application
                if (Main.getInst().Game_State == (int)GAME_STATE.STATE_LOBBY)
                {
                    if (invitationTrans.gameObject.activeSelf)
                    {
                        invitationTrans.gameObject.SetActive(false);
                    }
                    else
                    {
                        Util.inst.showDialog(5, dialog, "Are you sure want to Quit??",
                                new DelOk(QuitConfirmYes),
                                null);
                    }
                }
                else if (Main.getInst().Game_State == (int)GAME_STATE.STATE_HELP)
                {
                    help.gameObject.SetActive(false);
                    helpChoose.gameObject.SetActive(false);

					Main.getInst().adsHandler.HideBanner();
                    Main.getInst().adsHandler.DestroyBanner();

                    if (Main.getInst().Screen_State == (int)GAME_STATE.SCREEN_INGAME)
                    {
                        Main.getInst().Game_State = (int)GAME_STATE.STATE_INGAME;
                    }
                    else
                    {
                        Main.getInst().Game_State = (int)GAME_STATE.STATE_LOBBY;
                    }
                }
                GetComponent<Sound_Engine>().eventPlay("sfx/sfx_cancel");
            }
            // SmartFox events queued since the last frame are dispatched here, so every event
            // handler in this class runs inside this call.
            Main.getInst().smartFox.ProcessEvents();
            Main.getInst().update();

            // The flag is cleared before the reload, so each time it is set gives one header
            // refresh.
            if (Main.getInst().UserInfoReloaded)
            {
                Main.getInst().UserInfoReloaded = false;
                Util.getInst().Log(" UserInfoReload AGAIN ");
                userInfoReload();
            }

            // shouldLoadImage is asked every frame, and a loading coroutine starts each time it
            // answers true.
            if (Main.getInst().player != null && Main.getInst().player.shouldLoadImage())
            {
                Util.getInst().Log("load player image");
                StartCoroutine(Main.getInst().player.loadPicture());
            }

            if (TournamentData.active)
            {
                // timeLeft (minutes) counted down from timerStart, when the server told it.
                double timeLeft = TournamentData.timeLeft - Math.Floor((Time.time - TournamentData.timerStart) / 60);
                if (timeLeft > 0)
                {
                    // timeLeft is split into three counts. For timeLeft = 1500: hours = 25,
                    // which is 24 or more, so days = 1 and hours = 1, and minutes = 0. The text
                    // is then "1 day 1 hr 0 min".
                    double hours = Math.Floor(timeLeft / 60);
                    double minutes = (timeLeft % 60);
                    double days = 0;

                    if (hours >= 24)
                    {
                        days = Math.Floor(hours / 24);
                        hours = hours % 24;
                    }

                    // Hours are printed when nonzero, and also as 0 when days are shown. Traced:
                    // timeLeft = 1445 gives hours 24, so days 1, hours 0 and minutes 5, and the
                    // text "1 day 0 hr 5 min"; timeLeft = 45 gives just "45 min".
                    tournament_txt.text = (days > 0 ? days + " day " : string.Empty) +
                    (hours > 0 ? hours + " hr " : (days > 0 ? hours + " hr " : string.Empty))
                    + minutes + " min";
                }
            }

            // A message starts at x = 920 and moves 5 units left per frame until x falls below
            // -1400. That takes 465 frames, ending at -1405, or about 11.6 seconds at the 40 fps
            // target; only then is the next queued message taken.
            if (Main.getInst().runningTxt != null)
            {
                if (Main.getInst().runningTxt.Count > 0 && !textRunning)
                {
                    textRunning = true;
                    Chat_All.text = Main.getInst().runningTxt[0];
                    Chat_All.transform.localPosition = new Vector2(920, 0);
                    // Remove drops the first string equal to the one at index 0, which is the
                    // message just taken.
                    Main.getInst().runningTxt.Remove(Main.getInst().runningTxt[0]);
                }
                if (textRunning)
                {
                    Chat_All.transform.localPosition = new Vector2(Chat_All.transform.localPosition.x - 5, 0);
                    if (Chat_All.transform.localPosition.x < -1400)
                    {
                        textRunning = false;
                    }
                }
            }

            // Both run after the event pump, so selections and quest data changed by this frame's
            // events are seen at once.
            update_room();
            updateBlinking();
        }

        //==================================================


		private void updateBlinking(){
			// Each active blink runs a 31-frame cycle: frames 1 to 12 keep the normal sprite,
			// frames 13 to 30 show the blinking override, and frame 31 clears the override and
			// restarts the count at 0.
			if (quest_bling) {
				quest_param++;
				if (quest_param > 12 && quest_param <= 30) {
					quest_blink.overrideSprite = blinking;
				} else if (quest_param > 30) {
					quest_blink.overrideSprite = null;
					quest_param = 0;
				}
			}

			if (friend_bling) {
				buddy_param++;
				if (buddy_param > 12 && buddy_param <= 30) {
					buddy_blink.overrideSprite = blinking;
				} else if (buddy_param > 30) {
					buddy_blink.overrideSprite = null;
					buddy_param = 0;
				}
			}

			// While no quest blink is on, the quest list is scanned every frame. Once
			// checkNewClaimedQuest sets quest_bling, the scan stops until the fenbevan.claim_q
			// reply clears the flag.
			if (!quest_bling) {
				checkNewClaimedQuest();
			}
		}

		//==================================================

		public void QuitConfirmYes(){
			Application.Quit();
		}

		public void userInfoReload(){
			// Delegates to the Header component on the header transform.
			header.GetComponent<Header>().userInfoReload();
		}

		// daily bonus
		public void checkDailyBonus(){
			// Main.dailyBonus holds the day number at index 0 and the total bonus at index 1. The
			// popup opens only when both are positive, and both are zeroed so that a later lobby
			// load does not show it again. arrDailyBonus supplies the seven per-day amounts.
			int day = Main.getInst().dailyBonus[0]; 
			int bonus = Main.getInst().dailyBonus[1]; 
			if(day > 0 && bonus > 0){
				dailyBonusTrans.GetComponent<DailyBonus>().bonus1.GetChild(2).GetComponent<Text>().text = "" + Main.getInst().arrDailyBonus[0];
				dailyBonusTrans.GetComponent<DailyBonus>().bonus2.GetChild(2).GetComponent<Text>().text = "" + Main.getInst().arrDailyBonus[1];
				dailyBonusTrans.GetComponent<DailyBonus>().bonus3.GetChild(2).GetComponent<Text>().text = "" + Main.getInst().arrDailyBonus[2];
				dailyBonusTrans.GetComponent<DailyBonus>().bonus4.GetChild(2).GetComponent<Text>().text = "" + Main.getInst().arrDailyBonus[3];
				dailyBonusTrans.GetComponent<DailyBonus>().bonus5.GetChild(2).GetComponent<Text>().text = "" + Main.getInst().arrDailyBonus[4];
				dailyBonusTrans.GetComponent<DailyBonus>().bonus6.GetChild(2).GetComponent<Text>().text = "" + Main.getInst().arrDailyBonus[5];
				dailyBonusTrans.GetComponent<DailyBonus>().bonus7.GetChild(2).GetComponent<Text>().text = "" + Main.getInst().arrDailyBonus[6];
				Main.getInst().dailyBonus[0] = 0;
				Main.getInst().dailyBonus[1] = 0;

				dailyBonusTrans.gameObject.SetActive(true);                
				dailyBonusTrans.GetComponent<DailyBonus>().total.GetComponent<Text>().text = "" + bonus;

				// Days 2 to 7 activate child 1 of the matching slot; any other positive day, 1 or
				// above 7, falls to the first slot.
				if(day == 7){
					dailyBonusTrans.GetComponent<DailyBonus>().bonus7.GetChild(1).gameObject.SetActive(true);
				}else if(day == 6){
					dailyBonusTrans.GetComponent<DailyBonus>().bonus6.GetChild(1).gameObject.SetActive(true);
				}else if(day == 5){
					dailyBonusTrans.GetComponent<DailyBonus>().bonus5.GetChild(1).gameObject.SetActive(true);
				}else if(day == 4){
					dailyBonusTrans.GetComponent<DailyBonus>().bonus4.GetChild(1).gameObject.SetActive(true);
				}else if(day == 3){
					dailyBonusTrans.GetComponent<DailyBonus>().bonus3.GetChild(1).gameObject.SetActive(true);
				}else if(day == 2){					
					dailyBonusTrans.GetComponent<DailyBonus>().bonus2.GetChild(1).gameObject.SetActive(true);
				}else{
					dailyBonusTrans.GetComponent<DailyBonus>().bonus1.GetChild(1).gameObject.SetActive(true);
					
				}
			}
        }
		public void btnHomeClick(){
		}

        protected void groupOnUnsubscribeError(BaseEvent evt)
        {
            // Called when leaving a room group fails. state is cleared either way, so
            // roomOnJoinError does not see a stale request.
            Util.getInst().Log("error unsubscribe from group, code: " + evt.Params["errorCode"] + "/msg: " + evt.Params["errorMessage"]);

            // Error code 25, a group not subscribed, is already given up: no dialog
            if ((short)(evt.Params["errorCode"]) != 25)
            {
                Util.inst.showDialog(2, dialog, "Operation Failed, please try again", 
                    null, 
                    null);
            }

            state = string.Empty;
        }

        protected void groupOnUnsubscribe(BaseEvent evt)
        {
            // A successful unsubscribe only logs and clears state; the tier switch that sent it
            // goes on through its own subscription.
            Util.getInst().Log("unsubscribed from group, id: " + evt.Params["groupId"]);
            state = string.Empty;
        }

        protected void roomAdded(BaseEvent evt)
        {
            Util.getInst().Log("Room added");
        }

        protected void roomOnRemoved(BaseEvent evt)
        {
            // Removes the room the server dropped from the table list.
            Room room = (Room) evt.Params["room"];

            tableHandler.roomDelete(room);
        }

        protected void roomOnCreationError(BaseEvent e)
        {
            // Follows a CreateSFSGameRequest from any of the create methods. The dialog reads the
            // errorMessage parameter, while the log reads message.
            loadingTrans.gameObject.SetActive(false);

            Util.inst.showDialog(2, dialog, "Cannot create new room: " + e.Params["errorMessage"],
                null,
                null);
            Util.getInst().Log("room creation error: " + e.Params["message"]);
        }

        protected void onUserCountChange(BaseEvent evt)
        {
            tableHandler.updatePlayerCount(evt);
        }

        protected void totalPlayerInfoUpdate()
        {
            // Counts the users that the client's UserManager currently knows, which the label
            // reports as online players.
            tableHandler.playOnline_txt.text = Main.getInst().smartFox.UserManager.GetUserList().Count + " player Online";
        }

        protected void dialogSubscribeErrorClick()
        {
            Application.LoadLevel("main_menu");
        }

        protected void groupOnSubscribeError(BaseEvent evt)
        {
            // Logs the group id, message, code and the code's runtime type; the checks below cast
            // the code to short.
            Util.getInst().Log("subscribe group error, groupId: " + Main.getInst().gameType.groupId
                + "/msg: " + evt.Params["errorMsg"]
                + "/error code: " + evt.Params["errorCode"] + " " + evt.Params["errorCode"].GetType());

            state = string.Empty;

            // Error code 24, or a group the room manager already holds, is treated as already
            // subscribed, and the flow goes on as after a subscription: a bet click joins a table,
            // anything else the lobby.
            if (Main.getInst().smartFox.RoomManager.ContainsGroup(Main.getInst().gameType.groupId)
                || (short)(evt.Params["errorCode"]) == 24)
            {
                Util.getInst().Log("already subscribed to group");
                if (click_JoinRoom == true)
                {
                    on_Room_Clicked();
                }
                else
                {
                    sfLobbyJoin();
                }
            }
            else
            {
                loadingTrans.gameObject.SetActive(false);

                Util.inst.showDialog(2, dialog, "Could not subscribe to room group: " + Main.getInst().gameType.groupId + ", " + evt.Params["errorMessage"],
                    null,
                    null);
            }
        }

        /// <summary>
        /// Ends a tier change. If the client already sits in the current game type's lobby room, it
        /// only rebuilds the table list and hides the overlay. Otherwise it marks ST_JOIN_LOBBY and
        /// sends the join, whose reply comes to roomOnJoin or roomOnJoinError.
        /// </summary>
        protected void sfLobbyJoin()
        {
            Util.getInst().Log("join to lobby");
            if (isJoinedInLobby())
            {
                Util.getInst().Log("join to lobby cancelled, already joined in lobby");
                tableHandler.reset();
                tableHandler.refreshList();
                loadingTrans.gameObject.SetActive(false);
                state = string.Empty;
            }
            else
            {
                Util.getInst().Log("Sending join lobby request, lobby name: " + Main.getInst().gameType.lobby);
                state = ST_JOIN_LOBBY;
                Main.getInst().smartFox.Send(new JoinRoomRequest(Main.getInst().gameType.lobby));
            }
        }

        protected bool isJoinedInLobby()
        {
            // Matches by name against the current game type's lobby; with no joined rooms the
            // result is false.
            foreach (Room r in Main.getInst().smartFox.JoinedRooms)
            {
                if (r.Name == Main.getInst().gameType.lobby)
                {
                    return true;
                }
            }
            return false;
        }

        protected void roomOnJoin(BaseEvent e)
        {
            // Both reads cast the same room parameter; state is cleared because the pending join
            // has completed.
            Util.getInst().Log("User Joined Room, name: " + ((Room)e.Params["room"]).Name);
            Room r = e.Params["room"] as Room;
            Util.getInst().Log("room group id: " + r.GroupId);
            Util.getInst().Log("current group id: " + Main.getInst().gameType.groupId);
            state = string.Empty;
			// Without a pending game request, the join was the lobby, so only the overlay is
			// removed. With one, the joined room becomes Main.currentRoom and gameShow loads the
			// scene for the current game type.
			if (click_JoinRoom == false) {
				loadingTrans.gameObject.SetActive (false);
			} else if (click_JoinRoom == true) {
				Main.getInst ().currentRoom = r;
				Main.getInst ().Game_State = (int)GAME_STATE.STATE_INGAME;
				gameShow (Main.getInst ().gameType);
				click_JoinRoom = false;
			} else {
				throw new Exception ("current group id is undefined " + r.GroupId);
			}
        }

        public void sfOnExtensionLobbyResponse(BaseEvent e){
        	// Single entry point for extension replies, dispatched on the cmd string; any command
        	// not listed is only logged. Several branches just hide the loading overlay that the
        	// panel sending the request opened.
        	SFSObject dataObj = e.Params["params"] as SFSObject;
			string cmd = e.Params["cmd"] as string;

			if (cmd == "tournament.join")
				sfTournamentJoin(e);

			else if(cmd == "fenbevan.buy_item")
			{
				shop.GetComponent<ShopHandler>().Shop_Clicked();
			}else if (cmd == "fenbevan.get_room")
			{
                // The room_list array holds one int per button slot, in the index order set_room
                // reads.
                ISFSArray sfs_room = dataObj.GetSFSArray("room_list");
                set_Room_count(sfs_room);
			}else if (cmd == "fenbevan.buy_coin"){
				shop.GetComponent<ShopHandler>().Coin_Clicked();

			}else if(cmd == "fenbevan.activate_item")
			{
				// Inventory replies carry the affected item id, which is handed straight to the
				// inventory tab.
				int id_item = dataObj.GetInt("id_item");
				inventory.GetComponent<Invent_Tab>().ActivateSuccess(id_item);
				
			}else if(cmd == "fenbevan.craft_item")
			{
				int id_item = dataObj.GetInt("id_item");
				Util.getInst().Log("ITEM GET RESPONE =============== " + id_item);
				inventory.GetComponent<Invent_Tab>().CraftItemSucces(id_item);
				
			}else if(cmd == "fenbevan.open_bundle")
			{
				// The bundle array holds item ids as ints; they are passed to the inventory in the
				// order received.
				ISFSArray bundle = dataObj.GetSFSArray("bundle_array");
				List<int> bundleItems = new List<int>();
				for(int i=0;i<bundle.Size();i++)
				{
					bundleItems.Add(bundle.GetInt(i));
					Util.getInst().Log("isi bundle" + bundleItems[i]);
				}
				loadingTrans.gameObject.SetActive(false);
				inventory.GetComponent<Invent_Tab>().OpenBundleSuccess(bundleItems);
			}else if(cmd == "fenbevan.buy_diamond")
			{
				int id_item = dataObj.GetInt("id_item");
				Util.getInst().Log("ITEM GET RESPONSE =============== " + id_item);
				// A positive id_item plays the purchase sound; the overlay is hidden either way.
				if(id_item > 0)
				{
                    GetComponent<Sound_Engine>().eventPlay("sfx/sfx_buy_item");
				}
				loadingTrans.gameObject.SetActive(false);
			}else if(cmd == "fenbevan.change_m")
			{
				loadingTrans.gameObject.SetActive(false);
			}else if(cmd == "fenbevan.pub_m")
			{
				// Messages missing either sender or msg are dropped. The ticker gets the plain
				// text. The chat page colours the user's own lines orange and other users' lines
				// teal, and leaves the "FenbeVan" sender uncoloured.
				string sender = dataObj.GetUtfString("sender");
				string msg = dataObj.GetUtfString("msg");
				if(msg != null && sender != null){
					string message = sender + ": " + msg;
					if(Main.getInst().runningTxt == null){Main.getInst().runningTxt = new List<string>();}
					Main.getInst().runningTxt.Add("" + message);
					
					if(string.Equals(sender,Main.getInst().player.name)){
						message = "<color=#f68A1e>" + message + "</color>";
					}else if(sender != "FenbeVan"){
						message = "<color=#49E9D2>" + message + "</color>";
					}
					
					Main.getInst().messageTxt.Add(message);
					chatAll_Page.GetComponent<Chat_All>().Update_Text();
				}
				
			}else if(cmd == "fenbevan.claim_q")
			{
				// A claim reply resets the quest page and stops the quest blink; updateBlinking
				// then rescans and can start it again if another quest is ready.
				loadingTrans.gameObject.SetActive(false);
				Quest_Tab.GetComponent<Quest_Page>().reset();
				quest_blink.overrideSprite = null;
				quest_bling = false;				
			}else if(cmd == "fenbevan.send_c")
			{
				loadingTrans.gameObject.SetActive(false);
				
				// After a successful send, the chosen buddy gets a buddy message whose data holds
				// the buddy's name under "recipient". onBuddyMessage reads that key when the
				// user's own message comes back.
				Buddy buddyKirim = Buddy_Tab.GetComponent<BuddyLists>().buddy_selected;
				ISFSObject data=new SFSObject();
				Util.getInst().Log("kirim ke sopo cuk " + buddyKirim.NickName);
				data.PutUtfString("recipient", buddyKirim.Name);
				string message = "I sent you 100000 Coins... Enjoy!";
				Main.getInst().smartFox.Send(new BuddyMessageRequest(message, buddyKirim, data));
			}else if(cmd == "fenbevan.upgrade_b")
			{
				loadingTrans.gameObject.SetActive(false);
				// Upgrading and skipping the badge both end in the same profile reset.
				profile_tab.GetComponent<Profile_Tab>().resetBadge();
			}else if(cmd == "fenbevan.skip_b")
			{
				loadingTrans.gameObject.SetActive(false);
				profile_tab.GetComponent<Profile_Tab>().resetBadge();
			}
			else {
			Util.getInst().Log("command ==" + cmd);
			}
        }

        public void gameShow( GameType gameType){
            // Maps the game type to its scene. The gaple types also collect garbage and
            // unsubscribe from the current room group before leaving, and a type outside the three
            // families throws.
            if ((gameType == GameType.CEMEK)||(gameType == GameType.TR_CEMEK))
            {
                Application.LoadLevel("game_cmx");
            }
            else if ((gameType == GameType.GAPLEAMATEUR) || (gameType == GameType.GAPLEPROFESSIONAL) || (gameType == GameType.GAPLEWORLDCLASS)||(gameType == GameType.TR_GAPLE))
            {
                System.GC.Collect();
                Main.getInst().smartFox.Send(new UnsubscribeRoomGroupRequest(Main.getInst().gameType.groupId));
                Application.LoadLevel("games");
			}
			else if((gameType == GameType.QIUQIU) || (gameType == GameType.TR_QIUQIU)){

				Application.LoadLevel("qiu");
			}
            else
            {
                throw new Exception("game type is undefined");
            }
        }

        protected void roomOnGameAutoJoinError(BaseEvent evt)
        {
            // Shows the server's errorMessage for a failed quick join or auto join.
            loadingTrans.gameObject.SetActive(false);

            Util.inst.showDialog(2, dialog, "Error!  " + evt.Params["errorMessage"],
                null, 
                null);
        }

        protected bool checkRoomAvailableToJoin()
        {
            // True when at least one known room is outside the "lobby" group, has a free player
            // seat, passes the table filter and has not started its game. btnPlayNowClick creates
            // a room when this is false.
            foreach (Room r in Main.getInst().smartFox.RoomList)
            {
                if (r.GroupId != "lobby" && r.MaxUsers > r.UserCount && tableHandler.shouldRoomBeAdded(r) &&
                    r.GetVariable(ReservedRoomVariables.RV_GAME_STARTED).GetBoolValue() != true)
                {
                    return true;
                }
            }

            return false;
        }

        protected void roomOnJoinError(BaseEvent e)
        {
            // Leaves every joined non-lobby room first, then clears state and shows the message
            // that matches the request that was pending. A state of ST_GROUP, or an empty one,
            // takes the last branch.
            roomExitAll();

            if (state == ST_JOIN_LOBBY)
            {
                state = string.Empty;
                roomOnJoinLobbyError(e);
            }
            else if (state == ST_AUTO_JOIN)
            {
                state = string.Empty;
                roomOnGameAutoJoinError(e);
            }
            else if (state == ST_JOIN_ROOM)
            {
                state = string.Empty;

                Util.inst.showDialog(2, dialog, "could not join room ",
                    null,
                    null);
            }
            else if (state == ST_JOIN_ROOM_ON_INVITED)
            {
                state = string.Empty;

                Util.inst.showDialog(2, dialog, "Could not answer the invitation: " + e.Params["errorMessage"],
                    null,
                    null);
            }
            else
            {
                state = string.Empty;

                Util.inst.showDialog(2, dialog, "could not join room ",
                    null,
                    null);
            }
        }

        protected void roomOnJoinLobbyError(BaseEvent e)
        {
            loadingTrans.gameObject.SetActive(false);

            // If the client turns out to be in the lobby already, the error is passed over without
            // a dialog.
            if (isJoinedInLobby())
            {
                loadingTrans.gameObject.SetActive(false);
            }
            else
            {
                Util.inst.showDialog(2, dialog, "Could not join lobby, " + e.Params["errorMessage"],
                   null,
                   null);

                Util.getInst().Log("error joining lobby " + e.Params["errorMessage"]);
            }

            state = string.Empty;
        }

        protected void roomExitAll()
        {

            // Walks JoinedRooms from the last index down to 0 and sends a leave for each room
            // whose name differs from the current lobby. With no joined rooms, count is -1 and
            // nothing is sent.
            int i;
            Room r;
            int count = 0;
            count = Main.getInst().smartFox.JoinedRooms.Count - 1;
            Util.getInst().Log("exit all room, room count " + count + " rooms");
            for (i = count; i >= 0; i--)
            {
                r = Main.getInst().smartFox.JoinedRooms[i];

                if (r != null && r.Name != Main.getInst().gameType.lobby)
                {
                    Main.getInst().smartFox.Send(new LeaveRoomRequest(r));
                }
            }
        }

        protected void roomOnUserExit(BaseEvent e)
        {
            // Both parameters are cast directly, so the event is expected to carry a user and a
            // room.
            User user = (User)e.Params["user"];
            Room room = (Room)e.Params["room"];

			// The user's own exit from these lobby rooms ends here without updating the online count.
			if (user.IsItMe && (room.Name == "LobbyGapleAmateur" || room.Name == "LobbyGaplePro" || room.Name == "LobbyGapleWC"))
            {
                return;
            }
			// When the user's own exit from the current lobby arrives outside the lobby state, the
			// lobby scene is reloaded and Game_State set back to lobby.
			if(user.IsItMe && room.Name == Main.getInst().gameType.lobby)
            {
                Util.getInst().Log("me exit room");
                Util.getInst().Log("exit from lobby");
                state = string.Empty;
                if(Main.getInst().Game_State != (int)GAME_STATE.STATE_LOBBY)
                {
                    Application.LoadLevel("lobby");
                    Main.getInst().Game_State = (int)GAME_STATE.STATE_LOBBY;
                }
            }

            // Every exit that reaches this point, other users' included, refreshes the online
            // count.
            totalPlayerInfoUpdate();
        }

        protected void onInvited(BaseEvent e)
        {
            Util.getInst().Log("request dialog init");

            // The invitation is read once into invitation and again through the event for the
            // inviter, room id and reply params; the room id comes from the roomId int in the
            // invitation params.
            Invitation invitation = (Invitation)e.Params["invitation"];
            User inviter = null;
            string user;
            int roomId = 0;
            bool asSpectator = true;

            inviter = ((Invitation)e.Params["invitation"]).Inviter;
            roomId = ((Invitation)e.Params["invitation"]).Params.GetInt("roomId");

            // The user's own invitations are refused at once and show no dialog.
            if (inviter.IsItMe)
            {
                Main.getInst().smartFox.Send(new InvitationReplyRequest(invitation, InvitationReply.REFUSE));
                return;
            }
            // The inviter is shown by the fb_name user variable when present, and otherwise by the
            // SmartFox user name.
            if (inviter.ContainsVariable("fb_name"))
            {

                user = inviter.GetVariable("fb_name").GetStringValue();
            }
            else
            {
                user = inviter.Name;
            }
            GetComponent<Sound_Engine>().eventPlay("sfx/sfx_duduk");
            Util.inst.showDialog(5, dialog, user + " has invited you to join to his/her game, would you like to accept the invitation?",
                delegate
                {
                    // On accept, click_JoinRoom makes roomOnJoin load the game, and
                    // ST_JOIN_ROOM_ON_INVITED makes a failed join show the invitation message. The
                    // join is sent with asSpectator true, and the last joined room, if any, is
                    // given as the room to leave.
                    Main.getInst().smartFox.Send(new InvitationReplyRequest(invitation, InvitationReply.ACCEPT, ((Invitation)e.Params["invitation"]).Params));
					click_JoinRoom = true;
					state = ST_JOIN_ROOM_ON_INVITED;
					Main.getInst().smartFox.Send(new JoinRoomRequest(roomId,"abcdefghijklmn",Main.getInst().smartFox.LastJoinedRoom?.Id,asSpectator));
                    loadingTrans.gameObject.SetActive(true);
                },

                delegate
                {
                    // Refusal only answers the invitation and changes no state.
                    Main.getInst().smartFox.Send(new InvitationReplyRequest(invitation, InvitationReply.REFUSE));
                });
        }

        void sfOnUserVarUpdate(BaseEvent e)
        {
            // Only the user's own variable changes refresh the header; updates for other users are
            // ignored.
            User user = (User)e.Params["user"];


            if (!user.IsItMe)
                return;
            userInfoReload();
        }

        protected void sfClearListener()
        {
            // Removes the same 17 room and user listeners that sfSetListener adds; the buddy
            // listeners stay registered.
            Util.getInst().Log("Lobby clear listener");
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.USER_VARIABLES_UPDATE, sfOnUserVarUpdate);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionLobbyResponse);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_JOIN, roomOnJoin);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_JOIN_ERROR, roomOnJoinError);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE, groupOnSubscribe);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, groupOnSubscribeError);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, groupOnUnsubscribe);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, groupOnUnsubscribeError);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_ADD, roomAdded);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_REMOVE, roomOnRemoved);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.USER_COUNT_CHANGE, onUserCountChange);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_CREATION_ERROR, roomOnCreationError);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.USER_EXIT_ROOM, roomOnUserExit);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.INVITATION, onInvited);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.INVITATION_REPLY, onInvitationReply);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.INVITATION_REPLY_ERROR, onInvitationReplyError);
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);

        }

        protected void onInvitationReplyError(BaseEvent evt)
        {
            // Reports the server's errorMessage when an invitation answer fails.
            Util.inst.showDialog(2, dialog, "Failed to reply to invitation due to the following problem: " + evt.Params["errorMessage"],
                null,
                null);
        }

        private void groupOnSubscribe(BaseEvent e){
			Util.getInst().Log("Subscribed to room group " + e.Params["groupId"]);
			// newRooms is the room list the server sent with the subscription; only its count is
			// logged here.
			Util.getInst().Log("There are " + ((List<Room>)e.Params["newRooms"]).Count + " room in " + e.Params["groupId"] + " group");
			state = string.Empty;
			// Tournament mode takes priority. When a type 1 tournament is active and selected, the
			// subscription leads into a tournament room, and a pending bet click is not handled.
			// Otherwise a bet click joins a table and a tier change joins the group's lobby.
			if (TournamentData.active && TournamentData.selected && TournamentData.type == 1)
			{
				createOrJoinTournamentRoom();
			} else {
              if (click_JoinRoom == true)
				{
					on_Room_Clicked ();
				}
				else
				{
					sfLobbyJoin ();
				}
			}
            // Collects garbage after each subscription reply.
            System.GC.Collect();
        }

        protected void onInvitationReply(BaseEvent e)
        {

        }

        protected void sfSetListener()
        {
            // Registers every handler this class reacts to on the shared client. The buddy
            // handlers are added before InitBuddyListRequest is sent, so its reply reaches
            // onBuddyListInit. ROOM_JOIN_ERROR goes to roomOnJoinError here; the quick-join
            // methods swap it for roomOnGameAutoJoinError.
            Util.getInst().Log("sf set listener");
            Main.getInst().smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, sfOnUserVarUpdate);
            Main.getInst().smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionLobbyResponse);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_JOIN, roomOnJoin);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE, groupOnSubscribe);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, groupOnSubscribeError);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, groupOnUnsubscribe);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, groupOnUnsubscribeError);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_ADD, roomAdded);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, roomOnJoinError);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_REMOVE, roomOnRemoved);
            Main.getInst().smartFox.AddEventListener(SFSEvent.USER_COUNT_CHANGE, onUserCountChange);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, roomOnCreationError);
            Main.getInst().smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, roomOnUserExit);
            Main.getInst().smartFox.AddEventListener(SFSEvent.INVITATION, onInvited);
            Main.getInst().smartFox.AddEventListener(SFSEvent.INVITATION_REPLY, onInvitationReply);
            Main.getInst().smartFox.AddEventListener(SFSEvent.INVITATION_REPLY_ERROR, onInvitationReplyError);
            Main.getInst().smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);

			// buddylist
			Main.getInst().smartFox.AddEventListener(SFSBuddyEvent.BUDDY_LIST_INIT, onBuddyListInit);
			Main.getInst().smartFox.AddEventListener(SFSBuddyEvent.BUDDY_ERROR, onBuddyError);
			Main.getInst().smartFox.AddEventListener(SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE, onBuddyListUpdate);
			Main.getInst().smartFox.AddEventListener(SFSBuddyEvent.BUDDY_VARIABLES_UPDATE, onBuddyListUpdate);
			Main.getInst().smartFox.AddEventListener(SFSBuddyEvent.BUDDY_ADD, onBuddyAdd);
			Main.getInst().smartFox.AddEventListener(SFSBuddyEvent.BUDDY_REMOVE, onBuddyRemove);
			Main.getInst().smartFox.AddEventListener(SFSBuddyEvent.BUDDY_BLOCK, onBuddyBlock);
			Main.getInst().smartFox.AddEventListener(SFSBuddyEvent.BUDDY_MESSAGE, onBuddyMessage);

			Main.getInst().smartFox.Send(new InitBuddyListRequest());
        }

        protected void sfSubscribeRoomGroup()
        {
			// Subscribes to the current game type's room group and shows the overlay; the reply
			// reaches groupOnSubscribe or groupOnSubscribeError. When the RoomManager already
			// holds the group, no request is sent and the lobby join runs at once.
			Util.getInst().Log ("gametygroupID =" + Main.getInst ().gameType.groupId);
			roomGroupCurrent = Main.getInst().gameType.groupId;
            loadingTrans.gameObject.SetActive(true);
            state = ST_GROUP;

            Util.getInst().Log("Subscribe group: " + roomGroupCurrent);

            if (Main.getInst().smartFox.RoomManager.ContainsGroup(roomGroupCurrent))
            {
                Util.getInst().Log("Subscribe cancelled, already subscribed to group");
                state = string.Empty;
                
                    sfLobbyJoin();
                
                return;
            }

            Util.getInst().Log("Subscribe group: sending request");
            Main.getInst().smartFox.Send(new SubscribeRoomGroupRequest(roomGroupCurrent));
        }

        public void btnAddFriendClick()
        {
            // Hands the friend invite to InviteFbFriend's selector.
            inviteFbFriend.CallAppRequestAsFriendSelector2();
        }

        public void debugBtnCreateClick()
        {
            // Outside the debug setting this button does nothing.
            if (!Main.getInst().debugSmartfox)
            {
                return;
            }

            Application.LoadLevel("games");
        }

        public void btnFriendListClick()
        {
			// The friend list needs a Facebook link, so a Google login without one gets a dialog
			// instead. Otherwise the panel opens in plain list mode, with send and select-all
			// hidden, and the banner is destroyed and requested again before it is shown.
			if(string.Equals(Main.getInst().settings.login,"google") && !Main.getInst().settings.isRemember2)
			{
				Util.inst.showDialog(2, dialog, "Log In With Facebook Account to Enable Friendlist", null, null);
			}
			else
			{
				friendTrans.gameObject.SetActive(true);
				GetComponent<Friends>().FriendList_opened();
				GetComponent<Friends>().isInviteScreen = false;
                GetComponent<Friends>().Send_Btn.transform.gameObject.SetActive(false);
                GetComponent<Friends>().Select_AllBtn.transform.gameObject.SetActive(false);
                Main.getInst().Game_State = (int)GAME_STATE.STATE_INVITE;

                Main.getInst().adsHandler.HideBanner();
                Main.getInst().adsHandler.DestroyBanner();

                Main.getInst().adsHandler.RequestBanner();
                Main.getInst().adsHandler.ShowBanner();

                
                loadingTrans.gameObject.SetActive(true);
			}
        }

        public void btnRankClick()
        {
			// Enters the rank state, cycles the banner the same way as the friend list, then opens
			// the rank panel and initialises its Ranking.
			Main.getInst().Game_State = (int)GAME_STATE.STATE_RANK;

            Main.getInst().adsHandler.HideBanner();
            Main.getInst().adsHandler.DestroyBanner();

            Main.getInst().adsHandler.RequestBanner();
            Main.getInst().adsHandler.ShowBanner();

            rankTrans.gameObject.SetActive(true);
            ranking = transform.GetComponentInChildren<Ranking>();
            ranking.init();
        }

        public string getRandomName(bool amateur)
        {
            // Random.Range gets int bounds, so its maximum is exclusive: the index runs from 0 to
            // Length - 1 and the suffix from 0 to 998. Traced: amateur false, index 14 and suffix
            // 42 give "London_42".
            float d, d2;
            string[] listRoom = amateur ? listRoomAmateur : listRoomPro;
            string text = string.Empty;

            d = UnityEngine.Random.Range(0, listRoom.Length);
            d2 = UnityEngine.Random.Range(0, 999);
            text = listRoom[(int)d] + '_' + d2.ToString();

            return text;
        }

        public void btnCreateClick()
        {
			// Creates a game room from the options on RoomH. MaxUsers and MinPlayersToStartGame
			// both take the chosen player count, and the room variables carry isPlaying false, the
			// chosen bet and, during a selected tournament, its id.
			Main.getInst().Game_State = (int)GAME_STATE.STATE_INGAME;
            // Any room type other than "public" counts as private.
            bool privateRoom = roomH.currentRoomType == "public" ? false : true;
            string pass = string.Empty;
            int userSize = roomH.currentPlayerCount;

            Util.getInst().Log("btn create click, userSize " + roomH.currentPlayerCount);

            bool amateurRoom = false;
            if(Main.getInst().gameType == GameType.GAPLEAMATEUR)
            {
                amateurRoom = true;
            }
            else
            {
                amateurRoom = false;
            }

            createRoomName = getRandomName(amateurRoom);
            if (createRoomName == string.Empty)
            {
                Util.inst.showDialog(2, dialog, "Room name cannot be empty",
                    null, null);
                return;
            }
            RoomPermissions rp = new RoomPermissions();
            RoomExtension re;
            SFSGameSettings settings = new SFSGameSettings(createRoomName);

			re = new RoomExtension ("fenbevan", Main.getInst ().gameType.extension);
		  
			Util.getInst().Log("extension info: class " + Main.getInst().gameType.extension);

            Util.getInst().Log("userSize " + userSize);
            rp.AllowNameChange = false;
            rp.AllowPasswordStateChange = false;
            rp.AllowResizing = false;
            rp.AllowPublicMessages = true;

            settings.GroupId = Main.getInst().gameType.groupId;
            settings.IsGame = true;
            settings.MaxUsers = (short)userSize;
            settings.Password = pass;
            settings.Permissions = rp;
            settings.Extension = re;
            settings.MaxSpectators = (short)1000;
            settings.LeaveLastJoinedRoom = true;
            RoomEvents evts = new RoomEvents();
            evts.AllowUserCountChange = true;
            evts.AllowUserEnter = true;
            evts.AllowUserExit = true;
            evts.AllowUserVariablesUpdate = true;
            settings.Events = evts;
            settings.IsPublic = !privateRoom;
            settings.MinPlayersToStartGame = userSize;
            settings.NotifyGameStarted = true;

            // A private room gets the creator as invited player, a BestScore match expression, the
            // group, lobby and "lobby" as searchable rooms, and a password.
            if(!settings.IsPublic)
            {
                settings.InvitedPlayers = new List<object>() { Main.getInst().player };
                settings.PlayerMatchExpression = new MatchExpression("BestScore", NumberMatch.GREATER_THAN, 100);
                settings.SearchableRooms = new List<string>() { Main.getInst().gameType.groupId, Main.getInst().gameType.lobby, "lobby" };
                settings.Password = "abcdefghijklmn";
            }

            if(privateRoom)
            {
                settings.Password = "abcdefghijklmn";
            }

            // isPlaying is read by createOrJoinTournamentRoom and bet by getBet; IsPersistent
            // keeps both in the room after the user who set them leaves.
            RoomVariable rv1 = new SFSRoomVariable("isPlaying", false);
            rv1.IsPersistent = true;

            RoomVariable rv2 = new SFSRoomVariable("bet", roomH.currentBet);
            rv2.IsPersistent = true;

            if (TournamentData.active && TournamentData.selected)
            {
                RoomVariable rv3 = new SFSRoomVariable("tournamentID", TournamentData.id);
                settings.Variables = new List<RoomVariable>() { rv1, rv2, rv3 };
            } else
            {
                settings.Variables = new List<RoomVariable>() { rv1, rv2 };
            }

            // Set before sending, so that if a join follows the creation, roomOnJoin loads the
            // game; ST_JOIN_ROOM routes a failed join to the generic message.
            click_JoinRoom = true;
            Main.getInst().smartFox.Send(new CreateSFSGameRequest(settings));
            state = ST_JOIN_ROOM;
            loadingTrans.gameObject.SetActive(true);
            loadingTrans.GetComponentInChildren<Text>().text = "Creating room, please wait...";
        }

        public void autoCreateRoomGaple()
        {
			// Creates a four-seat public room for Play Now. privateRoom is true, so the room gets
			// a password while IsPublic stays true and the private-room block is skipped.
			// click_JoinRoom is not set here; btnPlayNowClick sets it before calling.
			bool privateRoom = true;
            string pass = string.Empty;
            int userSize = 4;

			int bet;
            bool amateurRoom = false;
            if(Main.getInst().gameType == GameType.GAPLEAMATEUR)
            {
                amateurRoom = true;
            }
            else
            {
                amateurRoom = false;
            }

            createRoomName = getRandomName(amateurRoom);
            if (createRoomName == string.Empty)
            {
                Util.inst.showDialog(2, dialog, "Room name cannot be empty",
                    null, null);
                return;
            }
            RoomPermissions rp = new RoomPermissions();
            RoomExtension re;
            SFSGameSettings settings = new SFSGameSettings(createRoomName);

			re = new RoomExtension ("fenbevan", Main.getInst().gameType.extension);

			Util.getInst().Log ("extension info: class " + Main.getInst ().gameType.extension);

            Util.getInst().Log("userSize " + userSize);
            rp.AllowNameChange = false;
            rp.AllowPasswordStateChange = false;
            rp.AllowResizing = false;
            rp.AllowPublicMessages = true;

            settings.GroupId = Main.getInst().gameType.groupId;
            settings.IsGame = true;
            settings.MaxUsers = (short)userSize;
            settings.Password = pass;
            settings.Permissions = rp;
            settings.Extension = re;
            settings.MaxSpectators = (short)1000;
            settings.LeaveLastJoinedRoom = true;
            RoomEvents evts = new RoomEvents();
            evts.AllowUserCountChange = true;
            evts.AllowUserEnter = true;
            evts.AllowUserExit = true;
            evts.AllowUserVariablesUpdate = true;
            settings.Events = evts;
            settings.IsPublic = true;
            settings.MinPlayersToStartGame = userSize;
            settings.NotifyGameStarted = true;

            if(!settings.IsPublic)
            {
                settings.InvitedPlayers = new List<object>() { Main.getInst().player };
                settings.PlayerMatchExpression = new MatchExpression("BestScore", NumberMatch.GREATER_THAN, 100);
                settings.SearchableRooms = new List<string>() { Main.getInst().gameType.groupId, Main.getInst().gameType.lobby, "lobby" };
                settings.Password = "abcdefghijklmn";
            }

            if(privateRoom)
            {
                settings.Password = "abcdefghijklmn";
            }

            RoomVariable rv1 = new SFSRoomVariable("isPlaying", false);
            rv1.IsPersistent = true;

			// The bet is the first entry of the current type's list: amateur, professional, the
			// QiuQiu and Cemek lists in Main, or world class for any other type.
			if (Main.getInst ().gameType == GameType.GAPLEAMATEUR) {
				bet = RoomGroup.betAmateur [0];
			} else if (Main.getInst ().gameType == GameType.GAPLEPROFESSIONAL) {
				bet = RoomGroup.betProfessional [0];
			} else if (Main.getInst ().gameType == GameType.QIUQIU) {
				bet = Main.getInst ().qqBetLists [0];
			} else if (Main.getInst ().gameType == GameType.CEMEK) {
				bet = Main.getInst ().cmxBetLists [0];
			} else{
				bet = RoomGroup.betWorldClass [0];
			}
			Util.getInst().Log("bet = " + bet);
			RoomVariable rv2 = new SFSRoomVariable("bet", bet);
            rv2.IsPersistent = true;

            if (TournamentData.active && TournamentData.selected)
            {
                RoomVariable rv3 = new SFSRoomVariable("tournamentID", TournamentData.id);
                settings.Variables = new List<RoomVariable>() { rv1, rv2, rv3 };
            } else
            {
                settings.Variables = new List<RoomVariable>() { rv1, rv2 };
            }

            Main.getInst().smartFox.Send(new CreateSFSGameRequest(settings));
            state = ST_JOIN_ROOM;
            loadingTrans.gameObject.SetActive(true);
            loadingTrans.GetComponentInChildren<Text>().text = "Creating room, please wait...";
        }

        public void showNotAvailable()
        {
            Util.inst.showDialog(2, dialog, "The feature is not available yet", 
                null,
                null);
        }

        protected void emptyClick(Toggle toggle)
        {
            // Each filter toggle clears and rebuilds the table list with the new setting.
            tableHandler.filterEmpty = toggle.isOn;
            tableHandler.reset();
            tableHandler.refreshList();
            Util.getInst().Log("table empty click, status " + toggle.isOn);
        }

        protected void fullClick(Toggle toggle)
        {
            tableHandler.filterFull = toggle.isOn;
            tableHandler.reset();
            tableHandler.refreshList();

            Util.getInst().Log("table full click, status " + toggle.isOn);
        }

        public void btnPlayNowClick()
        {
			// Every press counts toward an interstitial. When the count reaches 5 or more with an
			// ad loaded, it resets and Main is flagged to show the ad; without a loaded ad the
			// count keeps rising, and the next press with an ad loaded triggers it.
			Main.getInst ().playClickAdsCounter++;
			if (Main.getInst ().playClickAdsCounter >= 5 && Main.getInst().adsHandler.IsInterstitialLoaded()) {
                Main.getInst().playClickAdsCounter = 0;
                Main.getInst().isGameInterstitialShow = true;
			}
            Util.getInst().Log("User click play now button");
            state = ST_AUTO_JOIN;
            click_JoinRoom = true;
            Main.getInst().Game_State = (int)GAME_STATE.STATE_INGAME;

            // With at most one known room, or none that checkRoomAvailableToJoin accepts, a room
            // is created instead of quick-joining, and state is cleared again.
            if (Main.getInst().smartFox.RoomList.Count <= 1 || !checkRoomAvailableToJoin())
            {
                autoCreateRoomGaple();
                state = string.Empty;
                return;
            }

            List<Room> roomLists = new List<Room>();
            Util.getInst().Log("roomLists bfore = " + roomLists.Count);

            // Collects at most 32 candidates that pass the table filter, have a free seat and have
            // not started. A four- or three-seat room replaces slot 0 and ends the scan. Traced:
            // rooms A and B with 2 seats, then C with 4, give [C, B].
            foreach (Room r in Main.getInst().smartFox.RoomList)
            {
                if (roomLists.Count >= 32)
                {
                    break;
                }

                if (tableHandler.shouldRoomBeAdded(r) && r.UserCount < r.MaxUsers)
                {
                    if (r.GetVariable(ReservedRoomVariables.RV_GAME_STARTED).GetBoolValue() == true)
                    {
                        continue;
                    }
                    if (r.MaxUsers == 4)
                    {
                        if (roomLists.Count > 0)
                        {
                            roomLists[0] = r;
                        }
                        else
                        {
                            roomLists.Add(r);
                        }
                        break;
                    }
                    else if (r.MaxUsers == 3)
                    {
                        if (roomLists.Count > 0)
                        {
                            roomLists[0] = r;
                        }
                        else
                        {
                            roomLists.Add(r);
                        }
                        break;
                    }
                    else
                    {
                        roomLists.Add(r);
                    }
                }
            }

            Util.getInst().Log("roomLists after = " + roomLists.Count);
            MatchExpression expr = new MatchExpression(RoomProperties.IS_GAME, BoolMatch.EQUALS, true)
                .And(RoomProperties.HAS_FREE_PLAYER_SLOTS, BoolMatch.EQUALS, true);

            // The join error listener is swapped, so a failed quick join shows the auto-join
            // message; the handler stays swapped after this call.
            Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_JOIN_ERROR, roomOnJoinError);
            Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, roomOnGameAutoJoinError);
            // QuickJoinGameRequest asks the server to seat the user in one of the listed rooms
            // that is a game with free player slots, leaving the last joined room.
            Main.getInst().smartFox.Send(new QuickJoinGameRequest(
                expr,
                roomLists,
                Main.getInst().smartFox.LastJoinedRoom
                ));

            loadingTrans.gameObject.SetActive(true);
        }

        public void Amateur_btnClicked()
        {
			// Switches to the amateur tier unless it is already chosen. A player whose stat
			// variable shows credit of at least 20 times the first professional bet, together with
			// a level of PROFESSIONAL_LEVEL or more, is turned away. The unsubscribe is sent with
			// the old group id before gameType changes, and the new group is subscribed after.
			if (Main.getInst ().gameType == GameType.GAPLEAMATEUR)
			{
				return;
			}

			User user = Main.getInst ().player.user;
			if (user != null && user.ContainsVariable ("stat")) {
				int level;
				long credit;
				
				ISFSObject stat = user.GetVariable("stat").GetSFSObjectValue();
				
				credit = stat.GetLong("credit");
				level = stat.GetShort("level");
				
				if (credit >= RoomGroup.betProfessional[0]*20 && level >= PROFESSIONAL_LEVEL)
				{
					Util.inst.showDialog(2, dialog, "Your level and resource is too powerful against Amateur players",
						null,
						null);
					return;
					
				}
			}
			loadingTrans.gameObject.SetActive (true);
			Main.getInst().smartFox.Send(new UnsubscribeRoomGroupRequest(Main.getInst().gameType.groupId));
			Main.getInst().gameType = GameType.GAPLEAMATEUR;
			// A tier change joins the tier's lobby, never a table, even when a request that set
			// click_JoinRoom got no join; it also ends a tournament choice. Pro and WC do the same.
			click_JoinRoom = false;
			TournamentData.selected = false;
			tableHandler.reset ();
			sfSubscribeRoomGroup ();
		}
		public void Pro_btnClicked(){
			// The same switch for the professional tier, gated only by player.level against
			// PROFESSIONAL_LEVEL.
			if (Main.getInst ().gameType == GameType.GAPLEPROFESSIONAL)
			{
				return;
			}
			if (Main.getInst ().player.level >= PROFESSIONAL_LEVEL){
				loadingTrans.gameObject.SetActive (true);
					Main.getInst().smartFox.Send(new UnsubscribeRoomGroupRequest(Main.getInst().gameType.groupId));
				Main.getInst().gameType = GameType.GAPLEPROFESSIONAL;
				click_JoinRoom = false;
				TournamentData.selected = false;
				tableHandler.reset();
				
				sfSubscribeRoomGroup();
			} else {
				Util.inst.showDialog(2, dialog, "Reach level " + PROFESSIONAL_LEVEL + " to get access to Professional Room",
                    null,
                    null);
			}
		}
		public void WC_btnClicked(){
			// The same switch for the world class tier, gated by player.level against
			// WORLDCLASS_LEVEL.
			if (Main.getInst ().gameType == GameType.GAPLEWORLDCLASS)
			{
				return;
			}

				if (Main.getInst ().player.level >= WORLDCLASS_LEVEL){
					loadingTrans.gameObject.SetActive (true);
						Main.getInst().smartFox.Send(new UnsubscribeRoomGroupRequest(Main.getInst().gameType.groupId));
					Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
					click_JoinRoom = false;
					TournamentData.selected = false;
					tableHandler.reset();
					
					sfSubscribeRoomGroup();
				} else {
					Util.inst.showDialog(2, dialog, "Reach level " + WORLDCLASS_LEVEL + " to get access to World Class Room",
                        null,
                        null);
				}
		}

        public void btnTournamentClick(bool isFirst = false)
        {
            Util.getInst().Log("btnTournamentClick");
            // Sends the join for the running tournament with the current room; isFirstTime is true
            // only when the call comes from the entry-fee confirmation. The reply returns as
            // "tournament.join" to sfTournamentJoin. Without an active tournament id, nothing is
            // sent.
            if (TournamentData.active && TournamentData.id != 0)
            {
                SFSObject obj = new SFSObject();
                obj.PutInt("id", TournamentData.id);
                obj.PutBool("isFirstTime", isFirst);

                Main.getInst().smartFox.Send(new ExtensionRequest("tournament.join", obj, Main.getInst().currentRoom));
                Util.getInst().Log("active!!");
                click_JoinRoom = true;
            }
            else
            {
                Util.getInst().Log("not active!!");
            }
        }

        public void sfTournamentJoin(BaseEvent e)
        { 

            SFSObject dataObj = e.Params["params"] as SFSObject;
            // Result 0 marks the tournament selected and, for type 1, switches to the tournament
            // game type and subscribes to its group; groupOnSubscribe then calls
            // createOrJoinTournamentRoom. Result 2 asks the player to pay the ticket entry and, on
            // OK, repeats the join with isFirstTime true. Any other result hides the overlay and
            // shows its message.
            int code = dataObj.GetByte("result");

            if (code != 0)
            {
                loadingTrans.gameObject.SetActive(false);
            }

            if (code == 0)
            {
                TournamentData.selected = true;
                if (TournamentData.type == 1)
                {
					Main.getInst().gameType = GameType.TR_GAPLE;
					sfSubscribeRoomGroup();
					Util.getInst().Log("tournament join!");
                }
            }
            else if (code == 1)
            {
                Util.inst.showDialog(2, dialog, "No tournament is running, or current tournament has been closed", null, null);
            }
            else if (code == 2)
            {
                Util.inst.showDialog(5, dialog, "Are you sure you want to enter?\n You will spend " + Util.getInst().textFormaterWithNumber(TournamentData.credit) + " ticket to join and get 3 chances",
			                    new DelOk(joinTournamentConfirm),

			                    null);
            }
            else if (code == 3)
            {
                Util.inst.showDialog(2, dialog, "No tournament is running, or current tournament has been closed, or something has gone wrong in the server", null, null);
            }
            else if (code == 4)
            {
                Util.inst.showDialog(2, dialog, "You need at least " + Util.inst.textFormaterWithNumber(TournamentData.credit) + " ticket to join",
			            null,
			            null);
            }
            else if (code == 99)
            {
                Util.inst.showDialog(2, dialog, "server error, code: 99",
                    null,
                    null);
            }
            else
            {
                Util.inst.showDialog(2, dialog, "server error, unknown",
                    null,
                    null);
            }
        }

        private void joinTournamentConfirm()
        {
            btnTournamentClick(true);
        }

        private void createOrJoinTournamentRoom()
        {
			// Joins the first room in RoomList that is not playing, has bet 1 and no password. A
			// room without isPlaying counts as not playing, and one without a bet is passed over.
			// Traced: a playing bet-1 room is skipped, and a free bet-1 room behind it is joined
			// as a player. With none found, CreateRoomTournament makes one.
			Main.getInst().gameType = GameType.TR_GAPLE;
            int bet = 0;
            bool foundRoom = false;
            Room foundR = null;

            foreach (Room r in Main.getInst().smartFox.RoomList)
            {
                if (r.ContainsVariable("isPlaying") && r.GetVariable("isPlaying").GetBoolValue())
                {
                    continue;
                }
                if (r.ContainsVariable("bet"))
                {
                    bet = r.GetVariable("bet").GetIntValue();
					if ((bet == 1) && r.IsPasswordProtected == false)
                    {
                        foundRoom = true;
                        foundR = r;
                        break;
                    }
                }
            }

            if (foundRoom)
            {
                Main.getInst().smartFox.Send(new JoinRoomRequest(foundR.Id, null, Main.getInst().smartFox.LastJoinedRoom?.Id, false));
            }
            else
            {
                CreateRoomTournament();
            }
        }

        public void CreateRoomTournament()
        {
			// Creates a public four-seat room with bet 1, the value createOrJoinTournamentRoom
			// searches for, so later tournament players find it. Names come from the non-amateur
			// pool, and the extension from the current game type, which is TR_GAPLE when reached
			// through createOrJoinTournamentRoom.
			bool privateRoom = false;
            string pass = string.Empty;
            int userSize = 4;
			
			int bet;
            bool amateurRoom = false;

            createRoomName = getRandomName(amateurRoom);
            if (createRoomName == string.Empty)
            {
                Util.inst.showDialog(2, dialog, "Room name cannot be empty",
                    null,
                    null);
                return;
            }
            RoomPermissions rp = new RoomPermissions();
            RoomExtension re;
            SFSGameSettings settings = new SFSGameSettings(createRoomName);
            re = new RoomExtension("fenbevan", Main.getInst().gameType.extension);

			Util.getInst().Log("extension info: class " + Main.getInst().gameType.extension);
			
			
            Util.getInst().Log("userSize " + userSize);
            rp.AllowNameChange = false;
            rp.AllowPasswordStateChange = false;
            rp.AllowResizing = false;
            rp.AllowPublicMessages = true;

            settings.GroupId = Main.getInst().gameType.groupId;
            settings.IsGame = true;
            settings.MaxUsers = (short)userSize;
            settings.Password = pass;
            settings.Permissions = rp;
            settings.Extension = re;
            settings.MaxSpectators = (short)1000;
            settings.LeaveLastJoinedRoom = true;
            RoomEvents evts = new RoomEvents();
            evts.AllowUserCountChange = true;
            evts.AllowUserEnter = true;
            evts.AllowUserExit = true;
            evts.AllowUserVariablesUpdate = true;
            settings.Events = evts;
            settings.IsPublic = true;
            settings.MinPlayersToStartGame = userSize;
            settings.NotifyGameStarted = true;
			
            if (!settings.IsPublic)
            {
                settings.InvitedPlayers = new List<object>() { Main.getInst().player };
                settings.PlayerMatchExpression = new MatchExpression("BestScore", NumberMatch.GREATER_THAN, 100);
                settings.SearchableRooms = new List<string>() { Main.getInst().gameType.groupId, Main.getInst().gameType.lobby, "lobby" };
                settings.Password = "abcdefghijklmn";
            }

            if (privateRoom)
            {
                settings.Password = "abcdefghijklmn";
            }

            RoomVariable rv1 = new SFSRoomVariable("isPlaying", false);
            rv1.IsPersistent = true;
			
			bet = 1;
            RoomVariable rv2 = new SFSRoomVariable("bet", bet);
            rv2.IsPersistent = true;

            if (TournamentData.active && TournamentData.selected)
            {
                RoomVariable rv3 = new SFSRoomVariable("tournamentID", TournamentData.id);
                settings.Variables = new List<RoomVariable>() { rv1, rv2, rv3 };
            }
            else
            {
                settings.Variables = new List<RoomVariable>() { rv1, rv2 };
            }

            Main.getInst ().smartFox.Send(new CreateSFSGameRequest(settings));
            state = ST_JOIN_ROOM;
            loadingTrans.gameObject.SetActive(true);
            loadingTrans.GetComponentInChildren<Text>().text = "Creating room, please wait...";
        }

        public void ValuePotion()
        {
            // Opens the interstitial and covers the screen until one of the two handlers below
            // removes the overlay.
            ValuePotionManager.OpenInterstitial("main_menu");
            loadingTrans.gameObject.SetActive(true);

            // Removed first, so a repeated call keeps a single subscription.
            ValuePotionManager.OnFailToOpenInterstitial -= OnFailToOpenInterstitialHandler;
            ValuePotionManager.OnCloseInterstitial -= OnCloseInterstitialHandler;
            ValuePotionManager.OnFailToOpenInterstitial += OnFailToOpenInterstitialHandler;
            ValuePotionManager.OnCloseInterstitial += OnCloseInterstitialHandler;
        }

        public void OnCloseInterstitialHandler(string location)
        {
            loadingTrans.gameObject.SetActive(false);
        }

        public void OnFailToOpenInterstitialHandler(string placement, string errorMessage)
        {
            // Both handlers remove the overlay that ValuePotion raised; this one also logs and
            // shows the error text.
            loadingTrans.gameObject.SetActive(false);

            Util.getInst().Log("ora iso di cache ADS e NDES!!!! " + placement + " karena " + errorMessage);

            Util.inst.showDialog(2, dialog, "karena " + errorMessage,
                null,
                null);
        }
        //=========================================================================

        public void FB_LoginIntegrate()
        {
            // Initialises the Facebook SDK; Integrate runs when initialisation completes.
            FB.Init(Integrate, null, null);
        }
        // Facebook
        public void Integrate()
        {
            Util.getInst().Log("fb initialized, status: " + FB.IsLoggedIn);
            // Already logged in goes straight to the profile request; otherwise a login with no
            // extra permissions comes first, and onIntegrateLoggedIn continues from there.
            if (!FB.IsLoggedIn)
            {
				FB.Login(string.Empty, onIntegrateLoggedIn);
            }
            else
            {
                FB.API("/v2.5/me?fields=name,gender", HttpMethod.GET, onIntegrateAPIMe, null);
            }
        }

        private void onIntegrateLoggedIn(FBResult result)
        {
            // The login result text is parsed as JSON, and its is_logged_in flag decides between
            // the profile request and a failure dialog.
            LitJson.JsonData js = LitJson.JsonMapper.ToObject(result.Text);

            if ((bool)js["is_logged_in"])
            {
                FB.API("/v2.5/me?fields=name,gender", HttpMethod.GET, onIntegrateAPIMe, null);
            }else{
                Util.inst.showDialog(2, dialog, "Login Facebook Failed", null, null);
            }
        }

        private void onIntegrateAPIMe(FBResult result)
        {
            // Stores the Facebook id, name, gender, token and, when present, birthday in Main,
            // passes birthday and gender to ValuePotionManager, and saves isRemember2 so Start
            // relinks on later first entries. fbUserBirth keeps its previous value when the reply
            // has no birthday.
            LitJson.JsonData js = LitJson.JsonMapper.ToObject(result.Text);
            Util.getInst().Log("fb api on me result");
            Util.getInst().Log("text result: " + result.Text);
            Util.getInst().Log(string.Empty + js["id"]);
            Util.getInst().Log(string.Empty + js["name"]);
            Main.getInst().fbAccessToken = FB.AccessToken;
            Main.getInst().fbUserName = (string)js["name"];
            Main.getInst().fbUserId = (string)js["id"];
            Main.getInst().finishLoading = true;
            
            Main.getInst().fbUserGender = js["gender"].ToString();

            if (JsonDataContainsKey(js, "birthday"))
            {
                Main.getInst().fbUserBirth = js["birthday"].ToString();
            }
            
            if(!string.Equals(Main.getInst().fbUserBirth,string.Empty))
            {
				ValuePotionManager.SetUserBirth(string.Empty + Main.getInst().fbUserBirth);
            }

            string gender1 = string.Empty;
            // Only "male" maps to "M"; any other gender value maps to "F".
            if(string.Equals(Main.getInst().fbUserGender,"male"))
            {
                gender1 = "M";
            }
            else
            {
                gender1 = "F";
            }
            ValuePotionManager.SetUserGender(gender1);

            Main.getInst().settings.isRemember2 = true;
            Main.getInst().settings.Save();
            FB_btn.interactable = false;

            Util.getInst().showDialog(2, dialog, "You're Loged In on Facebook as : " + Main.getInst().fbUserName, new DelOk(check_InviteBonus), null);
        }
        private void check_InviteBonus()
        {
            // Runs on OK of the login dialog. When an invite bonus is pending, it opens the
            // invitation panel once and clears the flag.
            if(Main.getInst().isInviteBonus)
            {
				Main.getInst().Game_State = (int)GAME_STATE.STATE_INVITE;

                Main.getInst().adsHandler.HideBanner();
                Main.getInst().adsHandler.DestroyBanner();

                Main.getInst().adsHandler.RequestBanner();
                Main.getInst().adsHandler.ShowBanner();


                invitationTrans.gameObject.SetActive(true);
                GetComponent<Invite>().FriendTo_InviteOpened();
                Main.getInst().isInviteBonus = false;
                loadingTrans.gameObject.SetActive(true);
            }
        }
        public static bool JsonDataContainsKey(LitJson.JsonData data, string key)
        {
            // Returns false for null data, non-object JSON or data that does not cast to
            // IDictionary, so a missing key never throws; LitJson's JsonData implements
            // IDictionary.
            bool ret = false;

            if (data == null)
            {
                return ret;
            }

            if (!data.IsObject)
            {
                return ret;
            }

            IDictionary dictionary = data as IDictionary;

            if (dictionary == null)
            {
                return ret;
            }

            if (dictionary.Contains(key))
            {
                ret = true;
            }

            return ret;
        }

        public void watchVideo()
        {
            // Checks for a video before asking; with none, only the "try again" dialog shows.
            if (!Main.getInst().adsHandler.isVideoAvailable())
            {
                Util.inst.showDialog(2, dialog, "No Video Available for Now\nPlease Try Again Later",
                    null,
                    null);
                return;
            }
            Util.inst.showDialog(5, dialog, "Watch a video to earn free chips?",
                new DelOk(doWatchVideo),
                null);
        }

        private void doWatchVideo()
        {
            // Only sets the flag and the two callbacks. Update plays the video once the ads
            // handler has one, and addCoin or showErrorDialog ends the flow.
            Main.getInst().isShowVideoAds = true;
            Main.getInst().adsHandler.doFunctionCloseVideo = addCoin;
            Main.getInst().adsHandler.doFunctionErrorVideo = showErrorDialog;
        }

        public void addCoin(string name, int amount)
        {
            loadingTrans.gameObject.SetActive(false);
            Util.inst.showDialog(2, dialog, "You got " + amount + " " + name + "!",
                null,
                null);
            // Both callbacks are cleared so a later video cannot call them again, and the server
            // is told the reward name and amount through fenbevan.watch_video.
            Main.getInst().adsHandler.doFunctionCloseVideo = null;
            Main.getInst().adsHandler.doFunctionErrorVideo = null;

            SFSObject obj = new SFSObject();
            obj.PutInt("amount", amount);
			obj.PutUtfString("name",name);
            Main.getInst().smartFox.Send(new ExtensionRequest("fenbevan.watch_video", obj));
        }
        public void showErrorDialog()
        {
            loadingTrans.gameObject.SetActive(false);
            Util.inst.showDialog(2, dialog, "There is a problem in our server, please try again later", null, null);
            // The error path clears the same two callbacks as addCoin, without reporting anything
            // to the server.
            Main.getInst().adsHandler.doFunctionCloseVideo = null;
            Main.getInst().adsHandler.doFunctionErrorVideo = null;
        }

		public void JoinRoom_OnBet(int index,int type)
		{
            // Maps a bet button to a game type and bet, then subscribes to that type's group.
            // click_JoinRoom makes groupOnSubscribe, or groupOnSubscribeError for an
            // already-subscribed group, go on to on_Room_Clicked, and clearing
            // TournamentData.selected keeps groupOnSubscribe off the tournament path.
            // roomGroupCurrent is taken before gameType changes, so it holds the previous group.
            Bet_Selected = index;
			roomGroupCurrent = Main.getInst().gameType.groupId;
			loadingTrans.gameObject.SetActive(true);
			state = ST_GROUP;
            
            // Coin indices 0 to 3 are amateur, 4 to 7 professional and 8 to 11 world class, each
            // taking its position within its own list. Traced: index 5 gives betProfessional[1]
            // and GAPLEPROFESSIONAL. An index outside the cases leaves Bet_Selected equal to the
            // index and gameType unchanged.
            if (type == 0)
            {
                switch (index)
                {
                    case 0:
                        Bet_Selected = RoomGroup.betAmateur[0];
                        Main.getInst().gameType = GameType.GAPLEAMATEUR;
                        break;

                    case 1:
                        Bet_Selected = RoomGroup.betAmateur[1];
                        Main.getInst().gameType = GameType.GAPLEAMATEUR;
                        break;

                    case 2:
                        Bet_Selected = RoomGroup.betAmateur[2];
                        Main.getInst().gameType = GameType.GAPLEAMATEUR;
                        break;

                    case 3:
                        Bet_Selected = RoomGroup.betAmateur[3];
                        Main.getInst().gameType = GameType.GAPLEAMATEUR;
                        break;

                    case 4:
                        Bet_Selected = RoomGroup.betProfessional[0];
                        Main.getInst().gameType = GameType.GAPLEPROFESSIONAL;
                        break;

                    case 5:
                        Bet_Selected = RoomGroup.betProfessional[1];
                        Main.getInst().gameType = GameType.GAPLEPROFESSIONAL;
                        break;

                    case 6:
                        Bet_Selected = RoomGroup.betProfessional[2];
                        Main.getInst().gameType = GameType.GAPLEPROFESSIONAL;
                        break;

                    case 7:
                        Bet_Selected = RoomGroup.betProfessional[3];
                        Main.getInst().gameType = GameType.GAPLEPROFESSIONAL;
                        break;

                    case 8:
                        Bet_Selected = RoomGroup.betWorldClass[0];
                        Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
                        break;

                    case 9:
                        Bet_Selected = RoomGroup.betWorldClass[1];
                        Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
                        break;

                    case 10:
                        Bet_Selected = RoomGroup.betWorldClass[2];
                        Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
                        break;

                    case 11:
                        Bet_Selected = RoomGroup.betWorldClass[3];
                        Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
                        break;
                }
            }
            else
            {
                // Diamond indices 0 to 3 take betDiamond at the same position, and all of them use
                // the GAPLEWORLDCLASS game type.
                switch (index)
                {
                    case 0:
                        Bet_Selected = RoomGroup.betDiamond[0];
                        Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
                        break;

                    case 1:
                        Bet_Selected = RoomGroup.betDiamond[1];
                        Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
                        break;

                    case 2:
                        Bet_Selected = RoomGroup.betDiamond[2];
                        Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
                        break;

                    case 3:
                        Bet_Selected = RoomGroup.betDiamond[3];
                        Main.getInst().gameType = GameType.GAPLEWORLDCLASS;
                        break;
                }
            }

			Util.getInst().Log("Subscribe group: sending request");
            GetComponent<Sound_Engine>().eventPlay("sfx/sfx_click");
            Main.getInst().smartFox.Send(new SubscribeRoomGroupRequest(Main.getInst().gameType.groupId));

            click_JoinRoom = true;
            TournamentData.selected = false;

		}

		public void on_Room_Clicked()
		{
            // Seats the user at a table whose bet variable equals Bet_Selected, or creates one.
            // With an empty RoomList, or no matching room with a free seat and an unstarted game,
            // autoCreateRoomGapleBet makes a room with that bet. Candidate collection and the
            // quick join work as in btnPlayNowClick, with the bet test in place of the table
            // filter.
            state = ST_AUTO_JOIN;
            Util.getInst().Log("smartfox roomlist == " + Main.getInst().smartFox.RoomList.Count);
            Main.getInst().Game_State = (int)GAME_STATE.STATE_INGAME;

            if (Main.getInst().smartFox.RoomList.Count < 1)
            {
                autoCreateRoomGapleBet(Bet_Selected);
                state = string.Empty;
                return;
            }

            List<Room> roomLists = new List<Room>();

            foreach (Room r in Main.getInst().smartFox.RoomList)
            {
                if (roomLists.Count >= 32)
                {
                    break;
                }

                if (getBet(r) == Bet_Selected && r.UserCount < r.MaxUsers)
                {
                    if (r.GetVariable(ReservedRoomVariables.RV_GAME_STARTED).GetBoolValue() == true)
                    {
                        continue;
                    }
                    if (r.MaxUsers == 4)
                    {
                        if (roomLists.Count > 0)
                        {
                            roomLists[0] = r;
                        }
                        else
                        {
                            roomLists.Add(r);
                        }
                        break;
                    }
                    else if (r.MaxUsers == 3)
                    {
                        if (roomLists.Count > 0)
                        {
                            roomLists[0] = r;
                        }
                        else
                        {
                            roomLists.Add(r);
                        }
                        break;
                    }
                    else
                    {
                        roomLists.Add(r);
                    }
                }
            }

            Util.getInst().Log("roomLists bfore = " + roomLists.Count);

            if (roomLists.Count > 0)
            {
                MatchExpression expr = new MatchExpression(RoomProperties.IS_GAME, BoolMatch.EQUALS, true)
                    .And(RoomProperties.HAS_FREE_PLAYER_SLOTS, BoolMatch.EQUALS, true);

                Main.getInst().smartFox.RemoveEventListener(SFSEvent.ROOM_JOIN_ERROR, roomOnJoinError);
                Main.getInst().smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, roomOnGameAutoJoinError);
                Main.getInst().smartFox.Send(new QuickJoinGameRequest(
                    expr,
                    roomLists,
                    Main.getInst().smartFox.LastJoinedRoom
                    ));

                loadingTrans.gameObject.SetActive(true);
            }else{
                autoCreateRoomGapleBet(Bet_Selected);
                state = string.Empty;
            }
		}
        private int getBet(Room room){
            // Rooms without a bet variable report 0, so they match only when Bet_Selected is 0.
            if (room.ContainsVariable("bet"))
            {
                return room.GetVariable("bet").GetIntValue();
            }

            return 0;
        }
        public void autoCreateRoomGapleBet(int bet)
        {
            // Creates a four-seat public room carrying the given bet. privateRoom is true, so the
            // room gets a password while IsPublic stays true.
            bool privateRoom = true;
            string pass = string.Empty;
            int userSize = 4;

            bool amateurRoom = false;
            if (Main.getInst().gameType == GameType.GAPLEAMATEUR)
            {
                amateurRoom = true;
            }
            else
            {
                amateurRoom = false;
            }

            createRoomName = getRandomName(amateurRoom);
            if (createRoomName == string.Empty)
            {
                Util.inst.showDialog(2, dialog, "Room name cannot be empty",
                    null, null);
                return;
            }
            RoomPermissions rp = new RoomPermissions();
            RoomExtension re;

            SFSGameSettings settings = new SFSGameSettings(createRoomName);

            // Under the diamond extension, a bet above 1000 switches the room to the big-bet
            // extension: 5000 does, 1000 does not. The log below still prints the game type's
            // extension.
            if (Main.getInst ().gameType.extension=="com.fenbevan.room.gaple.RoomDiamondExtension" && bet > 1000) {
                re = new RoomExtension("fenbevan", "com.fenbevan.room.gaple.RoomBigBetExtension");
            } else {
                re = new RoomExtension("fenbevan", Main.getInst ().gameType.extension);
            }

            Util.getInst().Log("extension info: class " + Main.getInst().gameType.extension);

            Util.getInst().Log("userSize " + userSize);
            rp.AllowNameChange = false;
            rp.AllowPasswordStateChange = false;
            rp.AllowResizing = false;
            rp.AllowPublicMessages = true;

            settings.GroupId = Main.getInst().gameType.groupId;
            settings.IsGame = true;
            settings.MaxUsers = (short)userSize;
            settings.Password = pass;
            settings.Permissions = rp;
            settings.Extension = re;
            settings.MaxSpectators = (short)1000;
            settings.LeaveLastJoinedRoom = true;
            RoomEvents evts = new RoomEvents();
            evts.AllowUserCountChange = true;
            evts.AllowUserEnter = true;
            evts.AllowUserExit = true;
            evts.AllowUserVariablesUpdate = true;
            settings.Events = evts;
            settings.IsPublic = true;
            settings.MinPlayersToStartGame = userSize;
            settings.NotifyGameStarted = true;

            if (!settings.IsPublic)
            {
                settings.InvitedPlayers = new List<object>() { Main.getInst().player };
                settings.PlayerMatchExpression = new MatchExpression("BestScore", NumberMatch.GREATER_THAN, 100);
                settings.SearchableRooms = new List<string>() { Main.getInst().gameType.groupId, Main.getInst().gameType.lobby, "lobby" };
                settings.Password = "abcdefghijklmn";
            }

            if (privateRoom)
            {
                settings.Password = "abcdefghijklmn";
            }

            RoomVariable rv1 = new SFSRoomVariable("isPlaying", false);
            rv1.IsPersistent = true;
            
            Util.getInst().Log("bet = " + bet);
            RoomVariable rv2 = new SFSRoomVariable("bet", bet);
            rv2.IsPersistent = true;

            if (TournamentData.active && TournamentData.selected)
            {
                RoomVariable rv3 = new SFSRoomVariable("tournamentID", TournamentData.id);
                settings.Variables = new List<RoomVariable>() { rv1, rv2, rv3 };
            }
            else
            {
                settings.Variables = new List<RoomVariable>() { rv1, rv2 };
            }

            Main.getInst().smartFox.Send(new CreateSFSGameRequest(settings));
            state = ST_JOIN_ROOM;
            loadingTrans.gameObject.SetActive(true);
            loadingTrans.GetComponentInChildren<Text>().text = "Creating room, please wait...";
        }

        public void onBuddyError(BaseEvent evt)
		{
			// Buddy errors are only logged.
			Util.inst.Log("The following error occurred in the buddy list system: " + evt.Params["errorMessage"]);
		}
		
		public void onBuddyListInit(BaseEvent evt)
		{
			// Sets the player's name as buddy nickname when none is set, goes online when offline,
			// and stores the client's buddy list in Main the first time only.
			if (Main.getInst().smartFox.BuddyManager.MyNickName == null)
			{
				List<BuddyVariable> vars = new List<BuddyVariable>();
				BuddyVariable var = new SFSBuddyVariable(ReservedBuddyVariables.BV_NICKNAME, Main.getInst().player.name);
				vars.Add(var);
				Main.getInst().smartFox.Send(new SetBuddyVariablesRequest(vars));
			}
			if (!Main.getInst().smartFox.BuddyManager.MyOnlineState)
			{
				Main.getInst().smartFox.Send(new GoOnlineRequest(true));
			}

			if (Main.getInst().myBuddyList == null) {
				Main.getInst().myBuddyList = new List<Buddy>();
				Main.getInst().myBuddyList = Main.getInst().smartFox.BuddyManager.BuddyList;	
			}

		}
		
		public void onBuddyListUpdate(BaseEvent evt)
		{
			// These buddy handlers only set Main.buddyPage_reset; none of them reads its event.
			Main.getInst().buddyPage_reset = true;
		}
		
		public void onBuddyAdd(BaseEvent e){
			Main.getInst().buddyPage_reset = true;
		}
		
		public void onBuddyRemove(BaseEvent e){
			Main.getInst().buddyPage_reset = true;
		}
		
		public void onBuddyBlock(BaseEvent e){
			Main.getInst().buddyPage_reset = true;
		}
		
		public void onBuddyMessage(BaseEvent evt)
		{
			bool isItMe = (bool)evt.Params["isItMe"];
			Buddy sender = (Buddy)evt.Params["buddy"];
			string message = (string)evt.Params["message"];
			
			Buddy buddy;
			if (isItMe)
			{
				// For the user's own messages the buddy is found by the "recipient" key. The
				// fenbevan.send_c handler puts that key in the message data.
				string recipientName = (evt.Params["data"] as ISFSObject).GetUtfString("recipient");
				buddy = Main.getInst().smartFox.BuddyManager.GetBuddyByName(recipientName);
			}
			else
			{
				buddy = sender;
			}
			
			if (buddy != null)
			{
				// The chat record is looked up by nickname and created when missing, and its buddy
				// and name are refreshed on every message.
				Buddy_Chat chat = getChatTab(buddy);
				if (chat == null)
				{
					chat = new Buddy_Chat(buddy);
					// A new chat is added to BuddyChat_msg, which is started when there is none yet.
					if (Main.getInst().BuddyChat_msg == null)
					{
						Main.getInst().BuddyChat_msg = new List<Buddy_Chat>();
					}
					Main.getInst().BuddyChat_msg.Add(chat);
				}
				chat._buddy = buddy;
				chat.name = buddy.NickName;
				// custom message to the chat dialog box
				string msg = (isItMe ? "<color=#1eff1e>You : </color>" : 
				              "<color=#FF8112>" + buddy.NickName + " : </color>") + message;
				
				// Lines are joined with a newline, except the first line of a chat.
				if (String.Equals(chat.chat, String.Empty))
				{
					chat.chat = chat.chat + msg;
				}
				else
				{
					chat.chat = chat.chat + '\n' + msg;
				}

			}
            // A message while the buddy tab is hidden starts its blink. The sender, or the
            // recipient of the user's own message, becomes the selected buddy.
            if (!Buddy_Tab.gameObject.activeSelf)
            {
                friend_bling = true;
            }
				Buddy_Tab.GetComponent<BuddyLists>().buddy_selected = buddy;
			Main.getInst().buddyPage_reset = true;
		}

		public void Open_Buddy(){
			// Opening the tab resets its list and stops the buddy blink.
			Buddy_Tab.gameObject.SetActive (true);
			Buddy_Tab.GetComponent<BuddyLists> ().reset ();

			if (friend_bling) {
				buddy_blink.overrideSprite = null;
				friend_bling = false;
		}
	}

        public Buddy_Chat getChatTab(Buddy buddy)
        {
            // Returns the first chat whose buddy nickname equals the given buddy's, or null when
            // Main has no chat list or none match.
            if (Main.getInst().BuddyChat_msg != null) { 
                foreach (Buddy_Chat chat in Main.getInst().BuddyChat_msg)
                {
                    if (String.Equals(chat._buddy.NickName, buddy.NickName))
                    {
                        return chat;
                    }
                }
            }

            return null;
        }
        
		public void Set_Diamond(){
            // Set_Diamond lays out the diamond bets and Set_Coin the twelve coin bets, each also
            // flipping which switch is clickable.
            set_room(1, room_count);
		}
		public void Set_Coin(){
            set_room(0, room_count);
		}

        public void checkNewClaimedQuest()
        {            
            // Sets quest_bling when any quest's progress reaches its amount. Progress is the ct of
            // the entry in the user's quest variable whose id_quest equals the quest's id, and 0
            // when there is no such entry. Traced: amount 5 with ct 5 is ready and ct 4 is not; a
            // quest with amount 0 is ready even with no entry.
            ISFSArray quest_list = Main.getInst().questList;
            User user = Main.getInst().player.user;
            ISFSArray quest_claimed;
            quest_claimed = user.GetVariable("quest").GetSFSArrayValue();
            for (int i = 0; i < quest_list.Size(); i++)
            {
                int quest_progress = 0;
                ISFSObject quest_single = quest_list.GetSFSObject(i);

                int quest_amount = quest_single.GetInt("amount");
                for (int j = 0; j < quest_claimed.Size(); j++)
                {
                    if (quest_claimed.GetSFSObject(j).GetLong("id_quest") == quest_single.GetLong("id"))
                    {
                        quest_progress = (int)quest_claimed.GetSFSObject(j).GetLong("ct");
                        break;
                    }
                }

                // A quest counts as ready once its progress reaches the required amount.
                if (quest_progress >= quest_amount)
                {
                    quest_bling = true;
                    break;
                }
            }
        }

    /// <summary>
    /// room_count must be filled before set_room runs, because set_room reads it by index. Set_Coin
    /// and Set_Diamond reuse this list, so they depend on a fenbevan.get_room reply having arrived
    /// first.
    /// </summary>
    private void set_Room_count(ISFSArray SfArr)
    {
        // A fresh list is built from every reply, and the coin view is shown whichever view was
        // open before.
        room_count = new List<int>();

        for (int i=0;i<SfArr.Size();i++)
        {
            room_count.Add(SfArr.GetInt(i));
        }
        set_room(0, room_count);
    }
}

}
