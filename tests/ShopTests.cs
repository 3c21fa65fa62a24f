/*
 * Drives the chip shop through its scene objects. Each test seats a guest in the lobby and opens
 * the shop with OpenShop. It then either presses an item button, which reaches the store and comes
 * back unpaid, or calls the shop's store callbacks onMarketPurchase and onItemPurchased directly.
 * Results are read from the shown Text and Image components, the purchaseTransaction records found
 * in the data store, DBuser.userData's credit fields and LogToJson's bonus log. Dispose closes any
 * shop still open before the base teardown runs.
 */
using System;
using System.Collections.Generic;
using NCMB;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop (J_ItemPurchase) opened from the lobby by a guest, the store that answers unpaid, and behind the store
// the game's after-purchase handler and the ad reward (Ads.HandleEarnedCurrency); S_ItemPurchase.
public class ShopTests : GameTest {
	/// <summary>
	/// The shop is closed before base.Dispose, since CloseShop looks it up by name in the live
	/// scene.
	/// </summary>
	public override void Dispose() {
		CloseShop();
		base.Dispose();
	}

	// The shop's store handlers are let go when it closes.
	internal static void CloseShop() {
		GameObject shop = GameObject.Find("J_Script");
		// GameObject.Find gives null when no shop is open, as in a test that never called
		// OpenShop, so the close is skipped.
		if (shop != null) {
			shop.GetComponent<J_ItemPurchase>().CloseThisDialog();
		}
	}

	/// <summary>
	/// Opens the shop from the lobby's C_Lobby and waits for the item rows, then steps one more
	/// frame before returning the J_ItemPurchase component whose labels the tests read.
	/// </summary>
	static J_ItemPurchase OpenShop() {
		GameObject.Find("C_Script").GetComponent<C_Lobby>().PushToScreenJ();
		// Seven children are the seven goods rows; StepUntil returns false if they never all
		// appear, which fails the test here.
		Assert.True(StepUntil(() => GameObject.Find("J_ItemGroup") != null && GameObject.Find("J_ItemGroup").transform.childCount == 7));
		EngineHost.Step();
		return GameObject.Find("J_Script").GetComponent<J_ItemPurchase>();
	}

	/// <summary>
	/// Item is the row's index as a name ("0" to "6") and label names a Text under it, such as
	/// itemName or itemFactor.
	/// </summary>
	static Text Label(string item, string label) {
		return GameObject.Find("J_ItemGroup").transform.FindChild(item).FindChild(label).GetComponent<Text>();
	}

	[Fact]
	public void ShopListsTheGoodsAndTheStoreAnswersUnpaid() {
		GuestInLobby();
		OpenShop();

		// With no FIRST_PURCHASE_BONUS saved, the title is the first-purchase bonus text and row 0
		// shows the ×2 factor.
		Assert.Equal(LanguageController.Read("firstPurchaseBonusTxt"), GameObject.Find("J_TitleText").GetComponent<Text>().text);
		Assert.Equal(("10man_chip", "100000", "×2"), (Label("0", "itemName").text, Label("0", "itemPrice").text, Label("0", "itemFactor").text));
		Assert.Equal(("1oku_chip", "100000000"), (Label("6", "itemName").text, Label("6", "itemPrice").text));
		Assert.Equal(LanguageController.ReadSprite("coin_1oku_btn"), GameObject.Find("J_ItemGroup/6/itemIcon").GetComponent<Image>().sprite);
		Assert.Equal(LanguageController.Read("freeChipBtn"), GameObject.Find("FreeChip/itemName").GetComponent<Text>().text);

		long credits = DBuser.GetCreditsAll();
		// The button path goes to the store, which answers without payment: loading shows, clears
		// within five frames, and five frames later there are still no added chips, no record and
		// no dialog.
		GameObject.Find("J_ItemGroup/0/J_buttonItem").GetComponent<J_ItemPurchaseBtn>().PushBtn();
		Assert.True(SystemControl.showingLoading);
		Assert.True(StepUntil(() => !SystemControl.showingLoading, 5));
		// Steps five frames with no exit condition, giving any late callback time to act before
		// the checks.
		StepUntil(() => false, 5);
		Assert.Equal(credits, DBuser.GetCreditsAll());
		Assert.Empty(Find("purchaseTransaction", "itemID", "10man_chip"));
		Assert.False(SystemControl.showingDialog);
	}

	// Behind the store: the first purchase doubles the chips (and closes the shop), later ones follow purchaseChipFactor.
	[Theory]
	[InlineData(false, 1.0f, 200000L, "×2", "store-signature")]
	[InlineData(true, 1.5f, 150000L, "×1.5", "store-signature")]
	[InlineData(true, 1.0f, 100000L, "", null)]
	public void PurchaseRecordsTheTransactionAndAddsPaidChips(bool boughtBefore, float factor, long chips, string label, string signature) {
		// Cases: a first purchase at factor 1.0 doubles 100000 to 200000 (label ×2); after an
		// earlier purchase, factor 1.5 gives 150000 (×1.5); at factor 1.0 the label is empty,
		// 100000 is added and a null signature is stored as an empty string.
		GuestInLobby();
		if (boughtBefore) {
			PlayerPrefs.SetInt("FIRST_PURCHASE_BONUS", 1);
		}
		SystemControl.systemMaster.purchaseChipFactor = factor;
		J_ItemPurchase shop = OpenShop();
		Assert.Equal(label, Label("0", "itemFactor").text);
		Assert.Equal(LanguageController.Read(boughtBefore ? "shopBtn" : "firstPurchaseBonusTxt"), GameObject.Find("J_TitleText").GetComponent<Text>().text);
		// Free credits are kept to show that the purchase changes only paid chips.
		long free = Convert.ToInt64(DBuser.userData["freeCredits"]);

		// In this order, the signature passed to onMarketPurchase ends up in the record written
		// after onItemPurchased.
		shop.onMarketPurchase(ItemsForSale.CREDITS100000, "", new Dictionary<string, string> { { "signature", signature } });
		shop.onItemPurchased(ItemsForSale.CREDITS100000, "");
		Assert.True(StepUntil(() => DialogText() != null));

		// The expected text is the purchased message with its {3} placeholder emptied.
		Assert.Equal(LanguageController.Read("MESSAGE_ITEM_PURCHASED").Replace("{3}", string.Empty), DialogText());
		NCMBObject record = Assert.Single(Find("purchaseTransaction", "itemID", "10man_chip"));
		Assert.Equal((DBuser.user.ObjectId, 100000.0, signature ?? string.Empty), ((string)record["userObjectId"], (double)record["itemPrice"], (string)record["signature"]));
		Assert.Equal((chips, free), (Convert.ToInt64(DBuser.userData["paidCredits"]), Convert.ToInt64(DBuser.userData["freeCredits"])));
		BonusLog log = Assert.Single(LogToJson.bonusLogList);
		Assert.Equal((LanguageController.Read("shopBtn"), chips), (log.content, log.getChip));
		// The default 2 tells a missing key apart from the 1 written once a purchase is done.
		Assert.Equal(1, PlayerPrefs.GetInt("FIRST_PURCHASE_BONUS", 2));
		EngineHost.Step();
		// A first purchase has closed the shop one frame later; a purchase after an earlier one
		// leaves it open.
		Assert.Equal(boughtBefore, GameObject.Find("J_ItemPurchase") != null);
	}

	// A network error while recording: the dialog's retry records it again, marked as a retry, and the chips follow.
	[Fact]
	public void PurchaseRecordIsRetriedAfterANetworkError() {
		GuestInLobby();
		J_ItemPurchase shop = OpenShop();
		shop.onMarketPurchase(ItemsForSale.CREDITS500000, "", new Dictionary<string, string> { { "signature", "sig" } });
		// The network goes down between the two callbacks, so the failure falls on the record
		// write.
		NCMBStore.networkDown = true;
		shop.onItemPurchased(ItemsForSale.CREDITS500000, "");
		Assert.True(StepUntil(() => DialogText() != null));
		Assert.Equal(LanguageController.Read("ERROR_NETWORK_FAILED"), DialogText());

		NCMBStore.networkDown = false;
		GameObject.Find("Y_Dialog").GetComponent<Y_Dialog>().Retry();
		Assert.True(StepUntil(() => DialogText() == LanguageController.Read("MESSAGE_ITEM_PURCHASED").Replace("{3}", string.Empty)));
		// Only one record exists for the item, and its signature carries the "Retry: " prefix, so
		// the failed attempt stored nothing.
		Assert.Equal("Retry: sig", Assert.Single(Find("purchaseTransaction", "itemID", "50man_chip"))["signature"]);
		// 1000000 is twice the 500000 item, as with a first purchase in the theory above.
		Assert.Equal(1000000L, Convert.ToInt64(DBuser.userData["paidCredits"]));
	}

	// At MAX_CHIP the shop refuses before the store; near it, the chips added stop at MAX_CHIP.
	[Fact]
	public void ChipsStopAtMaxChip() {
		GuestInLobby();
		J_ItemPurchase shop = OpenShop();
		// Paid credits are set so that free plus paid is exactly MAX_CHIP.
		DBuser.userData["paidCredits"] = SystemControl.MAX_CHIP - Convert.ToInt64(DBuser.userData["freeCredits"]);
		GameObject.Find("J_ItemGroup/0/J_buttonItem").GetComponent<J_ItemPurchaseBtn>().PushBtn();
		// At the limit the button queues ERROR_OVER_CHIP and shows no loading.
		Assert.Equal(LanguageController.Read("ERROR_OVER_CHIP"), SystemControl.dialogMessages.Peek().Key);
		Assert.False(SystemControl.showingLoading);
		StepUntil(() => false, 5);
		GameObject.Find("Y_Dialog").GetComponent<Y_Dialog>().CloseThisDialog();
		EngineHost.Step();
		Assert.False(SystemControl.showingDialog);

		// 50000 under the limit, so the 100000 item would go 50000 over.
		DBuser.userData["paidCredits"] = (long)DBuser.userData["paidCredits"] - 50000;
		shop.onItemPurchased(ItemsForSale.CREDITS100000, "");
		Assert.True(StepUntil(() => DialogText() != null));
		Assert.Equal(LanguageController.Read("ERROR_OVER_CHIP"), DialogText());
		// The purchase is still recorded once, while the total is capped at MAX_CHIP and the
		// over-chip message shows.
		Assert.True(StepUntil(() => Find("purchaseTransaction", "itemID", "10man_chip").Count == 1 && !SystemControl.showingLoading));
		Assert.Equal((long)SystemControl.MAX_CHIP, DBuser.GetCreditsAll());
	}

	// The ad button waits for Tapjoy's connection; behind it, the earned currency times bonusChipFactor becomes free chips.
	[Fact]
	public void AdRewardAddsFreeChips() {
		GuestInLobby();
		SystemControl.systemMaster.bonusChipFactor = 2f;
		OpenShop();
		Assert.Equal("×2", GameObject.Find("FreeChip/itemFactor").GetComponent<Text>().text);
		GameObject.Find("FreeChip/J_buttonAd").GetComponent<J_ItemPurchaseBtn>().PushAd();
		Assert.False(SystemControl.showingLoading);

		long free = Convert.ToInt64(DBuser.userData["freeCredits"]);
		// 3000 earned times factor 2 gives 6000 free chips. The record stores 6000 as itemPrice
		// and the currency name as its signature, and paid credits stay 0.
		Ads.HandleEarnedCurrency("chips", 3000);
		Assert.True(StepUntil(() => Convert.ToInt64(DBuser.userData["freeCredits"]) == free + 6000));
		NCMBObject record = Assert.Single(Find("purchaseTransaction", "itemID", "Tapjoy"));
		Assert.Equal((6000.0, "chips"), ((double)record["itemPrice"], (string)record["signature"]));
		Assert.Equal(("Tapjoy", 6000L), (LogToJson.bonusLogList[0].content, LogToJson.bonusLogList[0].getChip));
		Assert.Equal(0L, Convert.ToInt64(DBuser.userData["paidCredits"]));
	}

	[Fact]
	public void ItemPurchaseShowsItsItem() {
		GuestInLobby();
		// The popup's item comes from these statics, so they are set before it opens; two frames
		// follow before its texts are read.
		S_ItemPurchase.itemName = "VIP";
		S_ItemPurchase.itemPrice = 480;
		SystemControl.OpenPopup("S_ItemPurchase");
		EngineHost.Step();
		EngineHost.Step();
		Assert.Equal("VIP", GameObject.Find("S_Item/itemName").GetComponent<Text>().text);
		// The price is shown with a 円 suffix.
		Assert.Equal("480円", GameObject.Find("S_Item/itemPrice").GetComponent<Text>().text);
	}
}
