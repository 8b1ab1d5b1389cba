using System;
using System.Linq;
using Xunit;

// J15-J19: the shop (ShopHandler, Congrat_PopUp, Header) and the inventory (Profile, Invent_Tab).
[Collection("server")]
public class ShopTests {
	// Taps the n-th shop cell, checks the question asked, answers OK.
	static void Tap(HostSession h, int n, string question) {
		h.Do("Shop_ItemHandler#" + n + ".Item_Click", "wait 0.3");
		h.Show("dialogTrans/", question);
		h.Do("Dialog.btnOkClick");
	}

	// Buys the n-th cell and closes the congratulations popup.
	static void Buy(HostSession h, int n, string item) {
		Tap(h, n, "buy " + item);
		h.Show("Congrat/item_name", "\"" + item + "\"");
		h.Do("Congrat_PopUp.Button_OK");
	}

	// The inventory's rows, in order; clicks the row holding the item's name.
	static void Row(HostSession h, string item, string question) {
		string shown = h.Show("Item_name", item);
		var rows = shown.Split('\n').Where(l => l.Contains("scroll_content/") && l.Contains("/Item_name")).ToList();
		int n = rows.FindIndex(l => l.Contains(item)) + 1;
		h.Do("set Invent_ItemHandler#" + n + ".clicked true", "wait 0.3");
		h.Show("dialogTrans/", question);
		h.Do("Dialog.btnOkClick");
	}

	static int Count(string s, string end) => s.Split('\n').Count(l => l.TrimEnd().EndsWith(end));

	// J15: the shop opens on the diamond packs while a sale runs (sale marks on packs 18 and 20, the first
	// with 20% more diamonds); every tab lists its part of the catalogue, the boosters with ids past 8 too.
	[Fact]
	public void TabsListCatalogueWithSaleMarks() {
		using var h = HostSession.InLobby("3101");
		h.Do("Header.Open_Shop_page 0", "wait 0.3");
		string diamonds = h.Show("Item_content", "\"700 Diamonds\"");
		Assert.Contains("\"<color=#1eff1e>144 Diamonds</color>\"", diamonds);
		Assert.Contains("\"<color=#1eff1e>$9.99</color>\"", diamonds);
		Assert.Equal(2, Count(diamonds, "/Item_Sale"));
		Assert.Contains("\"Sushi\"", h.Do("ShopHandler.collectibles_click", "wait 0.3", "show Item_name"));
		Assert.Contains("\"VIP Bundle\"", h.Do("ShopHandler.booster_click", "wait 0.3", "show Item_name"));
		string coins = h.Do("ShopHandler.coin_click", "wait 0.3", "show Item_content");
		Assert.Contains("\"6,500,000 Coins\"", coins);
		Assert.Equal(0, Count(coins, "/Item_Sale"));
		Assert.DoesNotContain("error:", h.Output);
	}

	// J16: an item bought with coins and coins bought with diamonds: congratulations and the new
	// balance in the header; a price above the diamonds held offers the diamond tab instead.
	[Fact]
	public void BuyItemAndCoinsThenTooFewDiamonds() {
		using var h = HostSession.InLobby("3102");
		h.Do("Header.Open_Shop_page 1", "ShopHandler.collectibles_click", "wait 0.3");
		Tap(h, 3, "Are you sure you want to buy Beer with 5000 coins?");
		h.Show("Congrat/item_name", "\"Beer\"");
		h.Show("point_txt", "\"96,000\"");
		h.Do("Congrat_PopUp.Button_OK", "ShopHandler.coin_click", "wait 0.3");
		Tap(h, 1, "Are you sure you want to buy 100,000 Coins with 10 diamond?");
		h.Show("Congrat/item_name", "\"100,000 Coins\"");
		h.Show("point_txt", "\"196,000\"");
		Assert.Contains("gem_txt \"10\"", h.Do("show gem_txt"));
		h.Do("Congrat_PopUp.Button_OK");
		Tap(h, 3, "You dont have enough Diamonds");
		h.Show("Item_content", "\"50 Diamonds\""); // the diamond tab
		Assert.Contains("gem_txt \"10\"", h.Do("show gem_txt"));
	}

	// J17: the store answers unpaid: the purchase is cancelled and the diamonds stay as they were.
	[Fact]
	public void DiamondPurchaseUnpaidShowsCancelled() {
		using var h = HostSession.InLobby("3103");
		h.Do("Header.Open_Shop_page 3", "wait 0.3");
		Tap(h, 1, "Are you sure you want to buy 50 Diamonds?");
		h.Show("dialogTrans/", "\"Purchase Cancelled\"");
		Assert.Contains("gem_txt \"20\"", h.Do("show gem_txt"));
		Assert.DoesNotContain("Congrat/item_name", h.Do("show Congrat"));
	}

	// J18: an owned item tapped in the owned tab is equipped: the tab marks it, the inventory counts
	// its days (the server's hours once showed as "168 days").
	[Fact]
	public void EquipOwnedItem() {
		using var h = HostSession.InLobby("3104");
		h.Do("Header.Open_Shop_page 1", "ShopHandler.collectibles_click", "wait 0.3");
		Buy(h, 7, "Donut");
		h.Do("ShopHandler.owned_click", "wait 0.3");
		Assert.DoesNotContain("Item_Equipped", h.Show("Item_content", "\"Donut\""));
		h.Do("Shop_ItemHandler#1.Item_Click", "wait 1");
		h.Do("Header.Open_Shop_page 1", "ShopHandler.owned_click");
		h.Show("Item_content", "Item_Equipped");
		h.Do("Header.Open_Profile", "Profile.Open_Inventory");
		h.Show("scroll_content", "\"Time Left : 7 days\"");
	}

	// J18: at the table, a seated player's seat opens the shop on what can be given; the gift is paid
	// from my coins (header) and told in the game log. J16: a purchase from my own header shop after the
	// gift (gaple.buy_myself, the gift's seat still set) lands in my bag, not the gift's recipient's.
	[Fact]
	public void BuyForAnotherSeatedPlayer() {
		using var h = HostSession.InLobby("3105");
		h.Do("Lobby.btnPlayNowClick");
		h.Show("seat2/level_txt", "\"Lv ", 60);
		string shop = h.Do("SeatHandler.Seat_BuyClicked 1", "wait 0.3", "show Item_name");
		Assert.Contains("\"Beer\"", shop);
		Assert.DoesNotContain("\"Ticket Pieces\"", shop); // only items shown at a seat (A002)
		Tap(h, 1, "Are you sure you want to buy Beer with 5000 coins for ");
		h.Show("logGame", "Budi sent a gift to ");
		h.Show("point_txt", "\"96,000\"");
		h.Do("Header.Open_Shop_page 1", "ShopHandler.collectibles_click", "wait 0.3");
		Buy(h, 7, "Donut");
		h.Do("ShopHandler.owned_click", "wait 0.3");
		h.Show("Item_content", "\"Donut\"");
	}

	// J19: the inventory lists what was bought; 3 pieces craft a ticket; a bundle opens into its items,
	// shown one by one; a booster is activated, a second one of the same kind is refused while it runs;
	// an item is equipped. (Eko, 103001 in data.json, starts with 100 diamonds.)
	[Fact]
	public void InventoryCraftBundleBoosterEquip() {
		using var h = HostSession.InLobby("103001", "Eko");
		h.Do("Header.Open_Shop_page 1", "ShopHandler.collectibles_click", "wait 0.3");
		for (int i = 0; i < 3; i++) Buy(h, 1, "Ticket Pieces");
		h.Do("ShopHandler.booster_click", "wait 0.3");
		Buy(h, 1, "XP Booster");
		Tap(h, 4, "buy VIP Bundle");
		h.Show("Congrat/item_name", "\"VIP Bundle\"");
		h.Do("Congrat_PopUp.Button_OK", "Header.Open_Profile", "Profile.Open_Inventory");

		Row(h, "\"3 Ticket Pieces\"", "Are you sure you want to craft?");
		h.Show("Congrat/item_name", "\"Tournament Ticket\"");
		h.Do("Congrat_PopUp.Button_OK", "Profile.Open_Inventory");

		Row(h, "\" VIP Bundle\"", "Are you sure you want to Open Bundle?");
		foreach (string item in new[] { "Beer", "Cigar", "XP Booster" }) {
			h.Show("Congrat/item_name", "\"" + item + "\"");
			h.Do("Congrat_PopUp.Button_OK");
		}
		Assert.DoesNotContain("Congrat/item_name", h.Do("show Congrat"));
		h.Do("Profile.Open_Inventory");

		Row(h, "\"2 XP Booster\"", "Are you sure you want to Activate it?");
		h.Show("dialogTrans/", "You have successfully used the booster Item");
		h.Do("Dialog.btnOkClick", "Profile.Open_Inventory");
		Row(h, "\" XP Booster\"", "Are you sure you want to Activate it?");
		h.Show("dialogTrans2/", "Booster XP still active");
		h.Do("Dialog#1.btnOkClick");
		Assert.Contains("\" XP Booster\"", h.Do("show Item_name")); // still there, not used

		Row(h, "\" Beer\"", "equip this item for 7 days?");
		for (int i = 0; i < 20 && !h.Do("Profile.Open_Inventory", "wait 0.5", "show scroll_content").Contains("\"Time Left : 7 days\""); i++) { }
		h.Show("scroll_content", "\"Time Left : 7 days\"");
	}
}
