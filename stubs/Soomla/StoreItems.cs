// Stands in for Soomla Store's economy types (IStoreAssets and the items ItemsForSale builds): what the game sells and its market price.
using System.Collections.Generic;

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualGood[] GetGoods();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem {
		public string Name;
		public string ItemId;

		/// <summary>
		/// The description is dropped here, unlike Soomla's VirtualItem, which keeps it in its
		/// Description field.
		/// </summary>
		protected VirtualItem(string name, string description, string itemId) {
			Name = name;
			ItemId = itemId;
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem {
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) {
			PurchaseType = purchaseType;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
		}
	}

	public class SingleUseVG : VirtualGood {
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
		}
	}

	public abstract class PurchaseType {
	}

	// Bought through the device's app store.
	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) {
			MarketItem = new MarketItem(productId, price);
		}
	}

	public class MarketItem {
		public string ProductId;
		public double Price;
		// Filled by SoomlaStore.RefreshMarketItemsDetails.
		public string MarketTitle = "";
		public string MarketPriceAndCurrency = "";

		public MarketItem(string productId, double price) {
			ProductId = productId;
			Price = price;
		}
	}

	// The market shows no categories.
	public class VirtualCategory {
		/// <summary>
		/// Both the name and the item ids are ignored, whereas Soomla's VirtualCategory keeps them.
		/// </summary>
		public VirtualCategory(string name, List<string> goodItemIds) {
		}
	}

	public class VirtualCurrency {
	}

	public class VirtualCurrencyPack {
	}
}
