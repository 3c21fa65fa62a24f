/*
 * Holds one game room's state in static fields and keeps it in step with the NCMB datastore class
 * "gameRoom", which has one record per room number. RetrieveGameData finds or creates the record
 * for roomNo and copies its score arrays and settings into the static fields. ReloadGameData
 * refetches that same object, while AppendGameData, ClearGameData and RefreshUserNum change the
 * lists or fields and save the object back. RetrieveGameDataAll caches every room so that
 * CanInRoom can decide on entry without a query. Every method reports through a
 * DBgameRoomCallBack, and every call here passes false for its networkError flag.
 */
using UnityEngine;
using System.Collections;
using NCMB;
using System.Collections.Generic;
using System;

public class DBgameRoom {

	public static int roomNo;														// ログインしているゲームルーム番号
	public static NCMB.NCMBObject objectGameRoom;									// ログインしているゲームルームのオブジェクト
	public static List<NCMBObject> objectGameRoomAll;								// ゲームルーム全件のオブジェクト
	public static string errorMessage = string.Empty;								// エラーメッセージ
	public static List<int> scoreWinner = new List<int>();							// 勝敗結果の配列
	public static List<int> scorePair = new List<int>();							// ペアかどうかの配列
	public static List<int> scoreNatural = new List<int>();							// ナチュラルかどうかの配列
	public static List<int> scoreNumber = new List<int>();							// 結果の数値の配列
	public static int scoreCards = 0;												// カットカード位置
	public static int gameSpeed = 0;												// ゲーム速度
	public static int userNum = 0;													// 入室人数
	public static string secretKey;													// 秘密鍵
	/// <summary>
	/// Set while RetrieveGameDataAll's query is in flight, so a second call returns at once with no
	/// query and no callback.
	/// </summary>
	private static bool isRetGameDataAll = false;
	public static bool isNowLoading = false;
	public const int NOT_EOF = 0;														// AppendGameData の最終引数（ゲーム速度）の既定値

	// 処理結果をコールバックで戻すための定義
	public delegate void DBgameRoomCallBack( bool result, bool networkError );

	/******************************************************************
	 * ゲームルーム全件を取得する
	 ******************************************************************
	 */	
	public static void RetrieveGameDataAll( DBgameRoomCallBack _callback ) {
		if ( isRetGameDataAll ) {
			return;
		}
		isRetGameDataAll = true;
		isNowLoading = true;
		NCMBQuery<NCMBObject> query =
			new NCMBQuery<NCMBObject>("gameRoom");				// データストアの「gameRoom」クラス（テーブル）からデータを検索する
		query.FindAsync ((List<NCMBObject> objList ,NCMBException e) => {
			if (e == null) {
				// 取得したゲームルーム全件を保持する。
				objectGameRoomAll = objList;
				
				if ( _callback != null ) {
					_callback( true, false );
				}
			} else {
				// 取得に失敗した場合
				if ( _callback != null ) {
					_callback( false, false );
				}
			}
			// Both flags are cleared only after the callback has run. A callback that calls
			// RetrieveGameDataAll again is therefore ignored, and it still sees isNowLoading as
			// true.
			isRetGameDataAll = false;
			isNowLoading = false;
		});
	}
	public static void RetrieveGameData( DBgameRoomCallBack _callback ) {
		bool retval = false;
		bool networkError = false;
		// Cleared first so that a failed query leaves it null. The other methods all dereference
		// objectGameRoom, so they need a successful RetrieveGameData first.
		objectGameRoom = null;
		NCMBQuery<NCMBObject> query =
			new NCMBQuery<NCMBObject>("gameRoom");				// データストアの「gameRoom」クラス（テーブル）からデータを検索する
		query.WhereEqualTo ("roomNo", roomNo);					// 検索条件を指定（ゲームルーム番号が一致するもの）
		query.FindAsync ((List<NCMBObject> objList ,NCMBException e) => {
			if (e == null) {
				Debug.Log ("********** 002 ************");
				// No record exists yet, so the static lists and counters are reset and a new
				// record with empty arrays and zero counters is saved. The callback then runs from
				// the save result.
				if (objList.Count == 0) {
					// 「gameRoom」にデータがない場合
					Debug.Log ("********** 003 ************");
					scoreWinner = new List<int> ();						// 新しい配列を生成する
					scorePair = new List<int> ();						// 新しい配列を生成する
					scoreNatural = new List<int> ();					// 新しい配列を生成する
					scoreNumber = new List<int> ();						// 新しい配列を生成する
					gameSpeed = 0;										// ゲーム速度は未決定
					userNum = 0;										// 入室ユーザー数はまだいない
					objectGameRoom = new NCMBObject ("gameRoom");		// 「gameRoom」クラスの新規オブジェクトを生成する
					objectGameRoom.Add("roomNo", roomNo);				// ゲームルーム番号
					objectGameRoom.Add("gameNo", 0);					// ゲーム番号。ヒストリーとしてだけ使う。
					objectGameRoom.Add("scoreWinner", scoreWinner);		// 勝敗結果の配列を登録する
					objectGameRoom.Add("scorePair", scorePair);			// ペアの結果の配列を登録する
					objectGameRoom.Add("scoreNatural", scoreNatural);	// ナチュラルの結果の配列を登録する
					objectGameRoom.Add("scoreNumber", scoreNumber);		// 結果数値の配列を登録する
					objectGameRoom.Add("scoreCards", 0);				// 0位置からのカットカードの位置を登録する
					objectGameRoom.Add("gameSpeed", 0);					// ゲームスピードを登録する
					objectGameRoom.Add("secretKey", string.Empty);		// 秘密鍵
					objectGameRoom.Add("userNum", 0);					// 入室ユーザー数
					objectGameRoom.SaveAsync((NCMBException ee) => {		// データストアへの登録処理を実行する
						Debug.Log ("********** 004 ************");
						if (ee == null) {
							Debug.Log ("********** 005 ************");
							retval = true;
							networkError = false;
						} else {
							Debug.Log ("********** 006 ************");
							errorMessage = ee.ErrorMessage;
							retval = false;
							networkError = false;
						}
						if ( _callback != null ) {
							_callback( retval, networkError );
						}
					});
					// Returning here stops the callback at the end of the query handler from
					// running a second time; the save callback above is the only report for this
					// branch.
					return;
				} else {
					// 「gameRoom」にデータがある場合
					Debug.Log ("********** 007 ************");
					// When several records share roomNo, only the first one returned is used.
					objectGameRoom = objList[0];						// 既存の「gameRoom」データを取得する
					scoreWinner = new List<int> ();						// 新しい配列を生成し、既存の「gameRoom」データを追加する
					scorePair = new List<int> ();						// 新しい配列を生成し、既存の「gameRoom」データを追加する
					scoreNatural = new List<int> ();					// 新しい配列を生成し、既存の「gameRoom」データを追加する
					scoreNumber = new List<int> ();						// 新しい配列を生成し、既存の「gameRoom」データを追加する
					
					// 勝敗結果の配列を取り出す
					IList tmpList = (IList)objectGameRoom["scoreWinner"];
					// Array elements come back as untyped objects, so each one is converted with
					// Convert.ToInt32 into a fresh list rather than cast.
					for(int i=0; i<tmpList.Count; i++){
						scoreWinner.Add( Convert.ToInt32( tmpList[i] ) );
					}
					// ペア結果の配列を取り出す
					tmpList = (IList)objectGameRoom["scorePair"];
					for(int i=0; i<tmpList.Count; i++){
						scorePair.Add( Convert.ToInt32( tmpList[i] ) );
					}
					// ナチュラル結果の配列を取り出す
					tmpList = (IList)objectGameRoom["scoreNatural"];
					for(int i=0; i<tmpList.Count; i++){
						scoreNatural.Add( Convert.ToInt32( tmpList[i] ) );
					}
					// 数値結果の配列を取り出す
					tmpList = (IList)objectGameRoom["scoreNumber"];
					for(int i=0; i<tmpList.Count; i++){
						scoreNumber.Add( Convert.ToInt32( tmpList[i] ) );
					}
					// ゲーム速度を取り出す
					gameSpeed = Int32.Parse( objectGameRoom["gameSpeed"].ToString() );
					// カードカット位置を取り出す
					scoreCards = Int32.Parse( objectGameRoom["scoreCards"].ToString() );
					// 入室ユーザー数が無い場合は新規登録
					if( !objectGameRoom.ContainsKey("userNum") ){
						// The key is added only to the local object here; it reaches the datastore
						// on the next save of this object.
						objectGameRoom.Add("userNum", 0);
						userNum = 0;
					}
					else{
						userNum = Int32.Parse( objectGameRoom["userNum"].ToString() );
					}
				}
				retval = true;
				networkError = false;
			} else {
				Debug.Log ("********** 008 ************");
				errorMessage = e.ErrorMessage;
				retval = false;
				networkError = false;
			}
			Debug.Log ("********** 009 ************" + ( _callback == null ));
			if ( _callback != null ) {
				_callback( retval, networkError );
			}
		});
	}
	
	public static void ReloadGameData( DBgameRoomCallBack _callback ) {
		bool retval = false;
		bool networkError = false;
		// FetchAsync refreshes the object kept by RetrieveGameData. Unlike the retrieve path, this
		// reads secretKey, and Convert.ToString turns a null value into an empty string.
		// gameSpeed, scoreCards and userNum are not re-read here.
		objectGameRoom.FetchAsync ((NCMBException e) => {
			if (e == null) {
				scoreWinner = new List<int> ();						// 新しい配列を生成し、既存の「gameRoom」データを追加する
				scorePair = new List<int> ();						// 新しい配列を生成し、既存の「gameRoom」データを追加する
				scoreNatural = new List<int> ();					// 新しい配列を生成し、既存の「gameRoom」データを追加する
				scoreNumber = new List<int> ();						// 新しい配列を生成し、既存の「gameRoom」データを追加する
				// 勝敗結果の配列を取り出す
				IList tmpList = (IList)objectGameRoom["scoreWinner"];
				for(int i=0; i<tmpList.Count; i++){
					scoreWinner.Add( Convert.ToInt32( tmpList[i] ) );
				}
				// ペア結果の配列を取り出す
				tmpList = (IList)objectGameRoom["scorePair"];
				for(int i=0; i<tmpList.Count; i++){
					scorePair.Add( Convert.ToInt32( tmpList[i] ) );
				}
				// ナチュラル結果の配列を取り出す
				tmpList = (IList)objectGameRoom["scoreNatural"];
				for(int i=0; i<tmpList.Count; i++){
					scoreNatural.Add( Convert.ToInt32( tmpList[i] ) );
				}
				// 数値結果の配列を取り出す
				tmpList = (IList)objectGameRoom["scoreNumber"];
				for(int i=0; i<tmpList.Count; i++){
					scoreNumber.Add( Convert.ToInt32( tmpList[i] ) );
				}
				// 秘密鍵の更新
				secretKey = Convert.ToString(objectGameRoom["secretKey"]);
				retval = true;
				networkError = false;
			} else {
				errorMessage = e.ErrorMessage;
				retval = false;
				networkError = false;
			}
			if ( _callback != null ) {
				_callback( retval, networkError );
			}

		});
	}
	
	public static void AppendGameData(DBgameRoomCallBack _callback, int winner, int pair, int natural, int number, int cards, int speed) {
		// Records the kind of network job in SystemControl before the save starts.
		SystemControl.networkJob = SystemControl.NETWORK_JOB_ROOM_ADD_RESULT;
		bool retval = false;
		bool networkError = false;
		// The local lists grow before the save, so they keep the new result even if the save
		// fails. The same list objects are then assigned to the record's fields.
		scoreWinner.Add( winner );								// これまでに確定した結果に追加する。
		scorePair.Add( pair );
		scoreNatural.Add( natural );
		scoreNumber.Add( number );
		objectGameRoom [ "scoreWinner" ] = scoreWinner;			// データストアの各項目に更新した値を設定します。
		objectGameRoom [ "scorePair" ] = scorePair;
		objectGameRoom [ "scoreNatural" ] = scoreNatural;
		objectGameRoom [ "scoreNumber" ] = scoreNumber;
		// cards and speed replace the stored values rather than being appended.
		objectGameRoom [ "scoreCards" ] = cards;
		objectGameRoom [ "gameSpeed" ] = speed;
		objectGameRoom.SaveAsync ((NCMBException e) => {		// データストアへの登録処理を実行する
			if (e == null) {
				retval = true;
				networkError = false;
			} else {
				errorMessage = e.ErrorMessage;
				retval = false;
				networkError = false;
			}
			if ( _callback != null ) {
				_callback( retval, networkError );
			}
		});
	}

	public static void ClearGameData(DBgameRoomCallBack _callback) {
		bool retval = false;
		bool networkError = false;
		// Only the four result arrays are emptied; scoreCards, gameSpeed and userNum keep their
		// stored values.
		scoreWinner = new List<int> ();						// 勝敗結果の配列を初期化する
		scorePair = new List<int> ();						// ペアの配列を初期化する
		scoreNatural = new List<int> ();					// ナチュラルの配列を初期化する
		scoreNumber = new List<int> ();						// 数値の配列を初期化する
		objectGameRoom [ "scoreWinner" ] = scoreWinner;			// データストアの各項目に更新した値を設定します。
		objectGameRoom [ "scorePair" ] = scorePair;
		objectGameRoom [ "scoreNatural" ] = scoreNatural;
		objectGameRoom [ "scoreNumber" ] = scoreNumber;
		objectGameRoom.SaveAsync ((NCMBException e) => {		// データストアへの登録処理を実行する
			if (e == null) {
				retval = true;
				networkError = false;
			} else {
				errorMessage = e.ErrorMessage;
				retval = false;
				networkError = false;
			}
			if ( _callback != null ) {
				_callback( retval, networkError );
			}
		});
	}

	public static void RefreshUserNum( DBgameRoomCallBack _callback, int _userNum ) {
		bool retval = false;
		bool networkError = false;
		// The key is updated if present and added otherwise, since a record can lack it, as
		// RetrieveGameData's check also allows.
		if( objectGameRoom.ContainsKey("userNum") ){
			objectGameRoom [ "userNum" ] = _userNum;			// 入室ユーザー数を更新
		}
		else{
			objectGameRoom.Add("userNum", _userNum);			// 入室ユーザー数を新規登録
		}
		userNum = _userNum;
		objectGameRoom [ "gameSpeed" ] = gameSpeed;				// 他の項目は取得時と同じ値を保存するため、gameSpeedでコミット予約する。
		objectGameRoom.SaveAsync ((NCMBException e) => {		// データストアへの登録処理を実行する
			if (e == null) {
				retval = true;
				networkError = false;
			} else {
				errorMessage = e.ErrorMessage;
				retval = false;
				networkError = false;
			}
			if ( _callback != null ) {
				_callback( retval, networkError );
			}
		});
	}
	
	public static bool CanInRoom( string roomId ){
		bool retval = false;						// 戻り値のデフォルト false=入室できない
		bool findedRoom = false;
		// With no cached list the answer stays false, so RetrieveGameDataAll has to succeed first.
		if( objectGameRoomAll != null ){
			foreach (NCMBObject tmp_objectGameRoom in objectGameRoomAll) {
				// Missing userNum and secretKey keys, and a null secretKey, are filled with
				// defaults on the cached objects themselves, so the lookups below find both keys.
				if( !tmp_objectGameRoom.ContainsKey("userNum") ){
					tmp_objectGameRoom.Add("userNum", 0);
				}
				if( !tmp_objectGameRoom.ContainsKey("secretKey") ){
					tmp_objectGameRoom.Add("secretKey", string.Empty);
				}
				if( tmp_objectGameRoom[ "secretKey" ] == null ){
					tmp_objectGameRoom[ "secretKey" ] = string.Empty;
				}
				// roomNo is compared with roomId as text, so roomId must be the number written in
				// the same form.
				if( tmp_objectGameRoom["roomNo"].ToString() == roomId ){
					findedRoom = true;
					// 入室人数が最大収容数以下であれば入室できる
					retval = Convert.ToInt32(tmp_objectGameRoom["userNum"]) < LobbyController.GAME_MAX_PLAYER_COUNT;
					// 秘密鍵が設定されていれば入室できない。
					retval = retval && tmp_objectGameRoom["secretKey"].ToString()==string.Empty;
					// Entry needs userNum strictly below LobbyController.GAME_MAX_PLAYER_COUNT, so
					// a room already at that count is refused. Any non-empty secretKey refuses
					// entry whatever the count.
					break;
				}
			}
			if( !findedRoom ){
				// A room number with no record counts as enterable, and RetrieveGameData creates
				// the record when none is found.
				retval = true;
			}
		}
		return retval;
	}
}
