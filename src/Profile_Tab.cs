using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

// The profile tab: a player's name, level, coins, diamonds, picture and badge, and the items in
// the player's bag. Opened from the header (the local player) or from a seat (who sits there).
public class Profile_Tab : MonoBehaviour {
	public Text name_txt;
	public Text level_txt;
	public Text coin_txt;
	public Text diamond_txt;
	public Image profile_pic;
	public Transform badge;
	public Transform Achievement_Tab;
	public Transform item_content;
	public Transform item_prefab;
	public Transform loadingTrans;
	public Transform dialogTrans;

	// true while the profile shown was opened from a seat
	public bool isProfile_on;
	// seat index of the local player and of the player shown (-1 when not seated)
	public int player_seat = -1;
	public int profile_seat = -1;

	Player player;

	// null shows the local player.
	public void setPlayer(Player p) {
		player = p != null ? p : Main.getInst().player;
		User user = player.user;
		name_txt.text = string.IsNullOrEmpty(player.name) && user != null ? Util.inst.userGetFbName(user) : player.name;
		profile_pic.sprite = player.picSprite;
		if (user != null && user.ContainsVariable("stat")) {
			ISFSObject stat = user.GetVariable("stat").GetSFSObjectValue();
			level_txt.text = "Level " + stat.GetShort("level");
			coin_txt.text = Util.inst.textFormaterWithNumber(stat.GetLong("credit"));
			diamond_txt.text = Util.inst.textFormaterWithNumber(stat.GetInt("diamond"));
		}
		resetBadge();
	}

	// Lists the bag of the player shown; type 1 is a profile opened from a seat, 0 from the header.
	public void init_profile_item(int type) {
		isProfile_on = type == 1;
		while (item_content.childCount > 0) {
			Transform old = item_content.GetChild(0);
			old.SetParent(null);
			Destroy(old.gameObject);
		}
		User user = player.user;
		if (user == null || !user.ContainsVariable("inventory")) {
			return;
		}
		ISFSArray bag = user.GetVariable("inventory").GetSFSObjectValue().GetSFSArray("bag");
		for (int i = 0; i < bag.Size(); i++) {
			objs.Shop_ItemHandler item = Main.getInst().Item_MallAll[(int)bag.GetSFSObject(i).GetLong("item_id") - 1];
			Transform row = Instantiate(item_prefab);
			row.gameObject.SetActive(true);
			row.localPosition = new Vector2(0f, -100f * i);
			row.SetParent(item_content, false);
			row.GetComponent<objs.ProfileItem_handler>().set_Item_info(item.get_id(), item.get_name(), item.get_price(), item.get_priceType(), null);
		}
	}

	// Shows the badge again from the "badge" variable, e.g. after an upgrade or a skip.
	public void resetBadge() {
		if (player == null) {
			player = Main.getInst().player;
		}
		User user = player.user;
		if (user == null || !user.ContainsVariable("badge")) {
			return;
		}
		int lv = user.GetVariable("badge").GetSFSObjectValue().GetInt("lv_badge");
		// Seven levels share one bitmap: levels 1 to 7 use BitmapBadge[0].
		badge.GetComponent<Badge>().init(lv, Main.getInst().BitmapBadge[(lv - 1) / 7], Main.getInst().cardCode[lv - 1]);
		// Only the local player's badge can be upgraded.
		if (user.IsItMe) {
			Badge_Page page = Achievement_Tab.GetComponent<Badge_Page>();
			page.init(loadingTrans, dialogTrans);
			page.init_user(user);
		}
	}
}
