/*
 * Saves one new "purchaseTransaction" record per call, holding the buyer's object id, price, item
 * id, quantity, platform name and signature, then reports the result through the callback.
 */
using UnityEngine;
using NCMB;

public class DBpurchaseTransaction {
	
	public static NCMBObject objectPurchaseTransaction;						// 購入記録のオブジェクト
	
	public static string errorMessage = string.Empty;						// エラーメッセージ
	
	// 処理結果をコールバックで戻すための定義
	public delegate void DBpurchaseTransactionCallBack( bool result, bool networkError );

	/******************************************************************
	 * 購入したユーザーの
	 * 購入したアイテムを記録する
	 * 種類とユーザーオブジェクトIDと数量を記録する
	 ******************************************************************
	 */	
	public static void AppendTransaction( DBpurchaseTransactionCallBack _callback, string _userObjectId, double _itemPrice, string _itemID, int _itemQty, string _signature ){
		bool retval = false;
		bool networkError = false;
		// A null signature is stored as an empty string.
		if( _signature == null ){
			_signature = string.Empty;
		}
		// Each call builds a fresh object and does not touch earlier records, so calling again
		// after a failure adds another record.
		objectPurchaseTransaction = new NCMBObject ("purchaseTransaction");		// 新規データを作る
		objectPurchaseTransaction ["userObjectId"] = _userObjectId;
		objectPurchaseTransaction ["itemPrice"] = _itemPrice;
		objectPurchaseTransaction ["itemID"] = _itemID;
		objectPurchaseTransaction ["itemQty"] = _itemQty;
		objectPurchaseTransaction ["os"] = Application.platform.ToString();			// 実行環境のプラットフォーム名称
		objectPurchaseTransaction ["signature"] = _signature;
		objectPurchaseTransaction.SaveAsync ((NCMBException e) => {
			if (e == null) {
				// 保存に成功した場合の処理
				retval = true;
				networkError = false;
			} else {
				// エラーが発生した場合の処理
				errorMessage = e.ErrorMessage;
				// Only error code "1" sets networkError; any other failure reports false for both
				// flags.
				if( e.ErrorCode == "1" ){
					// 通信障害だったらダイアログ表示
					networkError = true;
					retval = false;
				}
				else{
					// 通信障害ではないと判断できる場合はthroughして白画面で継続
					networkError = false;
					retval = false;
				}
			}
			if ( _callback != null ) {
				_callback( retval, networkError );
			}
		});
	}
	
}
