/*
 * Shows lobby tables as rows in a scroll view, built from the SmartFox client's RoomList and
 * filtered by shouldRoomBeAdded. Rows are pooled: getTransform reactivates the first hidden child
 * before instantiating a new one. sort hides every row, re-filters and orders the rooms by name,
 * bet or max users, then reassigns rows in child order. Pressing the same column again flips the
 * sort direction. refreshList and roomAdd only add rows, and the content height is always 74 per
 * child, hidden children included.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Core;


namespace screen.lobbies
{
	public class Table : MonoBehaviour
	{
		/// <summary>
		/// -1 means unsorted, 1 and 2 mean name ascending and descending, 3 and 4 mean bet, 5 and 6
		/// mean max users. For example, name goes -1→1 (ascending), then 2 (descending), then 1
		/// again.
		/// </summary>
		private int sortType = -1;
		public  bool filterEmpty{ get; set;}
		public bool filterFull{ get; set;}
		public RectTransform scroll_view_content;
		public RectTransform row_item_prefabs;
		public RectTransform toggleFull;
		public RectTransform toggleEmpty;
		public RectTransform dialogTrans;
		public RectTransform loadingTrans;
		public Text playOnline_txt;
		public bool flTableCemex = false;

		// Use this for initialization
		void Start ()
		{
			this.filterEmpty = false;
			this.filterFull = false;
			sortType = -1;
		}

		/// <summary>
		/// Exchanges the room, player_count and bet fields of two rows without moving their
		/// transforms.
		/// </summary>
		protected void swapScript (objs.TableItem script1, objs.TableItem script2)
		{
			Room tmpRom = script1.room;
			script1.room = script2.room;
			script2.room = tmpRom;

			String tmpStr = script1.player_count;
			script1.player_count = script2.player_count;
			script2.player_count = tmpStr;

			int tmpint = script1.bet;
			script1.bet = script2.bet;
			script2.bet = tmpint;
		}

		public void sort (int typesort)
		{
			List<Room> list = new List<Room> ();
			// Hiding every row first lets getTransform hand them out again from child 0, so the
			// first sorted room lands in the top row.
			for (int rr = 0; rr < scroll_view_content.childCount; rr++) {
				Transform item = scroll_view_content.GetChild (rr);
				item.gameObject.SetActive (false);
			}
			foreach (Room item in Main.getInst().smartFox.RoomList) {
				if (shouldRoomBeAdded(item))
					list.Add (item);
			}
			// Name
			if (typesort == 0) {
				if (sortType != 1) {

					list.Sort (CompareListByName);
					sortType = 1;
				} else {
					list.Sort (CompareListByNameDesc);
					sortType = 2;
				}
			}
			// bet
			else if (typesort == 1) {
				if (sortType != 3)
				{
					list.Sort (CompareListByBet);
					sortType = 3;
				}
				else
				{
					list.Sort (CompareListByBetDesc);
					sortType = 4;
				}
			}
			// User
			else if (typesort == 2) {
				if (sortType != 5) {
					list.Sort (CompareListByUser);
					sortType = 5;
				} else {
					list.Sort (CompareListByUserDesc);
					sortType = 6;
				}
			}
			foreach (Room r in list) {
				Transform itemTrans = getTransform ();
				objs.TableItem script = itemTrans.GetComponent<objs.TableItem>();
				script.updateInfo (getBet (r), r.UserCount + "/" + r.MaxUsers, r.Name, r);
			}
			// Hidden rows left over after filtering still count, for example 10 children give a
			// height of 740.
			scroll_view_content.sizeDelta = new Vector2 (417, this.scroll_view_content.childCount * 74);
		}

		private int CompareListByName(Room i1, Room i2)
		{
			return i1.Name.CompareTo (i2.Name);
		}
		private int CompareListByNameDesc(Room i1, Room i2)
		{
			return i2.Name.CompareTo (i1.Name);
		}
		private int CompareListByBet(Room i1, Room i2)
		{
			return getBet(i1).CompareTo (getBet(i2));
		}
		private int CompareListByBetDesc(Room i1, Room i2)
		{
			return getBet(i2).CompareTo (getBet(i1));
		}
		/// <summary>
		/// The "User" sort orders by MaxUsers, not by the current UserCount.
		/// </summary>
		private int CompareListByUser(Room i1, Room i2)
		{
			return i1.MaxUsers.CompareTo (i2.MaxUsers);
		}
		private int CompareListByUserDesc(Room i1, Room i2)
		{
			return i2.MaxUsers.CompareTo (i1.MaxUsers);
		}

		#region update rom's info
		public void roomAdd (Room room)
		{
			if (shouldRoomBeAdded (room)) {
				Transform itemTrans = getTransform ();
				objs.TableItem script = itemTrans.GetComponent<objs.TableItem>();
				script.updateInfo (getBet (room), room.UserCount + "/" + room.MaxUsers, room.Name, room);
			}
			scroll_view_content.sizeDelta = new Vector2 (417, this.scroll_view_content.childCount * 74);
		}
		public void roomDelete (Room room)
		{
		}
		public void updatePlayerCount (BaseEvent evt)
		{
		}
		/// <summary>
		/// Hides a room when it is empty and filterEmpty is set, full and filterFull is set, has a
		/// bet variable below 2, is password protected, or is one of the lobby rooms. A room
		/// without a bet variable passes the bet check.
		/// </summary>
		public bool shouldRoomBeAdded (Room room)
		{
			if (filterEmpty && room.UserCount == 0)
				return false;
			else if (filterFull && room.UserCount >= room.MaxUsers) {
				return false;
			}
			if (room.ContainsVariable ("bet")) {
				int temp = ((UserVariable)room.GetVariable ("bet")).GetIntValue ();
				if (temp < 2) {
					return false;
				}
			}
			if (room.IsPasswordProtected) {
				return false;
			}

			// Matches the current game type's lobby name as well as a fixed list of lobby room
			// names.
			if (room.Name == Main.getInst().gameType.lobby || room.Name == "LobbyCemek"
				|| room.Name == "LobbyQiuQiu" || room.Name == "LobbyGapleAmateur"
				|| room.Name == "LobbyGaplePro" || room.Name == "LobbyGapleWC") {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the first inactive child, reactivated. If every child is active, a new row is
		/// placed below the existing ones, for example at y -222 when there are 3 children.
		/// </summary>
		private Transform getTransform ()
		{
			Transform item;
			int maxcount = 0;
			maxcount = scroll_view_content.childCount;
			for (int j = 0; j < scroll_view_content.childCount; j++) {
				item = scroll_view_content.GetChild (j);
				if (!item.gameObject.activeSelf) {
					item.gameObject.SetActive (true);
					return item;
				}
			}
			item = Instantiate (row_item_prefabs);
			item.gameObject.SetActive (true);
			item.transform.localPosition = new Vector3 (0, -74 * (maxcount), 0);
			item.SetParent (scroll_view_content, false);
			return item;
		}

		private int getBet (Room room)
		{
			// Rooms without a bet variable count as 0, so they sort first when sorting by bet
			// ascending.
			if (room.ContainsVariable ("bet")) {
				return ((UserVariable)room.GetVariable ("bet")).GetIntValue ();
			}
			return 0;
		}
		#endregion

		/// <summary>
		/// Destroy takes effect at the end of the frame, so each row is detached first: a row
		/// being destroyed must not be handed out again by getTransform.
		/// </summary>
		public void reset ()
		{
			{
				Transform item;
				// SetParent(null) removes the child at once, so childCount drops and the loop
				// ends; Destroy alone would leave the count unchanged and loop forever.
				while (scroll_view_content.childCount > 0) {
					item = scroll_view_content.GetChild (0);
					item.gameObject.SetActive (false);
					item.SetParent (null);
					Destroy (item.gameObject);
				}
			}
			// Scrolls the emptied content back to the top.
			scroll_view_content.localPosition = new Vector2 (0, 0);
		}

		/// <summary>
		/// Rows that are already active are kept, so calling this twice without reset lists each
		/// shown room twice.
		/// </summary>
		public void refreshList ()
		{
			Util.getInst().Log ("table handler, refresh list " + Main.getInst ().smartFox.RoomList.Count );
			Util.getInst ().Log ("scroll_view_content.childCount before= " + scroll_view_content.childCount);
			foreach (Room room in Main.getInst().smartFox.RoomList) {
				Transform itemTrans;
				objs.TableItem script;
				if (shouldRoomBeAdded (room)) {
					itemTrans = getTransform ();
					script = itemTrans.GetComponent<objs.TableItem>();
					script.updateInfo (getBet (room), room.UserCount + "/" + room.MaxUsers, room.Name, room);
				}
			}
			Util.getInst ().Log ("scroll_view_content.childCount after= " + scroll_view_content.childCount);
			scroll_view_content.sizeDelta = new Vector2 (417, this.scroll_view_content.childCount * 74);
		}
		// verify is gived room still exists in sfs room list
		private bool roomStillExists (Room roomP)
		{
			foreach (Room r in Main.getInst().smartFox.RoomList) {
				if (r == roomP)
					return true;
			}
			return false;
		}
	}
}
