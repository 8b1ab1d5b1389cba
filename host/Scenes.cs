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
		("Inventory_Tab/!dialogTrans2", "", "Dialog"), // the inventory's second message box (booster still active)
		("!Achievement_Tab", "", "Badge_Page"),
		("!History_Tab", "", "History"),
		("!Option_menu", "", "Option_menu"),
		("!Help_Page|help", "", "Help_Handler"),
		("!LevelUp", "", "LevelUp_Handler"), // shown by the header when the level rises
	};
	static readonly (string, string, string)[] Table = {
		("header", "", ""), // Header renames its object to the player (Header.cs:114): this parent keeps "header" in the path
		("header/header_bar|header", "", "Header"),
		("logGame", "", "logGame_Text"),
		("chat", "", "Chat_TextHandler"),
		("!result", "", "GameResult"),
		("wait", "", "Wait"),
		("!doubleBet", "", "doubleBetScreen"),
		("Game/!friendTrans", "", ""), // Friends' invite panel (Friends.btnInviteClick opens it) with its list
		("friendTrans/content_scroll", "", ""),
	};

	// Behaviours that a button outside their object calls, which reaches it inactive too: so does the host's
	// Type.method and set. The table's chat button opens the chat (showChat) that hides itself after 5 s.
	public static readonly HashSet<string> Reached = new() { "Chat_TextHandler" };

	// Placeholder lists the code indexes past the default 8 entries: "Type.field" -> entries (0 for a
	// single field: the scene leaves it empty).
	public static readonly Dictionary<string, int> Counts = new() {
		["SeatHandler.seat5"] = 0, ["SeatHandler.seat6"] = 0, // the tables have four seats: SeatHandler's optional fifth and sixth stay empty
		["ShopHandler.Shop_Item"] = 22, // Shop_Item[id - 1] for every item id of the catalogue (1-22)
		["Lobby.room_color"] = 12, // set_room colours the twelve coin-table buttons by index
		["Loading_screen.BitmapBadge"] = 7, ["MainMenu.BitmapBadge"] = 7, // one group picture per 7 badges (data.json's 49 badges, 7 colours)
		["Loading_screen.cardCode"] = 49, ["MainMenu.cardCode"] = 49, // one mark per badge, cardCode[lv - 1]
		["Gactha_Page.icon_reward"] = 10, ["Gactha_Page.text_reward"] = 10, ["Gactha_Page.paddles"] = 10, // the wheel's ten slots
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
			("Lobby/!rankTrans|rankingTrans", "", ""), // the ranking panel that Ranking.close hides
			("Lobby/ranking", "", "Ranking"), // active from the start, so its Start runs before the first init()
			("Lobby/bet_Container", "", ""), // RoomH hides bet_scroll_view's parent
			("bet_Container/bet_scroll_view", "", ""),
			("Lobby/bet_item_btn", "", "Button,BtnScript"), // the bet row prefab RoomH copies: a button with its BtnScript
			("header", "", ""),
			("header/header_bar|header", "", "Header"),
			("!dailyBonusTrans", "", "DailyBonus"),
			("!popupLastRank", "", "PopupLastRank"),
			("Quest_Tab", "", "Quest_Page"),
			("Gactha", "", "Gactha_Page"), // not "Gactha_Page": its field gactha_page is the wheel panel inside it
			("!Buddy_Tab", "", "BuddyLists"),
			("!loadingTrans", "", ""), // the one loading overlay the lobby's panels show and Lobby hides on the server's answer
			("chatAll_Page", "", "Chat_All"),
			("ValuePotionManager", "", "ValuePotionManager"), // where ValuePotion's native side sends its events (Lobby.ValuePotion)
			.. Panels, .. Audio,
		],
		["games"] = [
			("Game", "", "SeatHandler,SeatAnimator,CardHandler,Game,Friends,Sound_Engine"),
			.. Table, .. Panels, .. Audio,
		],
		["qiu"] = [
			("Game", "", "SeatHandler,SeatAnimator,CardHandler,CardHandlerQiu,GameQiu,SeatAnimatorQ,Friends,Sound_Engine"),
			("Raise", "", "Raise"),
			("LastPlayer", "", "LastPlayer"),
			.. Table, .. Panels, .. Audio,
		],
		["game_cmx"] = [
			("Game", "", "SeatHandler,SeatAnimator,CardHandler,Game,Friends,Sound_Engine"),
			.. Table, .. Panels, .. Audio,
		],
	};
}
