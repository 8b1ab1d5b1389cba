// Stand-in for the Soomla store's item model: purchasable items, currency packs sold on the
// market for real money, and the item kinds the store events name.
namespace Soomla.Store {
	public abstract class PurchaseType {
	}

	public class MarketItem {
		public string ProductId;
		public double Price;
		// Filled by the market when the store starts: price in micros, currency, shown price.
		public long MarketPriceMicros;
		public string MarketCurrencyCode;
		public string MarketPriceAndCurrency;

		public MarketItem(string productId, double price) {
			ProductId = productId;
			Price = price;
		}
	}

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) {
			MarketItem = new MarketItem(productId, price);
		}
	}

	public abstract class PurchasableVirtualItem {
		public string Name;
		public string Description;
		public string ItemId;
		public PurchaseType PurchaseType;
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) {
			Name = name;
			Description = description;
			ItemId = itemId;
			PurchaseType = purchaseType;
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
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
