/*
 * Runs the chip shop popup on top of Soomla store events. Start subscribes the handlers and
 * initializes the store once per process. Initialization starts the billing service, the service
 * start asks for a market refresh, and the refresh builds one button per good. A button press
 * calls SelectItemForPurchase; the purchase events then save the transaction and, once it is
 * saved, add chips, each network step reporting back through its own callback. CloseThisDialog
 * stops the service and removes every handler Start added.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Soomla.Store;

public class J_ItemPurchase : MonoBehaviour {

	//	PopupLevel
	public static int myPopupLevel = 0;

	// Now purchasing Flags
	private bool isStoreShow = false;
	// Assets
	public GameObject itemPack;
	public GameObject freeChipObj;
	public GameObject appIconObj;

	// Private global variables
	private	  GameObject[]			 itemChip;
	/// <summary>
	/// Parallel arrays: index i is the good behind button i and its base chip quantity.
	/// </summary>
	private static VirtualGood[]	 goods;
	private static int[]			 goodsPackQty;
	private string					 userObjectId;
	private string					 itemID;
	private double					 itemPrice;
	private int						 itemQty;
	private int						 itemPackQty;
	/// <summary>
	/// 2 until a first purchase is made, 1 afterwards; it also multiplies the chip quantity.
	/// </summary>
	private int						 firstBonus;
	/// <summary>
	/// Set by onMarketPurchase; onItemPurchased sends whatever value was stored last.
	/// </summary>
	private string					 signature;

	/// <summary>
	/// Static, so it outlives the popup: a reopened shop skips Initialize and goes straight to
	/// starting the billing service.
	/// </summary>
	static bool storeIsNotInitialized = true;

	void Start() {
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnItemPurchased += onItemPurchased;
		StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnBillingNotSupported += onBillingNotSupported;
		StoreEvents.OnUnexpectedErrorInStore += onUnexpectedStoreError;
		StoreEvents.OnIabServiceStarted += onIabServiceStarted;
		StoreEvents.OnIabServiceStopped += onIabServiceStopped;
		
		if (storeIsNotInitialized) {
			// Soomla initialize for purchase
			SoomlaStore.Initialize(new ItemsForSale());
			storeIsNotInitialized = false;
		} else {	// Store already initialized: go on directly
			onSoomlaStoreInitialized();
		}
	}
	
	// Update is called once per frame
	void Update () {
		//	InputWindow is displayed
		if (SystemControl.showingDialog) {
			return;
		}
		//	If on behind one, do nothing
		if (myPopupLevel < SystemControl.popupLevel) {
			// Only the topmost popup reacts to keys and network-error states.
			return;
		}
		//	Execute key inputs on menu operations as ESC key
		if (Input.GetKeyDown(KeyCode.Escape)) {
			CloseThisDialog();
		}

		
		//	Normal condition to continue
		if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES) {
			// When on next status, do not anything
			
		} else if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES) {
			// Retry on network same action
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			
			
		} else if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO) {
			// Cancel of network error : return to main menu
			
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			// 201 is set just before the transaction save in onItemPurchased; when the
			// network-error dialog is dismissed with that job pending, the same transaction is
			// sent again with its signature prefixed by "Retry: ".
			if (SystemControl.networkJob == 201) {
				DBpurchaseTransaction.AppendTransaction(onMarketPurchase_callback, userObjectId, itemPrice, itemID, itemQty, "Retry: " + signature);
			}
			return;
		}
	}

	
	void OnDestroy() {
		
	}

	
// Soomla callback 
	public void onSoomlaStoreInitialized() {
		SoomlaStore.StartIabServiceInBg();
	}
	
	public void onMarketItemsRefreshFinished(List<MarketItem> _itemsShop) {
		// Later refresh events would otherwise instantiate a second set of chips under
		// J_ItemGroup.
		if (isStoreShow) {
			return;
		}
		
		isStoreShow = true;
		// A missing key reads as 2, meaning the first-purchase bonus is still available.
		firstBonus = PlayerPrefs.GetInt("FIRST_PURCHASE_BONUS", 2);
		
		//	Change title
		if (firstBonus == 2) {
			GameObject.Find("J_TitleText").GetComponent<Text>().text = LanguageController.Read("firstPurchaseBonusTxt");
		} else {
			GameObject.Find("J_TitleText").GetComponent<Text>().text = LanguageController.Read("shopBtn");
		}
		
		//	On iPhone show the app icon, otherwise the free chip advertisement button
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			appIconObj.SetActive(true);
		} else {
			freeChipObj.SetActive(true);
		}
		
		//	Private local variables
		GameObject	itemParent;
		Vector3		itemPosition;
		int			goodsCount;
		int			i;

		ItemsForSale itemsForSale  	= new ItemsForSale();
		goods 						= itemsForSale.GetGoods();
		goodsPackQty 				= itemsForSale.GetGoodsNetQty();
		goodsCount					= goods.Length;
		
		//	Initialization
		itemChip = new GameObject[goodsCount];
		itemParent = GameObject.Find("J_ItemGroup");
		itemPosition = new Vector3(0, 0, 0);
		
		//	Pickup appropriate items
		MarketItem[] items = new MarketItem[_itemsShop.Count];
		foreach(MarketItem item in _itemsShop) {
			for (int n = 0; n < goods.Length; n++) {
				if (item.ProductId == goods[n].ItemId) {
					items[n] = item;
				}
			}
		}
		
		//	Making items
		for (i = 0; i < goodsCount; i++) {
			itemChip[i] = (GameObject) Instantiate(itemPack, itemPosition, Quaternion.identity);
			itemChip[i].transform.SetParent(itemParent.transform, false);
			// The index becomes the name; J_ItemPurchaseBtn parses it back into the code passed to
			// SelectItemForPurchase.
			itemChip[i].name = string.Empty + i.ToString();
			
			//	Local variables every item
			MarketItem item		= items[i];
			
			//	Write texts as chip number and price by local money
			string[] tempStrings = item.MarketTitle.Split(' ');
			itemChip[i].transform.FindChild("itemName").gameObject.GetComponent<Text>().text = tempStrings[0];
			string marketPriceAndCurrency = item.MarketPriceAndCurrency;
			itemChip[i].transform.FindChild("itemPrice").gameObject.GetComponent<Text>().text = marketPriceAndCurrency;
			// The icon sprite comes from the ItemId text before its first underscore, e.g. "a_b"
			// gives "coin_a_btn".
			tempStrings = goods[i].ItemId.Split('_');
			itemChip[i].transform.FindChild("itemIcon").gameObject.GetComponent<Image>().sprite = LanguageController.ReadSprite("coin_" + tempStrings[0] + "_btn");
		}
	}

	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		//	Pickup store signature
		signature = extra["signature"];
	}
	
	//	Operation after store operation
	public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
		//	Save
		userObjectId = DBuser.user.ObjectId;
		itemID = pvi.ItemId;
		itemQty = 1;
		// Finds the bought good by ItemId. Chips = floor(pack qty × purchaseChipFactor ×
		// firstBonus); for example, 100 × 1.5 × 2 = 300 on a first purchase, or 150 later.
		int goodsCount = goods.Length;
		for(int i = 0; i < goodsCount; i++) {
			if (itemID == goods[i].ItemId) {
				itemPrice = ((PurchaseWithMarket) goods[i].PurchaseType).MarketItem.Price;
				itemPackQty = Mathf.FloorToInt(goodsPackQty[i] * SystemControl.systemMaster.purchaseChipFactor * firstBonus);
			}
		}
		
		// The flag is written before the server confirms, but the field keeps 2 for this session,
		// so the final callback still closes the shop.
		if (firstBonus == 2) {
			//	Write
			PlayerPrefs.SetInt("FIRST_PURCHASE_BONUS", 1);
		}

		//	Save log to DB : This transaction is important, it needs network
		SystemControl.networkJob = 201;
		DBpurchaseTransaction.AppendTransaction(onMarketPurchase_callback, userObjectId, itemPrice, itemID, itemQty, signature);
	}
	
	/// <summary>
	/// Step two of the purchase chain: the transaction is saved, so the bonus is logged and chips
	/// are added under job 111, which reports to onMarketPurchase_callback_callback.
	/// </summary>
	public void onMarketPurchase_callback(bool statusOK, bool networkError) {
		if (networkError) {
			// Network error! Suspend the screen
			SystemControl.ShowNetworkErrorDialog();
			return;
		}
		if (statusOK) {
			LogToJson.writeBonusLog(LanguageController.Read("shopBtn"), itemPackQty);
			SystemControl.networkJob = 111;
			DBuser.AddChips(onMarketPurchase_callback_callback, itemPackQty, false);
		} else {
			//	ERROR_SAVING_TRANSACTION
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_SAVING_TRANSACTION"));
		}
	}

	/// <summary>
	/// Last step: on success it closes the loading overlay opened by SelectItemForPurchase and
	/// refreshes the lobby.
	/// </summary>
	public void onMarketPurchase_callback_callback(bool statusOK, bool networkError) {
		if (networkError) {
			// Network error! Suspend the screen
			SystemControl.ShowNetworkErrorDialog();
			return;
		}
		if (statusOK) {
			X_Loading.CloseThisDialog();
			// The success message is skipped if another dialog already occupies the screen.
			if (! SystemControl.showingDialog) {
				SystemControl.ShowMessageDialog(SystemControl.MESSAGE_ITEM_PURCHASE_SUCCEEDED); // Item purchased!
			}
			C_Lobby.UpdateUserInfo();
			
			// After the first-purchase bonus the shop closes itself.
			if (firstBonus == 2) {
				//	close item shop
				CloseThisDialog();
			}
		} else {
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_SAVING_TRANSACTION"));
		}
	}
	
	//	Operation after store operation
	public void onRestoreTransactionsFinished(bool success) {

	}
	
	public void onIabServiceStarted() {
		// The refresh result arrives in onMarketItemsRefreshFinished, which builds the buttons.
		SoomlaStore.RefreshMarketItemsDetails();
	}
	
	public void onIabServiceStopped() {
		
	}
	
	public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
		// Cancel, no billing and store errors end the purchase, so the loading overlay from
		// SelectItemForPurchase is dismissed.
		X_Loading.CloseThisDialog();
	}
	
	public void onBillingNotSupported() {
		X_Loading.CloseThisDialog();
	}
	
	public void onUnexpectedStoreError(string error) {
		X_Loading.CloseThisDialog();
	}


// Assets codes	
	//	Access from ItemPurchaseBtn.cs : Push item button
	public void SelectItemForPurchase(int code) {
		SystemControl.ShowLoading();
		//	Verify credits over max before purchase
		if (DBuser.GetCreditsAll() >= SystemControl.MAX_CHIP) {
			SystemControl.ShowMessageDialog(LanguageController.Read("ERROR_OVER_CHIP"));
			X_Loading.CloseThisDialog();
			return;
		}
		// On success the overlay stays up until a store event closes it; a throwing BuyItem is
		// logged and closes it here.
		try {
			StoreInventory.BuyItem(goods[code].ItemId);
		} catch (Exception e) {
			Debug.Log(e.Message);
			X_Loading.CloseThisDialog();
		}
	}

//	Exit
	public void CloseThisDialog() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}

		// Start adds every handler again each time the shop opens, so removing them here keeps a
		// reopened shop from running each handler twice.
		SoomlaStore.StopIabServiceInBg();
		StoreEvents.OnIabServiceStarted -= onIabServiceStarted;
		StoreEvents.OnIabServiceStopped -= onIabServiceStopped;
		StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
		StoreEvents.OnMarketPurchase -= onMarketPurchase;
		StoreEvents.OnItemPurchased -= onItemPurchased;
		StoreEvents.OnRestoreTransactionsFinished -= onRestoreTransactionsFinished;
		StoreEvents.OnMarketItemsRefreshFinished -= onMarketItemsRefreshFinished;
		StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
		StoreEvents.OnBillingNotSupported -= onBillingNotSupported;
		StoreEvents.OnUnexpectedErrorInStore -= onUnexpectedStoreError;

		SystemControl.ClosePopup("J_ItemPurchase");
		myPopupLevel = 0;
	}

}
