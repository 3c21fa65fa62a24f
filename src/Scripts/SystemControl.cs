/*
 * Static hub for game-wide UI and service state. Requests for dialogs, loading and popups are
 * queued or flagged here and their scenes loaded additively. Y_Dialog, W_InputDialog and X_Loading
 * then read and clear the same statics, so showingDialog or showingLoading stays true until the
 * matching scene resets it. Master data and avatars come from NCMB queries whose callbacks report
 * success and whether the error code was "1".
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using NCMB;

public static class SystemControl {

	// 所持チップの上限
	public const int MAX_CHIP = 1000000000;

	// ネットワークエラーの状態
	public const int NETWORK_ERROR_NO = 0;												// エラーなし
	/// <summary>
	/// While YES, further network error dialogs are suppressed until Y_Dialog sets 11 (retry) or 12
	/// (closed).
	/// </summary>
	public const int NETWORK_ERROR_YES = 1;												// ネットワークエラーのダイアログ表示中
	public const int NETWORK_ERROR_PAC_YES_DLG_NO = 11;									// ダイアログで「再試行」が押された
	public const int NETWORK_ERROR_PAC_YES_DLG_YES = 12;								// ダイアログが閉じられた
	public static int networkErrorStatus = NETWORK_ERROR_NO;

	// 通信中の処理（再試行のときに何をやり直すか）
	public const int NETWORK_JOB_NONE = 0;
	public const int NETWORK_JOB_PASSWORD_RESET = 13;
	public const int NETWORK_JOB_EXCHANGE_CHIPS_TO_GOLDS = 31;
	public const int NETWORK_JOB_EXCHANGE_GOLDS_TO_CHIPS = 32;
	public const int NETWORK_JOB_ROOM_READ = 81;
	public const int NETWORK_JOB_ROOM_ADD_RESULT_VIEW = 82;
	public const int NETWORK_JOB_ROOM_ADD_RESULT = 83;
	public const int NETWORK_JOB_ROOM_ERASE_DATA = 84;
	public static int networkJob = NETWORK_JOB_NONE;

	// メッセージダイアログのコード
	public const int MESSAGE_GUESTPLAY_ADMITTED = 101;
	public const int MESSAGE_ACCOUNT_CREATED = 102;
	public const int MESSAGE_LOGIN_OK = 103;
	public const int MESSAGE_PASSWORD_REMINDER_HAS_BEEN_SENT = 104;
	public const int MESSAGE_ITEM_PURCHASE_SUCCEEDED = 201;
	public const int MESSAGE_EXCHANGE_CHIPS_TO_GOLDS_SUCCEEDED = 301;
	public const int MESSAGE_EXCHANGE_GOLDS_TO_CHIPS_SUCCEEDED = 302;
	public const int MESSAGE_FOLLOW_ADDED = 501;
	public const int MESSAGE_FOLLOW_REMOVED = 502;

	// コードごとの LanguageSO のテキスト
	static Dictionary<int, string> messageKeys = new Dictionary<int, string> {
		{ MESSAGE_GUESTPLAY_ADMITTED, "MESSAGE_GUESTPLAY_ADMITTED" },
		{ MESSAGE_ACCOUNT_CREATED, "MESSAGE_ACCOUNT_CREATED" },
		{ MESSAGE_LOGIN_OK, "MESSAGE_LOGIN_OK" },
		{ MESSAGE_PASSWORD_REMINDER_HAS_BEEN_SENT, "MESSAGE_PASSWPRD_REMINDER_SENT" },
		{ MESSAGE_ITEM_PURCHASE_SUCCEEDED, "MESSAGE_ITEM_PURCHASED" },
		{ MESSAGE_EXCHANGE_CHIPS_TO_GOLDS_SUCCEEDED, "MESSAGE_EXCHANGE_CHIPS_TO_GOLDS_OK" },
		{ MESSAGE_EXCHANGE_GOLDS_TO_CHIPS_SUCCEEDED, "MESSAGE_EXCHANGE_GOLDS_TO_CHIPS_OK" },
		{ MESSAGE_FOLLOW_ADDED, "MESSAGE_FOLLOW_ADDED" },
		{ MESSAGE_FOLLOW_REMOVED, "MESSAGE_FOLLOW_REMOVE" },
	};

	// ダイアログ（Y_Dialog, W_InputDialog）を表示中か
	public static bool showingDialog = false;

	// W_InputDialog の「はい」で 1（Y_Dialog.isUseCallbackFlag のときは閉じて 1）
	public static int dialogInputStatus = 0;

	// 表示待ちのダイアログ（テキスト、ネットワークエラーかどうか）。Y_Dialog が順に表示する
	public static Queue<KeyValuePair<string, bool>> dialogMessages = new Queue<KeyValuePair<string, bool>>();

	// 次のシーンで表示するメッセージのコード
	static int preparedMessage = 0;

	// ローディング表示（X_Loading）
	public static bool showingLoading = false;
	public static string loadingMessage = string.Empty;

	// 開いているポップアップ（シーン名と開いたフレーム）
	static List<KeyValuePair<string, int>> openPopups = new List<KeyValuePair<string, int>>();

	// ロビーに表示中のペイン
	static string currentPane;

	// マスターデータ
	public class SystemMaster {
		public string version;
		public bool maintenanceFlag;
		public string maintenanceStartTime;
		public float purchaseChipFactor;
		public float bonusChipFactor;
	}

	public class BonusMaster {
		public int level;
		public long exp;
		public long bonus;
		public long rankBonus;
	}

	/// <summary>
	/// Stays null until LoadBonusMaster succeeds. Neither table changes unless both queries
	/// succeed.
	/// </summary>
	public static SystemMaster systemMaster;
	static List<BonusMaster> bonusMaster = new List<BonusMaster>();

	// 自分のアバター画像（PNG）
	public static byte[] myAvatar;

	public delegate void SystemTimeCallBack(bool result, DateTime serverTime);

	/**********************************************************
	 * ダイアログ
	 **********************************************************
	 */
	public static void ShowErrorDialog(string message) {
		// Error and message dialogs share one path; the argument is a language key, not the text
		// shown.
		ShowDialog(LanguageController.Read(message), false);
	}

	public static void ShowMessageDialog(string message) {
		ShowDialog(LanguageController.Read(message), false);
	}

	// 値のないメッセージは {3} を空にして表示する
	public static void ShowMessageDialog(int messageCode) {
		// Passes zeros and an empty string, so a text with placeholders shows 0 for {0} to {2} and
		// nothing for {3}.
		ShowMessageDialogWithValue(messageCode, 0, 0, 0, string.Empty);
	}

	// テキストの {0}〜{2} に数値、{3} に文字列を入れて表示する
	public static void ShowMessageDialogWithValue(int messageCode, long value1, long value2, long value3, string text) {
		// messageCode must be a key of messageKeys, or the lookup throws. The text found is used
		// as the format string, so literal braces in it must be doubled.
		ShowDialog(string.Format(LanguageController.Read(messageKeys[messageCode]), value1, value2, value3, text), false);
	}

	/// <summary>
	/// A later call replaces the stored code, and 0 means nothing is prepared.
	/// </summary>
	public static void PrepareMessageDialog(int messageCode) {
		preparedMessage = messageCode;
	}

	public static void ShowPreparedMessageDialog() {
		if (preparedMessage != 0) {
			ShowMessageDialog(preparedMessage);
			preparedMessage = 0;
		}
	}

	public static void ShowNetworkErrorDialog() {
		// While an error dialog is pending, repeated failures add nothing to the queue.
		if (networkErrorStatus == NETWORK_ERROR_YES) {
			return;
		}
		networkErrorStatus = NETWORK_ERROR_YES;
		ShowDialog(LanguageController.Read("ERROR_NETWORK_FAILED"), true);
	}

	/// <summary>
	/// Queues the text and loads the Y_Dialog scene only if none is loaded; an open Y_Dialog shows
	/// the extra entries one by one as each is dismissed.
	/// </summary>
	static void ShowDialog(string message, bool isNetworkError) {
		Debug.Log("Dialog: " + message);
		dialogMessages.Enqueue(new KeyValuePair<string, bool>(message, isNetworkError));
		showingDialog = true;
		if (!Y_Dialog.isOpen) {
			// isOpen is set before the scene exists, so further calls in the same frame do not
			// load it twice.
			Y_Dialog.isOpen = true;
			Application.LoadLevelAdditive("Y_Dialog");
		}
	}

	public static void ShowLoading() {
		ShowLoading(string.Empty);
	}

	public static void ShowLoading(string message) {
		loadingMessage = message;
		if (!showingLoading) {
			showingLoading = true;
			Application.LoadLevelAdditive("X_Loading");
		}
	}

	/**********************************************************
	 * ポップアップとペイン
	 **********************************************************
	 */
	// 開いた次のフレーム（読み込みの終わるフレーム）より後に見つからないポップアップ（シーン切り替えで消えたもの）は数えない
	public static int popupLevel {
		// Example: a popup opened at frame 100 is kept at frames 100 and 101 even if not yet
		// found; from frame 102 it is dropped if no object with that name exists.
		get {
			openPopups.RemoveAll(p => p.Value + 1 < Time.frameCount && GameObject.Find(p.Key) == null);
			return openPopups.Count;
		}
	}

	public static void OpenPopup(string sceneName) {
		// Popups are later found with GameObject.Find by scene name, so the popup's root object
		// must carry that name.
		openPopups.Add(new KeyValuePair<string, int>(sceneName, Time.frameCount));
		Application.LoadLevelAdditive(sceneName);
	}

	public static void ClosePopup(string sceneName) {
		// Only the last entry with that name is removed, so a popup opened twice needs two closes
		// to clear both entries.
		int index = openPopups.FindLastIndex(p => p.Key == sceneName);
		if (index >= 0) {
			openPopups.RemoveAt(index);
		}
		GameObject popup = GameObject.Find(sceneName);
		if (popup != null) {
			UnityEngine.Object.Destroy(popup);
		}
	}

	public static void SwitchPane(string sceneName) {
		// Only one pane is tracked; switching to the current pane destroys it and loads it again.
		if (currentPane != null) {
			GameObject pane = GameObject.Find(currentPane);
			if (pane != null) {
				UnityEngine.Object.Destroy(pane);
			}
		}
		currentPane = sceneName;
		Application.LoadLevelAdditive(sceneName);
	}

	/**********************************************************
	 * マスターデータとサーバー時刻
	 **********************************************************
	 */
	public static void LoadBonusMaster(DBuser.DBuserCallBack _callback) {
		// Reads the first systemMaster record, then all bonusMaster rows in level order, and
		// reports true only after both. An empty systemMaster result counts as failure with the
		// flag false.
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("systemMaster");
		query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
			if (e != null || objList.Count == 0) {
				_callback(false, e != null && e.ErrorCode == "1");
				return;
			}
			SystemMaster master = new SystemMaster();
			master.version = Convert.ToString(objList[0]["version"]);
			master.maintenanceFlag = Convert.ToBoolean(objList[0]["maintenanceFlag"]);
			master.maintenanceStartTime = Convert.ToString(objList[0]["maintenanceStartTime"]);
			master.purchaseChipFactor = Convert.ToSingle(objList[0]["purchaseChipFactor"]);
			master.bonusChipFactor = Convert.ToSingle(objList[0]["bonusChipFactor"]);

			NCMBQuery<NCMBObject> bonusQuery = new NCMBQuery<NCMBObject>("bonusMaster");
			bonusQuery.AddAscendingOrder("level");
			bonusQuery.FindAsync((List<NCMBObject> bonusList, NCMBException ee) => {
				if (ee != null) {
					_callback(false, ee.ErrorCode == "1");
					return;
				}
				// The new list replaces the old one only on success, so a failed query keeps the
				// previous table.
				bonusMaster = new List<BonusMaster>();
				foreach (NCMBObject obj in bonusList) {
					BonusMaster bonus = new BonusMaster();
					bonus.level = Convert.ToInt32(obj["level"]);
					bonus.exp = Convert.ToInt64(obj["exp"]);
					bonus.bonus = Convert.ToInt64(obj["bonus"]);
					bonus.rankBonus = Convert.ToInt64(obj["rankBonus"]);
					bonusMaster.Add(bonus);
				}
				systemMaster = master;
				_callback(true, false);
			});
		});
	}

	// ユーザーのレベルのボーナス
	public static BonusMaster GetNowBonusMaster() {
		return GetNowBonusMaster(DBuser.GetLevel());
	}

	// レベル（ランキングボーナスでは順位）n のボーナス。表にないときは最後の行
	public static BonusMaster GetNowBonusMaster(int n) {
		BonusMaster found = bonusMaster.Find(b => b.level == n);
		// Example: with rows for levels 1 to 50, level 60 gets the level-50 row, which is last
		// because rows are sorted by level. An empty table gives index -1, which throws.
		return (found != null) ? found : bonusMaster[bonusMaster.Count - 1];
	}

	// データストアの時刻（保存したオブジェクトの作成日時）
	public static void GetServerTime(SystemTimeCallBack _callback) {
		// Saves a new record and returns its CreateDate, as set by the data store.
		NCMBObject timeObject = new NCMBObject("serverTime");
		timeObject.SaveAsync((NCMBException e) => {
			if (e == null) {
				_callback(true, timeObject.CreateDate.Value);
			} else {
				_callback(false, DateTime.MinValue);
			}
		});
	}

	/**********************************************************
	 * アバター
	 **********************************************************
	 */
	static string MyAvatarPath {
		get { return Application.persistentDataPath + "/myAvatar.png"; }
	}

	// 端末に保存したアバター、なければデフォルト
	public static void LoadAvatar() {
		// Falls back to the Resources texture named defaultAvatar, encoded as PNG.
		if (File.Exists(MyAvatarPath)) {
			myAvatar = File.ReadAllBytes(MyAvatarPath);
		} else {
			myAvatar = GetBinDataOfTheFile("defaultAvatar");
		}
	}

	public static void SaveAsMyAvatarImageFile(byte[] imageData) {
		File.WriteAllBytes(MyAvatarPath, imageData);
	}

	// Resources の画像を PNG のバイト列で
	public static byte[] GetBinDataOfTheFile(string fileName) {
		Texture2D texture = Resources.Load(fileName, typeof(Texture2D)) as Texture2D;
		return texture.EncodeToPNG();
	}

	// 自分のアバターを avatarImages に保存する
	public static void SaveAvatarToServer(DBuser.DBuserCallBack _callback, string _userObjectId) {
		if (myAvatar == null) {
			LoadAvatar();
		}
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("avatarImages");
		query.WhereEqualTo("userObjectId", _userObjectId);
		query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
			if (e != null) {
				AvatarCallback(_callback, e);
				return;
			}
			// Reuses the first matching record if there is one, otherwise creates a new one; the
			// image is stored as Base64 text.
			NCMBObject avatar = (0 < objList.Count) ? objList[0] : new NCMBObject("avatarImages");
			avatar["userObjectId"] = _userObjectId;
			avatar["imageData"] = Convert.ToBase64String(myAvatar);
			avatar.SaveAsync((NCMBException ee) => {
				AvatarCallback(_callback, ee);
			});
		});
	}

	// サーバーのアバターを読み込んで端末に保存する。なければ端末のもの
	public static void LoadAvatarFromServer(DBuser.DBuserCallBack _callback, string _userObjectId) {
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("avatarImages");
		query.WhereEqualTo("userObjectId", _userObjectId);
		query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
			// A query error and a missing record both fall back to the local avatar. Only error
			// code "1" is reported as failure; every other outcome reports success.
			if (e == null && 0 < objList.Count) {
				myAvatar = Convert.FromBase64String(Convert.ToString(objList[0]["imageData"]));
				SaveAsMyAvatarImageFile(myAvatar);
			} else {
				LoadAvatar();
			}
			AvatarCallback(_callback, (e != null && e.ErrorCode == "1") ? e : null);
		});
	}

	// ゲストのアバターを新しいユーザーに引き継ぐ
	public static void SwapAvatar(DBuser.DBuserCallBack _callback, string _oldUserObjectId) {
		// Moves the avatar from the old guest id to DBuser.user's id. If none is found, the
		// current avatar is uploaded for the new user instead.
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("avatarImages");
		query.WhereEqualTo("userObjectId", _oldUserObjectId);
		query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
			if (e != null) {
				AvatarCallback(_callback, e);
			} else if (objList.Count == 0) {
				SaveAvatarToServer(_callback, DBuser.user.ObjectId);
			} else {
				myAvatar = Convert.FromBase64String(Convert.ToString(objList[0]["imageData"]));
				SaveAsMyAvatarImageFile(myAvatar);
				objList[0]["userObjectId"] = DBuser.user.ObjectId;
				objList[0].SaveAsync((NCMBException ee) => {
					AvatarCallback(_callback, ee);
				});
			}
		});
	}

	/// <summary>
	/// Common ending for avatar calls: the callback gets success when there is no exception, plus
	/// whether the error code is "1"; a null callback is skipped.
	/// </summary>
	static void AvatarCallback(DBuser.DBuserCallBack _callback, NCMBException e) {
		if (_callback != null) {
			_callback(e == null, e != null && e.ErrorCode == "1");
		}
	}
}
