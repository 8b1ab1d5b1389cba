/*
 * Runs the friend-invite screen. FriendTo_InviteOpened asks the Facebook Graph API for invitable
 * friends, and onFBInvite lays out one Friend_Item per returned entry in a three-column grid. The
 * user ticks friends or uses select-all. Send_BtnClicked then gathers the ticked ids, sets
 * Main.Invitenum and the bonus tier, and sendRequestArr sends app requests in batches of 50, with
 * RequestCallBack starting each next batch. Once the last batch succeeds, it sends
 * "gogaple.invite" with the bonus and shows the coin dialog. checkInvite redraws the reward bar
 * from Main.Invitenum every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using LitJson;
using Facebook;

public class Invite : MonoBehaviour {

	//Declare 
	public RectTransform friendTrans;
	public RectTransform content_scroll;
	public Transform friend_container_prefabs;
	public Transform loading_Trans;
	public bool isInviteScreen;
	
	protected screen.invites.InviteFbFriend inviteFbFriend;
	
	public UnityEngine.UI.Button Select_AllBtn;
	public UnityEngine.UI.Button Send_Btn;
	
	public Sprite disable_selectAll;
	
	/// <summary>
	/// Set only by checkInvite, to 0, 5000, 20000, 50000 or 75000. RequestCallBack sends
	/// bonusAmount/5000 as "number", so 20000 gives 4.
	/// </summary>
	public int bonusAmount;
	public bool isSelect_All;
	
	screen.Dialog dialog;
	public Transform dialogTrans,k5,k20,k50,k75,glow5k,glow20k,glow50k,glow75k;
	
	//Start of codes
	void Start () 
	{
		dialog = dialogTrans.GetComponent<screen.Dialog> ();
		isSelect_All = false;
		inviteFbFriend = this.GetComponent<screen.invites.InviteFbFriend>();
		
		// The screen opens on its own only when Main.isInviteBonus is set and the login is
		// "facebook" or isRemember2 is true. The flag is cleared only in that case.
		if(Main.getInst().isInviteBonus)
		{
			if (string.Equals (Main.getInst ().settings.login,"facebook") || Main.getInst ().settings.isRemember2) 
			{
				Main.getInst ().Game_State = config.GAME_STATE.STATE_INVITE;
				friendTrans.gameObject.SetActive (true);
				Main.getInst (). adsHandler. HideBanner ();
				Main.getInst (). adsHandler. DestroyBanner ();
				FriendTo_InviteOpened();
				Main.getInst().isInviteBonus=false;
			}
		}
	}
	
	public void close()
	{
		// Hides the panel and destroys every friend row, detaching each first so the loop ends. It
		// then returns Game_State to in-game or lobby according to Screen_State.
		friendTrans.gameObject.SetActive (false);
		
		while (content_scroll.childCount > 0) 
		{
			Transform obj = content_scroll.GetChild (0);
			obj.SetParent(null);
			Destroy (obj.gameObject);
		}
		
		if (Main.getInst ().Screen_State == config.GAME_STATE.SCREEN_INGAME)
			Main.getInst ().Game_State = config.GAME_STATE.STATE_INGAME;
		else
			Main.getInst ().Game_State = config.GAME_STATE.STATE_LOBBY;
		
		
		Main.getInst (). adsHandler. HideBanner ();
		Main.getInst (). adsHandler. DestroyBanner ();
	}
	
	void Update () 
	{
		// A null override shows the button's own sprite while everything is selected; otherwise
		// disable_selectAll is shown.
		Select_AllBtn.image.overrideSprite = (isSelect_All )?  null:disable_selectAll;
		
		// GetKeyDown fires once per press. Escape closes the screen only while Game_State is
		// STATE_INVITE, and it leaves the rows in place. Otherwise the early return skips
		// checkInvite for that frame.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if(Main.getInst ().Game_State == config.GAME_STATE.STATE_INVITE)
			{
				friendTrans.gameObject.SetActive (false);
				if (Main.getInst ().Screen_State == config.GAME_STATE.SCREEN_INGAME)
					Main.getInst ().Game_State = config.GAME_STATE.STATE_INGAME;
				else
					Main.getInst ().Game_State = config.GAME_STATE.STATE_LOBBY;
				
				
				Main.getInst (). adsHandler. HideBanner ();
				Main.getInst (). adsHandler. DestroyBanner ();
			}
			else
			{
				return;
			}
		}
		checkInvite ();
	}
	
	public void checkInvite(){
		// Tiers start at 5, 20, 50 and 75 invites. Lower glows fill completely and the next glow
		// fills by progress. For example, Invitenum 30 gives glow50k (30-20)*0.033 = 0.33 and a
		// bonus of 20000. The factors 0.2, 0.066, 0.033 and 0.04 fill a glow over about 5, 15, 30
		// and 25 invites.
		if(Main.getInst().Invitenum >= 75){
			glow75k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			glow50k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			glow20k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			glow5k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			k75.gameObject.SetActive(true);
			k50.gameObject.SetActive(true);
			k20.gameObject.SetActive(true);
			k5.gameObject.SetActive(true);
			bonusAmount = 75000;
		}else if (Main.getInst().Invitenum >= 50){
			glow75k.GetComponent<UnityEngine.UI.Image>().fillAmount = (float)((Main.getInst().Invitenum - 50) * 0.04);
			glow50k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			glow20k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			glow5k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			k75.gameObject.SetActive(false);
			k50.gameObject.SetActive(true);
			k20.gameObject.SetActive(true);
			k5.gameObject.SetActive(true);
			bonusAmount = 50000;
		}else if (Main.getInst().Invitenum >= 20){
			glow50k.GetComponent<UnityEngine.UI.Image>().fillAmount = (float)((Main.getInst().Invitenum - 20) * 0.033);
			glow20k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			glow5k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			k75.gameObject.SetActive(false);
			k50.gameObject.SetActive(false);
			k20.gameObject.SetActive(true);
			k5.gameObject.SetActive(true);
			bonusAmount = 20000;
		}else if (Main.getInst().Invitenum >= 5){
			glow20k.GetComponent<UnityEngine.UI.Image>().fillAmount = (float)((Main.getInst().Invitenum - 5) * 0.066);
			glow5k.GetComponent<UnityEngine.UI.Image>().fillAmount = 1;
			k75.gameObject.SetActive(false);
			k50.gameObject.SetActive(false);
			k20.gameObject.SetActive(false);
			k5.gameObject.SetActive(true);
			bonusAmount = 5000;
		}else{
			glow5k.GetComponent<UnityEngine.UI.Image>().fillAmount = (float)(Main.getInst().Invitenum * 0.2);
			k75.gameObject.SetActive(false);
			k50.gameObject.SetActive(false);
			k20.gameObject.SetActive(false);
			k5.gameObject.SetActive(false);
			bonusAmount = 0;
		}
	}
	
	/// <summary>
	/// userSelect holds every ticked id. countArr is the number of 50-id batches needed, and
	/// countArrNow is the number of batches sent so far.
	/// </summary>
	private List<string> userSelect = new List<string>();
	int countArr = 0, countArrNow = 0;
	
	//Send Invite Request FB
	public void Send_BtnClicked()
	{
		countArr = 0; countArrNow = 0;
		userSelect.Clear();
		
		
		string friendID;
		Sfs2X.Entities.User friend_user;
		List<object> UserList = new List<object>();
		
		for(int i=0; i< content_scroll.transform.childCount; i++)
		{
			Friend_Item item = content_scroll.transform.GetChild(i).GetComponent<Friend_Item>();
			
			if(item.Get_Invite_Btn())
			{
				friendID = item.get_ID();
				friend_user = Main.getInst().smartFox.MySelf.UserManager.GetUserByName(friendID);
				if(friend_user!=null)
				{
					UserList.Add(friend_user);
				}
				userSelect.Add(item.get_ID());

				// countArr grows at the 1st, 51st, 101st selection and so on, so 120 ids give 3
				// batches.
				if((userSelect.Count - 1) % 50 == 0)
				{
					countArr++;
				}
			}
		}
		// The bonus counts only the friends chosen in this send.
		Main.getInst().Invitenum = userSelect.Count;
		checkInvite();
		// The chain starts with the batch beginning at index 0.
		sendRequestArr(0);
	}
	
	private void sendRequestArr(int start)
	{
		// Takes up to 50 ids starting at start, so start 100 with 120 ids takes indices 100 to
		// 119. countArrNow already counts this batch when RequestCallBack compares it.
		countArrNow++;
		int kounter = 0, i = 0;
		List<string> arrayLocal = new List<string>();
		
		for(kounter = start; kounter < start + 50; kounter++)
		{
			if(kounter > userSelect.Count -1)
				break;
			arrayLocal.Add(userSelect[kounter]);
		}
		
		string[] names = new string[arrayLocal.Count];
		foreach(string str in arrayLocal)
		{
			names[i] = str;
			Util.getInst().Log("name to invite ==="+names[i]);
			i++;
		}
		// The ids go out as the request's recipients, and the result is handed to RequestCallBack.
		FB.AppRequest(
			"Check out this Awesome Game",
			null,
			null,
			names,
			string.Empty,
			"Come Play GoGaple",
			delegate(FBResult result) {
			RequestCallBack(result);
		}
		);
	}
	
	public void RequestCallBack(FBResult result){
		
		// An error, or a reply text containing "cancelled", ends the chain: no later batch and no
		// bonus request are sent.
		if(result.Error != null || result.Text.Contains("cancelled"))
		{
			Util.getInst().Log("cancelled!!!");
			Util.inst.showDialog (2, dialog, "Invitation Cancelled", null, null);
		}
		else
		{
			// With 120 ids and countArr 3, batch 1 leaves countArrNow at 1 and sends from 50, and
			// batch 2 sends from 100. After batch 3, countArrNow equals 3 and the bonus is sent.
			if(countArrNow < countArr)
			{
				sendRequestArr(countArrNow * 50);
				return;
			}
			Util.getInst().Log("success !!! ");
			ISFSObject dataObject = new SFSObject();
			
			dataObject.PutInt("number",bonusAmount/5000);
			dataObject.PutDouble("bonus", bonusAmount);
			
			Main.getInst().smartFox.Send(new Sfs2X.Requests.ExtensionRequest("gogaple.invite", dataObject));
			Util.inst.showDialog (2, dialog, "You got "+bonusAmount+" coins!", null, null);
			friendTrans.gameObject.SetActive(false);
		}
	}
	
	//First Process after Opening Invite
	public void FriendTo_InviteOpened()
	{
		isInviteScreen = true;
		
		// limit=150 asks for up to 150 friends in a single response. The loading overlay shown
		// below stays up until onFBInvite hides it, on error or success.
		FB.API("/v2.5/me/invitable_friends?limit=150" , HttpMethod.GET, onFBInvite);
		
		//Open Page;
		friendTrans.gameObject.SetActive (true);
		loading_Trans.gameObject.SetActive (true);
	}
	
	//Show it to Page
	public void onFBInvite(FBResult result){
		if(result.Error != null)
		{
			loading_Trans.gameObject.SetActive (false);
			return;
		}
		JsonData obj = JsonMapper.ToObject (result.Text);
		
		// Old rows are detached before Destroy so the loop ends.
		while (content_scroll.childCount > 0) {
			Transform obj_2 = content_scroll.GetChild (0);
			obj_2.SetParent (null);
			Destroy (obj_2.gameObject);
		}
		
		for (int i=0; i<content_scroll.childCount; i++) {
			Transform obj_2 = content_scroll.GetChild (i);
			if(!obj_2.gameObject.activeSelf)
			{
				obj_2.gameObject.SetActive (true);
			}
		}
		
		int child_count_x = 0, child_count_y = 0;
		
		// Every third entry starts a new row, and y is bumped before the first item. Entries 0 to
		// 2 sit at y -100 with x 120, 520 and 920, and entry 3 starts at y -250.
		for(int i=0; i<obj["data"].Count; i++) 
		{
			if(i%3==0)
			{
				child_count_x=0;
				child_count_y++;
			}
			
			Transform obj_2 = Instantiate (friend_container_prefabs);
			
			obj_2.gameObject.SetActive (true);
			obj_2.transform.localPosition = new Vector3 (120f + 400f * child_count_x, 50f - 150f * child_count_y, 0f);
			obj_2.SetParent (content_scroll, false);
			
			Friend_Item friend_item = obj_2.GetComponent<Friend_Item> ();
			friend_item.isInvite = isInviteScreen;
			friend_item.ingame = false;
			// Each entry's name, picture.data.url and id are cast to strings from the parsed JSON.
			friend_item.friend_itemUpdate (((string)obj["data"][i]["name"]).ToString (), ((string)obj["data"][i]["picture"]["data"]["url"]).ToString (), ((string)obj ["data"] [i] ["id"]).ToString (), null);
			
			child_count_x++;
		}
		// Height is 150 per started row, so 7 friends make 3 rows and a height of 450.
		content_scroll.sizeDelta = new Vector2 (615, child_count_y * 150);
		
		loading_Trans.gameObject.SetActive (false);
	}

	public void ClickButton_SelectAll()
	{
		// A toggle. Selecting sets Invitenum to the row count; deselecting sets it to zero and
		// empties all four glows. Every row's invite button then follows the new state.
		if (isSelect_All) 
		{
			isSelect_All = false;
			Main.getInst().Invitenum = 0;
			glow75k.GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
			glow50k.GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
			glow20k.GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
			glow5k.GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
		}
		else
		{
			isSelect_All = true;
			Main.getInst().Invitenum = content_scroll.childCount;
		}
	
		for (int i=0; i<content_scroll.childCount; i++) {
			content_scroll.GetChild(i).GetComponent<Friend_Item>().Set_Invite_Btn(isSelect_All);
		}
	}
	
	public void btnInviteClick(){
		// Opening again refetches the friend list and rebuilds the rows.
		friendTrans.gameObject.SetActive(true);
		FriendTo_InviteOpened();
	}
	
	public void btnClose(){
		// Unlike close, this keeps the rows and leaves Game_State unchanged.
		friendTrans.gameObject.SetActive(false);
		Main.getInst (). adsHandler. HideBanner ();
		Main.getInst (). adsHandler. DestroyBanner ();
	}
}
