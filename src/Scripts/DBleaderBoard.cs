/*
 * Adds a chip amount to the logged-in user's leaderboard totals in two NCMB datastore classes: one
 * record per user per day and one per user per year. AppendRankingData finds or creates the daily
 * record, increments its credits and saves it. Only after that save succeeds does it call
 * AppendRankingDataYear, which does the same for the yearly record. The caller's callback runs
 * once, either at the first step that fails or after the yearly save, and its networkError flag is
 * always false. Both steps read DBuser.user, so a user must be logged in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NCMB;

public class DBleaderBoard {
	
	public static NCMBObject objectLeaderBoardDaily;					// ログインユーザーのデイリーリーダーボードオブジェクト
	public static NCMBObject objectLeaderBoardYearly;					// ログインユーザーの年間リーダーボードオブジェクト
	public static string errorMessage = string.Empty;					// エラーメッセージ
	
	/******************************************************************
	 * ログインユーザーのリーダーボードに記録を追加する
	 ******************************************************************
	 */	
	public static void AppendRankingData( DBuser.DBuserCallBack _callback, long _chipNumber, DateTime _serverTime ) {
		bool retval = false;
		bool networkError = false;
		
		// サーバー時間を集計用の文字列に変換
		string nowDate = ( _serverTime.Year * 10000 + _serverTime.Month * 100 + _serverTime.Day ).ToString();
		
		// The day key is the integer year×10000 + month×100 + day turned into a string. So month
		// 3, day 7 ends in "0307", and a four-digit year gives eight digits with no separators.
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("leaderBoardDaily");			// データストアの「leaderBoardDaily」クラス（テーブル）からデータを検索する
		query.WhereEqualTo ("userName", DBuser.user.UserName);									// 検索条件を指定（プレイヤーが一致するもの）
		query.WhereEqualTo ("recordDate", nowDate);												// さらに追加検索条件を指定（今日の分）
		query.FindAsync ((List<NCMBObject> objList ,NCMBException e) => {
			if (e == null) {
				if (objList.Count == 0) {
					// 「leaderBoardDaily」にデータがない場合
					objectLeaderBoardDaily = new NCMBObject ("leaderBoardDaily");				// 新規データを作る
					// A new record starts at zero credits, so the increment below leaves it at
					// exactly _chipNumber.
					objectLeaderBoardDaily [ "userName" ] = DBuser.user.UserName;
					objectLeaderBoardDaily [ "userObjectId" ] = DBuser.user.ObjectId;
					objectLeaderBoardDaily [ "credits" ] = 0;
					objectLeaderBoardDaily [ "recordDate" ] = nowDate;
					objectLeaderBoardDaily [ "country" ] = DBuser.GetCountry();					// 発信元の国名
				} else {
					// 「objectLeaderBoardDaily」にデータがある場合
					objectLeaderBoardDaily = objList [ 0 ];
				}
				// Increment adds to the credits field instead of overwriting it, so repeated calls
				// on the same day accumulate.
				objectLeaderBoardDaily.Increment( "credits", _chipNumber );
				objectLeaderBoardDaily.SaveAsync ((NCMBException sync_e) => {			// データストアへの登録処理を実行する。
					if (sync_e == null) {
						// The year step gets the daily record's UpdateDate rather than
						// _serverTime, and on this path only the year step calls the callback.
						retval = true;
						// e = null の時にさらに年間集計用の記録を更新する。
						AppendRankingDataYear( _callback, _chipNumber, objectLeaderBoardDaily.UpdateDate.Value );
					} else {
						errorMessage = sync_e.ErrorMessage;
						retval = false;
						if ( _callback != null ) {
							_callback( retval, networkError );
						}
					}
				});
			} else {
				// The query failed, so retval is still false when the callback runs.
				errorMessage = e.ErrorMessage;
				if ( _callback != null ) {
					_callback( retval, networkError );
				}
			}
		});		
	}
	
	/******************************************************************
	 * ログインユーザーのリーダーボードに記録を追加する（年間集計用）
	 ******************************************************************
	 */
	private static void AppendRankingDataYear( DBuser.DBuserCallBack _callback, long _chipNumber, DateTime _serverTime ) {
		bool retval = false;
		bool networkError = false;
		
		// サーバー時間を集計用の文字列に変換
		string nowYear = _serverTime.Year.ToString( );
		
		// The year key is only the year as a string, matched together with userName.
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("leaderBoardYearly");			// データストアの「leaderBoardYearly」クラス（テーブル）からデータを検索する
		query.WhereEqualTo ("userName", DBuser.user.UserName);									// 検索条件を指定（プレイヤーが一致するもの）
		query.WhereEqualTo ("recordDate", nowYear);												// さらに追加検索条件を指定（今年の分）
		query.FindAsync ((List<NCMBObject> objList ,NCMBException e) => {
			if (e == null) {
				if (objList.Count == 0) {
					// 「leaderBoardYearly」にデータがない場合
					objectLeaderBoardYearly = new NCMBObject ("leaderBoardYearly");				// 新規データを作る
					objectLeaderBoardYearly [ "userName" ] = DBuser.user.UserName;
					objectLeaderBoardYearly [ "userObjectId" ] = DBuser.user.ObjectId;
					objectLeaderBoardYearly [ "credits" ] = 0;
					objectLeaderBoardYearly [ "recordDate" ] = nowYear;
					objectLeaderBoardYearly [ "country" ] = DBuser.GetCountry();				// 発信元の国名
				} else {
					// 「objectLeaderBoardYearly」にデータがある場合
					objectLeaderBoardYearly = objList [ 0 ];
				}
				objectLeaderBoardYearly.Increment( "credits", _chipNumber );
				objectLeaderBoardYearly.SaveAsync ((NCMBException sync_e) => {			// データストアへの登録処理を実行する。
					if (sync_e == null) {
						retval = true;
					} else {
						errorMessage = sync_e.ErrorMessage;
						retval = false;
					}
					// Unlike the daily step, both success and failure reach the caller from this
					// single point.
					if ( _callback != null ) {
						_callback( retval, networkError );
					}
				});
			} else {
				errorMessage = e.ErrorMessage;
				if ( _callback != null ) {
					_callback( retval, networkError );
				}
			}
		});
	}
}
