/*
 * Keeps a table's four to six seat views in step with the players in the room. Awake builds two
 * parallel lists, seatTrans and seats, so one zero-based index names the same seat in both, and
 * the other methods address seats by that index. A click on a seat either opens the profile tab
 * for its occupant or asks the SmartFox server to move the local player there, and the buy click
 * routes to the shop in the same way. setImage and set_BoosterIcon draw a seat's picture and
 * booster icons from a Player and its user variables, while PlayerGetFromSeat looks players up in
 * the Game component on this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace games
{
	public class SeatHandler : MonoBehaviour {

		public RectTransform seat1;
		public RectTransform seat2;
		public RectTransform seat3;
		public RectTransform seat4;
		public RectTransform seat5;
		public RectTransform seat6;
		public Transform profile_menu;
		public RectTransform profile_tab;
		public Transform shop_tab;
		public Transform invent_tab;

		public Transform loadingTrans;
		public Sprite defaultSprite;
		public Sprite loadingSprite;

		/// <summary>
		/// Taken from this same GameObject in Awake; seatAnimRotateDisableAll calls stop on it.
		/// </summary>
		protected gameGaples.SeatAnimator seatAnimator;

		/// <summary>
		/// Filled in Awake in the same order as seats, so index i names the same seat in both
		/// lists.
		/// </summary>
		public List<RectTransform> seatTrans { get; set; }
		public List<Seat> seats { get; set; }
		/// <summary>
		/// Searched by seatGetFromUser; PlayerGetFromSeat reads the Game component's own
		/// playerHandlers instead.
		/// </summary>
		public List<Player> playerHandlers { get; set; }

		void Awake()
		{
			seatTrans = new List<RectTransform>();
			seatTrans.Add(seat1);
			seatTrans.Add(seat2);
			seatTrans.Add(seat3);
			seatTrans.Add(seat4);
			// seat5 and seat6 are optional in the Inspector, so a table has four, five or six
			// seats, and any index past the last one added is out of range.
			if (seat5)
			{
				seatTrans.Add(seat5);
			}
			if (seat6)
			{
				seatTrans.Add(seat6);
			}



			seats = new List<Seat>();
			seats.Add(seat1.GetComponent<Seat>());
			seats.Add(seat2.GetComponent<Seat>());
			seats.Add(seat3.GetComponent<Seat>());
			seats.Add(seat4.GetComponent<Seat>());
			if (seat5)
			{
				seats.Add(seat5.GetComponent<Seat>());
			}
			if (seat6)
			{
				seats.Add(seat6.GetComponent<Seat>());
			}


			//find animator
			seatAnimator = this.gameObject.GetComponent<gameGaples.SeatAnimator>();

			// Every seat starts with its badge hidden.
			foreach (Seat seat in seats) {
				seat.badge.gameObject.SetActive (false);
			}
		}


		/// <summary>
		/// Leaves the button visible but unclickable, unlike seatDisableMouseAll, which hides every
		/// button.
		/// </summary>
		public void disableMouse(int idx)
		{
			seats[idx].btn_plus.interactable = false;
		}

		// Update is called once per frame
		void Update()
		{

		}

		/// <summary>
		/// Swaps in a downloaded picture only while the seat still shows the loading sprite. A
		/// picture that arrives after the seat was reset to the default sprite, or given another
		/// picture, does not overwrite it.
		/// </summary>
		public void updateLoadingImage(int idx, Sprite sprite)
		{
			//check first, might interfere with the default one
			if (seats[idx].img.sprite == loadingSprite)
			{
				seats[idx].img.sprite = sprite;
			}
		}

		public void resetImage(int idx)
		{
			// A null player with defPic true shows the default sprite, and set_BoosterIcon then
			// clears the three booster icons.
			setImage(true, idx, null);
		}

		public void seatShowAll()
		{
			foreach (RectTransform seat in seatTrans)
			{
				seat.gameObject.SetActive(true);
			}
		}
		public void hide(int idx)
		{
			seatTrans[idx].gameObject.SetActive(false);
		}


		public void headUnused()
		{
		}

		public void setImage(bool defPic, int idx, Player player)
		{

			// A negative index returns before any seat is touched, so neither the picture nor the
			// booster icons change.
			if (idx < 0)
			{
				return;
			}

			RectTransform tempHead = seatTrans[idx];

			Image img = tempHead.GetComponent<Seat>().img;

			if (defPic)
			{
				img.sprite = defaultSprite;
			}
			else
			{
				// Until the player's picture has loaded, the seat shows loadingSprite, which is
				// what lets updateLoadingImage replace it later.
				if (player.fbPicLoaded)
				{
					img.sprite = player.picSprite;
				}
				else
				{
					//default animation waiting for picture
					img.sprite = loadingSprite;
				}
			}
            set_BoosterIcon(player, idx);
		}


		public void seatOnClick(int idx)
		{

			// While the game is in ST_PLAY, a click opens the profile tab for whatever
			// PlayerGetFromSeat returns and sets the game state to profile. Seat changes are
			// requested only outside play.
			if (GetComponent<gameGaples.Game>().gameState == gameGaples.Game.ST_PLAY)
			{
				Player playerProfile = PlayerGetFromSeat(idx);
				profile_tab.GetComponent<Profile_Tab>().player_seat = Main.getInst().player.seatIdx;
				profile_tab.GetComponent<Profile_Tab>().profile_seat = idx;
				profile_tab.GetComponent<Profile_Tab>().setPlayer(playerProfile);
				profile_tab.GetComponent<Profile_Tab>().init_profile_item(1);
				profile_menu.gameObject.SetActive(true);
				profile_tab.gameObject.SetActive(true);
				Main.getInst().Game_State = config.GAME_STATE.STATE_PROFILE;
			}
			else
			{
				Player playerInSeat = PlayerGetFromSeat(idx);
				//if seat is taken
				if (playerInSeat != null)
				{
					profile_tab.GetComponent<Profile_Tab>().player_seat = Main.getInst().player.seatIdx;
					profile_tab.GetComponent<Profile_Tab>().profile_seat = idx;
					profile_tab.GetComponent<Profile_Tab>().setPlayer(playerInSeat);
					profile_tab.GetComponent<Profile_Tab>().init_profile_item(1);
					profile_menu.gameObject.SetActive(true);
					profile_tab.gameObject.SetActive(true);
				}
				else
				{
					// Empty seat outside play: the server extension gaple.change_seat receives the
					// zero-based newPos, while Main keeps the one-based number. Clicking index 2
					// sends newPos 2 and stores seatNumber 3, then the loading overlay is shown.
					Util.getInst().Log("click on seat idx: " + idx);
					ISFSObject seatData = new SFSObject();
					seatData.PutInt("newPos", idx);
					Main.getInst().seatNumber = idx + 1;
					Main.getInst().smartFox.Send(new Sfs2X.Requests.ExtensionRequest("gaple.change_seat", seatData, Main.getInst().currentRoom));
					loadingTrans.gameObject.SetActive(true);
				}
			}
		}

		internal void show(int idx)
		{
			Util.getInst().Log("show seat, index " + idx);
			seatTrans[idx].gameObject.SetActive(true);
		}

		public void seatAnimRotateDisableAll()
		{
			foreach (Seat seat in seats)
			{
				// Puts every counter back at its seat's local origin and shows it before the
				// animator is stopped.
				seat.Counter.transform.localPosition = new Vector3(0, 0);
				seat.Counter.gameObject.SetActive(true);
			}
			seatAnimator.stop();
		}

		public Seat seatGetFromUser(User user)
		{
			//foreach look on playerHandlers, check if user is the same
			foreach (Player playerHandler in playerHandlers)
			{
				// Matches on the SmartFox user Id, not the name, and returns the seat of the first
				// Player whose user has it.
				if (playerHandler.user.Id == user.Id)
				{
					return playerHandler.seat;
				}
			}

			// When no match is found, the rest only writes logs, and the method returns null.
			if (user.IsPlayer)
			{
				Util.getInst().Log("seatGetFromUser: Get seat from user failed, user id: " + user.Id + "/user name: " + user.Name);
				Util.getInst().Log("seatGetFromUser: player handlers: " + playerHandlers);

				if (playerHandlers != null)
				{
					Util.getInst().Log("seatGetFromUser: player handlers length: " + playerHandlers.Count);
					Util.getInst().Log("seatGetFromUser: iterating playerHandlers");
					foreach (Player player in playerHandlers)
					{
						Util.getInst().Log("seatGetFromUser: player member id: " + player.user.Id);
					}
				}
				else
				{
					Util.getInst().Log("seatGetFromUser: playerHandlers is null");
				}
			}
			else
			{
				Util.getInst().Log("seatGetFromUser: failed, user is not a player");
			}
			
			return null;
		}

		public void seatRefreshUIAll()
		{
		}

		public void seatDisableMouseAll()
		{
			foreach (Seat seat in seats)
			{
				seat.btn_plus.gameObject.SetActive(false);
			}
		}


		public void refreshWinInfo(){
		
		
		}

		public void seatEnableMouseAll()
		{
			foreach (Seat seat in seats)
			{
				seat.btn_plus.gameObject.SetActive(true);
			}
		}

		public Player PlayerGetFromSeat(int seatID)
		{
			// Returns the first player whose seatIdx equals seatID, or null after a log line if
			// the seat is empty.
			foreach (Player player in GetComponent<gameGaples.Game>().playerHandlers)
			{
				if (player.seatIdx == seatID)
				{
					return player;
				}
			}
			Util.getInst().Log("no player in seat ID");
			return null;
		}

        public void set_BoosterIcon(Player player, int idx)
        {
            RectTransform tempHead = seatTrans[idx];
            // All three icons are first cleared, so a user without the stat variable or without a
            // status_booster entry ends with none shown.
            if (player != null)
            {
                /*ini buat set ikon BOOSTER*/
                tempHead.transform.GetComponent<Seat>().xp_up.gameObject.SetActive(false);
                tempHead.transform.GetComponent<Seat>().coin_up.gameObject.SetActive(false);
                tempHead.transform.GetComponent<Seat>().coin_down.gameObject.SetActive(false);
                User user = player.user;
                if (user != null)
                {
                    // If the stat variable or the booster key is missing, the icons stay cleared
                    // from above.
                    if (user.ContainsVariable(config.UserVar.STAT))
                    {
                        ISFSObject boosterObject = user.GetVariable(config.UserVar.STAT).GetSFSObjectValue();
                        //if user have status booster
                        if (boosterObject.ContainsKey(config.UserVar.STATUS_BOOSTER))
                        {
                            ISFSArray boosterArray = boosterObject.GetSFSArray(config.UserVar.STATUS_BOOSTER);

							//xp
                            bool xpBoostCheck = boosterArray.GetSFSObject(0).GetInt("xp_i_time")==1? true : false;
                            if (xpBoostCheck)
                            {
                                tempHead.transform.GetComponent<Seat>().xp_up.gameObject.SetActive(true);
                            }
                            else
                            {
                                tempHead.transform.GetComponent<Seat>().xp_up.gameObject.SetActive(false);
                            }

							//coin
							bool coinBoostCheck = boosterArray.GetSFSObject(0).GetInt("coin_i_time")==1 ? true : false;
							if (coinBoostCheck)
							{
								tempHead.transform.GetComponent<Seat>().coin_up.gameObject.SetActive(true);
							}
							else
							{
								tempHead.transform.GetComponent<Seat>().coin_up.gameObject.SetActive(false);
							}
							//coin_d_time
							bool coinDownCheck = boosterArray.GetSFSObject(0).GetInt("coin_d_time")==1? true : false;
							if (coinDownCheck)
							{
								tempHead.transform.GetComponent<Seat>().coin_down.gameObject.SetActive(true);
							}
							else
							{
								tempHead.transform.GetComponent<Seat>().coin_down.gameObject.SetActive(false);
							}
                        }
                    }
                }
            }
			else
			{
				// A null player clears all three icons, which is how resetImage empties a seat.
				tempHead.transform.GetComponent<Seat>().xp_up.gameObject.SetActive(false);
				tempHead.transform.GetComponent<Seat>().coin_up.gameObject.SetActive(false);
				tempHead.transform.GetComponent<Seat>().coin_down.gameObject.SetActive(false);
			}
        }

		public void Seat_BuyClicked(int index){

			Player playerShop = PlayerGetFromSeat(index);
			ShopHandler script = shop_tab.GetComponent<ShopHandler> ();
												
			// Three cases: another player's seat opens the shop with Disable_Shop(false), the
			// local player's own seat opens it with Disable_Shop(true), and an empty seat goes
			// through seatOnClick instead, which outside play requests a seat change.
			if (playerShop != null && playerShop != Main.getInst ().player) {
				script.Disable_Shop (false);
				shop_tab.gameObject.SetActive (true);
				Main.getInst ().Game_State = config.GAME_STATE.STATE_SHOP;
				script.collectibles_click ();
				script.Set_Player (playerShop);
				script.set_SeatID (index);
				script.isEquip = true;
				this.GetComponent<Sound_Engine> ().eventPlay ("sfx/sfx_click");
			} else if (playerShop == Main.getInst ().player) {
				script.Disable_Shop (true);
				shop_tab.gameObject.SetActive (true);
				Main.getInst ().Game_State = config.GAME_STATE.STATE_SHOP;
				script.collectibles_click ();
				script.Set_Player (Main.getInst ().player);
				script.set_SeatID (index);
				script.isEquip = true;
				this.GetComponent<Sound_Engine> ().eventPlay ("sfx/sfx_click");
			} else {
				this.seatOnClick (index);
				Util.getInst ().Log ("you need to sit to buy item");				
			}
		}

		public void set_equipShop()
		{
			// Sets only the flag; unlike Seat_BuyClicked, it neither opens the shop nor picks a
			// player.
			shop_tab.GetComponent<ShopHandler> ().isEquip = true;
		}

	}
}
