// Stand-in for the Soomla store (billing): the catalogue of currency packs from the game's store
// assets, and purchases that the market answers as cancelled (unpaid) unless a test has set
// StoreInventory.TestPaid.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store {
	public static class SoomlaStore {
		/// <summary>
		/// Unlike Soomla, which takes prices from the billing service, this stub derives them from
		/// each pack's own Price and always in USD: a Price of 0.99 gives 990000 micros and
		/// "$0.99".
		/// </summary>
		public static bool Initialize(IStoreAssets storeAssets) {
			StoreInfo.CurrencyPacks = new List<VirtualCurrencyPack>(storeAssets.GetCurrencyPacks());
			foreach (VirtualCurrencyPack pack in StoreInfo.CurrencyPacks) {
				MarketItem item = ((PurchaseWithMarket)pack.PurchaseType).MarketItem;
				item.MarketPriceMicros = (long)Math.Round(item.Price * 1000000);
				item.MarketCurrencyCode = "USD";
				item.MarketPriceAndCurrency = "$" + item.Price.ToString("0.00", CultureInfo.InvariantCulture);
			}
			StoreEvents.OnSoomlaStoreInitialized();
			return true;
		}

		/// <summary>
		/// Empty here, while Soomla starts its billing service in the background.
		/// </summary>
		public static void StartIabServiceInBg() {
		}

		public static void StopIabServiceInBg() {
		}
	}

	public static class StoreInfo {
		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
	}

	public class VirtualItemNotFoundException : Exception {
		public VirtualItemNotFoundException(string itemId) : base("Virtual item was not found when searching with itemId=" + itemId) {
		}
	}

	public static class StoreInventory {
		// Set only by a test: the market then answers paid instead of cancelled.
		public static bool TestPaid;
		static int orders;

		public static void BuyItem(string itemId) {
			VirtualCurrencyPack pack = StoreInfo.CurrencyPacks.Find(p => p.ItemId == itemId);
			if (pack == null) {
				throw new VirtualItemNotFoundException(itemId);
			}
			StoreEvents.OnMarketPurchaseStarted(pack);
			if (!TestPaid) {
				StoreEvents.OnMarketPurchaseCancelled(pack);
				return;
			}
			orders++;
			Dictionary<string, string> extra = new Dictionary<string, string> {
				{ "orderId", "TEST.ORDER." + orders }, { "purchaseToken", "test-token-" + orders }
			};
			StoreEvents.OnMarketPurchase(pack, string.Empty, extra);
			StoreEvents.OnItemPurchased(pack, string.Empty);
		}
	}

	public static class StoreEvents {
		public static Action<int> OnUnexpectedStoreError = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketRefund = delegate { };
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
		public static Action<EquippableVG> OnGoodEquipped = delegate { };
		public static Action<EquippableVG> OnGoodUnEquipped = delegate { };
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade = delegate { };
		public static Action OnBillingSupported = delegate { };
		public static Action OnBillingNotSupported = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted = delegate { };
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action OnRestoreTransactionsStarted = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		public static Action OnSoomlaStoreInitialized = delegate { };
	}
}
