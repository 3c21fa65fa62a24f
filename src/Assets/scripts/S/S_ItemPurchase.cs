/*
 * Shows an item's name and price, taken from static fields that must be filled before Start runs.
 * It then reacts to taps on the purchase and cancel buttons, which TouchOrClick reports by object
 * name. The purchase step hands a fixed true to its callback without any store or server call, and
 * that callback does nothing further on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_ItemPurchase : MonoBehaviour
{
	// このファイルが出しているアラートダイアログのポップアップレベル
	public static int myPopupLevel = 0;
	// 外から与えられる、商品の名前と値段
	public static string itemName;
	public static int itemPrice;
	// SM_Rankで、商品リストをgetした時に作られたリストの中にあるID(DBm_item/ID)
	// SO_itemで、アイテム詳細をgetした時に作られたリストの中にあるID(DBm_item/ID)
	public static int itemID;
	// 購入数量ドロップダウンリストの値
	public static int itemQty;

	// Use this for initialization
	void Start ()
	{
		GameObject myObj;

		// 対象商品の名前と価格を書き込む
		myObj = GameObject.Find ("S_Item");
		myObj.transform.FindChild ("itemName").gameObject.GetComponent<Text> ().text = itemName;
		// The price is printed as an integer followed by the yen sign, e.g. 480 becomes 480円.
		myObj.transform.FindChild ("itemPrice").gameObject.GetComponent<Text> ().text = itemPrice.ToString () + "円";
	}
	
	// Update is called once per frame
	void Update ()
	{
		// エラーまたはメッセージダイアログが出ていたらそちらを優先
		if (SystemControl.showingDialog == true) {
			return;
		}
		
		// 自分よりも高レベルのポップアップが表示されていたらそちらを優先
		if (myPopupLevel < SystemControl.popupLevel) {
			return;
		}
		
		// Escape and the cancel button both close the popup, but Update carries on after Escape,
		// so a tap read in the same frame is still handled.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			CloseThisDialog ();
		}
		
		GameObject myObj = TouchOrClick.TouchedGameObject ();
		
		if (myObj != null) {
			if (myObj.name == "S_buttonPurchase") {
				ExecutePurchase ();
			}
			
			if (myObj.name == "S_buttonCancel") {
				CloseThisDialog ();
			}
		}
	}
	
	//
	// 商品の購入処理
	private void ExecutePurchase ()
	{
		// アプリ内課金できないまま本番構築すると失敗する
		bool purchaseOK = true;
		ExecutePurchase_callback (purchaseOK);
	}

	//
	// ストレージへの登録終了が通知される
	private void ExecutePurchase_callback (bool itemPurchaseOK)
	{
		if (itemPurchaseOK == true) {
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_ITEM_PURCHASE_FAILED"));
		}
	}

	//	これは、DBにアップデートしたときのコールバック関数
	private void ExecutePurchase_callback_callback (bool itemPurchaseOK)
	{
		C_Lobby.UpdateUserInfo ();
		
		SystemControl.ShowMessageDialogWithValue (SystemControl.MESSAGE_ITEM_PURCHASE_SUCCEEDED, 0, 0, 0, itemName);
	}

	//	購入商品のダイアログ画面を閉じる
	private void CloseThisDialog ()
	{
		// 自分のポップアップレベルをクローズして、SM_Rankのレベルまで返す
		SystemControl.ClosePopup ("S_ItemPurchase");
		// Reset to 0 so that the level check in Update stops this closed popup from reacting.
		myPopupLevel = 0;
	}
}
