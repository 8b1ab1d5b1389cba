using System.Collections.Generic;
using LitJson;
using UnityEngine;
using objs;

// Loads the shop catalogue shipped with the game (Resources/shop.json) into Main's item lists.
// Item ids run from 1 with no gap, so Item_MallAll[id - 1] is the item; coin packs are numbered apart from 1.
// A diamond pack's price is its store price in cents.
public class ShopLoader : MonoBehaviour {

	public void startLoadShop() {
		Main main = Main.getInst();
		main.Item_MallAll = new List<Shop_ItemHandler>();
		main.Collectible = new List<Shop_ItemHandler>();
		main.Booster = new List<Shop_ItemHandler>();
		main.Coin = new List<Shop_ItemHandler>();
		main.Diamonds = new List<Shop_ItemHandler>();
		main.listEffect = new List<ItemEffect>();

		JsonData shop = JsonMapper.ToObject(Resources.Load<TextAsset>("shop").text);
		JsonData items = shop["items"];
		for (int i = 0; i < items.Count; i++) {
			JsonData d = items[i];
			Shop_ItemHandler item = makeItem(d);
			main.Item_MallAll.Add(item);
			string tab = (string)d["tab"];
			if (tab == "collectible") {
				main.Collectible.Add(item);
			} else if (tab == "booster") {
				main.Booster.Add(item);
			} else if (tab == "diamond") {
				item.set_diamond((int)d["diamond"]);
				item.set_URL((string)d["url"]);
				main.Diamonds.Add(item);
			}
			if (d.ContainsKey("effect")) {
				ItemEffect effect = new ItemEffect();
				effect.set_id(item.get_id());
				effect.set_effect((int)d["effect"]);
				effect.set_percentage((int)d["percentage"]);
				effect.set_time((int)d["time"]);
				main.listEffect.Add(effect);
			}
		}
		JsonData coins = shop["coins"];
		for (int i = 0; i < coins.Count; i++) {
			main.Coin.Add(makeItem(coins[i]));
		}
		// the store sells the diamond packs
		Main.getStoreInst();
	}

	Shop_ItemHandler makeItem(JsonData d) {
		Shop_ItemHandler item = new Shop_ItemHandler();
		item.set_id((int)d["id"]);
		item.set_name((string)d["name"]);
		item.set_desc((string)d["desc"]);
		item.set_type((string)d["type"]);
		item.set_price((int)d["price"]);
		item.set_priceType((int)d["priceType"]);
		return item;
	}
}
