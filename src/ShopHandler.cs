/*
 * Runs an in-game shop panel with five tabs: collectibles, boosters, coins, diamonds and owned
 * items. Each tab click empties Item_content and fills it with button prefabs from lists held on
 * Main, laid out five per row. Every frame Update calls Item_btnClicked, which reads the clicked
 * and infoClicked flags on those buttons, checks the player's balance from the SmartFox user
 * variable "stat", and opens a confirmation dialog whose callback is ShopConfirmationYes. The
 * selection fields, Page_Menu and player_target are set before that callback runs, and it uses
 * them to choose which SmartFox extension request to send or to start a Soomla store purchase.
 * Soomla events subscribed in Start report the market result, and a completed market purchase is
 * posted to a payment URL.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;
using System;
using screen;
using Soomla.Store;
//interface for SmartFox
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X;

public class ShopHandler : MonoBehaviour {
	public Button collec_btn, booster_btn, coin_btn, diamond_btn, owned_btn;
	public Sprite disable_collec, disable_booster, disable_coin, disable_diamond, disable_owned;
	public Transform image_sale;
	/// <summary>
	/// The selection is captured in Item_btnClicked and read later by ShopConfirmationYes and the
	/// congrat popups, so it must stay unchanged while the confirmation dialog is open; ID_Selected
	/// - 1 is used as an index into Main's Item_MallAll.
	/// </summary>
	private int ID_Selected;
	private string Name_Selected;
	private int Price_Selected;
	private int PriceType_Selected;
	private int ID_Seat_Selected;
	/// <summary>
	/// Model prefab lists indexed by item id: Shop_Item and Coin_Item use id - 1 and Diamond_Item
	/// uses id - 17, so a diamond item with id 17 shows Diamond_Item[0].
	/// </summary>
	public List<Transform> Shop_Item, Coin_Item , Diamond_Item;
	public RectTransform Item_content;
	public RectTransform Item_button_prefabs;
	public Transform congrat_popup;
	public Transform loadingTrans;
	private Dialog dialog;

	public Transform dialogTrans;

	/// <summary>
	/// 0 collectibles, 1 boosters, 2 coins, 3 diamonds, 4 owned; Update uses it to highlight a tab
	/// and ShopConfirmationYes uses it to pick the request.
	/// </summary>
	public int Page_Menu=0;

	/// <summary>
	/// Compared by reference with Main's player; any other Player turns a purchase into a purchase
	/// for that player.
	/// </summary>
	private Player player_target;
	/// <summary>
	/// Only reset to false here; when true on pages 0 or 1 for an item of type "A002", the purchase
	/// is sent as gaple.buy_myself to the current room.
	/// </summary>
	public bool isEquip = false;
	/// <summary>
	/// Set by Disable_Shop(false); while true the collectible tab lists only items of type "A002".
	/// </summary>
	private bool isBuyOther = false;

	/// <summary>
	/// lastTime and isShowDesc together hide an opened description automatically after five
	/// seconds.
	/// </summary>
	private float lastTime;
	private bool isShowDesc=false;

	private Sound_Engine Audio_Engine;
	/// <summary>
	/// Sale discount kinds compared with itemSales.disctypes: 1 adds a percentage of diamonds, 2
	/// shows the market price in green.
	/// </summary>
	static readonly int DISC_TYPE_MORE_DIAMONDS = 1;
    static readonly int DISC_TYPE_REDUCED_COSTS = DISC_TYPE_MORE_DIAMONDS + 1;

	// Use this for initialization
	void Start () {
		// Handlers are added here and the in-app billing service is started in the background; the
		// Escape path stops that service again.
		Soomla.Store.StoreEvents.OnUnexpectedStoreError += this.onUnexpectedStoreError;
		Soomla.Store.StoreEvents.OnMarketPurchase += this.onMarketPurchase;
        Soomla.Store.StoreEvents.OnMarketRefund += this.onMarketRefund;
        Soomla.Store.StoreEvents.OnItemPurchased += this.onItemPurchased;
        Soomla.Store.StoreEvents.OnGoodEquipped += this.onGoodEquipped;
        Soomla.Store.StoreEvents.OnGoodUnEquipped += this.onGoodUnequipped;
        Soomla.Store.StoreEvents.OnGoodUpgrade += this.onGoodUpgrade;
        Soomla.Store.StoreEvents.OnBillingSupported += this.onBillingSupported;
        Soomla.Store.StoreEvents.OnBillingNotSupported += this.onBillingNotSupported;
		Soomla.Store.StoreEvents.OnMarketPurchaseStarted += this.onMarketPurchaseStarted;
        Soomla.Store.StoreEvents.OnItemPurchaseStarted += this.onItemPurchaseStarted;
        Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += this.onCurrencyBalanceChanged;
        Soomla.Store.StoreEvents.OnGoodBalanceChanged += this.onGoodBalanceChanged;
        Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += this.onMarketPurchaseCancelled;
        Soomla.Store.StoreEvents.OnRestoreTransactionsStarted += this.onRestoreTransactionsStarted;
        Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += this.onRestoreTransactionsFinished;
        Soomla.Store.StoreEvents.OnSoomlaStoreInitialized += this.onSoomlaStoreInitialized;
		SoomlaStore.StartIabServiceInBg();
		dialog = dialogTrans.GetComponent<Dialog>();
		Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();

		isShowDesc = false;
	}
	/// <summary>
	/// Any store error clears the loading overlay so the player is not left blocked, then shows a
	/// dialog of type 2 with no callback.
	/// </summary>
	public void onUnexpectedStoreError(int errorCode) {
    		Util.getInst().Log("error with code: " + errorCode);
			loadingTrans.gameObject.SetActive(false);
			Util.inst.showDialog(2,dialog,"Something is wrong with your purchase\nplease contact Admin GoGaple from Facebook Page",null);
	}

	// Update is called once per frame
	void Update () {
		// Runs first so a description opened this frame has lastTime equal to Time.time and the
		// timeout check below sees 0 elapsed.
		Item_btnClicked();
		if(isShowDesc)
		{
			float currentTime = Time.time;
			Util.getInst().Log("time = "+currentTime +" lastTime = "+lastTime);
			// Example: a description opened at 12.0 s is hidden on the first frame at or after
			// 17.0 s; only the first active description found is hidden.
			if(currentTime - lastTime >= 5f)
			{
				foreach(Transform item_shop in Item_content)
				{
					objs.Shop_ItemHandler Item_Shop = item_shop.GetComponent<objs.Shop_ItemHandler>();
					if(Item_Shop.Description.gameObject.activeSelf) 
					{
						Item_Shop.Description.gameObject.SetActive(false);
						break;
					}
				}
					isShowDesc = false;
			}
		}

		// A null overrideSprite shows the button's normal sprite, so only the tab matching
		// Page_Menu looks enabled and gets a cyan label; the others get their disabled sprite and
		// a white label.
		collec_btn.GetComponent<Button>().image.overrideSprite = (Page_Menu == 0) ? null : disable_collec;
		collec_btn.transform.GetChild(0).GetComponent<Text>().color = (Page_Menu == 0) ? Color.cyan : Color.white;

		booster_btn.GetComponent<Button>().image.overrideSprite = (Page_Menu == 1) ? null : disable_booster ;
		booster_btn.transform.GetChild(0).GetComponent<Text>().color = (Page_Menu == 1) ? Color.cyan : Color.white;

		coin_btn.GetComponent<Button>().image.overrideSprite = (Page_Menu == 2) ? null : disable_coin ;
		coin_btn.transform.GetChild(0).GetComponent<Text>().color = (Page_Menu == 2) ? Color.cyan : Color.white;

		diamond_btn.GetComponent<Button>().image.overrideSprite = (Page_Menu == 3) ? null : disable_diamond;
		diamond_btn.transform.GetChild(0).GetComponent<Text>().color = (Page_Menu == 3) ? Color.cyan : Color.white;

		owned_btn.GetComponent<Button>().image.overrideSprite = (Page_Menu == 4) ? null : disable_owned;
		owned_btn.transform.GetChild(0).GetComponent<Text>().color = (Page_Menu == 4) ? Color.cyan : Color.white;

		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			// Escape does nothing while the dialog, the congrat popup or the loading overlay is
			// visible, so an open purchase flow cannot be closed from under it.
			if( (dialog.gameObject.activeSelf) || (congrat_popup.gameObject.activeSelf) || loadingTrans.gameObject.activeSelf) return;
			SoomlaStore.StopIabServiceInBg();
			
			gameObject.SetActive(false);
			//code iklan
			Main.getInst().adsHandler.HideBanner();
			Main.getInst().adsHandler.DestroyBanner();
			// Closing the shop returns to Game_State 3 when Screen_State is 2 and to Game_State 2
			// otherwise.
			if(Main.getInst().Screen_State == 2)
			{
				Main.getInst().Game_State = 3;
			}
			else Main.getInst().Game_State=2;
		}

	}

	/// <summary>
	/// Each tab handler sets Page_Menu before rebuilding the grid; diamond_click and coin_click are
	/// also passed as dialog callbacks to jump to those tabs when the balance is too low.
	/// </summary>
	public void collectibles_click()
	{
		Page_Menu = 0;
		set_Item_Pack_Collectible();
	}

	public void booster_click()
	{
		Page_Menu = 1;
		set_Item_Pack_Booster();
	}

	public void coin_click()
	{
		Page_Menu = 2;
		set_Item_Pack_Coin();
	}

	public void diamond_click()
	{
		Page_Menu = 3;
		set_Item_Pack_Diamond();
	}

	public void owned_click()
	{
		Page_Menu = 4;
		set_Item_Pack_Owned();
	}

	/// <summary>
	/// Returns true as soon as any currency pack has a market price of zero or less, and false if
	/// none does, including when there are no packs; each PurchaseType is cast to
	/// PurchaseWithMarket, so a pack bought another way throws InvalidCastException.
	/// </summary>
	private bool checkCheat()
	{
		for (int i = 0; i < StoreInfo.CurrencyPacks.Count; i++)
		{
			long price = ((PurchaseWithMarket)StoreInfo.CurrencyPacks[i].PurchaseType).MarketItem.MarketPriceMicros;
			Util.getInst().Log("price = "+price);
			if(price <= 0)
				return true;
		}
		return false ;
	}

	/// <summary>
	/// Rebuilds the grid from Main's Collectible list. A row starts when count is a multiple of 5,
	/// and h is incremented before the first item, so rows are numbered from 1. Each button goes at
	/// x = -430 + 215*j and y = 110 - 265*h. Example: the seventh item has count 6, row h = 2 and j
	/// = 1, so it sits at (-215, -420).
	/// </summary>
	public void set_Item_Pack_Collectible()
	{
		Transform child;
		int i = 0;
		
		// Destroy is deferred to the end of the frame, so each child is detached first to make
		// childCount drop at once; without SetParent(null) this loop would never end.
		while (Item_content.childCount > 0) {
			child = Item_content.GetChild(0);
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		for(i=0; i < Item_content.childCount; i++)
		{
			child = Item_content.GetChild(i);
			
			if(!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
			}
		}

		int count = 0, j = 0, h = 0;
		foreach(objs.Shop_ItemHandler shop_item in Main.getInst().Collectible)
		{
			// When buying for another player, only items of type "A002" get a button.
			if(isBuyOther)
			{
				if(string.Equals(shop_item.get_type(),"A002"))
				{
					if(count % 5 == 0) { j = 0; h++; }
					child = Instantiate(Item_button_prefabs);
					child.gameObject.SetActive(true);
					child.transform.localPosition = new Vector3(-430 + 215*j,110 - 265*h,0);
					// With worldPositionStays false, the localPosition set above stays the
					// position relative to Item_content.
					child.SetParent(Item_content, false);

					objs.Shop_ItemHandler Item = child.GetComponent<objs.Shop_ItemHandler>();

					Item.set_id(shop_item.get_id());
					Item.set_name(shop_item.get_name());
					Item.set_price(shop_item.get_price());
					Item.set_desc(shop_item.get_desc());
					Item.isInvent = false;
					Item.set_type(shop_item.get_type());
					Item.isEquipped = false;
					Item.set_priceType(shop_item.get_priceType());

					//generate collectible item
					Transform item_shop = child.GetChild(3);
					// The item id must be at least 1 and no larger than Shop_Item.Count; the model
					// is scaled to 0.01 and parented under the button's fourth child.
					item_shop = Instantiate(Shop_Item[shop_item.get_id()-1]);
					item_shop.gameObject.SetActive(true);
					item_shop.transform.localPosition = new Vector3(0,0,0);
					item_shop.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
					item_shop.SetParent(child.GetChild(3), false);

					count++; 
					j++;
				}
			}
			else
			{
				if(count % 5 == 0) { j = 0; h++; }
				child = Instantiate(Item_button_prefabs);
				child.gameObject.SetActive(true);
				child.transform.localPosition = new Vector3(-430 + 215*j,110 - 265*h,0);
				child.SetParent(Item_content, false);

				objs.Shop_ItemHandler Item = child.GetComponent<objs.Shop_ItemHandler>();
				Item.set_id(shop_item.get_id());
				Item.set_name(shop_item.get_name());
				Item.set_price(shop_item.get_price());
				Item.set_desc(shop_item.get_desc());


				Item.set_type(shop_item.get_type());
				Item.isInvent = false;
				Item.isEquipped = false;

				Item.set_priceType(shop_item.get_priceType());

				//generate collectible item
				Transform item_shop = child.GetChild(3);
				item_shop = Instantiate(Shop_Item[shop_item.get_id()-1]);
				item_shop.gameObject.SetActive(true);
				item_shop.transform.localPosition = new Vector3(0,0,0);
				item_shop.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
				item_shop.SetParent(child.GetChild(3), false);

				count++; j++;
			}

		}

		// The scroll content is 1115 wide and 275 tall per row, so 7 items (2 rows) give a height
		// of 550; the content is then moved back to a fixed starting position.
		Item_content.sizeDelta = new Vector2(1115, 275*h);
		Item_content.transform.localPosition = new Vector3(-556,-380,0);
	}
	/// <summary>
	/// Same layout and clearing as the collectible tab, with no type filter and with models also
	/// taken from Shop_Item by id - 1.
	/// </summary>
	public void set_Item_Pack_Booster()
	{
		Transform child;
		int i = 0;
		
		while (Item_content.childCount > 0) {
			child = Item_content.GetChild(0);
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		for(i=0; i < Item_content.childCount; i++)
		{
			child = Item_content.GetChild(i);
			
			if(!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
			}
		}

		int count = 0, j = 0, h = 0;
		foreach(objs.Shop_ItemHandler shop_item in Main.getInst().Booster)
		{
			if(count % 5 == 0) { j = 0; h++; }
			child = Instantiate(Item_button_prefabs);
			child.gameObject.SetActive(true);
			child.transform.localPosition = new Vector3(-430 + 215*j,110 - 265*h,0);
			child.SetParent(Item_content, false);

			objs.Shop_ItemHandler Item = child.GetComponent<objs.Shop_ItemHandler>();
			Item.set_id(shop_item.get_id());
			Item.set_name(shop_item.get_name());
			Item.set_price(shop_item.get_price());
			Item.set_desc(shop_item.get_desc());


			Item.set_type(shop_item.get_type());
			Item.isInvent = false;
			Item.isEquipped = false;

			Item.set_priceType(shop_item.get_priceType());

			//generate collectible item
			Transform item_shop = child.GetChild(3);
			item_shop = Instantiate(Shop_Item[shop_item.get_id()-1]);
			item_shop.gameObject.SetActive(true);
			item_shop.transform.localPosition = new Vector3(0,0,0);
			item_shop.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			item_shop.SetParent(child.GetChild(3), false);

			count++; j++;
		}

		Item_content.sizeDelta = new Vector2(1115, 275*h);
		Item_content.transform.localPosition = new Vector3(-556,-380,0);
	}

	/// <summary>
	/// Same layout as the other tabs, but the model comes from Coin_Item[id - 1].
	/// </summary>
	public void set_Item_Pack_Coin()
	{
		Transform child;
		int i = 0;
		
		while (Item_content.childCount > 0) {
			child = Item_content.GetChild(0);
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		for(i=0; i < Item_content.childCount; i++)
		{
			child = Item_content.GetChild(i);
			
			if(!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
			}
		}

		int count = 0, j = 0, h = 0;
		foreach(objs.Shop_ItemHandler shop_item in Main.getInst().Coin)
		{
			if(count % 5 == 0) { j = 0; h++; }
			child = Instantiate(Item_button_prefabs);
			child.gameObject.SetActive(true);
			child.transform.localPosition = new Vector3(-430 + 215*j,110 - 265*h,0);
			child.SetParent(Item_content, false);

			objs.Shop_ItemHandler Item = child.GetComponent<objs.Shop_ItemHandler>();
			Item.set_id(shop_item.get_id());
			Item.set_name(shop_item.get_name());
			Item.set_price(shop_item.get_price());
			Item.set_desc(shop_item.get_desc());


			Item.set_type(shop_item.get_type());
			Item.isInvent = false;
			Item.isEquipped = false;

			Item.set_priceType(shop_item.get_priceType());

			//generate coin item
			Transform item_shop = child.GetChild(3);
			item_shop = Instantiate(Coin_Item[shop_item.get_id()-1]);
			item_shop.gameObject.SetActive(true);
			item_shop.transform.localPosition = new Vector3(0,0,0);
			item_shop.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			item_shop.SetParent(child.GetChild(3), false);

			count++; j++;
		}

		Item_content.sizeDelta = new Vector2(1115, 275*h);
		Item_content.transform.localPosition = new Vector3(-556,-380,0);
	}

	/// <summary>
	/// Diamond buttons show the store's localized price instead of an in-game price, found by
	/// matching each Soomla currency pack's ItemId against the item id as a string.
	/// </summary>
	public void set_Item_Pack_Diamond()
	{
		Transform child;
		int i = 0;
		
		while (Item_content.childCount > 0) {
			child = Item_content.GetChild(0);
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		for(i=0; i < Item_content.childCount; i++)
		{
			child = Item_content.GetChild(i);
			
			if(!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
			}
		}

		int count = 0, j = 0, h = 0;

		foreach(objs.Shop_ItemHandler shop_item in Main.getInst().Diamonds)
		{
			if(count % 5 == 0) { j = 0; h++; }
			child = Instantiate(Item_button_prefabs);
			child.gameObject.SetActive(true);
			child.transform.localPosition = new Vector3(-430 + 215*j,110 - 265*h,0);
			child.SetParent(Item_content, false);
			objs.Shop_ItemHandler Item = new objs.Shop_ItemHandler();
			Item = child.GetComponent<objs.Shop_ItemHandler>();
			Item.set_id(shop_item.get_id());
			Item.set_name(shop_item.get_name());
			// The price label is enlarged and set to best-fit so localized price-and-currency
			// strings of varying length fit.
			Item.Item_price.resizeTextForBestFit = true;
			Item.Item_price.rectTransform.sizeDelta = new Vector2(170,50);
			Item.Item_price.transform.localPosition = new Vector2(0,-94);
			string idStore = string.Empty + shop_item.get_id();
			// If no currency pack matches, this loop leaves the price label unset.
			for(int n = 0; n < StoreInfo.CurrencyPacks.Count; n++)
			{
				string itemID = StoreInfo.CurrencyPacks[n].ItemId;
				Util.getInst().Log("idStore = "+itemID+" id = "+idStore);
				if(itemID.CompareTo(idStore) == 0)
				{
					string marketPriceCurrencyShow = ((PurchaseWithMarket)StoreInfo.CurrencyPacks[n].PurchaseType).MarketItem.MarketPriceAndCurrency ; 
					Item.set_priceDiamond(marketPriceCurrencyShow);
					break;
				}		
			}
			Item.set_desc(shop_item.get_desc());


			Item.set_type(shop_item.get_type());
			Item.isInvent = false;
			Item.isEquipped = false;
			Item.set_URL(shop_item.get_URL());
			//sale item
			if(Main.getInst().isSale > 0)
			{
				ItemSales itemSale = Main.getInst().itemSales;
				for(int s = 0; s < itemSale.items.Count; s++)
				{
					if(itemSale.items[s] == shop_item.get_id())
					{
						Item.Item_Sale.gameObject.SetActive(true);
						if(itemSale.disctypes[s]== DISC_TYPE_MORE_DIAMONDS)
						{
							int diamond = shop_item.get_diamond() ;
							// Integer percentage that truncates: 100 diamonds at 25 gives 100 +
							// 2500/100 = 125, while 30 at 15 gives 30 + 450/100 = 34.
							diamond += (diamond * itemSale.discs[s])/100;
							string diamondColored = "<color=#1eff1e>"+diamond+" Diamonds</color>";
							Item.set_name(diamondColored);
							Item.set_desc(diamondColored);
						}
						else if(itemSale.disctypes[s] == DISC_TYPE_REDUCED_COSTS)
						{
							for(int p = 0; p < StoreInfo.CurrencyPacks.Count; p++)
							{
								string itemID = StoreInfo.CurrencyPacks[p].ItemId;
								if(itemID.CompareTo(idStore) == 0)
								{
									string marketPriceCurrencyShow = ((PurchaseWithMarket)StoreInfo.CurrencyPacks[p].PurchaseType).MarketItem.MarketPriceAndCurrency ; 
									// Reduced-cost sales show the same store price in green; the
									// displayed amount itself comes from the store.
									Item.set_priceDiamond("<color=#1eff1e>"+marketPriceCurrencyShow+"</color>");
									break;
								}	
							}
						}
						// Only the first sale entry matching this item is applied.
						break;
					}
				}
			}

			Item.set_priceType(shop_item.get_priceType());

			//generate diamond item
			Transform item_shop = child.GetChild(3);
			item_shop = Instantiate(Diamond_Item[shop_item.get_id()-17]);
			item_shop.gameObject.SetActive(true);
			item_shop.transform.localPosition = new Vector3(0,0,0);
			item_shop.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			item_shop.SetParent(child.GetChild(3), false);

			count++; j++;
		}
		Item_content.sizeDelta = new Vector2(1115, 275*h);
		Item_content.transform.localPosition = new Vector3(-556,-380,0);
	}


	/// <summary>
	/// Lists owned items from the SmartFox user variable "inventory", whose object holds an
	/// SFSArray "bag" of entries with a long "item_id" and an int "equip" naming the equipped item.
	/// Each id is looked up at Item_MallAll[id - 1], and only type "A002" items are shown. isInvent
	/// true sends a click to equipChange instead of a purchase. Without the variable the grid stays
	/// empty and its size is not updated.
	/// </summary>
	public void set_Item_Pack_Owned()
	{
		Transform child;
		int i = 0;
		
		while (Item_content.childCount > 0) {
			child = Item_content.GetChild(0);
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		for(i=0; i < Item_content.childCount; i++)
		{
			child = Item_content.GetChild(i);
			
			if(!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
			}
		}

		int count = 0, j=0, h = 0;
		User user = Main.getInst().player.user;
		ISFSObject data;
		long Item_ID;
		ISFSArray bag;
		int equippedId;

		if(user.ContainsVariable("inventory"))
		{
			bag = user.GetVariable("inventory").GetSFSObjectValue().GetSFSArray("bag");
			equippedId = user.GetVariable("inventory").GetSFSObjectValue().GetInt("equip");
			for(i = 0; i < bag.Size(); i++)
			{
				data = bag.GetSFSObject(i);
				Item_ID = data.GetLong("item_id");
				objs.Shop_ItemHandler Item_Shop = Main.getInst().Item_MallAll[(int)Item_ID - 1];
					if(string.Equals( Item_Shop.get_type(),"A002") )
					{
						if(count % 5 == 0) { j = 0; h++; }
						
						child = Instantiate(Item_button_prefabs);
						child.gameObject.SetActive(true);
						Util.getInst().Log("height === "+h);
						child.transform.localPosition = new Vector3(-430 + 215*j,110 - 265*h,0);
						child.SetParent(Item_content, false);

						objs.Shop_ItemHandler Item = child.GetComponent<objs.Shop_ItemHandler>();
						Item.set_id(Item_Shop.get_id());
						Item.set_name(Item_Shop.get_name());
						Item.set_price(Item_Shop.get_price());
						Item.set_desc(Item_Shop.get_desc());

						Item.set_type(Item_Shop.get_type());
						Item.isInvent = true;
						// Only the item whose id equals the stored equip id is marked as equipped.
						Item.isEquipped = ((equippedId == Item_Shop.get_id()) ? true : false);

						Item.set_priceType(Item_Shop.get_priceType());

						//generate collectible item
						Transform item_shop = child.GetChild(3);
						item_shop = Instantiate(Shop_Item[Item_Shop.get_id()-1]);
						item_shop.gameObject.SetActive(true);
						item_shop.transform.localPosition = new Vector3(0,0,0);
						item_shop.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
						item_shop.SetParent(child.GetChild(3), false);

						count++; j++;
					}
			}//end 1st for

			Item_content.sizeDelta = new Vector2(1115, 275*h);
			Item_content.transform.localPosition = new Vector3(-556,-380,0);
		}//end 1st if user contain	
	}
	
	/// <summary>
	/// Called from Update every frame, this turns flags set on the item buttons into actions and
	/// clears them so each click is handled once. Balances come from the user variable "stat"
	/// ("credit" and "diamond") and stay 0 if it is missing. The first button with infoClicked
	/// opens its description and ends the scan. A clicked button whose description is open only
	/// closes it.
	/// </summary>
	public void Item_btnClicked()
	{
		User user = Main.getInst().player.user;
		
		ISFSObject data;
		long creditLost = 0;
		int diamond = 0;

		if(user.ContainsVariable("stat"))
		{
			data = user.GetVariable("stat").GetSFSObjectValue();
			creditLost = (long)data.GetLong("credit");
			diamond = data.GetInt("diamond");
		}

		bool isHaveInfo = false;
		
		foreach(Transform item in Item_content)
		{
			objs.Shop_ItemHandler Item = item.GetComponent<objs.Shop_ItemHandler>();

			if(Item.infoClicked)
			{
				Item.Description.gameObject.SetActive(true);
				Audio_Engine.eventPlay("sfx/sfx_browse");
				isHaveInfo = true;
				isShowDesc = true;
				lastTime = Time.time;
				break;
			}

			if(Item.clicked)
			{
				if(Item.Description.gameObject.activeSelf) 
				{
					Item.Description.gameObject.SetActive(false);
					Item.clicked = false;
					isShowDesc = false;
					Audio_Engine.eventPlay("sfx/sfx_browse");
					break;
				}
				isHaveInfo = true;
				Name_Selected = Item.get_name();
				ID_Selected = Item.get_id();
				Price_Selected = Item.get_price();
				PriceType_Selected = Item.get_priceType();
				if(!Item.isInvent)
				{
					// Price type 1 is checked against diamonds and 2 against coins; for example, a
					// price of 50 with 30 diamonds opens a dialog offering the diamond tab and
					// clears the selection.
					if(Item.get_priceType() == 1 && diamond < Item.get_price())
					{
						Util.getInst().Log("Not enough diamond");
						Util.inst.showDialog(5,dialog,"You dont have enough Diamonds to purchase this item.\n Would you like to purchase them first ?",diamond_click);
						Name_Selected = string.Empty;
						ID_Selected = 0;
						Audio_Engine.eventPlay("sfx/sfx_cancel");
						Item.clicked = false;
						break;
					}
					else if(Item.get_priceType() == 2 && creditLost < Item.get_price())
					{
						Util.getInst().Log("Not enough coin");
						Util.inst.showDialog(5,dialog,"You dont have enough Coins to purchase this item.\n Would you like to purchase them first ?",coin_click);
						Name_Selected = string.Empty;
						ID_Selected = 0;
						Item.clicked = false;
						Audio_Engine.eventPlay("sfx/sfx_cancel");
						break;
					}

					// Other price types keep the "coins" wording.
					string codeName = "coins";
					if(PriceType_Selected == 2) codeName = "coins";
					else if(PriceType_Selected == 1) codeName = "diamond";
	
					if(player_target == Main.getInst().player)
					{
						// A price type of -1 leaves out the "with ..." part, giving just "Are you
						// sure you want to buy NAME?".
						Util.inst.showDialog(5,dialog,"Are you sure you want to buy "+Name_Selected+((PriceType_Selected != -1) ? " with "+Price_Selected+" "+codeName+"?": "?"),ShopConfirmationYes);
					}
					else
					{
						Util.inst.showDialog(5,dialog,"Are you sure you want to buy "+Name_Selected+" with "+Price_Selected+" "+codeName+" for "+player_target.name+" ?",ShopConfirmationYes);
					}
				}
				else
				{
					// An owned item is equipped right away, with no confirmation dialog.
					equipChange();		
				}
				Audio_Engine.eventPlay("sfx/sfx_click");
				Item.clicked = false;
			}
		}
		// Clearing infoClicked stops the description reopening next frame, and hiding the other
		// open descriptions leaves only the one just opened.
		if(isHaveInfo)
		{
			foreach(Transform item in Item_content)
			{
				objs.Shop_ItemHandler Item = item.GetComponent<objs.Shop_ItemHandler>();
				if(Item.infoClicked) 
				{
					Item.infoClicked = false;
				}
				else if(Item.Description.gameObject.activeSelf) 
				{
					Item.Description.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Starts a Facebook canvas payment for the given item URL with the action "purchaseitem" and a
	/// quantity of 1.
	/// </summary>
	public void Shop_DiamondHandler(string itemURL)
	{
		FB.Canvas.Pay(itemURL, "purchaseitem", 1);
		Util.getInst().Log("Buying Diamond");
	}

	/// <summary>
	/// Closes the loading overlay and opens the congrat popup for the selection, passing
	/// ID_Selected - 1 and kind 0; Coin_Clicked does the same with kind 1.
	/// </summary>
	public void Shop_Clicked()
	{
		Util.getInst().Log("Do something with shop item");
		loadingTrans.gameObject.SetActive(false);
		congrat_popup.gameObject.SetActive(true);
		congrat_popup.GetComponent<Congrat_PopUp>().set_CongratScreen(Name_Selected, ID_Selected - 1, 0);
	}

	public void Coin_Clicked()
	{
		Util.getInst().Log("Do something with coin");
		loadingTrans.gameObject.SetActive(false);
		congrat_popup.gameObject.SetActive(true);
		congrat_popup.GetComponent<Congrat_PopUp>().set_CongratScreen(Name_Selected, ID_Selected - 1, 1);
	}

	/// <summary>
	/// Shows the loading overlay and sends the purchase request. For the player's own purchase,
	/// pages 0 and 1 send gogaple.buy_item, or gaple.buy_myself to the room when isEquip is set and
	/// the type is "A002". Page 2 sends gogaple.buy_coin with only the id, and page 3 starts a
	/// Soomla purchase. Buying for another player sends gaple.buy_other to the room and closes the
	/// shop.
	/// </summary>
	public void ShopConfirmationYes()
	{
		
		ISFSObject data = new SFSObject();
		loadingTrans.gameObject.SetActive(true);
		if(player_target == Main.getInst().player)
		{
			// Requires ID_Selected of at least 1, since it indexes Item_MallAll by id - 1.
			objs.Shop_ItemHandler Item_Shop = Main.getInst().Item_MallAll[ID_Selected - 1];

			if( Page_Menu == 0 || Page_Menu == 1 )
			{
				 Util.getInst().Log("isEquip === "+isEquip);
				 Util.getInst().Log("string laen cuk === "+string.Equals(Item_Shop.get_type(),"A002"));
				 Util.getInst().Log("string 1 opo cuk === "+Item_Shop.get_type());

			 	if(isEquip && string.Equals(Item_Shop.get_type(),"A002"))
			 	{
			 		data.PutInt("item_id", ID_Selected);
			 		data.PutInt("price", Price_Selected);
			 		data.PutInt("code", PriceType_Selected);
			 		// The seat is sent one higher than the stored value, so seat 2 from set_SeatID
			 		// goes out as 3.
			 		data.PutInt("target_seat", ID_Seat_Selected + 1);
			 		Main.getInst().smartFox.Send( new ExtensionRequest("gaple.buy_myself", data, Main.getInst().currentRoom, false) );
			 		isEquip = false;
				}
				else
				{
			 			data.PutInt("id", ID_Selected);
			 			data.PutInt("price", Price_Selected);
			 			data.PutInt("code", PriceType_Selected);
			 			Main.getInst().smartFox.Send( new ExtensionRequest("gogaple.buy_item",data) );
		 		}
			}
			else if(Page_Menu == 2)
			{
				data.PutInt("id", ID_Selected);
				Main.getInst().smartFox.Send( new ExtensionRequest("gogaple.buy_coin",data) );
			}
			else if(Page_Menu == 3)
			{

				// Soomla exceptions are only logged; the loading overlay stays up, and the return
				// skips the purchase sound until a store event arrives.
				try
				{
					StoreInventory.BuyItem(string.Empty+ID_Selected);
				}
				catch(Exception e)
				{
					Util.getInst().Log("SOOMLA/UNITY " + e.Message);
				}
					
				return ;
			}
		}
		else
		{
			data.PutInt("item_id", ID_Selected);
			data.PutInt("price", Price_Selected);
			data.PutInt("code", PriceType_Selected);
			data.PutInt("target_seat", ID_Seat_Selected + 1);
			// The sender and target names go with the gift request so the receiving side can show
			// who bought for whom.
			data.PutUtfString("sender", Main.getInst().player.name);
			data.PutUtfString("target_name", player_target.name);
			Main.getInst().smartFox.Send( new ExtensionRequest("gaple.buy_other", data, Main.getInst().currentRoom, false) );
			
			gameObject.SetActive(false);
			//code iklan
			Main.getInst().adsHandler.HideBanner();
			Main.getInst().adsHandler.DestroyBanner();
		}

		Audio_Engine.eventPlay("sfx/sfx_buy_item");
	}

	/// <summary>
	/// When Screen_State is 2 and seatNumber is above 0, the equip goes to the current room with
	/// that seat; otherwise it goes as the zone request gogaple.equip. The local equipped flags are
	/// updated without waiting for a reply, and then the shop and the banner are closed.
	/// </summary>
	public void equipChange()
	{
		int ID = ID_Selected;
		ISFSObject data = new SFSObject();

		data.PutInt("item_id", ID);
		if(Main.getInst().Screen_State == 2 && Main.getInst().seatNumber > 0) 
		{ 
			data.PutInt("target_seat",Main.getInst().seatNumber);
			Main.getInst().smartFox.Send( new ExtensionRequest("gaple.equip_myself", data, Main.getInst().currentRoom, false) ); 
		}
		else
		{
			Main.getInst().smartFox.Send( new ExtensionRequest("gogaple.equip",data) );
		}		
		doRefreshEquip(ID);
		gameObject.SetActive(false);
		//code iklan
		Main.getInst().adsHandler.HideBanner();
		Main.getInst().adsHandler.DestroyBanner();
	}

	/// <summary>
	/// The button whose id matches is flagged as equipped and every other one is cleared.
	/// </summary>
	public void doRefreshEquip(int equipID)
	{
		foreach(Transform item in Item_content)
		{
			objs.Shop_ItemHandler Item = item.GetComponent<objs.Shop_ItemHandler>();
			Item.isEquipped = (Item.get_id() == equipID) ? true : false;
		}
	}

	public void Set_Player(Player player)
	{
		player_target = player;
	}

	public Player Get_Player() { return player_target; }

	public void set_SeatID(int seat)
	{
		ID_Seat_Selected = seat;
	}

	/// <summary>
	/// Passing false hides all five tab buttons and turns on the "A002"-only filter used for buying
	/// for another player; passing true restores both.
	/// </summary>
	public void Disable_Shop(bool setActive)
	{
		collec_btn.gameObject.SetActive(setActive);
		booster_btn.gameObject.SetActive(setActive);
		coin_btn.gameObject.SetActive(setActive);
		diamond_btn.gameObject.SetActive(setActive);
		owned_btn.gameObject.SetActive(setActive);
		if(!setActive) isBuyOther = true;
		else isBuyOther = false;
	}

	/*
	*		Soomla event block
	*/
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
    	// Reports a completed market purchase by posting the user name, item id, currency, price
    	// and extra["orderId"] to Util.inst.urlPaymentMobile. The signature is the MD5 sum of
    	// "gaple", the SmartFox user name and a fixed string joined together. The dictionary
    	// indexer throws KeyNotFoundException if "orderId" is missing.
    	Util.getInst().Log("onMarketPurchase");
    	PurchaseWithMarket purchaseType = (PurchaseWithMarket)pvi.PurchaseType;

    	string signature = "gaple"+Main.getInst().smartFox.MySelf.Name+"<PAYMENT_SECRET>";
    	signature = Util.inst.Md5Sum(signature);
		WWWForm form = new WWWForm();
		form.AddField("username","gaple");
		form.AddField("name",Main.getInst().smartFox.MySelf.Name);
		form.AddField("signature",signature);
		form.AddField("item_id",pvi.ItemId);
		form.AddField("currency",purchaseType.MarketItem.MarketCurrencyCode);
		form.AddField("price",purchaseType.MarketItem.MarketPriceAndCurrency);
		form.AddField("extra",extra["orderId"]);
		WWW web = new WWW(Util.inst.urlPaymentMobile, form);
		StartCoroutine(ProcessRequest(web));
    }

    /// <summary>
    /// The handlers from here to onSoomlaStoreInitialized only log, except the
    /// billing-not-supported and cancelled handlers, which also clear the loading overlay.
    /// </summary>
    public void onMarketRefund(PurchasableVirtualItem pvi) {
        Util.getInst().Log("onMarketRefund");
    }

    public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
        Util.getInst().Log("onItemPurchased");
    }

    public void onGoodEquipped(EquippableVG good) {
        Util.getInst().Log("onGoodEquipped");
    }

    public void onGoodUnequipped(EquippableVG good) {
        Util.getInst().Log("onGoodUnequipped");
    }

    public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
        Util.getInst().Log("onGoodUpgrade");    
    }

    public void onBillingNotSupported() {
        Util.getInst().Log("onBillingNotSupported");
    	// Shown when billing is unavailable, and the overlay is cleared so the player can leave
    	// the shop with Escape.
    	Util.inst.showDialog(2,dialog,"You need to Login to Google Account\n with the correct payment method",null); 
    	loadingTrans.gameObject.SetActive(false); 
    }

    public void onBillingSupported() {
        Util.getInst().Log("onBillingSupported");
    }

    public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
        Util.getInst().Log("onMarketPurchaseStarted");
    }

    public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
        Util.getInst().Log("onItemPurchaseStarted");
    }

    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
        Util.getInst().Log("onMarketPurchaseCancelled");
    	// The overlay must be cleared here, or the Escape check in Update would keep the shop
    	// open.
    	loadingTrans.gameObject.SetActive(false);
    	Util.inst.showDialog(2,dialog,"Purchase Cancelled",null);
    }

    public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
        Util.getInst().Log("onCurrencyBalanceChanged");
    }

    public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
        Util.getInst().Log("onGoodBalanceChanged");
    }

    public void onRestoreTransactionsStarted() {
        Util.getInst().Log("onRestoreTransactionsStarted");
    }

    public void onRestoreTransactionsFinished(bool success) {
        Util.getInst().Log("onRestoreTransactionsFinished");
    }

    public void onSoomlaStoreInitialized() {
        Util.getInst().Log("onSoomlaStoreInitialized");
    }

    /// <summary>
    /// Waits for the WWW request to finish, then hides the overlay, calls setRefreshTimer and plays
    /// the buy sound; the response text and error are not read, so this happens whether the post
    /// succeeded or not.
    /// </summary>
    public IEnumerator ProcessRequest(WWW www)
    {
    	yield return www;
    	loadingTrans.gameObject.SetActive(false);
		Main.getInst().setRefreshTimer();	
		Audio_Engine.eventPlay("sfx/sfx_buy_item");
    }
}
