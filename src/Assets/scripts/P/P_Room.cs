/*
 * Reads, reloads, appends to and clears one game room's results through DBgameRoom and prints them
 * into the P_fieldResult text. Each operation passes a callback, and every successful callback
 * rebuilds the display from DBgameRoom's parallel score lists via ShowGameStats. Update watches
 * SystemControl.networkErrorStatus and reissues the job recorded in SystemControl.networkJob when
 * a retry is pending. When the network message is dismissed, Update closes this popup instead. The
 * five result fields keep their values between calls, so a retried append sends the same results.
 */
using UnityEngine;
using UnityEngine.UI;

public class P_Room : MonoBehaviour
{
	// このファイルが出しているアラートダイアログのポップアップレベル
	public static int myPopupLevel = 0;

	// 選択された卓の番号
	public static int roomNo = 0;

	// 結果を追加するための変数たち
	private int winner;
	private int pair;
	private int natural;
	private int number;
	private int restCards;

	public void CallRoomData (int roomNo)
	{
		// The room number is set on DBgameRoom before reading; the retry in Update calls
		// RetrieveGameData without a number, so it relies on this value staying set.
		DBgameRoom.roomNo = roomNo;
		
		// 必要なデータをストレージから読み出す
		SystemControl.networkJob = SystemControl.NETWORK_JOB_ROOM_READ;
		DBgameRoom.RetrieveGameData (CallRoomData_callback);
	}

	//	DBからデータの読み出し終了
	private void CallRoomData_callback (bool retrievingDataOK, bool networkError)
	{
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		
		if (retrievingDataOK == true) {
			ShowGameStats ();
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RETRIEVING_ROOMDATA_FAILED"));
		}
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
		
		// オフライン状態だったら、何もできない
		if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES) {
			return;
		}
		
		// オフラインのメッセージを出して、自分を閉じる
		if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES) {
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			// Unlike the vault, dismissing the network message here closes the room popup rather
			// than leaving it open.
			CloseThisDialog ();
			return;
		}
		
		if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO) {
			// 再試行
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			
			switch (SystemControl.networkJob) {
			case SystemControl.NETWORK_JOB_ROOM_READ:
				DBgameRoom.RetrieveGameData (CallRoomData_callback);
				break;
			case SystemControl.NETWORK_JOB_ROOM_ADD_RESULT_VIEW:
				DBgameRoom.ReloadGameData (ShowScore_callback);
				break;
			case SystemControl.NETWORK_JOB_ROOM_ADD_RESULT:

				// Resends the results already held in the fields instead of drawing new random
				// values.
				DBgameRoom.AppendGameData (AddScore_callback, winner, pair, natural, number, restCards, DBgameRoom.NOT_EOF);
				break;
			case SystemControl.NETWORK_JOB_ROOM_ERASE_DATA:
				DBgameRoom.ClearGameData (EraseScore_callback);
				break;
			}
		}
	}

	//	最新の勝敗リストを表示する
	private void ShowScore ()
	{
		// 最新の卓データを取り寄せる
		SystemControl.networkJob = SystemControl.NETWORK_JOB_ROOM_ADD_RESULT_VIEW;
		DBgameRoom.ReloadGameData (ShowScore_callback);
	}

	// 勝敗データをリロードした結果を受け取ります
	private void ShowScore_callback (bool retrievingDataOK, bool networkError)
	{
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		
		if (retrievingDataOK == true) {
			ShowGameStats ();
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RELOADING_ROOMDATA_FAILED"));
		}
	}

	private void AddScore ()
	{
		// 結果追加して、DBにストアする
		winner = Random.Range (1, 3);
		// Integer Random.Range excludes its upper bound: winner is 1 or 2, pair and natural are 0
		// to 2, and restCards is 0 to 399. number is a tens digit from 5 to 8 plus a unit from 1
		// to 3, e.g. 6 and 2 give 62, for a range of 51 to 83.
		pair = Random.Range (0, 3);
		natural = Random.Range (0, 3);
		number = Random.Range (5, 9) * 10 + Random.Range (1, 4);
		restCards = Random.Range (0, 400);
		DBgameRoom.AppendGameData (AddScore_callback, winner, pair, natural, number, restCards, DBgameRoom.NOT_EOF);
	}

	// 結果を追加して、結果の読み出しを行った結果を受け取ります
	private void AddScore_callback (bool retrievingDataOK, bool networkError)
	{
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		
		if (retrievingDataOK == true) {
			ShowGameStats ();
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RELOADING_ROOMDATA_FAILED"));
		}
	}

	//	結果をすべて削除する
	private void EraseScore ()
	{
		// 結果を削除して、DBにストアする
		SystemControl.networkJob = SystemControl.NETWORK_JOB_ROOM_ERASE_DATA;
		DBgameRoom.ClearGameData (EraseScore_callback);
	}

	// 結果を削除して、結果の読み出しを行った結果を受け取ります
	private void EraseScore_callback (bool retrievingDataOK, bool networkError)
	{
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		
		if (retrievingDataOK == true) {
			ShowGameStats ();
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RELOADING_ROOMDATA_FAILED"));
		}
	}

	//	ゲームの結果をモニターに表示する
	private void ShowGameStats ()
	{
		string myStr = string.Empty;

		int count;
		// Each row joins the four parallel lists at the same index, e.g. 1/0/2/62 followed by a
		// newline. The loop is bounded by scoreWinner.Count, so the other lists must be at least
		// that long, and empty lists leave the field blank.
		for (count = 0; count < DBgameRoom.scoreWinner.Count; count++) {
			myStr += DBgameRoom.scoreWinner [count] + "/";
			myStr += DBgameRoom.scorePair [count] + "/";
			myStr += DBgameRoom.scoreNatural [count] + "/";
			myStr += DBgameRoom.scoreNumber [count] + "\n";
		}
		
		GameObject myObj = GameObject.Find ("P_fieldResult");
		// Each call replaces the whole text, so the field shows the full current list rather than
		// appended rows.
		myObj.transform.FindChild ("Text").gameObject.GetComponent<Text> ().text = myStr;
	}

	//	ルーム選択画面に戻る
	private void CloseThisDialog ()
	{
		SystemControl.ClosePopup ("P_Room");
		// Resetting to 0 stops Update from acting after the popup closes, because any popupLevel
		// above 0 then outranks it.
		myPopupLevel = 0;
	}
}
