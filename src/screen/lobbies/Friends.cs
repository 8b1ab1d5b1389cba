/*
 * Manages the friend panel of the lobby and game screens. It fills content_scroll with Friend_Item
 * rows, three per row, from one of two sources. One is the player's Facebook friends:
 * FriendList_opened requests them and onFBFriendList builds the rows. The other is the server's
 * invitee list: btnInviteClick sends gaple.get_invitee, and invite_respone builds the rows from
 * the array it is given. Select all toggles the invite mark on every row, and Send_BtnClicked
 * sends the marked IDs with the current room in a gaple.invite_friend request. While the invite
 * panel is open Game_State is STATE_INVITE; close and the Escape key set it back to in-game or
 * lobby according to Screen_State.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook;
using LitJson;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;
using screen.invites;

namespace screen.lobbies
{
	public class Friends : MonoBehaviour
	{
		/// <summary>
		/// These constants are the keys of the SFSObject sent with gaple.invite_friend.
		/// </summary>
		public const string INV_ROOM_NAME = "roomName";
		public const string INV_ROOM_ID = "roomId";
		public const string INV_ROOM_PWD = "roomPwd";
		public const string INV_MSG = "msg";
		/// <summary>
		/// Sent as roomPwd with every invite.
		/// </summary>
		public const string INV_DEF_PASSWORD_VALUE = "abcdefghijklmn";
		public const string INV_USER_ARR = "users";
		
		public RectTransform friendTrans;
		public RectTransform content_scroll;
		public Transform friend_container_prefabs;
		public Transform loadingtrans;

		public bool isInviteScreen = false;

		protected InviteFbFriend inviteFbFriend;

		public Button Select_AllBtn;
		public Button Send_Btn;
		public Sprite disable_selectAll;
		/// <summary>
		/// Tracks the select-all toggle. Update shows the button's normal sprite while it is true
		/// and disable_selectAll while it is false.
		/// </summary>
		public bool isSelect_All;
		// Use this for initialization
		void Start ()
		{
			isSelect_All = false;
			inviteFbFriend = this.GetComponent<InviteFbFriend> ();
		}

		public void close(){
			friendTrans.gameObject.SetActive (false);
			// Each child is detached before Destroy because Destroy takes effect only after the
			// frame. A child left in place would keep childCount above zero, and the loop would
			// never end.
			while (content_scroll.childCount > 0) {
				Transform c = this.content_scroll.GetChild (0);
				c.SetParent (null);
				GameObject.Destroy (c.gameObject);
			}
			if (Main.getInst ().Screen_State == (int)config.GAME_STATE.SCREEN_INGAME) {
				Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_INGAME;
			} else {
				Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_LOBBY;
			}
			Main.getInst ().adsHandler.HideBanner();
			Main.getInst ().adsHandler.DestroyBanner();
		}

		void Update(){
			if (isSelect_All) {
				Select_AllBtn.image.overrideSprite = null;
			} else {
				Select_AllBtn.image.overrideSprite = disable_selectAll;
			}
			// Escape closes the panel only in the invite state, and unlike close it leaves the
			// rows in place.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				if (Main.getInst ().Game_State == config.GAME_STATE.STATE_INVITE)
				{
					friendTrans.gameObject.SetActive (false);
					if (Main.getInst ().Screen_State == (int)config.GAME_STATE.SCREEN_INGAME) {
						Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_INGAME;
					} else {
						Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_LOBBY;
					}
					Main.getInst ().adsHandler.HideBanner();
					Main.getInst ().adsHandler.DestroyBanner();
				}
			}
		}

		public void Send_BtnClicked(){
			List<string> userArray = new List<string>();
			string uid;
						
			// A row counts only if it is an invite row and its invite button is on.
			for (int i = 0; i < content_scroll.childCount; i++) {
				Friend_Item item = content_scroll.GetChild (i).GetComponent<Friend_Item>();
				if(item.isInvite){
					uid = item.get_ID();
					if(item.Get_Invite_Btn()){
						userArray.Add(uid);
					}
				}
			}

			// With no marked friend nothing is sent, but the panel still closes.
			if(userArray.Count > 0) {
                Util.getInst().Log("test test");
				
				ISFSObject data = new SFSObject();
				data.PutUtfString(INV_MSG, "Would you like to join me in my protected room?");
				data.PutUtfString(INV_ROOM_NAME, Main.getInst().currentRoom.Name);
				data.PutInt(INV_ROOM_ID, Main.getInst().currentRoom.Id);
				data.PutUtfString(INV_ROOM_PWD, INV_DEF_PASSWORD_VALUE);
				data.PutUtfStringArray(INV_USER_ARR, userArray.ToArray());
				
				// Sent to the extension in the scope of the current room.
				Main.getInst ().smartFox.Send(new ExtensionRequest("gaple.invite_friend", data, Main.getInst ().currentRoom));
			}
			
			friendTrans.gameObject.SetActive (false);
			Main.getInst ().adsHandler.HideBanner();
			Main.getInst ().adsHandler.DestroyBanner();
		}

		public void onFBFriendList(FBResult result){
			// Expects a JSON object whose "data" array holds entries with an "id" field; a failed
			// request only hides the loading indicator.
			if (!string.IsNullOrEmpty (result.Error)) {
				this.GetComponent<Lobby> ().loadingTrans.gameObject.SetActive (false);
				return;
			}
			JsonData jsData = JsonMapper.ToObject (result.Text);

			#region refresh UI
			Transform item;
			while (this.content_scroll.childCount > 0) {
				item = this.content_scroll.GetChild (0);
				item.SetParent (null);
				GameObject.Destroy (item.gameObject);
			}
			for (int i=0; i<content_scroll.childCount; i++) {
				item = content_scroll.GetChild (i);
				if(!item.gameObject.activeSelf){
					item.gameObject.SetActive(true);
				}
			}
			#endregion

			int j = 0, r = 0;
			// Lays rows out on a grid where r counts rows from 1 and j counts columns from 0. So
			// i=0 sits at (120, -100), i=1 at (520, -100), and i=3 starts row 2 at (120, -250).
			// Seven friends give r=3 and a content height of 450.
			for(int i = 0; i< jsData ["data"].Count; i++){
				if (i % 3 == 0) {
					j = 0;
					r++;
				}
				
				item = Instantiate (friend_container_prefabs);
				item.gameObject.SetActive (true);
				// The position is set before SetParent with worldPositionStays false, which keeps
				// these values as the local position under content_scroll.
				item.transform.localPosition = new Vector3(120 + 400*j, 50 - 150*r, 0);
				item.SetParent (content_scroll, false);
				
				Friend_Item itemScript = item.GetComponent<Friend_Item> ();
				itemScript.isInvite = isInviteScreen;
				itemScript.ingame = false;
				itemScript.friend_itemUpdate((string)jsData["data"][i]["id"],string.Empty,string.Empty,null);
				
				j++;
			}
			this.content_scroll.sizeDelta = new Vector2(615, r * 150);

			this.GetComponent<Lobby> ().loadingTrans.gameObject.SetActive (false);
		}
		//listner
		public void FriendList_opened(){
			
			FB.API ( "/v2.5/me/friends?fields=picture,name", HttpMethod.GET, onFBFriendList);

			isInviteScreen = false;
		}
		public void FriendTo_InviteOpened(){
			
			isInviteScreen = true;

			ISFSObject sendobj = new SFSObject();
			sendobj.PutUtfString("room",Main.getInst().gameType.lobby);
			Main.getInst().smartFox.Send(new ExtensionRequest("gaple.get_invitee" , sendobj,Main.getInst().currentRoom, false));
		}
		public void invite_respone(ISFSArray array){

			List<string[]> friendList = new List<string[]> ();

			// A null array hides loadingtrans and keeps the current rows.
			if (array == null) {
				loadingtrans.gameObject.SetActive(false);
				return ;
			}

			// Each entry is an SFSObject holding id and name strings.
			for(int i=0;i<array.Size();i++){
				string[] item = new string[2];
				item[0] = array.GetSFSObject(i).GetUtfString("id");
				item[1] = array.GetSFSObject(i).GetUtfString("name");
				friendList.Add(item);
			}
			
			Transform item2;
			while (this.content_scroll.childCount > 0) {
				item2 = this.content_scroll.GetChild (0);
				item2.SetParent (null);
				GameObject.Destroy (item2.gameObject);
			}
			
			// An empty list leaves content_scroll cleared but at its previous height.
			if (friendList.Count > 0) {
				int j = 0, r = 0;
				for(int i = 0; i< friendList.Count; i++){
					if (i % 3 == 0) {
						j = 0;
						r++;
					}
					
					// friend_itemUpdate takes (name, picture, id): the item shows the name and
					// keeps the ID, which in game also loads the picture.
					string name = friendList[i][1];
					string id = friendList[i][0];

					item2 = Instantiate (friend_container_prefabs);
					item2.gameObject.SetActive (true);
					item2.transform.localPosition = new Vector3(120 + 400*j, 50 - 150*r, 0);
					item2.SetParent (content_scroll, false);
					
					Friend_Item itemScript = item2.GetComponent<Friend_Item> ();
					itemScript.isInvite = true;
					itemScript.ingame = true;
					itemScript.friend_itemUpdate(name,id,id,null);
					
					j++;
				}
				this.content_scroll.sizeDelta = new Vector2(615, r * 150);
			}
			loadingtrans.gameObject.SetActive (false);
		}
		/// <summary>
		/// Toggles the flag and pushes it onto every row, overwriting any rows that were changed
		/// one by one.
		/// </summary>
		public void ClickButton_SelectAll(){
			
			if (isSelect_All) {
				isSelect_All = false;
			} else {
				isSelect_All = true;
			}
			
			for (int i = 0; i < content_scroll.childCount; i++) {
				Friend_Item item = content_scroll.GetChild (i).GetComponent<Friend_Item>();
				item.Set_Invite_Btn(isSelect_All);
			}
		}
		//ui
		public void btnInviteClick(){
			// loadingtrans stays visible until invite_respone runs.
			loadingtrans.gameObject.SetActive(true);
			friendTrans.gameObject.SetActive(true);

			FriendTo_InviteOpened ();

			// The Escape handling in Update acts only in this state.
			Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_INVITE;

			Main.getInst ().adsHandler.HideBanner();
			Main.getInst ().adsHandler.DestroyBanner();
			Main.getInst ().adsHandler.RequestBanner();
			Main.getInst ().adsHandler.ShowBanner();
		}

		/// <summary>
		/// Unlike close, this leaves the rows and Game_State unchanged.
		/// </summary>
		public void btnClose(){
			friendTrans.gameObject.SetActive(false);
			Main.getInst ().adsHandler.HideBanner();
			Main.getInst ().adsHandler.DestroyBanner();
		}
	}
}
