/*
 * A buddy panel offering chat, block, remove, add-friend and coin-gift actions over SmartFox's
 * BuddyManager. reset rebuilds the rows, online buddies first and then offline. It counts
 * non-temporary friends, selects a buddy and fills the header through set_msg_page. Each frame
 * Update handles row clicks through itemOnClick and rebuilds when Main's buddyPage_reset flag is
 * set, clearing the flag afterwards. Per-buddy chat history lives in Main.BuddyChat_msg, matched
 * by nickname. The action handlers target the row flagged _isSelected, defaulting to the first
 * row, so they need at least one row.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests.Buddylist;


public class BuddyLists : MonoBehaviour {
	public Text _chatItem;


	
	public Transform buddyContent;
	public Transform buddyprefab;
	
	private int friendTotal;
	private int friendOnline;
	/// <summary>
	/// Running log of local notices for the open conversation; itemOnClick empties it whenever the
	/// selection changes.
	/// </summary>
	private string chat_text;
	public InputField input_text;

	public Text Buddy_Name2;
	public Text Buddy_Name;
	public Text Online_Text;
	public Button Block_btn;
	public Transform loadingTrans;

	public Buddy buddy_selected;	
	public Transform zero;

	public Transform buddy_btn;
	public Sprite buddy_added;
	public Transform buddy_on_off;
	public List<Sprite> ol_block;

	Sound_Engine Audio_Engine;
	// Use this for initialization
	void Start () {
		reset();
		Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();
	}
	
	// Update is called once per frame
	void Update () {
		itemOnClick();

		// reset already selects a row; this block then marks buddy_selected's row again and
		// refreshes the header for it.
		if (Main.getInst ().buddyPage_reset) {
			reset();
			if(buddyContent.childCount>0){
				zero.gameObject.SetActive(true);
				set_msg_page (buddy_selected); 
				for (int i = 0; i < buddyContent.childCount; i++) {
					if(buddyContent.GetChild(i).GetComponent<BuddyItem>()._buddy==buddy_selected){
						buddyContent.GetChild (i).GetComponent<BuddyItem> ()._isSelected = true;
					}
				}
			}else{
				zero.gameObject.SetActive(false);
			}
			Main.getInst ().buddyPage_reset = false;
		}


	}

	/// <summary>
	/// Looks up the history by NickName. If there is none the chat shows empty, and both branches
	/// select the buddy and set the names and Block label the same way.
	/// </summary>
	public void set_msg_page(Buddy buddy){
		bool isExist = false;
		int idx = 0;
		for (int i = 0; i < Main.getInst().BuddyChat_msg.Count; i++) {
			if(string.Equals(buddy.NickName, Main.getInst().BuddyChat_msg[i].name)){
				isExist = true;
				idx = i;
				break;
			}else{
				isExist = false;
			}
		}
		if(isExist){
			buddy_selected = buddy;
			_chatItem.text = Main.getInst().BuddyChat_msg[idx].chat;
			Buddy_Name.text = buddy.NickName;
			Buddy_Name2.text = buddy.NickName;
			Block_btn.transform.GetChild(0).GetComponent<Text>().text = buddy.IsBlocked ? "Unblock" : "Block";
		}else{
			buddy_selected = buddy;
			_chatItem.text = "";
			Buddy_Name.text = buddy.NickName;
			Buddy_Name2.text = buddy.NickName;
			Block_btn.transform.GetChild(0).GetComponent<Text>().text = buddy.IsBlocked ? "Unblock" : "Block";
		}

		// Blocked takes precedence over online. ol_block needs index 0 for online and index 1 for
		// blocked.
		buddy_on_off.GetComponent<Image>().overrideSprite = buddy.IsBlocked ? ol_block[1] : buddy.IsOnline ? ol_block[0] : null;

		//add friend button visibility settings
		bool bud_exist = false;
		// The buddy counts as a friend if Main.myBuddyList has an entry with the same Name, or
		// BuddyManager lists that Name and the passed buddy is not temporary. Non-friends get an
		// enabled button and "Add Friend" in place of the name.
		for (int i = 0; i < Main.getInst ().myBuddyList.Count; i++) {
			Buddy buddy_temp = Main.getInst ().myBuddyList[i];
			if (buddy_temp == null || buddy_temp.Name == null) {
				continue;
			}
			if (buddy_temp.Name == buddy.Name) {
				bud_exist = true;
				break;
			}
		} 		

		for (int i = 0; i < Main.getInst().smartFox.BuddyManager.BuddyList.Count; i++) {
			Buddy buddy_temp = Main.getInst().smartFox.BuddyManager.BuddyList[i];
			if (buddy_temp == null || buddy_temp.Name == null) {
				continue;
			}
			if (buddy_temp.Name == buddy.Name) {
				if(!buddy.IsTemp){
					bud_exist = true;
				}
				break;
			}
		} 			

		if (!bud_exist) {
			buddy_btn.GetComponent<Button>().interactable = true;
			buddy_btn.GetComponent<Image>().overrideSprite = null;
			Buddy_Name.text = "Add Friend";
		} else {
			buddy_btn.GetComponent<Button>().interactable = false;
			buddy_btn.GetComponent<Image>().overrideSprite = buddy_added;
			Buddy_Name.text = buddy.NickName;
		}
	}


	public void Open_Buddy(){
		this.gameObject.SetActive(true);
	}

	public void closeBtnClick(){
		Audio_Engine.eventPlay("sfx/sfx_cancel");
		this.gameObject.SetActive(false);
	}

	void keyboardOnUp(){

	}

	/// <summary>
	/// Empty input is ignored. Offline or blocked recipients get a notice appended to chat_text,
	/// the input is cleared and nothing is sent. Otherwise the message goes out with a "recipient"
	/// parameter set to the account name.
	/// </summary>
	public void sendChat(){
		if(input_text.text.Length ==0){return;}
		Buddy buddy = buddyContent.GetChild(0).GetComponent<BuddyItem>()._buddy;
		for (int i = 0; i < buddyContent.childCount; i++) {
			if(buddyContent.GetChild(i).GetComponent<BuddyItem>()._isSelected==true){
				buddy = buddyContent.GetChild(i).GetComponent<BuddyItem>()._buddy;
			}
		}

		Audio_Engine.eventPlay("sfx/sfx_click");
		if (buddy.IsOnline==false) {
			chat_text = chat_text + "\nMessage is not sent, " + buddy.NickName + " is Offline";
			_chatItem.text = chat_text;
			input_text.text = "";
			return;
		} 
		
		if (buddy.IsBlocked) {
			chat_text = chat_text + "\nMessage is not sent, you blocked " + buddy.NickName;
			_chatItem.text = chat_text;
			input_text.text = "";
			return;
		}
		
		ISFSObject parms = new SFSObject();
		parms.PutUtfString("recipient", buddy.Name);
		Main.getInst().smartFox.Send(new BuddyMessageRequest(input_text.text, buddy, parms));
		input_text.text = "";

	}


	/// <summary>
	/// Rows are detached before Destroy so childCount drops immediately and the loop ends.
	/// </summary>
	public void reset(){
		while(buddyContent.childCount>0){
			Transform old = buddyContent.GetChild(0);
			old.SetParent(null);
			Destroy(old.gameObject);
		}
		friendOnline = 0;
		friendTotal = 0;
		int i = 0;
		int idx = 1;


		int totalz = 0;
		foreach(Buddy bb in Main.getInst().smartFox.BuddyManager.OnlineBuddies){

			Transform item = Instantiate(buddyprefab);
			item.gameObject.SetActive(true);
			item.GetComponent<BuddyItem>().set_BuddyListItem(bb, totalz);

			// Rows sit 130 units apart going down, and the content height below matches. For
			// example, 5 rows give a height of 650.
			item.localPosition = new Vector2(0, totalz*-130);
			item.SetParent(buddyContent, false);
			Util.inst.Log("total piro cuk = " + totalz);
			totalz++;
			// Temporary buddies get rows but are left out of the "Online = x / y" counts.
			if(!bb.IsTemp){
				 friendOnline++;
				 friendTotal++;
			}
		}

		foreach(Buddy bb in Main.getInst().smartFox.BuddyManager.OfflineBuddies){

			Transform item = Instantiate(buddyprefab);
			item.gameObject.SetActive(true);
			item.GetComponent<BuddyItem>().set_BuddyListItem(bb, totalz);
			item.localPosition = new Vector2(0, totalz*-130);
			
			item.SetParent(buddyContent, false);
			totalz++;
			
			if(!bb.IsTemp){
				friendTotal++;
			}
		}
		buddyContent.GetComponent<RectTransform>().sizeDelta = new Vector2(529 , totalz * 130);
		
		if(buddyContent.childCount>0){
			zero.gameObject.SetActive(true);
			// On the first build the first row is selected. The history list is created only while
			// it is null, with one entry per row present at that moment.
			if(buddy_selected==null){
				buddy_selected = buddyContent.GetChild(0).GetComponent<BuddyItem>()._buddy;
				if(Main.getInst().BuddyChat_msg==null){
					Main.getInst().BuddyChat_msg = new List<Buddy_Chat>();
					for (int k = 0; k < buddyContent.childCount; k++) {
						Main.getInst().BuddyChat_msg.Add(new Buddy_Chat(buddyContent.GetChild(k).GetComponent<BuddyItem>()._buddy));
					}
				}
			}
				// If buddy_selected no longer has a row, i stays 0 and the first row is selected.
				for (int k = 0; k < buddyContent.childCount; k++) {
					if(buddyContent.GetChild(k).GetComponent<BuddyItem>()._buddy == buddy_selected){ i = k; }
				}
				buddyContent.GetChild(i).GetComponent<BuddyItem>()._isSelected = true;
				set_msg_page (buddyContent.GetChild(i).GetComponent<BuddyItem>()._buddy);
		}else{
			zero.gameObject.SetActive(false);
		}
		Online_Text.text = "Online = " + friendOnline + " / " + friendTotal;
	}

	/// <summary>
	/// Clears other rows' selection, selects the clicked buddy and empties chat_text so notices
	/// from the previous conversation don't carry over. Resetting isClicked makes each click
	/// handled once.
	/// </summary>
	public void itemOnClick(){
		for (int i = 0; i < buddyContent.childCount; i++) {
			BuddyItem item = buddyContent.GetChild(i).GetComponent<BuddyItem>();
			if(item.isClicked){
				Audio_Engine.eventPlay("sfx/sfx_click");
				for(int j = 0; j < buddyContent.childCount;j++){
					if(j!=i){
						buddyContent.GetChild(j).GetComponent<BuddyItem>()._isSelected = false;
					}
				}
				item._isSelected = true;
				buddy_selected = item._buddy;
				set_msg_page (item._buddy);
				item.isClicked = false;
				chat_text = "";
				
				
			}
		}
	}

	/// <summary>
	/// Sends the removal, drops the buddy from myBuddyList and its history, and destroys its row.
	/// It then selects the first remaining row; SetParent(null) makes childCount reflect the
	/// removal at once.
	/// </summary>
	public void removeClick(){
		Buddy buddy = buddyContent.GetChild(0).GetComponent<BuddyItem>()._buddy;
		int idx = 0;
		for (int i = 0; i < buddyContent.childCount; i++) {
			if(buddyContent.GetChild(i).GetComponent<BuddyItem>()._isSelected==true){
				buddy = buddyContent.GetChild(i).GetComponent<BuddyItem>()._buddy;
				idx = i;
			}
		}
		
		Audio_Engine.eventPlay("sfx/sfx_click");
		Main.getInst().smartFox.Send(new RemoveBuddyRequest(buddy.Name));

		Main.getInst().myBuddyList.Remove(buddy);
		for (int k = 0; k < Main.getInst().BuddyChat_msg.Count; k++) {
			if(string.Equals(Main.getInst().BuddyChat_msg[k].name,buddy.NickName)){
				Main.getInst().BuddyChat_msg.RemoveAt(k);
			}
		}
		Transform removed = buddyContent.GetChild(idx);
		removed.SetParent(null);
		Destroy (removed.gameObject);

		if(buddyContent.childCount>0){
			buddyContent.GetChild(0).GetComponent<BuddyItem>()._isSelected = true;
			set_msg_page (buddyContent.GetChild(0).GetComponent<BuddyItem>()._buddy);
		}
	}


	public void blockClick(){
		Buddy buddy = buddyContent.GetChild (0).GetComponent<BuddyItem> ()._buddy;
		int idx = 0;
		Audio_Engine.eventPlay("sfx/sfx_click");
		for (int i = 0; i < buddyContent.childCount; i++) {
			if(buddyContent.GetChild(i).GetComponent<BuddyItem>()._isSelected==true){
				buddy = buddyContent.GetChild(i).GetComponent<BuddyItem>()._buddy;
				idx = i;
			}
		}

		bool curBlocked = buddy.IsBlocked;
		Util.getInst ().Log ("aku nge block sopo cuk = " + buddy.Name);
		// Requests the opposite of the current block state, then refreshes the header.
		Main.getInst().smartFox.Send(new BlockBuddyRequest(buddy.Name, !curBlocked));
		set_msg_page (buddy);
	}

	/// <summary>
	/// Gifts are refused with a notice when the buddy is offline or blocked, or when "credit" is
	/// below 110000. If the user has no "stat" variable nothing happens. A successful check shows
	/// the loading overlay and sends the recipient's Name as "to".
	/// </summary>
	public void sendCoinClick(){
		Buddy buddy = buddyContent.GetChild(0).GetComponent<BuddyItem>()._buddy;
		int idx = 0;
		for (int i = 0; i < buddyContent.childCount; i++) {
			if(buddyContent.GetChild(i).GetComponent<BuddyItem>()._isSelected==true){
				buddy = buddyContent.GetChild(i).GetComponent<BuddyItem>()._buddy;
				idx = i;
			}
		}
		if (buddy.IsOnline==false) {
			Audio_Engine.eventPlay("sfx/sfx_cancel");
			chat_text = chat_text + "\nCan not send coins, " + buddy.NickName + " is Offline";
			_chatItem.text = chat_text;
			input_text.text = "";
			return;
		} 
		
		if (buddy.IsBlocked) {
			Audio_Engine.eventPlay("sfx/sfx_cancel");
			chat_text = chat_text + "\nCan not send coins, you blocked " + buddy.NickName;
			_chatItem.text = chat_text;
			input_text.text = "";
			return;
		}


		User me = Main.getInst().player.user;
		long credit;
		
		if(me.ContainsVariable("stat")){
			ISFSObject stat = me.GetVariable("stat").GetSFSObjectValue(); //User stat
			credit =  stat.GetLong("credit");
			if(credit>=110000){
				Audio_Engine.eventPlay("sfx/sfx_buy_item");
				loadingTrans.gameObject.SetActive(true);
				ISFSObject parms = new SFSObject();
				parms.PutUtfString("to", buddy.Name);
				Main.getInst().smartFox.Send(new ExtensionRequest("fenbevan.send_c",parms));
			}else{
				Audio_Engine.eventPlay("sfx/sfx_cancel");
				chat_text = chat_text + "\nCan not send coins, not enough coins!";
				_chatItem.text = chat_text;
				input_text.text = "";
				return;
			}
		}

	}

	/// <summary>
	/// The buddy is added to myBuddyList right away, so set_msg_page already treats it as a friend
	/// before any server reply.
	/// </summary>
	public void addFriendClick(){
		Audio_Engine.eventPlay("sfx/sfx_click");
		Main.getInst().smartFox.Send(new AddBuddyRequest(buddy_selected.Name));
		Main.getInst().myBuddyList.Add(buddy_selected);
		buddy_btn.GetComponent<Image>().overrideSprite = buddy_added;
		buddy_btn.GetComponent<Button>().interactable = false;
	}
}
