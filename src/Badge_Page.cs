/*
 * Shows the player's badge tier. It displays the current level's bonuses, the upgrade or skip
 * cost, a next-level panel and a strip of seven badges per page. init stores the loading overlay
 * and dialog. init_user reads the "badge" user variable into lv, lv_upg, timeleft and isUpg, fills
 * every text and builds the page holding the current level. Each frame Update polls the badge
 * items' isClicked flags and shows the clicked badge's bonuses. The upgrade button opens a
 * confirmation dialog whose OK delegate sends an extension request. Badge definitions are found by
 * id through getObj in Main's badges array.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

using Sfs2X.Entities;
using System;

public class Badge_Page : MonoBehaviour {
	User user;

	/// <summary>
	/// Player's current badge id; the other three fields come from the same "badge" user variable,
	/// with lv_upg the target level and timeleft the hours left while isUpg is set.
	/// </summary>
	int lv;
	int lv_upg;
	int timeleft;
	bool isUpg;

	/// <summary>
	/// Zero-based page index; rightClick and leftClick step it and rebuild the strip.
	/// </summary>
	int curPage;
	int timer;
	public Transform Badge_Prefabs;

	public Text current_txt;
	public Text bonus1_txt;
	public Text bonus2_txt;
	public Text bonus3_txt;

	public Text upg_or_skip_txt;
	public Text upgrade_cost_txt;
	public Text upgrade_time_txt;
	public Button upgrade_btn;

	public Text next_level_txt;
	public Text next_bonus1_txt;
	public Text next_bonus2_txt;
	public Text next_bonus3_txt;
	
	public Transform badge_cont;
	public Button left_btn;
	public Button right_btn;
	
	public Transform loadingTrans;
	public Transform dialogTrans;

	screen.Dialog dialog;
	Badge badge_selected;
	Sound_Engine Audio_Engine;
	// Use this for initialization
	void Start (){
		Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();
	}
	
	// Update is called once per frame
	void Update () {
		updateBadgeLevel();
	}

	public void init(Transform loading,Transform dialg){
		loadingTrans = loading;
		dialogTrans = dialg;
		dialog = dialogTrans.GetComponent<screen.Dialog>();
	}

	public void init_user(User user){
		this.user = user;
		// Every later read depends on these four keys being present in the "badge" object.
		ISFSObject badge = user.GetVariable("badge").GetSFSObjectValue();
		lv = badge.GetInt("lv_badge");
		lv_upg = badge.GetInt("lv_badge_upg");
		timeleft = badge.GetInt("timeleft");
		isUpg = badge.GetBool("is_upgrade");

		// getObj returns null when no definition has this id, so lv must match a badge id or the
		// text reads below throw.
		ISFSObject curBadge = getObj(lv);

		current_txt.text = "Current Level: "+curBadge.GetUtfString("level");
		bonus1_txt.text = curBadge.GetInt("bonus1")+"% Daily Bonus";
		bonus2_txt.text = curBadge.GetInt("bonus2")+" Bonus Daily Spin";
		int bonus3Val = curBadge.GetInt("bonus3");
		if(bonus3Val>0){
			bonus3_txt.gameObject.SetActive(true);
			bonus3_txt.text = bonus3Val+" Bonus Weekly Diamonds";
		}else{
			bonus3_txt.gameObject.SetActive(false);
		}

		// lv is compared with the number of badge definitions, so at the highest level all four
		// upgrade controls are hidden instead of filled.
		if(lv < Main.getInst().badges.Size()){
			if(!isUpg){
				upg_or_skip_txt.text = "Upgrade Cost:";

				upgrade_cost_txt.text = Util.inst.textFormaterWithNumber(curBadge.GetInt("cost"))+" Coins";
				upgrade_time_txt.text = curBadge.GetInt("time") + " Hours to Finish";
				upgrade_btn.transform.GetChild(0).GetComponent<Text>().text = "Upgrade";
			}else{
				upg_or_skip_txt.text = "Skip Cost:";

				// Skipping costs one diamond per hour left, never less than one. For example,
				// timeleft 0 shows "1 Diamonds" and "< 1 Hours", and timeleft 3 shows "3
				// Diamonds".
				upgrade_cost_txt.text = Math.Max(timeleft,1)+" Diamonds";
				upgrade_time_txt.text = "Time Left: " + (timeleft==0?" < 1":timeleft+"") + " Hours";
				upgrade_btn.transform.GetChild(0).GetComponent<Text>().text = "Skip";
			}
		}else{
			upg_or_skip_txt.gameObject.SetActive(false);
			upgrade_cost_txt.gameObject.SetActive(false);
			upgrade_time_txt.gameObject.SetActive(false);
			upgrade_btn.gameObject.SetActive(false);
		}

		// While an upgrade runs, the panel shows its target lv_upg. Otherwise updateNextLevel
		// shows lv+1, or hides the panel when that tier is out of range.
		if(isUpg){
			ISFSObject nxBadge = getObj(lv_upg);
			next_level_txt.text = "Next Level: "+nxBadge.GetUtfString("level");
			next_bonus1_txt.text = nxBadge.GetInt("bonus1")+"% Daily Bonus";
			next_bonus2_txt.text = nxBadge.GetInt("bonus2")+" Bonus Daily Spin";
			int nbonus3Val = nxBadge.GetInt("bonus3");
			if(nbonus3Val>0){
				next_bonus3_txt.gameObject.SetActive(true);
				next_bonus3_txt.text = nbonus3Val+" Bonus Weekly Diamonds";
			}else{
				next_bonus3_txt.gameObject.SetActive(false);
			}
		}else{
			updateNextLevel(lv+1);
		}
		// Seven badges per page (ids from 1), so level 7 opens page 0 and level 8 opens page 1.
		curPage = (lv - 1) / 7;
		updateBadges(curPage);
		



	}

	/// <summary>
	/// Badge items only raise isClicked. Clearing it after handling makes each click update the
	/// panel once rather than every frame.
	/// </summary>
	public void updateBadgeLevel(){
		for (int i = 0; i < badge_cont.childCount; i++) {
			if(badge_cont.GetChild(i).GetComponent<Badge>().isClicked){
				Audio_Engine.eventPlay("sfx/sfx_click");
				badge_selected = badge_cont.GetChild(i).GetComponent<Badge>();
				updateNextLevel(badge_selected._idBadge);
				badge_cont.GetChild(i).GetComponent<Badge>().isClicked = false;
			}
		}
	}

	/// <summary>
	/// The parameter shadows the field, so this.lv is the player's level. The panel shows when the
	/// chosen id differs from it and the player or the chosen id is below the badge count.
	/// Otherwise all four texts are hidden, for example when the player clicks their own badge.
	/// </summary>
	public void updateNextLevel(int lv){
		if((this.lv < Main.getInst().badges.Size() && lv!= this.lv)||(lv != this.lv && lv<Main.getInst().badges.Size())){
			next_level_txt.gameObject.SetActive(true);
			next_bonus1_txt.gameObject.SetActive(true);
			next_bonus2_txt.gameObject.SetActive(true);
			next_bonus3_txt.gameObject.SetActive(true);

			ISFSObject nxBadge = getObj(lv);
			nxBadge = getObj(lv);
			// "Next " is added only for the tier right after the player's. A player at 4 clicking
			// 5 sees "Next Level:", but clicking 9 shows just "Level:".
			next_level_txt.text = (lv==this.lv+1?"Next ":"")+"Level: "+nxBadge.GetUtfString("level");
			next_bonus1_txt.text = nxBadge.GetInt("bonus1")+"% Daily Bonus";
			next_bonus2_txt.text = nxBadge.GetInt("bonus2")+" Bonus Daily Spin";
			int nbonus3Val = nxBadge.GetInt("bonus3");
			if(nbonus3Val>0){
				next_bonus3_txt.gameObject.SetActive(true);
				next_bonus3_txt.text = nbonus3Val+" Bonus Weekly Diamonds";
			}else{
				next_bonus3_txt.gameObject.SetActive(false);
			}
		}else{

			next_level_txt.gameObject.SetActive(false);
			next_bonus1_txt.gameObject.SetActive(false);
			next_bonus2_txt.gameObject.SetActive(false);
			next_bonus3_txt.gameObject.SetActive(false);

		}
	}

	public void updateBadges(int page){
		// Destroy is deferred to the end of the frame. Detaching first drops childCount at once so
		// this loop terminates.
		while(badge_cont.childCount>0){
			Transform old = badge_cont.GetChild(0);
			old.SetParent(null);
			Destroy(old.gameObject);
		}

		int i = 0;
		for (int j = 0; j < 7; j++) {
			Transform item = Instantiate(Badge_Prefabs);
			// Ids run from page*7+1, so page 1 holds 8 to 14. The bitmap is chosen per page and
			// cardCode is indexed zero-based by val-1.
			int val = page*7+j+1;
			item.GetComponent<Badge>().init(val, Main.getInst().BitmapBadge[page], Main.getInst().cardCode[val-1]);
			// Badges above the player's level are drawn half transparent.
			if(val>lv){
				item.GetComponent<Badge>().setcolor(new Color(1,1,1,0.5f));
			}else{
				item.GetComponent<Badge>().setcolor(new Color(1,1,1,1));
			}

			// Set before parenting with worldPositionStays false, this becomes the local x. That
			// spaces the seven slots 115 apart from -345 (j=0) to 345 (j=6).
			item.transform.position = new Vector2(-345+j*115, 0);
			item.SetParent(badge_cont,false);
			i+=1;
		}
		
		
		// Pages run 0 to 6. rightClick and leftClick do no bounds check and rely on these arrows
		// being hidden at the ends.
		if(page>0){
			left_btn.gameObject.SetActive(true);
		}else{
			left_btn.gameObject.SetActive(false);
		}
		if(page<6){
			right_btn.gameObject.SetActive(true);
		}else{
			right_btn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// During an upgrade the cost is Math.Max(timeleft,1) diamonds from the "stat" variable.
	/// Otherwise it is the current badge's "cost" compared with the long "credit". In both cases
	/// the OK delegate of the confirmation dialog performs the request.
	/// </summary>
	public void upgradeBtnClick(){
		if(isUpg){
			User me = Main.getInst().smartFox.MySelf;
			ISFSObject userStat = me.GetVariable("stat").GetSFSObjectValue();
			int diamond = userStat.GetInt("diamond");
			int cost = Math.Max(timeleft,1);
			if(diamond>=cost){
				Audio_Engine.eventPlay("sfx/sfx_click");
				Util.inst.showDialog(5,dialog,"Are you sure to skip upgrading badge with "+Util.inst.textFormaterWithNumber(cost)+" diamonds?",new screen.DelOk(doSkip),null);
			}else{
				Audio_Engine.eventPlay("sfx/sfx_error");
				Util.inst.showDialog(2,dialog,"Not enough diamonds!",null,null);
			}
		}else{
			User me = Main.getInst().smartFox.MySelf;
			ISFSObject userStat = me.GetVariable("stat").GetSFSObjectValue();
			long coin = userStat.GetLong("credit");

			ISFSObject curBadge = getObj(lv);
			int cost = curBadge.GetInt("cost");
			if(coin>=cost){
				Audio_Engine.eventPlay("sfx/sfx_click");
				Util.inst.showDialog(5,dialog,"Are you sure to upgrade badge with "+Util.inst.textFormaterWithNumber(cost)+" coins?",new screen.DelOk(doUpgrade),null);
			}else{
				Audio_Engine.eventPlay("sfx/sfx_error");
				Util.inst.showDialog(2,dialog,"Not enough coins!",null,null);
			}
		}
	}

	public void rightClick(){
		Audio_Engine.eventPlay("sfx/sfx_browse");
		curPage+=1;
		updateBadges(curPage);
	}
	public void leftClick(){
		Audio_Engine.eventPlay("sfx/sfx_browse");
		curPage-=1;
		updateBadges(curPage);
	}
	/// <summary>
	/// Sends the current level and shows the loading overlay.
	/// </summary>
	void doUpgrade(){
		Audio_Engine.eventPlay("sfx/sfx_buy_item");
		loadingTrans.gameObject.SetActive(true);
		ISFSObject para = new SFSObject();
		para.PutInt("lv", lv);
		Main.getInst().smartFox.Send(new Sfs2X.Requests.ExtensionRequest("fenbevan.upgrade_b",para));
	}

	void doSkip(){
		Audio_Engine.eventPlay("sfx/sfx_buy_item");
		loadingTrans.gameObject.SetActive(true);
		ISFSObject para = new SFSObject();
		// Sends the same diamond cost the button showed, with the level being upgraded to.
		para.PutInt("timeleft", Math.Max(timeleft,1));
		para.PutInt("lv", lv_upg);
		Main.getInst().smartFox.Send(new Sfs2X.Requests.ExtensionRequest("fenbevan.skip_b",para));
	}

	/// <summary>
	/// Searches by the "id" key, not by array position, and returns the first match or null.
	/// </summary>
	public static ISFSObject getObj(int id){
		for(int i = 0;i<Main.getInst().badges.Size();i++){
			if(Main.getInst().badges.GetSFSObject(i).GetInt("id")==id){
				return Main.getInst().badges.GetSFSObject(i);
			}
		}
		return null;
	}
}
