// Stands in for Soomla Store (billing): no app store behind it, so it answers unpaid. The market lists the goods of the game's
// IStoreAssets; every purchase ends in OnMarketPurchaseCancelled. Events come on the next frame (EngineHost.NextFrame), as the native
// store's answers do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
	public static class StoreEvents {
		public static Action OnSoomlaStoreInitialized = delegate {};
		public static Action OnIabServiceStarted = delegate {};
		public static Action OnIabServiceStopped = delegate {};
		public static Action OnBillingNotSupported = delegate {};
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate {};
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate {};
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate {};
		public static Action<bool> OnRestoreTransactionsFinished = delegate {};
		public static Action<string> OnUnexpectedErrorInStore = delegate {};
	}

	public static class SoomlaStore {
		internal static IStoreAssets assets;

		public static void Initialize(IStoreAssets storeAssets) {
			assets = storeAssets;
			EngineHost.NextFrame(() => StoreEvents.OnSoomlaStoreInitialized());
		}

		public static void StartIabServiceInBg() {
			EngineHost.NextFrame(() => StoreEvents.OnIabServiceStarted());
		}

		public static void StopIabServiceInBg() {
			EngineHost.NextFrame(() => StoreEvents.OnIabServiceStopped());
		}

		// The market's details of the goods sold for money: title from the good's name (its id when it has none), the price as it is set.
		public static void RefreshMarketItemsDetails() {
			List<MarketItem> items = new List<MarketItem>();
			foreach (VirtualGood good in assets.GetGoods())
				if (good.PurchaseType is PurchaseWithMarket) {
					MarketItem item = ((PurchaseWithMarket)good.PurchaseType).MarketItem;
					item.MarketTitle = good.Name.Length > 0 ? good.Name : good.ItemId;
					item.MarketPriceAndCurrency = item.Price.ToString();
					items.Add(item);
				}
			EngineHost.NextFrame(() => StoreEvents.OnMarketItemsRefreshFinished(items));
		}
	}

	public static class StoreInventory {
		// No payment is ever made: the purchase is cancelled.
		public static void BuyItem(string itemId) {
			PurchasableVirtualItem bought = null;
			foreach (VirtualGood good in SoomlaStore.assets.GetGoods())
				if (good.ItemId == itemId)
					bought = good;
			EngineHost.NextFrame(() => StoreEvents.OnMarketPurchaseCancelled(bought));
		}
	}
}
