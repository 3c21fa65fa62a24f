/*
 * Static wrapper around the Tapjoy SDK. ActivateEvent subscribes the handlers, and TJP_ShowAd
 * requests the "In App Purchase" placement, which the request-success handler shows once its
 * content is available. Earned currency becomes bonus chips, is recorded as a purchase
 * transaction, is added to the user's chips, and the same amount is then spent on Tapjoy. The
 * static fields amount and bonusChips carry the values from HandleEarnedCurrency to
 * transaction_callback.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using TapjoyUnity;
using System.Collections.Generic;


public class Ads
{
	public static TJPlacement tjp;
	/// <summary>
	/// Set by ActivateEvent, not by Init. A_Splash checks it so the handlers are not subscribed
	/// twice, because a second subscription would make every handler run twice.
	/// </summary>
	public static bool isInit = false;
	
	public static bool TapJoyIsConnected = false;
	
	// displayAd()に渡すパラメータ
	public const int ADMODE_NONE = 0;
	public const int ADMODE_SHOP_REWARD = 1;

	public static int admode = ADMODE_NONE;
	
	static int amount = 0;
	static long bonusChips = 0;

	/// <summary>
	/// Maps a placement name to a case number for the switch below. It is built lazily with one
	/// entry.
	/// </summary>
	private static Dictionary<string, int> placementNames;

	public static void Init()
	{
		Tapjoy.SetDebugEnabled (true);
	}

	public static void ActivateEvent ()
	{
		isInit = true;

		// Make delegate connections using the new C# System.Action approach.
		Tapjoy.OnConnectSuccess += TJP_HandleOnConnectSuccess;
		Tapjoy.OnConnectFailure += TJP_HandleOnConnectFailure;
		TJPlacement.OnRequestSuccess += TJP_HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure += TJP_HandlePlacementRequestFailure;
		TJPlacement.OnContentReady += TJP_HandlePlacementContentReady;
		TJPlacement.OnContentShow += TJP_HandlePlacementContentShow;
		TJPlacement.OnContentDismiss += TJP_HandlePlacementContentDismiss;
		TJPlacement.OnRewardRequest += TJP_HandleOnRewardRequest;

		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
	}
	
	public static void DeactivateEvent ()
	{
		Tapjoy.OnConnectSuccess -= TJP_HandleOnConnectSuccess;
		Tapjoy.OnConnectFailure -= TJP_HandleOnConnectFailure;
		TJPlacement.OnRequestSuccess -= TJP_HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= TJP_HandlePlacementRequestFailure;
		TJPlacement.OnContentReady -= TJP_HandlePlacementContentReady;
		TJPlacement.OnContentShow -= TJP_HandlePlacementContentShow;
		TJPlacement.OnContentDismiss -= TJP_HandlePlacementContentDismiss;
		TJPlacement.OnRewardRequest -= TJP_HandleOnRewardRequest;

		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
	}
	
	public static void TJP_HandleOnConnectSuccess ()
	{
		TapJoyIsConnected = true;
	}

	public static void TJP_HandleOnConnectFailure ()
	{
	}

	public static void TJP_HandlePlacementRequestSuccess (TJPlacement placement) {
		// isContentAvailable()がtrueならば、広告のコンテンツデータがダウンロード済みなので、すぐに表示できる。
		if (placement.IsContentAvailable ()) {
			string placementName = placement.GetName();
			if (placementName != null)
			{
				Dictionary<string,int> dict;
				if (placementNames == null)
				{
					dict = new Dictionary<string, int>(1);
					dict.Add("In App Purchase", 0);
					placementNames = dict;
				}
				int num;
				if (placementNames.TryGetValue(placementName, out num))
				{
					switch (num)
					{
					case 0:
						placement.ShowContent();
						break;
					}
				}
			}
		}
	}
	
	public static void TJP_HandlePlacementRequestFailure (TJPlacement placement, string error) {
		// リクエスト失敗
	}

	public static void TJP_HandlePlacementContentReady (TJPlacement placement) {
	}
	
	public static void TJP_HandlePlacementContentShow (TJPlacement placement) {
		// 広告の表示が開始された
	}

	public static void TJP_HandlePlacementContentDismiss (TJPlacement placement) {
		// After the ad closes, the balance is requested again and the loading dialog is closed.
		Tapjoy.GetCurrencyBalance();
		X_Loading.CloseThisDialog();
		// 広告表示が終了し、アプリの元の画面に戻った
	}

	public static void TJP_HandleOnRewardRequest (TJPlacement placement, TJActionRequest request, string itemId, int quantity) {
		// Shows the reward item and quantity in a dialog, then marks the request completed so the
		// SDK can continue.
		SystemControl.ShowErrorDialog("【TapJoy:HandleOnRewardRequest】" + itemId + "/" + quantity.ToString());
		request.Completed ();
	}

	public static void TJP_ShowAd(int mode)
	{
		Tapjoy.GetCurrencyBalance();
		// Only ADMODE_SHOP_REWARD creates and requests a placement. Any other mode only refreshes
		// the currency balance.
		Ads.admode = mode;
		switch (admode)
		{
		case ADMODE_SHOP_REWARD:
			tjp = TJPlacement.CreatePlacement("In App Purchase");
			if (tjp != null) {
				Debug.Log("Ads.tjp In App Purchase");
				tjp.RequestContent();
			}
			break;
		default:
			break;
		}
	}

	public static void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		Debug.Log ("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
	}

	public static void HandleGetCurrencyBalanceResponseFailure(string error)
	{
		Debug.Log ("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
	}

	public static void HandleEarnedCurrency(string currencyName, int _amount)
	{
		Debug.Log ("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + _amount);
		// Chips are the earned amount times the master factor, rounded down. For example, 3 earned
		// with a factor of 0.5 gives FloorToInt(1.5) = 1 chip.
		bonusChips = Mathf.FloorToInt (_amount * (SystemControl.systemMaster.bonusChipFactor));
		amount = _amount;
		LogToJson.writeBonusLog("Tapjoy", bonusChips );
		DBpurchaseTransaction.AppendTransaction(transaction_callback, DBuser.user.ObjectId, bonusChips, "Tapjoy", 1, currencyName);
	}
	
	public static void HandleSpendCurrencyResponse(string currencyName, int _balance)
	{
		Debug.Log ("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + _balance);
	}
	
	private static void transaction_callback (bool result, bool networkError) {
		if (result && !networkError)
		{
			// Chips are added only after the transaction has been recorded. The earned Tapjoy
			// currency is then spent by the same amount.
			DBuser.AddChips(ProfileRefresh, bonusChips, true);
			Tapjoy.SpendCurrency (amount);
		}
	}
	
	private static void ProfileRefresh(bool result, bool networkError) {
		Debug.Log ("ProfileRefresh " + result + " " + networkError + " " + DBuser.GetCreditsAll());
		if (result && !networkError) {
			// The lobby display is refreshed only when the chip update succeeded without a network
			// error.
			C_Lobby.UpdateUserInfo();
		}
	}

	
	public static void HandleSpendCurrencyResponseFailure(string error)
	{
		Debug.Log ("C#: HandleSpendCurrencyResponseFailure: " + error);
	}
}
