/*
 * Runs the top bar over the lobby and game screens. Each frame it pumps SmartFox events and Main's
 * update. When Main raises UserInfoReloaded it reloads the level, XP bar, coin and diamond texts,
 * and it keeps the profile picture at 250 by 250. It also opens and closes the profile, option and
 * shop panels. Every open sets Main's Game_State to that panel's state, and every close sets it
 * back to in-game or lobby according to Screen_State. The profile and shop panels recreate the ad
 * banner when they open and remove it when they close.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

namespace screen {
	public class Header : MonoBehaviour {

		public Button home_btn;
		
		public Button setting_btn;

		public Text userName_txt;

		public Text userLevel_txt;

		public Text point_txt;

		public Text gem_txt;

		public Image profile_pic_image;

		public Image Level_bar;

		public Sprite profile_test;

		public Sprite dummySprite;

		public Sprite[] ava_array = new Sprite[20];

		public int avaID;

		public Transform Profile_Menu;

		public Transform Option_menu;

		public Transform Profile_Tab;

		public Transform Shop_Tab;

		public Transform Invent_Tab;

		public Text percentage;
		
		/// <summary>
		/// Stays -1 until the first reload that finds a stat variable, so that reload records the
		/// level without opening the level-up panel.
		/// </summary>
		protected int lastLevel = -1;
		// the balances of the last reload, for what the reload that raises the level added
		protected long lastCoin;
		protected int lastDiamond;
		
		protected bool profilePicSet = false;

		public Transform badge;

		public Transform LevelUp;

		// Use this for initialization
		void Start () {

			// Update replaces this sprite with player.picSprite on every frame while
			// profile_pic_image is set.
			if (Main.getInst().debugSmartfox)
			{
				profile_pic_image.sprite = dummySprite;
			}

			userInfoReload ();

			// Expects the user to carry a badge variable with lv_badge of at least 1. For example,
			// lv_badge 8 gives idx (8-1)/7 = 1 and cardCode[7].
			ISFSObject a = Main.getInst().player.user.GetVariable("badge").GetSFSObjectValue();
			Int32 lv_badge = a.GetInt("lv_badge");
			// Seven badge levels share one bitmap, so lv_badge 1 to 7 use BitmapBadge[0]; cardCode is
			// indexed from lv_badge 1 at position 0.
			Int32 idx = (lv_badge - 1) / 7;
			Badge badgeScript =  badge.GetComponent<Badge>();
			// The header only displays the badge, so its button is turned off.
			badgeScript.badge_btn.interactable = false;
			badgeScript.init(lv_badge, Main.getInst().BitmapBadge[idx],Main.getInst().cardCode[lv_badge-1]);

		}
		
		// Update is called once per frame
		void Update () {
			// Events are processed before the reload check. If a handler run here sets
			// UserInfoReloaded, the reload happens in this same frame.
			Main.getInst().smartFox.ProcessEvents();
			Main.getInst().update();
			
			if (Main.getInst().UserInfoReloaded)
			{
				Main.getInst().UserInfoReloaded = false;
				userInfoReload();
			}
			
			if (profile_pic_image != null) {
				
				profile_pic_image.sprite = Main.getInst().player.picSprite;
				profile_pic_image.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,250);
				profile_pic_image.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,250);
			}
		}
		
		/// <summary>
		/// Does nothing unless the player's user exists and has a stat variable.
		/// </summary>
		public void userInfoReload()
		{
			int level = 0;
			User user = Main.getInst().player.user;
			long currentXP=0;
			int diamond = 0;
			if (user !=null  && user.ContainsVariable("stat"))
			{
				ISFSObject statObj = user.GetVariable("stat").GetSFSObjectValue();
				level = statObj.GetShort("level");
				currentXP = statObj.GetLong("credit");
				diamond = statObj.GetInt("diamond");
				// name is the inherited Unity object name, so this renames the header's
				// GameObject. The displayed name comes from player.name.
				name = Util.inst.userGetFbName(user);
				
				if (userName_txt != null)
				{
					Main.getInst()._xp = statObj.GetInt ("xp");
					// Gives progress within the current level as the share of the way from
					// levelSettings[level-1] to levelSettings[level]. With those at 100 and 300
					// and _xp at 150, (150-100)/(300-100) gives 0.25, shown as 25% with a fill of
					// 0.25. level must be at least 1, and levelSettings needs an entry at level.
					double percent =(double)(Main.getInst()._xp -Main.getInst().levelSettings[level-1])/(double)(Main.getInst().levelSettings[level]-Main.getInst().levelSettings[level-1]) ;
					userName_txt.text = Main.getInst().player.name;
					userLevel_txt.text = "Level "+level;
					// Rounds to two decimals, so 0.123456 becomes 12.35.
					percent = Math.Round(percent*100,2);
					percentage.text = percent+"%";
					Level_bar.GetComponent<Image>().fillAmount = (float)percent/100;
				}
				// These two texts are written even when userName_txt is missing; the level text
				// and XP bar are not.
				point_txt.text = Util.inst.textFormaterWithNumber(currentXP);
				gem_txt.text = Util.inst.textFormaterWithNumber(diamond);
				Main.getInst().player.level = level;
				// A level above the one of the last reload opens the level-up panel, with what this reload added.
				if (lastLevel > 0 && level > lastLevel) {
					LevelUp.GetComponent<LevelUp_Handler>().Set_LevelUP(level, (int)(currentXP - lastCoin), diamond - lastDiamond);
				}
				// Stored on every reload, not only on a level-up, so the next difference counts
				// from this reload.
				lastLevel = level;
				lastCoin = currentXP;
				lastDiamond = diamond;
				
			}
			
		}
		
		public void Open_Profile() {
			this.Profile_Tab.GetComponent<Profile_Tab> ().setPlayer (null);
			this.Profile_Tab.GetComponent<Profile_Tab> ().init_profile_item (0);

			this.Profile_Menu.GetComponent<Profile> ().set_ProfileTab (0);
			Profile_Menu.gameObject.SetActive (true);
			this.Profile_Tab.gameObject.SetActive (true);
			this.Profile_Tab.GetComponent<Profile_Tab> ().isProfile_on = false;
			Main.getInst().Game_State = (int)config.GAME_STATE.STATE_PROFILE;
			// Removes any existing banner and requests a new one, so the profile opens with a
			// fresh banner.
			Main.getInst().adsHandler.HideBanner();
			Main.getInst().adsHandler.DestroyBanner();
			Main.getInst().adsHandler.RequestBanner();
			Main.getInst().adsHandler.ShowBanner();
		}
		
		public void Open_option_page() {
			
			this.Option_menu.gameObject.SetActive (true);
			Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_OPTION;
		}
		
		/// <summary>
		/// index picks the shop page: 0 shows diamonds while a sale is on and collectibles
		/// otherwise, 2 shows coins, 3 shows diamonds. Any other index only sets Page_Menu.
		/// </summary>
		public void Open_Shop_page(int index) {
			Shop_Tab.gameObject.SetActive (true);
			Shop_Tab.GetComponent<ShopHandler> ().Page_Menu = index;
			Shop_Tab.GetComponent<ShopHandler> ().Set_Player (Main.getInst ().player);
			Shop_Tab.GetComponent<ShopHandler> ().Disable_Shop (true);
			switch (index) {
			case 0:
				if(Main.getInst().isSale > 0)
				{
					Shop_Tab.GetComponent<ShopHandler> ().diamond_click ();
				}else
				{
					Shop_Tab.GetComponent<ShopHandler> ().collectibles_click ();
				}
				break;
			case 2:
				Shop_Tab.GetComponent<ShopHandler> ().coin_click ();
				break;
			case 3:
				Shop_Tab.GetComponent<ShopHandler> ().diamond_click ();
				break;
			default:
				break;
			}

			Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_SHOP;
			Main.getInst().adsHandler.HideBanner();
			Main.getInst().adsHandler.DestroyBanner();
			Main.getInst().adsHandler.RequestBanner();
			Main.getInst().adsHandler.ShowBanner();
		}
		
		public void Close_Profile() {
			Profile_Menu.gameObject.SetActive (false);
			// Resets the profile menu to its first tab for the next opening.
			Profile_Menu.GetComponent<Profile> ().Profile_Menu_selected = 0;
			if (Main.getInst ().Screen_State == (int)config.GAME_STATE.SCREEN_INGAME) {
				Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_INGAME;
			} else {
				Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_LOBBY;
			}
			Main.getInst().adsHandler.HideBanner();
			Main.getInst().adsHandler.DestroyBanner();
		}
		
		public void Close_option_page() {
			
			this.Option_menu.gameObject.SetActive (false);
			if (Main.getInst ().Screen_State == (int)config.GAME_STATE.SCREEN_INGAME) {
				Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_INGAME;
			} else {
				Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_LOBBY;
			}
		}
		
		public void Close_Shop_Page() {
			Shop_Tab.gameObject.SetActive (false);
			// Stops the store's in-app billing service in the background when the shop closes.
			Soomla.Store.SoomlaStore.StopIabServiceInBg();
			Main.getInst().adsHandler.HideBanner();
			Main.getInst().adsHandler.DestroyBanner();
			if (Main.getInst ().Screen_State == (int)config.GAME_STATE.SCREEN_INGAME) {
				Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_INGAME;
			} else {
				Main.getInst ().Game_State = (int)config.GAME_STATE.STATE_LOBBY;
			}
		}
	}
}
