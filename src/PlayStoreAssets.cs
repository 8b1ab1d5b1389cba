using System.Collections.Generic;
using objs;

namespace Soomla.Store.PlayStore {
	// What the game sells in the store: the diamond packs of the shop catalogue (ShopLoader), each under its shop id.
	public class PlayStoreAssets : IStoreAssets {
		public const string DIAMOND_CURRENCY_ITEM_ID = "diamond";

		// a pack's catalogue price is in cents
		public VirtualCurrencyPack[] GetCurrencyPacks() {
			List<VirtualCurrencyPack> packs = new List<VirtualCurrencyPack>();
			foreach (Shop_ItemHandler item in Main.getInst().Diamonds) {
				string id = string.Empty + item.get_id();
				packs.Add(new VirtualCurrencyPack(item.get_name(), item.get_desc(), id, item.get_diamond(), DIAMOND_CURRENCY_ITEM_ID,
					new PurchaseWithMarket(id, item.get_price() / 100.0)));
			}
			return packs.ToArray();
		}
	}
}
