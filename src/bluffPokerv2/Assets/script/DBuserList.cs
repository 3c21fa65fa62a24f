/*
 * Fetches ranking lists from NCMB data-store classes and friend lists from the signed-in user's
 * data. The results go into shared static parallel arrays (names, values, object ids, countries),
 * which callers read after the callback fires. GetLeaders first asks SearchRankingCache, which on
 * a hit points the arrays at a cached copy and returns at once. On a miss it builds a query,
 * fetches up to MAX_NUMBER_OF_FETCHING_USER rows asynchronously, fills fresh arrays, stores them
 * in rankingCache and reports through the callback. currentCategory records which list the arrays
 * now hold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using NCMB;

public class DBuserList {
	/// <summary>
	/// Caps the rows one ranking query returns, so the arrays hold at most this many entries.
	/// </summary>
	private const int MAX_NUMBER_OF_FETCHING_USER = 30;

	/// <summary>
	/// Codes 1 to 3 pick a ranking in GetLeaders, and 11 and 12 pick a list in GetFriends; the
	/// chosen code ends up in currentCategory.
	/// </summary>
	public const int LEADER_DAILY		= 1;
	public const int LEADER_YEARLY		= 2;
	public const int LEADER_GOLD		= 3;
	public const int FRIENDS_FOLLOWED	= 11;
	public const int FRIENDS_FOLLOWING	= 12;
	public const int FRIENDS_INVITE		= 13;


	public static int currentCategory = LEADER_DAILY;
	public static int leadersCount = 0;
	public static int friendsCount = 0;
	public static string errorMessage = string.Empty;
	
	
	// 各ユーザー情報 生成のみ。詳しい値は別途 NCMBUser から読み込む
	public static string[]	userName = {};
	/// <summary>
	/// Holds credits for the daily and yearly rankings and gold for the gold ranking, index-aligned
	/// with userName and userObjectId.
	/// </summary>
	public static long[]	userValue = {};
	public static string[]	userObjectId = {};
	/// <summary>
	/// Ranking keys and record dates derive from these, which default to the day the class is first
	/// used; changing them selects a different cache entry.
	/// </summary>
	public static System.DateTime dailyDate  = System.DateTime.Today;
	public static System.DateTime yearlyDate = System.DateTime.Today;
	
	public static string[]	userCountry = {};
	
	/// <summary>
	/// ランキング情報 処理の最後にコールバックを得る
	/// </summary>
	public delegate void DBuserListCallBack(bool result, bool networkError);
	
	/// <summary>
	/// Keyed by period: an eight-digit day string, a year string, or the fixed "gold" key. Once the
	/// gold list is stored, later gold requests are served from here while this dictionary lives.
	/// It is created inside SearchRankingCache.
	/// </summary>
	public static Dictionary<string, RankingData> rankingCache;
	
	/// <summary>
	/// ランキング情報 日次、取得したランキング情報に合致したDBuserを配列に格納する
	/// </summary>
	public static void GetLeaders(DBuserListCallBack _callback, int _category) {
		bool retval;
		bool networkError;
		
		NCMBQuery<NCMBObject> query;
		
		query = new NCMBQuery<NCMBObject>("user");
		
		
		// 日次と年次 カテゴリ毎のキャッシュをチェック
		switch ( _category )
		{
			case LEADER_DAILY: // 日次
				// The daily key is Year*10000 + Month*100 + Day, so month 3 day 7 ends in "0307"
				// and each day has its own key. A hit fires the callback synchronously, before any
				// network call.
				if( SearchRankingCache((dailyDate.Year * 10000 + dailyDate.Month * 100 + dailyDate.Day).ToString()) )
				{
					currentCategory = _category;
					if(_callback != null){ _callback(true, false); }
					return;
				}
				query = new NCMBQuery<NCMBObject>("leaderBoardDaily");
				query.WhereEqualTo("recordDate", (dailyDate.Year*10000 + dailyDate.Month*100 + dailyDate.Day).ToString() );
				// Highest credits first; equal credits are ordered by earliest createDate.
				query.OrderByDescending("credits");
				query.AddAscendingOrder("createDate");
				break;
				
			case LEADER_YEARLY: // 年次
				if( SearchRankingCache(yearlyDate.Year.ToString()) )
				{
					currentCategory = _category;
					if(_callback != null){ _callback(true, false); }
					return;
				}
				query = new NCMBQuery<NCMBObject>("leaderBoardYearly");
				query.WhereEqualTo("recordDate", yearlyDate.Year.ToString() );
				query.OrderByDescending("credits");
				query.AddAscendingOrder("createDate");
				break;
		        
		   case LEADER_GOLD: // 資産
				if( SearchRankingCache("gold") )
				{
					currentCategory = _category;
					if(_callback != null){ _callback(true, false); }
					return;
				}
		        query = new NCMBQuery<NCMBObject>("user");
		        // Reads user records directly: gold descending, then paidCredits descending, then
		        // the oldest account first.
		        query.OrderByDescending("gold");
		        query.AddDescendingOrder("paidCredits");
		        query.AddAscendingOrder("createDate");
		       break;
		        
		}
		
		
		// The loading overlay is shown only when the ranking screen object is in the scene.
		if ( GameObject.Find ("G_Ranking") != null )
		{
			SystemControl.ShowLoading();
		}
		
		query.Limit = MAX_NUMBER_OF_FETCHING_USER;
		// Runs after GetLeaders has returned. Success allocates new arrays sized to the row count,
		// so arrays already held by the cache are not written over.
		query.FindAsync(delegate (List<NCMBObject> objList, NCMBException e) {
			if (e == null) {
				leadersCount = objList.Count;
				userName = new string[leadersCount];
				userValue = new long[leadersCount];
				userObjectId = new string[leadersCount];
				userCountry = new string[leadersCount];
				
				if ( leadersCount > 0 )
				{
					for (int i=0; i<leadersCount; ++i)
					{
			            // Ranking rows carry the player id in a userObjectId field, while gold
			            // rows are user records themselves, so their own ObjectId is used.
			            if ( _category == LEADER_DAILY || _category == LEADER_YEARLY ) {
			                userValue[i] = System.Convert.ToInt64(objList[i]["credits"]);
			                userObjectId[i] = System.Convert.ToString(objList[i]["userObjectId"]);
			                userName[i] = System.Convert.ToString(objList[i]["userName"]);
						}
						else if ( _category == LEADER_GOLD ) {
			                userValue[i] = System.Convert.ToInt64(objList[i]["gold"]);
			                userObjectId[i] = objList[i].ObjectId.ToString();
			                userName[i] = System.Convert.ToString(objList[i]["userName"]);
		                }
		                
		                if ( objList[i].ContainsKey("country") ) 
		                	userCountry[i] = objList[i]["country"].ToString();
						else 
							userCountry[i] = "unknown";
					}
				}
				
				
				// キャッシュの保存 
				RankingData data = new RankingData();
				// The cache entry shares these same array instances with the static fields;
				// nothing is copied.
				data.userNames = userName;
				data.userObjectIds = userObjectId;
				data.userValues = userValue;
				data.userCountries = userCountry;
				
				if ( _category == LEADER_DAILY ) {
					// Stored under the key SearchRankingCache checked, so the next request for
					// this period is a hit.
					rankingCache.Add( (dailyDate.Year*10000 + dailyDate.Month*100 + dailyDate.Day).ToString(), data);
				} else if ( _category == LEADER_YEARLY ) {
					rankingCache.Add( yearlyDate.Year.ToString(), data);
				} else { 
					rankingCache.Add("gold", data);
				}
				
				
				currentCategory = _category;
				retval = true;
				networkError = false;
				if(_callback != null){ _callback(retval, networkError); }
			}
			else
			{
				Debug.Log(e.Message);
				// On failure the arrays are emptied, so callers see zero entries.
				leadersCount = 0;
				userName = new string[0];
				userValue = new long[0];
				userObjectId = new string[0];
				userCountry = new string[0];
				errorMessage = e.ErrorMessage;
				retval = false;
				// Only error code "1" counts as a network error; any other failure reports (false,
				// false) and leaves its text in errorMessage.
				networkError = e.ErrorCode == "1";
				if(_callback != null){ _callback(retval, networkError); }
			}
		});
		
		
	}
	
	
	/// <summary>
	/// ランキング情報 現在ユーザーがフォローしたユーザーの配列に格納する
	/// </summary>
	public static void GetFriends(int _category) {
		int i;
		System.Collections.IList objList;
		System.Collections.IList followingList = new List<string>();
		System.Collections.IList followedList = new List<string>();
		
		switch ( _category )
		{
			case FRIENDS_FOLLOWED: // フォローした
				// Copies the "followed" id list into userObjectId. userName gets the same size but
				// keeps null entries, and userValue and userCountry keep what the last ranking
				// left.
				objList = (System.Collections.IList)DBuser.userData["followed"];
				for (int j=0; j<objList.Count; j++) 
	            	followedList.Add(System.Convert.ToString(objList[j]));
				
				friendsCount = objList.Count;
				userName = new string[friendsCount];
				userObjectId = new string[friendsCount];
				
				for (i=0; i<friendsCount; ++i) {
					userObjectId[i] = followedList[i].ToString();
					Debug.LogWarning("followed " + userObjectId[i]);
				}
				
		        break;
		        
		   case FRIENDS_FOLLOWING: // フォローされた
				objList = (System.Collections.IList)DBuser.userData["following"];
				for (int j=0; j<objList.Count; j++) 
	            	followingList.Add(System.Convert.ToString(objList[j]));
				
				friendsCount = objList.Count;
				userName = new string[friendsCount];
				userObjectId = new string[friendsCount];
				
				for (i=0; i<friendsCount; ++i) {
					userObjectId[i] = followingList[i].ToString();
					Debug.LogWarning("following " + userObjectId[i]);
				}
				
		        break;
		}
		
		// A code with no case, such as FRIENDS_INVITE, leaves the arrays untouched and only
		// updates currentCategory.
		currentCategory = _category;
	}
	
	
	
	/// <summary>
	/// キャッシュの存在をチェックする
	/// </summary>
	private static bool SearchRankingCache(string key) {
		
		if ( rankingCache == null) {
			rankingCache = new Dictionary<string, RankingData>{};	
		}
		
		bool found = false;
		RankingData data;
		// On a hit the shared arrays become the cached arrays themselves and leadersCount takes
		// the name count; on a miss nothing changes.
		if( rankingCache.TryGetValue(key, out data) ) 
		{
			leadersCount = data.userNames.Length;
			userName = data.userNames;
			userObjectId = data.userObjectIds;
			userValue = data.userValues;
			userCountry = data.userCountries;
			found = true;
		}
		
		return found;
	}
	
	
	
}
