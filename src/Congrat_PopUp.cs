/*
 * Congratulations popup shown after a purchase. set_CongratScreen closes the inventory and empties
 * the fourth child. It then puts a copy of a shop or coin item prefab there at double scale and
 * plays the unlock sound. Button_OK, also run by Escape, closes the popup. For bundles it first
 * steps through Main's Item_Bundle, dropping the front entry and having the inventory tab show the
 * rest, until one or fewer remain.
 */
using UnityEngine;
using System;

public class Congrat_PopUp : MonoBehaviour {

	public UnityEngine.UI.Text item_name;
	public Transform item_sprite;
	public Transform profile;
	public Transform profile_tab;
	public Transform invent_tab;
	public Transform get_shop;
	public Transform invent_btn;

	public bool bundleItem;

	Sound_Engine Audio_Engine;	
	
	void Start () {
	}
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Button_OK();
		}
	}
	
	public void Button_OK()
	{
		if(!bundleItem)
			this.gameObject.SetActive(false);
		else if(!(Main.getInst().Item_Bundle.Count <= 1))
		{
			Main.getInst().Item_Bundle.RemoveAt(0);
			invent_tab.GetComponent<Invent_Tab>().OpenBundleSuccess(Main.getInst().Item_Bundle);
		}
		else
			this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Gives the inventory tab the current player and builds its page, then hides this popup and
	/// the shop and shows the inventory.
	/// </summary>
	public void Button_Invent()
	{
		Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();
		
		
		
		invent_tab.GetComponent<Invent_Tab>().Invent_Player = Main.getInst().player;
		invent_tab.GetComponent<Invent_Tab>().set_InventPage();
			
		this.gameObject.SetActive(false);
		get_shop.gameObject.SetActive(false);
		invent_tab.gameObject.SetActive(true);
	}

	public void set_CongratScreen(string _name, int _spriteID, int Type_Buy)
	{
		invent_tab.GetComponent<Invent_Tab>().CloseInvent();
		// Each child is detached before Destroy. Destroy completes later, so without detaching,
		// childCount would not drop and the loop would not end.
		while(transform.GetChild(3).childCount > 0)
		{
			Transform child = transform.GetChild(3).GetChild(0);
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		invent_btn.gameObject.SetActive(true);


		item_name.text = _name;

		// Type_Buy 0 uses Shop_Item and 1 uses Coin_Item, both indexed by _spriteID. Any other
		// value only logs, and item_sprite keeps its previous reference.
		if(Type_Buy == 0)
			item_sprite =  Instantiate(get_shop.GetComponent<ShopHandler>().Shop_Item[_spriteID]);
		else if(Type_Buy == 1)
			item_sprite =  Instantiate(get_shop.GetComponent<ShopHandler>().Coin_Item[_spriteID]);
		else
			Util.getInst().Log("Item Buy wrong");


		item_sprite.SetParent(transform.GetChild(3),false);

		item_sprite.transform.localPosition = new Vector3(0f,0f,0f);
        Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();
        Audio_Engine.eventPlay("sfx/sfx_unlock");  
		item_sprite.transform.localScale = new Vector3(2f,2f,1f);

	}
}
