using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using objs;
using screen;
using screen.results;

namespace games.gameGaples
{
	/*
	 * The table: takes the game room's messages and drives SeatHandler, CardHandler and SeatAnimator
	 * (scene "games"; GameQiu adds the QiuQiu hand for scene "qiu").
	 *
	 * Tiles: one character each, CODES in the order 0-0, 0-1 .. 0-6, 1-1 .. 1-6, .. 6-6 (part 0 holds the
	 * smaller pip). Seats are zero-based.
	 *
	 * Sent to the room (ExtensionRequest with the game room):
	 *   gaple.sync         {}                       on entering: answer gaple.seats, and during a round
	 *                                               gaple.deal (to a seated user), gaple.play and gaple.turn
	 *   gaple.change_seat  {newPos:int}             take or change seat (SeatHandler)
	 *   gaple.put          {code:utf, side:int}     play a tile; side 0 adds it at the end of the chain
	 *                                               string, side 1 at its start
	 *   gaple.pass         {}                       no tile fits (sent by itself)
	 *   gaple.double_bet   {is_d:bool, win_d:long}  double-or-nothing taken (doubleBetScreen)
	 *   qiu.swap           {from:int, to:int}       two places of the QiuQiu hand swapped (CardHandlerQiu)
	 *   gaple.buy_myself, gaple.buy_other, gaple.equip_myself (ShopHandler, Invent_Tab)
	 *
	 * Taken (EXTENSION_RESPONSE: cmd {params}):
	 *   gaple.seats   {seats: array of {seat:int, id:int (user id in the room)}}  all seated players, after
	 *                 any change; answers gaple.sync and gaple.change_seat
	 *   gaple.deal    {cards:utf (my tiles, "" when not seated), count:int (tiles in each hand)}  a round starts
	 *   gaple.turn    {seat:int, time:int (ms)}  whose turn it is now
	 *   gaple.play    {seat:int, chain:utf, count:int}  after that seat played or passed: chain is two header
	 *                 characters (not read), the first tile's code, then every tile on the table from the
	 *                 start of the chain to its end (the first tile's part 0 faces the start); count is
	 *                 the tiles left in that seat's hand. A pass sends the chain unchanged.
	 *   gaple.result  {winner:int (seat), players: array of {seat:int, name:utf, win:long (below 0 lost),
	 *                 xp:int, cards:utf (tiles left, "-" for none), special:int (QiuQiu hand: an
	 *                 SFConstant.QQ_SPECIAL index, 99 none)}}
	 *   gaple.double  {win:bool, cards:utf (two codes, the bigger first), bet:int}  double-or-nothing offer
	 *                 to the winner after gaple.result
	 *   gaple.buy_myself {sender:utf, target_name:utf}  my purchase for myself done (to the buyer only)
 *   gaple.buy_other  {sender:utf, target_name:utf}  a gift bought at the table (to the whole room)
	 *   fenbevan.buy_item, fenbevan.buy_coin  a shop purchase made at the table (ShopHandler's congratulations)
	 *   qiu.deal      {cards:utf (four codes, "-" for a card not dealt yet)}  my QiuQiu hand (GameQiu)
	 * Public messages of the room go to the chat.
	 */
	public class Game : MonoBehaviour
	{
		public const string CODES = "abcdefghijklmnopqrstuvwxyzAB";
		public const int ST_WAIT = 1;
		public const int ST_PLAY = 2;
		public const int ST_RESULT = 3;
		protected const float DESK_X = 197f;
		protected const float DESK_HALF_WIDTH = 480f;
		protected const float TILE = 120f;

		public List<Transform> targetHelperCards = new List<Transform>();
		public RectTransform dialogTrans;
		public GameResult result;
		public doubleBetScreen doubleBet;
		public logGame_Text logGame;
		public Chat_TextHandler chat;
		public Wait wait;

		public int gameState { get; set; }
		public List<Player> playerHandlers { get; set; }
		public Transform centerCard { get; set; }
		public bool canNotMove { get; set; }

		protected SeatHandler seatHandler;
		protected CardHandler cardHandler;
		protected SeatAnimator seatAnimator;
		protected TaskCtr tasks = new TaskCtr();
		protected int turnSeat = -1;
		protected string lastChain = string.Empty;

		protected virtual void Awake()
		{
			gameState = ST_WAIT;
			playerHandlers = new List<Player>();
		}

		protected virtual void Start()
		{
			seatHandler = GetComponent<SeatHandler>();
			cardHandler = GetComponent<CardHandler>();
			seatAnimator = GetComponent<SeatAnimator>();
			Main.getInst().Screen_State = config.GAME_STATE.SCREEN_INGAME;
			Main.getInst().Game_State = config.GAME_STATE.STATE_INGAME;

			// the tile set, each tile made once and known by its code
			cardHandler.codes = new List<string>();
			foreach (char c in CODES)
			{
				cardHandler.codes.Add(c.ToString());
			}
			cardHandler.cardLists = new List<Transform>();
			cardHandler.cardCreate(cardHandler.cardLists);
			Main.getInst().player.cards = new List<Transform>();
			targetHelperCardInit();
			seatsRefresh();
			result.close();
			doubleBet.closeClick();
			// the interstitial that play now flagged (Lobby.btnPlayNowClick)
			if (Main.getInst().isGameInterstitialShow)
			{
				Main.getInst().isGameInterstitialShow = false;
				Main.getInst().adsHandler.ShowInterstitial();
			}

			Main.getInst().smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionResponse);
			Main.getInst().smartFox.AddEventListener(SFSEvent.PUBLIC_MESSAGE, sfOnPublicMessage);
			Main.getInst().smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, sfOnConnectionLost);
			Main.getInst().smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, sfOnUserVarUpdate);
			Main.getInst().smartFox.AddEventListener(SFSEvent.INVITATION_REPLY, sfOnInvitationReply);
			Main.getInst().smartFox.Send(new ExtensionRequest("gaple.sync", new SFSObject(), Main.getInst().currentRoom));
		}

		protected virtual void OnDestroy()
		{
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionResponse);
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.PUBLIC_MESSAGE, sfOnPublicMessage);
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.CONNECTION_LOST, sfOnConnectionLost);
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.USER_VARIABLES_UPDATE, sfOnUserVarUpdate);
			Main.getInst().smartFox.RemoveEventListener(SFSEvent.INVITATION_REPLY, sfOnInvitationReply);
		}

		protected virtual void Update()
		{
			Main.getInst().smartFox.ProcessEvents();
			Main.getInst().update();
			tasks.update();

			// seat pictures as they arrive
			foreach (Player player in playerHandlers)
			{
				if (player.shouldLoadImage())
				{
					StartCoroutine(player.loadPicture());
				}
				if (player.fbPicLoaded)
				{
					seatHandler.updateLoadingImage(player.seatIdx, player.picSprite);
				}
			}
		}

		//-------------------------------------------- buttons -------------------------------------

		// plays the idx-th tile of my hand on the first open end it fits
		public void playCard(int idx)
		{
			playCard(idx, -1);
		}

		// plays it on the chosen end (0 or 1: the tile dropped on that target helper), -1 the first that fits
		public void playCard(int idx, int end)
		{
			Player me = Main.getInst().player;
			if (!me.myTurn || idx < 0 || idx >= me.cards.Count) return;
			Card card = me.cards[idx].GetComponent<Card>();
			if (!card.mouseEnabled) return;

			int side = 0;
			if (centerCard != null)
			{
				side = -1;
				for (int i = 0; i < 2 && side == -1; i++)
				{
					if ((end < 0 || end == i) && card.getCardPart(targetHelperCards[i].GetComponent<TTargetCard>().value) != null)
					{
						side = i;
					}
				}
				if (side == -1) return;
			}
			turnEnd();
			ISFSObject data = new SFSObject();
			data.PutUtfString("code", card.code);
			data.PutInt("side", side);
			Main.getInst().smartFox.Send(new ExtensionRequest("gaple.put", data, Main.getInst().currentRoom));
		}

		// only when no tile fits
		public void pass()
		{
			if (!Main.getInst().player.myTurn || !canNotMove) return;
			turnEnd();
			Main.getInst().smartFox.Send(new ExtensionRequest("gaple.pass", new SFSObject(), Main.getInst().currentRoom));
		}

		public void btnBackClick()
		{
			Main.getInst().smartFox.Send(new LeaveRoomRequest(Main.getInst().currentRoom));
			// the lobby holds its tier's group: take back the one Lobby.gameShow gave up for the three gaple tiers;
			// the tournament group stays given up, as the lobby enters a tournament by subscribing it afresh
			config.GameType type = Main.getInst().gameType;
			if (type == config.GameType.GAPLEAMATEUR || type == config.GameType.GAPLEPROFESSIONAL || type == config.GameType.GAPLEWORLDCLASS)
			{
				Main.getInst().smartFox.Send(new SubscribeRoomGroupRequest(type.groupId));
			}
			Application.LoadLevel("lobby");
		}

		//-------------------------------------------- target helpers -------------------------------------

		// both ends empty: no tile on the table yet
		public void targetHelperCardInit()
		{
			foreach (Transform trans in targetHelperCards)
			{
				TTargetCard helper = trans.GetComponent<TTargetCard>();
				if (helper == null)
				{
					helper = trans.gameObject.AddComponent<TTargetCard>();
				}
				helper.card = null;
				helper.value = -1;
				helper.tailOrHead = string.Empty;
				helper.dir = 0;
			}
			centerCard = null;
		}

		// helper 0 grows from the centre tile's part 1 to the right, helper 1 from its part 0 to the left
		public void targetHelperUpdateForFirstCard()
		{
			Card center = centerCard.GetComponent<Card>();
			for (int i = 0; i < 2; i++)
			{
				TTargetCard helper = targetHelperCards[i].GetComponent<TTargetCard>();
				helper.card = centerCard;
				helper.tailOrHead = i == 0 ? Card.HEAD : Card.TAIL;
				helper.dir = i == 0 ? Card.KANAN : Card.KIRI;
				helper.value = center.cardParts[i == 0 ? 1 : 0].value;
				targetHelperMove(helper, centerCard.localPosition);
			}
		}

		// the end that got a tile moves on to it: the tile's free part is the value to match next
		public void targetHelperUpdateForNextCard()
		{
			for (int i = 0; i < 2; i++)
			{
				TTargetCard helper = targetHelperCards[i].GetComponent<TTargetCard>();
				Card end = helper.card.GetComponent<Card>();
				Card last = end.tailOrHead == Card.CENTER ? end.getLinkedCard(i == 0 ? 1 : 0) : end.getLinkedCard();
				if (last == end) continue;
				helper.card = last.transform;
				helper.value = last.cardParts[i == 0 ? 1 : 0].value;
				targetHelperMove(helper, last.transform.localPosition);
			}
		}

		public bool targetHelperMatchCardAndFlip(TTargetCard helper, Card card)
		{
			return helper.card.GetComponent<Card>().cardMatchAndFlip(card);
		}

		// next place one tile on from the end; at the desk's side the chain turns down (head) or up (tail)
		// for one tile and comes back the other way
		protected void targetHelperMove(TTargetCard helper, Vector3 from)
		{
			int dir = helper.dir;
			if (dir == Card.BAWAH || dir == Card.ATAS)
			{
				dir = from.x > DESK_X ? Card.KIRI : Card.KANAN;
			}
			else if (Mathf.Abs(from.x + dirStep(dir).x - DESK_X) > DESK_HALF_WIDTH)
			{
				dir = helper.tailOrHead == Card.HEAD ? Card.BAWAH : Card.ATAS;
			}
			helper.dir = dir;
			helper.transform.localPosition = from + dirStep(dir);
			// part 0 of a head tile and part 1 of a tail tile face the chain
			float angle = dir == Card.KANAN ? 90f : dir == Card.KIRI ? 270f : dir == Card.BAWAH ? 0f : 180f;
			if (helper.tailOrHead == Card.TAIL) angle += 180f;
			helper.transform.localEulerAngles = new Vector3(0f, 0f, angle % 360f);
		}

		protected Vector3 dirStep(int dir)
		{
			if (dir == Card.KANAN) return new Vector3(TILE, 0f, 0f);
			if (dir == Card.KIRI) return new Vector3(-TILE, 0f, 0f);
			if (dir == Card.BAWAH) return new Vector3(0f, -TILE, 0f);
			return new Vector3(0f, TILE, 0f);
		}

		//-------------------------------------------- game -------------------------------------

		public void otherUserPass()
		{
			Player player = playerGetFromSeat(turnSeat);
			if (player == null) return;
			player.seat.pass_txt.text = "PASS";
			player.seat.pass_txt.gameObject.SetActive(true);
			logGame.addInfo(player.name + " pass");
		}

		protected Player playerGetFromSeat(int seatIdx)
		{
			return playerHandlers.Find(p => p.seatIdx == seatIdx);
		}

		// my turn is over: tiles dark and the timer stopped
		protected void turnEnd()
		{
			Main.getInst().player.myTurn = false;
			seatAnimator.stop();
			cardHandler.cardHeldRemoveListener(Main.getInst().player.cards);
		}

		// the turn's time is nearly up: the first tile that fits goes, or a pass
		protected void turnTimeUp()
		{
			List<Transform> cards = Main.getInst().player.cards;
			for (int i = 0; i < cards.Count; i++)
			{
				if (!canNotMove && cards[i].GetComponent<Card>().mouseEnabled)
				{
					playCard(i);
					return;
				}
			}
			pass();
		}

		protected virtual void onCommand(string cmd, ISFSObject data)
		{
			if (cmd == "gaple.seats")
			{
				seatsUpdate(data.GetSFSArray("seats"));
			}
			else if (cmd == "gaple.deal")
			{
				deal(data.GetUtfString("cards"), data.GetInt("count"));
			}
			else if (cmd == "gaple.turn")
			{
				turn(data.GetInt("seat"), data.GetInt("time"));
			}
			else if (cmd == "gaple.play")
			{
				play(data.GetInt("seat"), data.GetUtfString("chain"), data.GetInt("count"));
			}
			else if (cmd == "gaple.result")
			{
				roundResult(data);
			}
			else if (cmd == "gaple.double")
			{
				doubleBet.cardPrefab = cardHandler.cardPrefab;
				doubleBet.doubleBetShow(data.GetBool("win"), data.GetUtfString("cards"), cardHandler.cardLists, data.GetInt("bet"));
			}
			else if (cmd == "gaple.buy_myself" || cmd == "fenbevan.buy_item")
			{
				seatHandler.shop_tab.GetComponent<ShopHandler>().Shop_Clicked();
			}
			else if (cmd == "fenbevan.buy_coin")
			{
				seatHandler.shop_tab.GetComponent<ShopHandler>().Coin_Clicked();
			}
			else if (cmd == "gaple.buy_other")
			{
				seatHandler.shop_tab.GetComponent<ShopHandler>().loadingTrans.gameObject.SetActive(false);
				logGame.addInfo(data.GetUtfString("sender") + " sent a gift to " + data.GetUtfString("target_name"));
			}
			else if (cmd == "gaple.get_invitee")
			{
				// the invite panel (Friends.btnInviteClick) lists who can be invited to this room
				GetComponent<screen.lobbies.Friends>().invite_respone(data.GetSFSArray("users"));
			}
		}

		protected void seatsUpdate(ISFSArray seats)
		{
			List<Player> old = playerHandlers;
			Player me = Main.getInst().player;
			me.seatIdx = -1;
			playerHandlers = new List<Player>();
			for (int i = 0; i < seats.Size(); i++)
			{
				ISFSObject obj = seats.GetSFSObject(i);
				User user = Main.getInst().currentRoom.GetUserById(obj.GetInt("id"));
				if (user == null) continue;
				Player player = user.IsItMe ? me : old.Find(p => p.user.Id == user.Id);
				if (player == null)
				{
					player = new Player();
					player.user = user;
					if (user.ContainsVariable("npc"))
					{
						StartCoroutine(player.changeAvatarNPC());
					}
					else
					{
						StartCoroutine(player.loadImageUrl());
					}
				}
				player.user = user;
				player.name = Util.inst.userGetFbName(user);
				player.seatIdx = obj.GetInt("seat");
				player.seatNumber = player.seatIdx + 1;
				player.seat = seatHandler.seats[player.seatIdx];
				if (user.ContainsVariable("stat"))
				{
					player.level = user.GetVariable("stat").GetSFSObjectValue().GetShort("level");
				}
				playerHandlers.Add(player);
			}
			Main.getInst().seatNumber = me.seatIdx + 1;
			seatsRefresh();
			seatHandler.loadingTrans.gameObject.SetActive(false);
		}

		protected void seatsRefresh()
		{
			for (int i = 0; i < seatHandler.seats.Count; i++)
			{
				Seat seat = seatHandler.seats[i];
				Player player = playerGetFromSeat(i);
				seat.occupied = player != null;
				seat.plus_icon.gameObject.SetActive(player == null);
				seat.name_txt.text = player != null ? player.name : string.Empty;
				seat.level_txt.text = player != null ? "Lv " + player.level : string.Empty;
				if (player == null)
				{
					seatHandler.resetImage(i);
					cardHandler.resetCardInhand(seat);
					seat.pass_txt.gameObject.SetActive(false);
				}
				else
				{
					seatHandler.setImage(false, i, player);
				}
			}
			bool seated = Main.getInst().player.seatIdx >= 0;
			wait.chooseYourSeat.gameObject.SetActive(!seated);
			wait.waitPlayer.gameObject.SetActive(seated && gameState != ST_PLAY);
		}

		protected void deal(string cards, int count)
		{
			Player me = Main.getInst().player;
			gameState = ST_PLAY;
			result.close();
			turnSeat = -1;
			lastChain = string.Empty;
			me.myTurn = false;
			cardHandler.cardContainerReset();
			targetHelperCardInit();
			cardHandler.cardHeldClearContainer();
			me.cards = new List<Transform>();
			cardHandler.cardHeldUpdateCard(cards);
			cardHandler.cardHeldRender(me.cards);
			cardHandler.cardHeldSetListener(me.cards);
			cardHandler.cardHeldRemoveListener(me.cards);
			foreach (Player player in playerHandlers)
			{
				player.cardCount = count;
				player.seat.pass_txt.gameObject.SetActive(false);
				if (player != me)
				{
					cardHandler.cardLeftDraw(player.seat, count, player.seatIdx);
				}
			}
			wait.waitPlayer.gameObject.SetActive(false);
			logGame.addInfo("New round");
		}

		protected void turn(int seatIdx, int time)
		{
			Player me = Main.getInst().player;
			Player player = playerGetFromSeat(seatIdx);
			turnSeat = seatIdx;
			seatAnimator.stop();
			if (player == null) return;
			player.seat.pass_txt.gameObject.SetActive(false);
			me.myTurn = player == me;
			seatAnimator.startAnim(time, player.seat, me.myTurn ? new StopHandler(turnTimeUp) : null, 0f);
			if (!me.myTurn)
			{
				cardHandler.cardHeldRemoveListener(me.cards);
				return;
			}
			// my turn: the tiles that fit are lit; with none the pass goes by itself
			cardHandler.cardHeldHideOverlay(me.cards);
			cardHandler.highlightMatched();
			if (centerCard == null)
			{
				canNotMove = me.cards.Count == 0;
			}
			if (canNotMove)
			{
				tasks.add(1f, pass);
			}
		}

		protected void play(int seatIdx, string chain, int count)
		{
			Player me = Main.getInst().player;
			Player player = playerGetFromSeat(seatIdx);
			turnSeat = seatIdx;
			// the first tile, or a table not seen yet, is laid out whole; a chain equal to the last one is a pass
			if (chain == lastChain)
			{
				otherUserPass();
			}
			else
			{
				cardHandler.cardRefresh(chain, centerCard != null);
			}

			if (player != null)
			{
				player.cardCount = count;
				if (player != me)
				{
					cardHandler.cardLeftDraw(player.seat, count, seatIdx);
				}
				if (chain.Length > lastChain.Length)
				{
					string code = lastChain.Length < 4 || chain[3] != lastChain[3] ? chain.Substring(3, 1) : chain.Substring(chain.Length - 1);
					logGame.addInfo(player.name + " put " + cardHandler.cardCode2cardName(code));
					seatHandler.GetComponent<Sound_Engine>().eventPlay("sfx/sfx_taruh_kartu");
				}
			}
			lastChain = chain;

			// my tiles now on the table leave my hand
			string onTable = chain.Length > 3 ? chain.Substring(3) : string.Empty;
			bool removed = false;
			for (int i = me.cards.Count - 1; i >= 0; i--)
			{
				if (onTable.Contains(me.cards[i].GetComponent<Card>().code))
				{
					Destroy(me.cards[i].gameObject);
					me.cards.RemoveAt(i);
					removed = true;
				}
			}
			if (removed)
			{
				cardHandler.cardHeldRender(me.cards);
			}
		}

		protected void roundResult(ISFSObject data)
		{
			gameState = ST_RESULT;
			turnEnd();
			result.show(data, cardHandler.cardLists, cardHandler.cardPrefab);
			Player winner = playerGetFromSeat(data.GetInt("winner"));
			if (winner != null)
			{
				logGame.addInfo(winner.name + " wins");
			}
		}

		//-------------------------------------------- Smart Fox Network -------------------------------------

		protected void sfOnExtensionResponse(BaseEvent e)
		{
			string cmd = (string)e.Params["cmd"];
			ISFSObject data = (ISFSObject)e.Params["params"];
			Util.getInst().Log("Game: extension response, command: " + cmd + "/data: " + data.GetDump());
			onCommand(cmd, data);
		}

		// my coins and diamonds changed (a purchase at the table): the header shows them again
		protected void sfOnUserVarUpdate(BaseEvent e)
		{
			if (((User)e.Params["user"]).IsItMe)
			{
				Main.getInst().UserInfoReloaded = true;
			}
		}

		protected void sfOnPublicMessage(BaseEvent e)
		{
			if ((Room)e.Params["room"] == Main.getInst().currentRoom)
			{
				chat.sfOnMessage(e);
			}
		}

		// the answer to an invitation sent from the invite panel (Friends.Send_BtnClicked)
		protected void sfOnInvitationReply(BaseEvent e)
		{
			bool accepted = (Sfs2X.Entities.Invitation.InvitationReply)e.Params["reply"] == Sfs2X.Entities.Invitation.InvitationReply.ACCEPT;
			logGame.addInfo(Util.inst.userGetFbName((User)e.Params["invitee"]) + (accepted ? " accepted" : " refused") + " your invitation");
		}

		protected void sfOnConnectionLost(BaseEvent e)
		{
			Util.inst.showDialog(2, dialogTrans.GetComponent<Dialog>(), "Connection lost", delegate {
				Application.LoadLevel("Loading");
			});
		}
	}
}
