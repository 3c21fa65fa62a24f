using Soomla;
using Soomla.Store;
using System.Collections.Generic;


/// <summary>
/// Defines the game's economy, which contains a definition for
/// virtual currencies, virtual goods, virtual currency packs, and virtual categories.
/// </summary>
public class ItemsForSale : IStoreAssets {

	
	/// <summary>
	/// Each ID is used as the good's item ID, as its market product ID and in GENERAL_CATEGORY, so
	/// a rename must change all three uses together.
	/// </summary>
	public const string CREDITS10man_ITEM_ID = "10man_chip";
	public const string CREDITS50man_ITEM_ID = "50man_chip";
	public const string CREDITS100man_ITEM_ID = "100man_chip";
	public const string CREDITS500man_ITEM_ID = "500man_chip";
	public const string CREDITS1000man_ITEM_ID = "1000man_chip";
	public const string CREDITS5000man_ITEM_ID = "5000man_chip";
	public const string CREDITS1oku_ITEM_ID = "1oku_chip";


	/// <summary>
	/// The PurchaseWithMarket number equals the chip amount at this good's index in GetGoodsNetQty.
	/// </summary>
	public static VirtualGood CREDITS100000 = new SingleUseVG(
		// Name
		"",
		// Description
		"",
		// Item Id
		CREDITS10man_ITEM_ID,
		// Purchase type
		new PurchaseWithMarket(CREDITS10man_ITEM_ID, 100000));

	public static VirtualGood CREDITS500000 = new SingleUseVG(
		// Name
		"",
		// Description
		"",
		// Item Id
		CREDITS50man_ITEM_ID,
		// Purchase type
		new PurchaseWithMarket(CREDITS50man_ITEM_ID, 500000));

	public static VirtualGood CREDITS1000000 = new SingleUseVG(
		// Name
		"",
		// Description
		"",
		// Item Id
		CREDITS100man_ITEM_ID,
		// Purchase type
		new PurchaseWithMarket(CREDITS100man_ITEM_ID, 1000000));

	public static VirtualGood CREDITS5000000 = new SingleUseVG(
		// Name
		"",
		// Description
		"",
		// Item Id
		CREDITS500man_ITEM_ID,
		// Purchase type
		new PurchaseWithMarket(CREDITS500man_ITEM_ID, 5000000));

	public static VirtualGood CREDITS10000000 = new SingleUseVG(
		// Name
		"",
		// Description
		"",
		// Item Id
		CREDITS1000man_ITEM_ID,
		// Purchase type
		new PurchaseWithMarket(CREDITS1000man_ITEM_ID, 10000000));

	public static VirtualGood CREDITS50000000 = new SingleUseVG(
		// Name
		"",
		// Description
		"",
		// Item Id
		CREDITS5000man_ITEM_ID,
		// Purchase type
		new PurchaseWithMarket(CREDITS5000man_ITEM_ID, 50000000));

	public static VirtualGood CREDITS100000000 = new SingleUseVG(
		// Name
		"",
		// Description
		"",
		// Item Id
		CREDITS1oku_ITEM_ID,
		// Purchase type
		new PurchaseWithMarket(CREDITS1oku_ITEM_ID, 100000000));






	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
		"General", new List<string>(new string[] { 
			CREDITS10man_ITEM_ID,
			CREDITS50man_ITEM_ID,
			CREDITS100man_ITEM_ID,
			CREDITS500man_ITEM_ID,
			CREDITS1000man_ITEM_ID,
			CREDITS5000man_ITEM_ID,
			CREDITS1oku_ITEM_ID,
		})
	);

	/** IStoreAssets **/

	public int GetVersion() {
		// Soomla compares this version with its stored metadata, so raise it when the items
		// change.
		return 0;
	}

	/// <summary>
	/// Chips are sold only as single-use goods, so no Soomla currency or currency packs are
	/// defined.
	/// </summary>
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}

	public VirtualGood[] GetGoods() {
		return new VirtualGood[] {
			CREDITS100000, CREDITS500000, CREDITS1000000,
			CREDITS5000000, CREDITS10000000, CREDITS50000000,CREDITS100000000
		};
	}

	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{GENERAL_CATEGORY};
	}

	/// <summary>
	/// Order must match GetGoods: index 0 gives 100000 chips for CREDITS100000, index 6 gives
	/// 100000000 for CREDITS100000000.
	/// </summary>
	public int[] GetGoodsNetQty(){
		// 課金でもらえるチップの数を示す数値。
		return new int[]{100000,500000,1000000,5000000,10000000,50000000,100000000};
	}
}
