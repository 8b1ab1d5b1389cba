// Stand-in for the Soomla store's item model: purchasable items, currency packs sold on the
// market for real money, and the item kinds the store events name.
namespace Soomla.Store {
	public abstract class PurchaseType {
	}

	public class MarketItem {
		public double Price;
		// Filled by the market when the store starts: price in micros, currency, shown price.
		public long MarketPriceMicros;
		public string MarketCurrencyCode;
		public string MarketPriceAndCurrency;
	}

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) {
			MarketItem = new MarketItem { Price = price };
		}
	}

	public abstract class PurchasableVirtualItem {
		public string ItemId;
		public PurchaseType PurchaseType;
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) {
			ItemId = itemId;
			PurchaseType = purchaseType;
		}
	}

	public class VirtualCurrency {
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
	}

	public abstract class EquippableVG : VirtualGood {
	}

	public abstract class UpgradeVG : VirtualGood {
	}

	public interface IStoreAssets {
		VirtualCurrencyPack[] GetCurrencyPacks();
	}
}
