// The scene table: what the Unity scenes held, as the game's own GetComponent, GetComponentInChildren,
// FindWithTag and GameObject.Find calls show. Each entry is a root object: "Name|alias|alias" (a
// leading "!" = starts inactive; "Parent/Name" = a child of an earlier entry), its tag, and the
// behaviours on it by type name. Serialized fields named like an entry's name or alias point at it.
using System.Collections.Generic;

public static class Scenes {
	static readonly (string, string, string)[] Audio = { ("Audio_Source", "Audio_Source", "Sound_Engine") };
	static readonly (string, string, string)[] Panels = {
		("!dialogTrans", "", "Dialog"),
		("!Shop|Shop_Tab|shop|shop_tab|get_shop", "", "ShopHandler"),
		("!Congrat|congrat_popup|conratTrans", "", "Congrat_PopUp"),
		("!Profile_Menu|profile_menu|profile", "", "Profile"),
		("!Profile_Tab|profile_tab", "", "Profile_Tab"),
		("!Inventory_Tab|Invent_Tab|invent_tab|inventory", "", "Invent_Tab"),
		("!Achievement_Tab", "", "Badge_Page"),
		("!History_Tab", "", "History"),
		("!Option_menu", "", "Option_menu"),
		("!Help_Page|help", "", "Help_Handler"),
	};
	static readonly (string, string, string)[] Table = {
		("header", "", "Header"),
		("logGame", "", "logGame_Text"),
		("chat", "", "Chat_TextHandler"),
		("!Result", "", "Result"),
		("!doubleBet", "", "doubleBetScreen"),
	};

	public static readonly Dictionary<string, (string obj, string tag, string types)[]> All = new() {
		["Loading"] = [
			("Loading_screen", "", "Loading_screen,ShopLoader"),
			("!dialogTrans", "", "Dialog"),
			("!loadingtrans", "", "Loading"),
			("!Login_Page", "", ""),
			("ValuePotionManager", "", "ValuePotionManager"),
		],
		["main_menu"] = [
			("MainMenu", "", "MainMenu,ShopLoader,Sound_Engine"),
			("!dialogTrans", "", "Dialog"),
			("!dailyBonusTrans", "", "DailyBonus"),
			.. Audio,
		],
		["lobby"] = [
			("Lobby", "", "Lobby,RoomH,Friends,InviteFbFriend,Invite,Sound_Engine"),
			("Lobby/Table", "", "Table"),
			("Lobby/!rankTrans", "", "Ranking"),
			("Lobby/bet_Container", "", ""), // RoomH hides bet_scroll_view's parent
			("bet_Container/bet_scroll_view", "", ""),
			("header", "", "Header"),
			("!dailyBonusTrans", "", "DailyBonus"),
			("!popupLastRank", "", "PopupLastRank"),
			("Quest_Tab", "", "Quest_Page"),
			("Gactha_Page", "", "Gactha_Page"),
			("!Buddy_Tab", "", "BuddyLists"),
			("chatAll_Page", "", "Chat_All"),
			("LevelUp", "", "LevelUp_Handler"),
			.. Panels, .. Audio,
		],
		["games"] = [
			("Game", "", "SeatHandler,SeatAnimator,CardHandler,Game,Sound_Engine"),
			.. Table, .. Panels, .. Audio,
		],
		["qiu"] = [
			("Game", "", "SeatHandler,SeatAnimator,CardHandler,CardHandlerQiu,Game,GameQiu,SeatAnimatorQ,Sound_Engine"),
			("Raise", "", "Raise"),
			("LastPlayer", "", "LastPlayer"),
			.. Table, .. Panels, .. Audio,
		],
		["game_cmx"] = [
			("Game", "", "SeatHandler,SeatAnimator,CardHandler,Game,Sound_Engine"),
			.. Table, .. Panels, .. Audio,
		],
	};
}
