/*
 * Builds and drives the inventory screen. set_InventPage clears the scroll content and rebuilds it
 * from Scroller_Prefab: one row for the registered ticket count in the user's "stat" variable,
 * then one row per entry of the "bag" array in the "inventory" variable. Each frame, Update polls
 * the rows' clicked flags, and Invent_btnClicked opens a confirmation dialog whose OK callback
 * sends a SmartFox extension request to craft, activate, equip or open a bundle for the item
 * remembered in ID_toSelect. CraftItemSucces, ActivateSuccess, OpenBundleSuccess and
 * Destroy_InventUsed handle the results: they hide the loading overlay and rebuild or remove rows.
 * Opening and closing the screen also switch Main's Game_State and show or drop the banner.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Facebook;

public class Invent_Tab : MonoBehaviour
{
	//All Attribute in Invent
	public RectTransform scroll_content;

	/// <summary>
	/// Its ShopHandler.Shop_Item array supplies the icon prefabs. It is indexed by item id minus 1,
	/// so item ids are 1-based.
	/// </summary>
	public Transform get_shop;//From Get Invent Page
	public Transform Scroller_Prefab;
	
	/// <summary>
	/// dialog carries the confirmations and results. dialog2 is used only for the
	/// booster-still-active warnings in activateConfirmationYes.
	/// </summary>
	screen.Dialog dialog, dialog2;
	public Transform dialogTrans, dialogTrans2, loadingTrans, conratTrans;

	/// <summary>
	/// Child index in scroll_content of a row to remove in Destroy_InventUsed. -1 means no row is
	/// marked, and Destroy_InventUsed resets it to -1 after removing one.
	/// </summary>
	private int ID_ToDestroy = -1;

	public Sprite tournament_checkmark;
	/// <summary>
	/// Item id of the last row whose dialog was opened. The confirmation callbacks read it when OK
	/// is pressed.
	/// </summary>
	int ID_toSelect;
	
	public Player Invent_Player;

	public List<int> itemBundle_Item;

	void Start ()
	{
		dialog = dialogTrans.GetComponent<screen.Dialog> ();
		dialog2 = dialogTrans2.GetComponent<screen.Dialog>();
		// FindWithTag returns null when no object carries the "Audio_Source" tag, and then this
		// line throws, so the scene must contain such an object with a Sound_Engine.
		Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();
	}
	
	void Update ()
	{
		// Escape closes the screen only when no dialog, loading overlay or congratulation popup is
		// visible, so Escape pressed on one of those leaves the inventory open. GetKey is true on
		// every frame the key is held.
		if (Input.GetKey (KeyCode.Escape) && dialog.gameObject.activeSelf == false && dialog2.gameObject.activeSelf == false && !loadingTrans.gameObject.activeSelf && !conratTrans.gameObject.activeSelf) {
			gameObject.SetActive (false);
			Main.getInst(). adsHandler. HideBanner ();
			Main.getInst(). adsHandler. DestroyBanner ();
			
			// Screen_State 2 returns Game_State to 3 and anything else returns it to 2, the same
			// mapping CloseInvent uses.
			if (Main.getInst ().Screen_State == 2)
				Main.getInst ().Game_State = 3;
			else
				Main.getInst ().Game_State = 2;
		}
		// Runs every frame, so a row's clicked flag is acted on within a frame of being set.
		Invent_btnClicked ();
	}

	//Set_Invent Page
	public void set_InventPage()
	{
		Transform obj;
		int Inv_list = 0;

		// Destroy is deferred to the end of the frame, so each child is detached first; without
		// SetParent(null), childCount would never drop and this loop would not end.
		while (scroll_content.childCount > 0) {
			obj = scroll_content.GetChild (0);
			obj.SetParent (null);
			Destroy (obj.gameObject);
		}
		
		for (Inv_list = 0; Inv_list < scroll_content.childCount; ++Inv_list) 
		{
			obj=scroll_content.GetChild(Inv_list);
			
			if(!obj.gameObject.activeSelf)
			{
				obj.gameObject.SetActive(true);
			}
		}

		int scroll_content_NUmber = 0;

		ISFSObject Invent_Item;
		long item_id;
		double item_qty;
		ISFSArray BagList;
		User user = Main.getInst ().player.user;
		int Ticket_qty = 0;
		int temp_position = 0;
		// The ticket row appears only when "stat" exists and credit_ticket is above zero.
		if (user.ContainsVariable ("stat")) 
		{
			Invent_Item = user.GetVariable("stat").GetSFSObjectValue();
			Ticket_qty = Invent_Item.GetInt("credit_ticket");
			if (Ticket_qty>0) 
			{
                //Instantiate Ticket Scroll
                obj = Instantiate(Scroller_Prefab);
                obj.gameObject.SetActive(true);
                // Rows stack downward 170 units apart from -78: row 0 sits at y -78, row 1 at -248
                // and row 2 at -418.
                temp_position = -78 - 170 * scroll_content_NUmber;
                obj.transform.localPosition = new Vector3(0f, temp_position, 0f);
                // worldPositionStays false keeps the localPosition set above relative to
                // scroll_content.
                obj.SetParent(scroll_content, false);
                
				obj.GetComponent<objs.Invent_ItemHandler>().Item_name.text= "Registered Tournament Ticket";
				obj.GetComponent<objs.Invent_ItemHandler>().Item_desc.text= "Ticket is already registered for tournament Entry." +" Chances : "+ Ticket_qty+" left";

				obj.GetComponent<objs.Invent_ItemHandler>().button.gameObject.SetActive(false);
				obj.GetComponent<objs.Invent_ItemHandler>().equipTrans.gameObject.SetActive(false);
				obj.GetComponent<objs.Invent_ItemHandler>().time_txt.gameObject.SetActive(false);
				
				Transform temp = obj.GetChild(2);
                // The ticket icon is Shop_Item[1], parented below as the image under child 2 of
                // the row.
                temp = Instantiate(get_shop.GetComponent<ShopHandler>().Shop_Item[1]);

                temp.gameObject.SetActive(true);
                temp.transform.localPosition = new Vector3(-500f, -5f, -3f);
                temp.transform.localScale = new Vector3(1f, 1f, 1f);

                temp.SetParent(obj.GetChild(2), false);

                // The three children of child 4 follow the remaining count. With 2, only the first
                // is shown; with 1, the first two are shown; any other positive count hides all
                // three.
                if (Ticket_qty==2) {
                    obj.GetChild(4).GetChild(0).gameObject.SetActive(true);
                    obj.GetChild(4).GetChild(1).gameObject.SetActive(false);
                    obj.GetChild(4).GetChild(2).gameObject.SetActive(false);
                }
                else if (Ticket_qty == 1) {
                    obj.GetChild(4).GetChild(0).gameObject.SetActive(true);
                    obj.GetChild(4).GetChild(1).gameObject.SetActive(true);
                    obj.GetChild(4).GetChild(2).gameObject.SetActive(false);
                }
                else {
                    obj.GetChild(4).GetChild(0).gameObject.SetActive(false);
                    obj.GetChild(4).GetChild(1).gameObject.SetActive(false);
                    obj.GetChild(4).GetChild(2).gameObject.SetActive(false);
                }
                scroll_content_NUmber++;
			}
		}
       
		// Each bag entry supplies item_id and qty. item_id is used 1-based both into
		// Main.Item_MallAll and into Shop_Item, so an id of 0, or one past either list's length,
		// throws.
		if (user.ContainsVariable ("inventory")) {
            BagList = user.GetVariable("inventory").GetSFSObjectValue().GetSFSArray("bag");
			int equipped = user.GetVariable("inventory").GetSFSObjectValue().GetInt("equip");
			int time_eq = user.GetVariable("inventory").GetSFSObjectValue().GetInt("time_eq");


            for (Inv_list = 0; Inv_list < BagList.Size(); ++Inv_list)
			{
				objs.Shop_ItemHandler item_mallFromInvent;
				Invent_Item = BagList.GetSFSObject (Inv_list);
				
				item_id = Invent_Item.GetLong ("item_id");
		
				Util.getInst().Log("key === "+Invent_Item.ContainsKey ("qty"));
				// qty is read as a double and truncated to int for Update_Item, so 2.9 becomes 2.
				item_qty = Invent_Item.GetDouble ("qty");
				
				item_mallFromInvent = Main.getInst ().Item_MallAll [(int)item_id - 1];
				
				obj = Instantiate(Scroller_Prefab);

                obj.gameObject.SetActive(true);
				obj.transform.localPosition = new Vector3 (0f, (-78 - 170 * scroll_content_NUmber), 0f);

                obj.SetParent(scroll_content, false);
                
				//Update infos
				objs.Invent_ItemHandler ItemUpdate =obj.GetComponent<objs.Invent_ItemHandler>();

				// equipped and time_eq come from the inventory object and are passed unchanged to
				// every bag row.
				ItemUpdate.Update_Item(item_mallFromInvent.get_id(), (int)item_qty, item_mallFromInvent.get_name(), item_mallFromInvent.get_desc(), item_mallFromInvent.get_type(), equipped, time_eq);
				ItemUpdate.set_type(item_mallFromInvent.get_type());
				//Update Image
				Transform temp = obj.GetChild(2);
                temp = Instantiate(get_shop.GetComponent<ShopHandler>().Shop_Item[item_mallFromInvent.get_id() - 1]);

                temp.gameObject.SetActive(true);
                temp.transform.localPosition = new Vector3(-500f, 0, -3f);
                temp.transform.localScale = new Vector3(1f, 1f, 1f);
                
                temp.SetParent(obj.GetChild(2), false);

                scroll_content_NUmber++;
            }

            // Height is 170 per row and includes the ticket row, so a ticket plus two bag items
            // gives 510. It is set only when "inventory" exists, and the content is scrolled back
            // to the top.
            scroll_content.sizeDelta = new Vector2(700, scroll_content_NUmber * 170);
            scroll_content.localPosition = new Vector2(0, 0);
        }
	}

	//WHen item Selected
	public void Invent_btnClicked()
	{
		// i follows the child index of the current row so ID_ToDestroy can name it later. Every
		// row is scanned, and the dialog shown depends on the row's type code.
		int i=0;
		objs.Invent_ItemHandler Item_Selected;
		
		foreach (Transform Item in scroll_content) 
		{
			Item_Selected=Item.GetComponent<objs.Invent_ItemHandler>();
			
			if(Item_Selected.clicked)
			{
				if(string.Equals(Item_Selected.get_type(),"A001"))
				{
					// Crafting needs at least 3 units. A qty of 2 shows the not-enough dialog, 3
					// confirms and marks the row for removal, and 4 confirms without marking it.
					if(Item_Selected.get_Qty()<3)
					{
						Util.inst.showDialog(2, dialog, "You don't have enough item! only have = "+Item_Selected.get_Qty(), null, null);
					}
					else
					{
						Util.inst.showDialog (5, dialog, "Are you sure you want to craft? By Click OK, You agree that you will craft!", craftConfirmationYes, null);
						
						ID_toSelect = Item_Selected.get_ID();
						if(Item_Selected.get_Qty()==3)
						{
							ID_ToDestroy= i;
						}
					}
				}
				else if(string.Equals(Item_Selected.get_type(),"A003"))
				{
					ID_toSelect = Item_Selected.get_ID();
					Util.inst.showDialog (5, dialog, "Are you sure you want to Activate it? By Click OK, You agree that you will Activate!", activateConfirmationYes, null);
					// Activating the last unit (qty 1) marks the row for removal.
					if(Item_Selected.get_Qty()==1)
					{
						ID_ToDestroy= i;
					}
				}
				else if(string.Equals(Item_Selected.get_type(),"A002"))
				{
					Util.getInst().Log("Equip Item_Selected");
					// The "A002" and "A004" branches never set ID_ToDestroy.
					Util.inst.showDialog (5, dialog, "Are you sure you want to equip this item for 7 days?", EquipConfirmatioYes, null);
					ID_toSelect = Item_Selected.get_ID();
				}
				else if(string.Equals(Item_Selected.get_type(),"A004"))
				{
					Util.getInst().Log("VIP Item_Selected");
					Util.inst.showDialog (5, dialog, "Are you sure you want to Open Bundle? By Click OK, You agree that you will Open Bundle!", OpenConfirmatioYes, null);
					
					ID_toSelect = Item_Selected.get_ID();
				}
			}
			
			// The flag is cleared on every row, clicked or not, so one click cannot reopen the
			// dialog on the next frame.
			Item_Selected.clicked=false;
			
			i++;
		}
	}
	
	/// <summary>
	/// Set in Start; only craftConfirmationYes plays a sound through it.
	/// </summary>
	Sound_Engine Audio_Engine;

	public void craftConfirmationYes()
	{
		// Sends "gogaple.craft_item" with the selected id, plays the buy sound and shows the
		// loading overlay, which stays up until CraftItemSucces hides it.
		ISFSObject dataObject = new SFSObject();
		dataObject.PutInt ("item_id",ID_toSelect);
		
		Util.getInst().Log ("send request ====== "+ID_toSelect);
		
		Main.getInst ().smartFox.Send (new Sfs2X.Requests.ExtensionRequest ("gogaple.craft_item", dataObject));
		Util.getInst ().Log ("crafting...");
		Audio_Engine.eventPlay("sfx/sfx_buy_item");
		loadingTrans.gameObject.SetActive (true);
	}
	
	public void CraftItemSucces(int item_ID)
	{
		loadingTrans.gameObject.SetActive (false);
		// The list is rebuilt before the popup opens, so the rows behind it show the new
		// quantities.
		set_InventPage ();
		conratTrans.gameObject.SetActive (true);
		// The crafted result's name comes from Main.Collectible at item_ID - 1, so item_ID 4 reads
		// Collectible[3].
		conratTrans.GetComponent<Congrat_PopUp> ().set_CongratScreen (Main.getInst ().Collectible [item_ID - 1].get_name (), item_ID - 1,0);
	}
	
	public void OpenConfirmatioYes()
	{
		ISFSObject dataObject = new SFSObject();
		dataObject.PutInt ("item_id",ID_toSelect);
		
		Util.getInst().Log ("send request ====== "+ID_toSelect);
		
		// In this file, the loading overlay shown below is hidden after a bundle only by
		// OpenBundleSuccess, and only for a non-empty item list.
		Main.getInst ().smartFox.Send (new Sfs2X.Requests.ExtensionRequest ("gogaple.open_bundle", dataObject));
		Util.getInst ().Log ("Opening...");

		loadingTrans.gameObject.SetActive (true);
	}
	
	public void EquipConfirmatioYes()
	{
		ISFSObject dataObject = new SFSObject();
		dataObject.PutInt ("item_id",ID_toSelect);

		// In Screen_State 2 with a seat number above zero, the request goes to the current room as
		// "gaple.equip_myself" with target_seat. Otherwise "gogaple.equip" is sent without a room.
		if (Main.getInst ().Screen_State == 2 && Main.getInst().seatNumber>0) 
		{
			dataObject.PutInt ("target_seat",Main.getInst().seatNumber);			
			Main.getInst ().smartFox.Send (new Sfs2X.Requests.ExtensionRequest ("gaple.equip_myself", dataObject, Main.getInst().currentRoom, false));
		} 
		else 
		{
			Main.getInst ().smartFox.Send (new Sfs2X.Requests.ExtensionRequest ("gogaple.equip", dataObject));
		}
		
		// Equipping closes the inventory directly, with no loading overlay.
		CloseInvent ();
	}
	
	public void OpenBundleSuccess(List<int> itembundle)
	{
		// An empty list only shows the popup's invent button again and clears bundleItem. It does
		// not touch the loading overlay.
		if(itembundle.Count>0)
		{
			conratTrans.GetComponent<Congrat_PopUp>().bundleItem=true;
			
			objs.Shop_ItemHandler item_mall=new objs.Shop_ItemHandler();
			
			// Only the first bundle id titles the popup, through Item_MallAll at id minus 1. The
			// whole list is stored in Main.Item_Bundle.
			item_mall = Main.getInst ().Item_MallAll [itembundle [0] - 1];
			
			Main.getInst().Item_Bundle=itembundle;
			
			loadingTrans.gameObject.SetActive (false);
			
			conratTrans.gameObject.SetActive (true);
			conratTrans.GetComponent<Congrat_PopUp>().set_CongratScreen (item_mall.get_name (), item_mall.get_id()-1,0);
			conratTrans.GetComponent<Congrat_PopUp>().invent_btn.gameObject.SetActive (false);
		}
		else
		{
			conratTrans.GetComponent<Congrat_PopUp>().invent_btn.gameObject.SetActive (true);
			conratTrans.GetComponent<Congrat_PopUp>().bundleItem=false;
		}
	}
	
	public void activateConfirmationYes()
	{
		// Before sending, reads status_booster from "stat". In its first entry, xp_i_time,
		// coin_i_time and coin_d_time equal to 1 count as active boosters.
		ISFSObject dataObject = new SFSObject();

		User user = Main.getInst ().player.user;
		if(user != null && user.ContainsVariable ("stat")) 
		{
			dataObject = user.GetVariable("stat").GetSFSObjectValue();
			if(dataObject.ContainsKey ("status_booster"))
			{
				ISFSArray arrBoost = dataObject.GetSFSArray("status_booster");
				
				bool isActive_incXP=(arrBoost.GetSFSObject(0).GetInt("xp_i_time")==1);
				bool isActive_incCoin=(arrBoost.GetSFSObject(0).GetInt("coin_i_time")==1);
				bool isActive_decCoin=(arrBoost.GetSFSObject(0).GetInt("coin_d_time")==1);

				Util.getInst ().Log("hasil XP ==="+arrBoost.GetSFSObject(0).GetInt("xp_i_time"));
				Util.getInst ().Log("hasil XP ==="+arrBoost.GetSFSObject(0).GetInt("coin_i_time"));
				Util.getInst ().Log("hasil XP ==="+arrBoost.GetSFSObject(0).GetInt("coin_d_time"));

				for (int i =0; i<Main.getInst().listEffect.Count;i++)
				{
					objs.ItemEffect temp = Main.getInst().listEffect[i]; 
					
					Util.getInst().Log("ID_toselect"+ID_toSelect);
					Util.getInst().Log("itemeffectID"+temp.get_id());

					// The first effect entry whose id matches decides the outcome. Effect 1 checks
					// the XP flag, 2 the coin flag and 3 the coin-loss flag. For example, an item
					// with effect 2 while coin_i_time is 1 shows the Booster Coin warning on
					// dialog2 and returns without sending. Other effect codes keep scanning.
					if(ID_toSelect == temp.get_id()){
						if(temp.get_effect()==1){
							if(isActive_incXP){
								Util.inst.showDialog (2, dialog2, "Booster XP still active, please try again later", null, null);
								return;
							}
							break;
						}else if(temp.get_effect()==2){
							if(isActive_incCoin){
								Util.inst.showDialog (2, dialog2, "Booster Coin still active, please try again later", null, null);
								return;
							}
							break;
						}else if(temp.get_effect()==3){
							if(isActive_decCoin){
								Util.inst.showDialog (2, dialog2, "Booster Coin Loss still active, please try again later", null, null);
								return;
							}
							break;
						}
					}
				}
			}
		}

		// Built fresh so that item_id is not put into the stat object that dataObject may now
		// point to.
		ISFSObject dataObject2 = new SFSObject();
		dataObject2.PutInt ("item_id",ID_toSelect);
		Main.getInst ().smartFox.Send (new Sfs2X.Requests.ExtensionRequest ("gogaple.activate_item", dataObject2));

		// Unlike crafting, the screen closes and all rows are destroyed before the reply arrives.
		// ActivateSuccess then only hides the overlay and shows a dialog.
		gameObject.SetActive (false);
		Reset_Invent();

		loadingTrans.gameObject.SetActive (true);

		Main.getInst (). adsHandler. HideBanner ();
		Main.getInst (). adsHandler. DestroyBanner ();
	}
	
	public void ActivateSuccess(int item_ID)
	{
		loadingTrans.gameObject.SetActive (false);
		Util.inst.showDialog (2, dialog, "You have successfully used the booster Item", null, null);
	}
	
	public void Destroy_InventUsed()
	{
		// The marked row is removed, then the whole list is rebuilt. ID_ToDestroy goes back to -1
		// so a later call does not remove another row at the same index.
		Util.getInst().Log("ID TO DESTROY ==="+ID_ToDestroy);
		if(ID_ToDestroy>-1)
		{
			Transform obj = scroll_content.GetChild (ID_ToDestroy);
			
			obj.SetParent(null);
			Destroy (obj.gameObject);
			
			ID_ToDestroy=-1;
		}
		set_InventPage ();
	}
	
	public void Reset_Invent()
	{
		// Same detach-then-destroy loop as in set_InventPage, leaving scroll_content empty.
		Transform obj;
		
		while (scroll_content.childCount > 0) {
			obj = scroll_content.GetChild (0);
			obj.SetParent (null);
			Destroy (obj.gameObject);
		}
	}
	
	public void openInvent()
	{
		// Rows are built before the screen becomes active. Game_State is 11 while the screen is
		// open, and any existing banner is destroyed before a new one is requested and shown.
		set_InventPage ();
		gameObject.SetActive (true);
		Main.getInst ().Game_State = 11;
		Main.getInst (). adsHandler. HideBanner ();
		Main.getInst (). adsHandler. DestroyBanner ();
		Main.getInst (). adsHandler. RequestBanner();
		Main.getInst (). adsHandler. ShowBanner ();
	}
	
	public void CloseInvent()
	{
		// Rows stay in place here; the next openInvent rebuilds them.
		gameObject.SetActive (false);
		
		if (Main.getInst ().Screen_State == 2)
			Main.getInst ().Game_State = 3;
		else
			Main.getInst ().Game_State = 2;
		
		
		Main.getInst (). adsHandler. HideBanner ();
		Main.getInst (). adsHandler. DestroyBanner ();
	}
}
