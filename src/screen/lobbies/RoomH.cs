/*
 * Drives a room-creation panel with a bet dropdown, a room-type dropdown and a player-count
 * dropdown, and keeps the choices in currentBet, currentRoomType, currentPlayerCount and
 * currentRoomName. setGapleBet destroys the previous bet rows and picks a builder from Main's
 * gameType. Each builder instantiates one button per bet, wires its click to BtnScript.click and
 * listHide, grows the scroll view by 65 per row and makes the first bet the default. A choice is
 * read back either by polling in Update or through betItemOnClick, and both map the row's
 * itemIndex into the same list the rows came from. Opening any dropdown moves Room_Content 250
 * right, and listHide moves it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using screen.lobbies;

namespace screen.lobbies
{	
	/// <summary>
	/// The public fields are wired in the Unity inspector, and the current* fields hold what the
	/// panel will use for the room.
	/// </summary>
	public class RoomH : MonoBehaviour { public InputField roomName_txt;
		public Button bet_btn;
		public Button bet_item_btn;
		public RectTransform bet_scroll_view;
		/// <summary>
		/// Set in Start to the parent of bet_scroll_view, so showing or hiding the bet list toggles
		/// the whole container, not just its content.
		/// </summary>
		private RectTransform bet_Container;
		public Button roomType_btn;
		public RectTransform room_type_Container;
		public Button playerCount_btn;
		public RectTransform player_count_container;
		public Button playNow_btn;
		public Button ranking_btn;
		public  int currentBet;
		public  int currentPlayerCount = 2;
		public  string currentRoomName = "Room Name";
		public string currentRoomType = "public";
		/// <summary>
		/// Rows from the last bet build, which setGapleBet destroys and clears before rebuilding.
		/// </summary>
		private List<Button> betListTranss = new List<Button>();
		/// <summary>
		/// Running content height, 65 per row, for example 6 bets give 390; setGapleBet resets it
		/// to 0.
		/// </summary>
		public int betHeightMax;
		public Transform Room_Content;

		void Start ()
		{
			// The cast needs the scroll view's parent to carry a RectTransform.
			bet_Container = (RectTransform) ((RectTransform) bet_scroll_view.transform).parent;
			bet_Container.gameObject.SetActive (false);
			room_type_Container.gameObject.SetActive (false);
			player_count_container.gameObject.SetActive (false);

			currentPlayerCount = 2;
			currentRoomName = "Room Name";
			currentRoomType = "public";
		}

		/// <summary>
		/// Runs only when Main's debugSmartfox flag is set, and adds 15 rows labelled 0, 10, up to
		/// 140. It neither resets betHeightMax nor sets currentBet.
		/// </summary>
		protected void debugSetGapleBet ()
		{
			if (!Main.getInst ().debugSmartfox)
				return;
			for (int i = 0; i < 15; i++) {
				Button item = Instantiate (bet_item_btn);
				item.transform.localPosition = new Vector3 (0, -i * 40, 0);
				item.transform.SetParent (bet_scroll_view.transform, false);
				BtnScript script = item.gameObject.GetComponent<BtnScript> ();
				script.setText (Util.inst.textFormaterWithNumber ((i * 10)));
				script.itemIndex = i;
				// A for loop shares one i across iterations, so each listener captures its own
				// copy; otherwise every row would report the final value.
				int idx = i;
				item.onClick.AddListener (() => {
					script.click (idx);
					listHide ();
					});
				betListTranss.Add (item);
				betHeightMax += 65;
			}
			bet_scroll_view.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, betHeightMax);
		}

		protected void setGapleBetQ ()
		{
			int i = 0;
			// Labels and the main button show the entries as they are, the first being the default
			// bet. qqBetLists must not be empty, or indexing [0] throws.
			foreach (int a in Main.getInst().qqBetLists) {
				Button item = Instantiate (bet_item_btn);
				// Rows stack downward 65 apart, for example the third bet (i = 2) sits at y -130.
				item.transform.localPosition = new Vector3 (0, -i * 65, 0);
				item.transform.SetParent (bet_scroll_view.transform, false);
				BtnScript script = item.gameObject.GetComponent<BtnScript> ();
				script.setText (Util.inst.textFormaterWithNumber (a));
				script.itemIndex = i;
				// Copied for the closure, so each row's listener keeps its own index.
				int idx = i;
				item.onClick.AddListener (() => {
					script.click (idx);
					listHide ();
					});
				betListTranss.Add (item);
				i++;
				betHeightMax += 65;
			}
			bet_scroll_view.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, betHeightMax);
			bet_btn.GetComponent<BtnScript> ().setText (string.Empty + (Main.getInst ().qqBetLists [0]));
			currentBet = Main.getInst ().qqBetLists [0];
		}

		/// <summary>
		/// Same as the QiuQiu builder, but it reads Main's cmxBetLists; an empty list throws at the
		/// [0] reads below.
		/// </summary>
		protected void setGapleBetCmx ()
		{
			int i = 0;
			foreach (int a in Main.getInst().cmxBetLists) {
				Button item = Instantiate (bet_item_btn);
				item.transform.localPosition = new Vector3 (0, -i * 65, 0);
				item.transform.SetParent (bet_scroll_view.transform, false);
				BtnScript script = item.gameObject.GetComponent<BtnScript> ();
				script.setText (Util.inst.textFormaterWithNumber (a));
				script.itemIndex = i;
				int idx = i;
				item.onClick.AddListener (() => {
					script.click (idx);
					listHide ();
					});
				betListTranss.Add (item);
				i++;
				betHeightMax += 65;
			}
			bet_scroll_view.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, betHeightMax);
			bet_btn.GetComponent<BtnScript> ().setText (string.Empty + (Main.getInst().cmxBetLists[0]));
			currentBet = Main.getInst ().cmxBetLists [0];
		}

		/// <summary>
		/// Joins the amateur, professional and world-class bet arrays in that order, so itemIndex
		/// is a position in the combined list, the same list Update and betItemOnClick rebuild.
		/// </summary>
		protected void setGapleBetGoGaple ()
		{
			int i = 0;
			List<int> list = new List<int> ();
			foreach (int item in RoomGroup.betAmateur) {
				list.Add (item);
			}
			foreach (int item in RoomGroup.betProfessional) {
				list.Add (item);
			}
			foreach (int item in RoomGroup.betWorldClass) {
				list.Add (item);
			}
			// Destroys every child of the scroll view, counting down, including any that
			// betListTranss does not track.
			int x1 = bet_scroll_view.transform.childCount;
			for (int ix = x1 - 1; ix >= 0; ix--) {
				Destroy (bet_scroll_view.transform.GetChild (ix).gameObject);
			}
			foreach (int a in list) {
				Button item = Instantiate (bet_item_btn);
				item.transform.localPosition = new Vector3 (0, -i * 65, 0);
				item.transform.SetParent (bet_scroll_view.transform, false);
				BtnScript script = item.gameObject.GetComponent<BtnScript> ();
				// Rows at combined index 8 and up get a " diamonds" suffix on their label.
				if (i > 7) {
					script.setText (Util.inst.textFormaterWithNumber (a) + " diamonds");
				} else {
					script.setText (Util.inst.textFormaterWithNumber (a));
				}
				script.itemIndex = i;
				int idx = i;
				item.onClick.AddListener (() => {
					script.click (idx);
					listHide ();
					});
				betListTranss.Add (item);
				i++;
				betHeightMax += 65;
			}
			// Throws if all three bet arrays are empty.
			bet_btn.GetComponent<BtnScript> ().setText (string.Empty + list [0]);
			currentBet = list [0];
			bet_scroll_view.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, betHeightMax);
		}


		/// <summary>
		/// Entry point for the bet dropdown. Any game type other than the three Gaple tiers, QIUQIU
		/// or CEMEK throws, and only after the old rows have already been destroyed.
		/// </summary>
		public void setGapleBet ()
		{
			// Destroy is deferred to the end of the frame, but the list entry is removed at once,
			// so Update never sees a row that is being destroyed.
			while (betListTranss.Count > 0) {
				Button item = betListTranss [0];
				Destroy (item.gameObject);
				betListTranss.RemoveAt (0);
			}
			betHeightMax = 0;
			if (Main.getInst ().gameType == config.GameType.GAPLEAMATEUR || Main.getInst ().gameType == config.GameType.GAPLEPROFESSIONAL
				|| Main.getInst ().gameType == config.GameType.GAPLEWORLDCLASS) {
				setGapleBetGoGaple ();
			} else if (Main.getInst ().gameType == config.GameType.QIUQIU) {
				setGapleBetQ ();
			} else if (Main.getInst ().gameType == config.GameType.CEMEK) {
				setGapleBetCmx ();
			}else {
				throw new Exception ("Game type is undefined: " + Main.getInst ().gameType);
			}
		}

		void Update ()
		{
			// Polls every row each frame. itemIndex is looked up in the list the rows were built
			// from: the joined Gaple list, or the QiuQiu or Cemek list.
			foreach (Button item in betListTranss) {
				BtnScript script = item.gameObject.GetComponent<BtnScript> ();
				if (script.getClickStatus ()) {
					// The label is copied from the row text, so a Gaple diamond bet shows with its
					// " diamonds" suffix.
					bet_btn.GetComponent<BtnScript> ().setText (script.btnText.text);
					List<int> list = new List<int> ();
					foreach (int i in RoomGroup.betAmateur) {
						list.Add (i);
					}
					foreach (int i in RoomGroup.betProfessional) {
						list.Add (i);
					}
					foreach (int i in RoomGroup.betWorldClass) {
						list.Add (i);
					}
					// For example, QIUQIU with itemIndex 2 gives qqBetLists[2], and any
					// non-QiuQiu, non-Cemek type gives the combined Gaple list entry at that
					// index.
					currentBet = Main.getInst ().gameType == config.GameType.QIUQIU ? Main.getInst ().qqBetLists [script.itemIndex]
						: Main.getInst ().gameType == config.GameType.CEMEK ? Main.getInst ().cmxBetLists [script.itemIndex] : list [script.itemIndex];
					Util.getInst().Log ("set current bet: " + currentBet);
				}
			}
		}

		public void roomNameOnChange (InputField field)
		{
			// Kept as typed, with no trimming; an empty field gives an empty name.
			currentRoomName = field.text;
		}

		private void listHide ()
		{
			// Each opener calls listHide before showing its own container, so at most one dropdown
			// is open and a single 250 shift undoes the offset.
			if (bet_Container.gameObject.activeSelf || room_type_Container.gameObject.activeSelf || player_count_container.gameObject.activeSelf) {
				// Only x is restored; the world-space y is forced to 0, as it is when a dropdown
				// opens.
				Room_Content.position = new Vector2 (Room_Content.position.x - 250, 0);
			}
			bet_Container.gameObject.SetActive (false);
			room_type_Container.gameObject.SetActive (false);
			player_count_container.gameObject.SetActive (false);
		}

		/// <summary>
		/// Index 0 is private and 1 is public. Any other index throws after the dropdown has
		/// already closed.
		/// </summary>
		public void RoomTypeItemOnClick (int idx)
		{
			listHide ();
			if (idx == 0) {
				currentRoomType = "private";
			} else if (idx == 1) {
				currentRoomType = "public";
			} else {
				throw new Exception ();	
			}
			roomType_btn.GetComponent<BtnScript> ().setText (currentRoomType == "public" ? "Public" : "Private");
		}

		public void betOnClick ()
		{
			// Clicking the bet button again while its list is open just closes it.
			if (bet_Container.gameObject.activeSelf) {
				listHide ();
			} else {
				listHide ();
				// Applied after listHide, so an offset from another open dropdown is undone first
				// and the net shift stays at 250.
				Room_Content.position = new Vector2 (Room_Content.position.x + 250, 0);
				bet_Container.gameObject.SetActive (true);	
			}
		}

		public void roomTypeOnClick ()
		{
			if (room_type_Container.gameObject.activeSelf) {
				listHide ();
			} else {
				listHide ();
				Room_Content.position = new Vector2 (Room_Content.position.x + 250, 0);
				room_type_Container.gameObject.SetActive (true);
			}
		}

		public void playerCountOnClick ()
		{
			if (player_count_container.gameObject.activeSelf) {
				listHide ();
			} else {
				listHide ();
				Room_Content.position = new Vector2 (Room_Content.position.x + 250, 0);
				player_count_container.gameObject.SetActive (true);
			}
		}

		public void playNowOnClick ()
		{
		}

		public void rankingOnClick ()
		{
		}

		public void betItemOnClick (Button btn)
		{
			// Copies the clicked row's label onto the main bet button, then resolves the value
			// with the same index mapping as Update.
			Util.inst.getTextFromButton (bet_btn).text = Util.inst.getTextFromButton (btn).text;
			List<int> list = new List<int> ();
			foreach (int i in RoomGroup.betAmateur) {
				list.Add (i);
			}
			foreach (int i in RoomGroup.betProfessional) {
				list.Add (i);
			}
			foreach (int i in RoomGroup.betWorldClass) {
				list.Add (i);
			}
			int idx = btn.GetComponent <BtnScript>().itemIndex;
			currentBet = Main.getInst ().gameType == config.GameType.QIUQIU ? Main.getInst ().qqBetLists [idx]
				: Main.getInst ().gameType == config.GameType.CEMEK ? Main.getInst ().cmxBetLists [idx] : list [idx];
			listHide ();
		}

		public void playerCountItemOnClick (int idx)
		{
			Util.getInst().Log ("player count item clicked: " + idx);
			// idx is zero-based, so item 1 means 2 players and the label shows "2".
			currentPlayerCount = idx + 1;
			listHide ();
			playerCount_btn.GetComponent<BtnScript> ().setText ((idx + 1) + string.Empty);
		}
	 }
}
