/*
 * Runs the lobby screen from login check to entering a game table. Start feeds
 * GetUserData_callback, which handles simultaneous-login control and then calls ConnectToLobby.
 * ConnectToLobby either connects to Photon or refreshes the room list. A room-list update only
 * raises a flag. Update turns that flag into a database fetch of all tables, and the loading
 * dialog closes once the lobby is joined and that refresh has finished. EnterRoom has three paths:
 * it reconnects first and resumes from OnJoinedLobby, creates the room, or polls the room list
 * once per timer period until the room's "enter" property reads "1". OnJoinedRoom records the room
 * and loads the game scene.
 */
using System.Collections; // コルーチンを使う
using System.Collections.Generic; // Dictionary
using UnityEngine; // ユニティ
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System.Net.Sockets;

/// <summary>
/// ロビーコントローラー
/// 
/// ロビー画面で使用されるゲームオブジェクトにアタッチして使用する
/// </summary>
public class LobbyController : Photon.MonoBehaviour {

    /// <summary> フォトンに接続した後、呼び出すゲームシーンの名前 </summary>
    public const string GAME_SCENE_NAME = "table_1";
    /// <summary>
    /// Set only in Start and never cleared, so every later GetUserData_callback, including the one
    /// after returning from pause, also runs ConnectToLobby again.
    /// </summary>
    private bool isStart;
    /// <summary>
    /// Paired with isRefreshRoom: the loading dialog is closed only when both are true, whichever
    /// of lobby join or table refresh finishes last.
    /// </summary>
    private bool isJoinLobby;
    private bool isRefreshRoom;

    /// <summary> 最大プレイヤー人数はインスペクターで変更できるようになったので、変数にしました。（ただの通信対策です） </summary>
    public static byte GAME_MAX_PLAYER_COUNT = 5;

    /// <summary> タイマ </summary>
    private static float ROOM_TIMER_DEF = 1.0f;
    /// <summary> タイマカウント </summary>
    private static int ROOM_TIMER_COUNT_MAX = 30;

    /// <summary> ルームへ入室対象ルーム </summary>
    private static RoomInfo targetRoom;
    /// <summary>
    /// Set when EnterRoom had to reconnect first; OnJoinedLobby consumes it and replays EnterRoom
    /// with reloadRoomName and reloadGameSpeed.
    /// </summary>
    private static bool isEnterRoomReload;
    /// <summary>
    /// While true, Update counts enterRoomTimer down and calls RoomInLoop each time it reaches
    /// zero.
    /// </summary>
    private static bool isEnterRoomWait;
    private static float enterRoomTimer;
    /// <summary>
    /// Number of polls made so far; RoomInLoop gives up at ROOM_TIMER_COUNT_MAX.
    /// </summary>
    private static int roomTimerCount;
    /// <summary>
    /// Room name used both to replay EnterRoom after a reconnect and to find the target room in
    /// each poll.
    /// </summary>
    private static string reloadRoomName;
    private static int reloadGameSpeed;

    /// <summary> 部屋情報 </summary>
    private RoomInfo[] roomInfo; // 部屋情報を保管する
    /// <summary> ルーム情報受信チェック </summary>
    private bool isReceivedRoomListUpdate; // ルームリストが更新明機の確認用

    /// <summary> jsonデータコントローラ </summary>
    private static DataToJson dataToJson;

    /// <summary>
    /// The loading dialog shown here is closed by the success, failure or error paths that follow
    /// the lobby connection.
    /// </summary>
    private void Start()
    {
        SystemControl.ShowLoading("データを読み込み中です");

        isStart = true;
        // Reuses the refresh callback as if a fetch had just succeeded, so the simultaneous-login
        // check runs on the user data already held. Because isStart is now true, it then goes on
        // to ConnectToLobby.
        GetUserData_callback(true, false);
    }

    private void ConnectToLobby()
    {
        // リソースのアンロードを行います
        Resources.UnloadUnusedAssets();
        // ロビーへ入る前にルームに入っていたら、部屋から退出します。
        // ここのifはアプリ内でロビーに戻ってきた時の処理です
        // （ロビーに戻る時に、一度ルームから離脱してロビーに戻っているです）
        if (PhotonNetwork.room != null)
        {
            // Leaving the room drops the lobby flag so the loading dialog waits for OnJoinedLobby
            // again.
            isJoinLobby = false; // ロビーに入っていないかを更新
            // IDでルームの部屋の居場所を更新する
            DBuser.ChangeRoom(null, "0");
            // ユーザ人数を更新
            DBgameRoom.RefreshUserNum(null, PhotonNetwork.room.playerCount - 1);// 退出処理だから回線チェック操作はいらない。(喪が空いたから今は回線ダイアログいらない）

            // 事前に検知しているようだが、念の為の処理
            PhotonNetwork.LeaveRoom(); // ビーに入る前に、部屋から出ている
        }

        // Photonの状態がサーバーとの接続前or初期状態のおきサーバーへ接続する
		if(PhotonNetwork.connectionState == ConnectionState.Disconnected) {
			// Once connected, arrival in the lobby is reported through OnJoinedLobby; the other
			// branch is already connected and only needs a room list refresh.
			PhotonNetwork.ConnectUsingSettings("0.1");
		}else{
			//切断もフィールドにいない時もしていない時だけロビー参加処理へ
			isJoinLobby = true;
			//ロビー接続が一回目の時はこの処理いらないが、部屋から戻ってきた場合は必要
			UpdateRoomList();
		}
    }

    private void Update()
    {
        // ボタンが押されて場合
        if (SystemControl.dialogInputStatus == 1)
        {
            // ボタン入力の焦点あて解除
            SystemControl.dialogInputStatus = 0;
            // ログアウトコールバック
            GameObject.Find("C_Script").GetComponent<C_Lobby>().DoLogout();
        }

        // ルーム情報の受信が行われていてかつ、DB情報が空ではないとき
        if (isReceivedRoomListUpdate && !StartControl.isAwaked && !DBgameRoom.isNowLoading && !DBuser.isNowLoading) {
			// ルーム情報の受信フラグをfalse
			isReceivedRoomListUpdate = false;
			// ゲームデータを全取得
			DBgameRoom.RetrieveGameDataAll(Refresh_callback);
        }

        // 入室許可待ちの間、タイマごとに入室許可を確認する
        if (isEnterRoomWait)
        {
            // Counts down by frame time; with ROOM_TIMER_DEF of 1.0 the check runs about once per
            // second.
            enterRoomTimer -= Time.deltaTime;
            if (enterRoomTimer <= 0f)
            {
                RoomInLoop();
            }
        }
    }

    /// <summary>
    /// Static so that the static RoomIn_callback can call it. It takes a fresh RoomInfo for
    /// reloadRoomName on every poll and joins as soon as "enter" is "1". If the room is no longer
    /// listed, targetRoom keeps the last info seen.
    /// </summary>
    private static void RoomInLoop()
    {
        if (isEnterRoomWait)
        {
            // ルーム一覧から入室対象ルームの最新のRoomInfoを取り直す
            foreach (RoomInfo room in PhotonNetwork.GetRoomList())
            {
                if (room.name == reloadRoomName)
                {
                    targetRoom = room;
                }
            }
            Debug.Log("targetRoom " + enterRoomTimer + ":" + targetRoom);
            Debug.Log(targetRoom.customProperties);

            // "enter" is the only property published to the lobby when EnterRoom creates a room,
            // which is why it can be read from the room list here.
            if (targetRoom.customProperties["enter"] != null)
            {
                string enter = targetRoom.customProperties["enter"].ToString();
                if (enter == "1")
                {
                    isEnterRoomWait = false;
                    PhotonNetwork.JoinRoom(reloadRoomName);
                    return;
                }
            }

            // Not yet open, so it waits another period. With 1.0 s and a maximum of 30, it gives
            // up after roughly 30 seconds.
            enterRoomTimer = ROOM_TIMER_DEF;
            roomTimerCount++;

            if(roomTimerCount >= ROOM_TIMER_COUNT_MAX)
            {
                SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RELOADING_ROOMDATA_FAILED"));
                X_Loading.CloseThisDialog();
                isEnterRoomWait = false;
            }
        }
    }

    //================================================================================
    // lobby関連
    //================================================================================


    /// <summary>
    /// ロビー入室時
    /// </summary>
    public void OnJoinedLobby() // PhotonNetwork.JoinLobbyが成功（入室）したタイミングで呼ばれる
    {
        // Publishes the database user name and object id as Photon player properties so other
        // clients can identify this player.
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){ { "name", DBuser.user.UserName.ToString() }, { "objID", DBuser.user.ObjectId.ToString()} });
        isJoinLobby = true;

        // isJoinLobby was just set, so this effectively waits only for the table refresh.
        if (isJoinLobby && isRefreshRoom) {
            // プログレスダイアログを閉じる
			X_Loading.CloseThisDialog();
		}

		//再接続処理（部屋移動待ち出た時に使われます）
		if (isEnterRoomReload) {
			// Cleared before the replay so a later lobby join does not enter the room a second
			// time.
			isEnterRoomReload = false;
			EnterRoom(reloadRoomName, reloadGameSpeed);
		}
	}

    /// <summary>
    /// ルーム情報を受信時
    /// </summary>
    private void OnReceivedRoomListUpdate()
    {
        // Photon callback. Only the flag is set here; the database fetch happens in Update once no
        // other load is running.
        isReceivedRoomListUpdate = true;
    }

    /// <summary>
    /// ゲームデータを全受信成功後コールバック
    /// </summary>
    /// <param name="retrievingDataOK">データ受信成功の可否</param>
    /// <param name="networkError">通信エラーの有無</param>
    private void Refresh_callback(bool retrievingDataOK, bool networkError)
    {
        //それぞれRefreshしてキャラクター情報をゲームデータから取得し直す
        if (networkError)
        {
            // Network errors leave isRefreshRoom unchanged, so the loading dialog stays open.
            SystemControl.ShowNetworkErrorDialog();
        }
        else if (retrievingDataOK)
        {
            GameObject q_RoomSelect = GameObject.Find("Q_RoomSelect");
            if (q_RoomSelect != null)
            {
                LobbyTableBtnGUI[] buttons = q_RoomSelect.GetComponentsInChildren<LobbyTableBtnGUI>();
                foreach (LobbyTableBtnGUI button in buttons)
                {
                    button.Refresh();
                }
                // Set only when the table panel exists; without Q_RoomSelect, this success path
                // does not close the loading dialog.
                isRefreshRoom = true;
                if (isJoinLobby && isRefreshRoom)
                {
                    // プログレスダイアログを閉じる
                    X_Loading.CloseThisDialog();
                }
            }

            if (GameObject.Find("H_Script") != null)
            {
                GameObject.Find("H_Script").GetComponent<H_Friends>().onRefresh();
            }
        }
        else
        {
            // A failed fetch still counts as refreshed so the loading dialog is not left open
            // forever.
            isRefreshRoom = true;
            if (isJoinLobby && isRefreshRoom)
            {
                // プログレスダイアログを閉じる
                X_Loading.CloseThisDialog();
            }
        }
    }

    /// <summary>
    /// 部屋一覧更新
    /// 
    /// </summary>
    public void UpdateRoomList()
    {
        // Clearing the flag makes the loading dialog wait for this new refresh, not an earlier
        // one.
        isRefreshRoom = false;
        OnReceivedRoomListUpdate(); // 強制的にルームリストの更新処理を行う（この処理が対応するまでにゲーム開始ボタンを押してはいけない）
    }

    //================================================================================
    // lobby Photon関連
    //================================================================================

    /// <summary>
    /// 部屋入室
    /// </summary>
    /// <param name="roomName">部屋名</param>
    /// <param name="gameSpeed">ゲームスピード</param>
    public static void EnterRoom(string roomName, int gameSpeed)
    {
        // Stored before any branch, so the speed is kept even when the connection must be made
        // first.
        DBgameRoom.gameSpeed = gameSpeed;

        // Not connected: it connects and remembers the request; OnJoinedLobby calls EnterRoom
        // again with the same values.
        if (PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            PhotonNetwork.ConnectUsingSettings("0.1");
            reloadRoomName = roomName;
            reloadGameSpeed = gameSpeed;
            isEnterRoomReload = true;
            return;
        }

        reloadRoomName = roomName;

        //ルーム情報を取得
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        // True when the room already exists on Photon, meaning someone is in it; otherwise the
        // room is created below.
        bool isJoin = false;
        foreach(RoomInfo room in rooms)
        {
            //入室対象ルームのRoomInfoを挿入
            if (room.name == roomName)
            {
                isJoin = true;
                targetRoom = room;
            }
        }

        if(isJoin)
        {
            // Compares against the Photon room's own maxPlayers, not GAME_MAX_PLAYER_COUNT.
            if (targetRoom.playerCount == targetRoom.maxPlayers)
            {
                X_Loading.CloseThisDialog();
                SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_ROOM_PLAYER_FULL"));
            }
            else
            {
                // Polling starts here, so Update may poll before the fetch below returns.
                // RoomIn_callback also polls once immediately after loading.
                roomTimerCount = 0;
                enterRoomTimer = ROOM_TIMER_DEF;
                isEnterRoomWait = true;
                DBgameRoom.RetrieveGameData(RoomIn_callback);
            }
        }
        else
        {
            //キューは作成時に返すゲームスピードの値以外未使用
            ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable(){ { "rn", roomName } };
            Debug.Log("gamespeed" + gameSpeed);
            customProp.Add("speed", gameSpeed.ToString());
            customProp.Add("enter", "1");
            RoomOptions ro = new RoomOptions
            {
                isVisible = true,
                isOpen = true,
                maxPlayers = GAME_MAX_PLAYER_COUNT // ゲーム人数はインスペクターで変更できるようになったので変数にしています。（ただの通信対策）
            };
            ro.customRoomProperties = customProp;
            // Only "enter" is visible in the room list; "rn" and "speed" can be read only from
            // inside the room.
            ro.customRoomPropertiesForLobby = new string[] { "enter" };

            
            //入室対象ルームが存在しないので新規作成して入室
            PhotonNetwork.CreateRoom(roomName, ro, TypedLobby.Default);
        }
    }

    /// <summary>
    /// ゲームデータ受信成功後コールバック
    /// （buttonのEnterRoomを押して部屋入室した場合はここのコールバックが引っかかる）
    /// </summary>
    /// <param name="retrievingDataOK">データ受信成功の可否</param>
    /// <param name="networkError">通信エラーの有無</param>
    private static void RoomIn_callback(bool retrievingDataOK, bool networkError)
    {
        // The error paths close the dialog but leave isEnterRoomWait as it was.
        if (networkError == true)
        {
            //例外処理
            SystemControl.ShowNetworkErrorDialog();
            X_Loading.CloseThisDialog();
        }
        else if (retrievingDataOK == true)
        {
            //ゲームスピードを反映
            if (dataToJson == null && GameObject.Find("Q_RoomSelect") != null)
            {
                // Found by path once and cached in a static field, so later calls reuse it even if
                // the lookup would now fail.
                dataToJson = GameObject.Find("Q_RoomSelect/GameControler").GetComponent<DataToJson>();
            }
            if (dataToJson != null)
            {
                dataToJson.DataLoad();
            }

            // Checks at once after loading instead of waiting for the next timer expiry.
            RoomInLoop();
        }
        else
        {
            //例外処理
            SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RETRIEVING_ROOMDATA_FAILED"));
            X_Loading.CloseThisDialog();
        }
    }

    // ルームの生成に失敗した際に呼ばれる
    private void OnPhotonCreateRoomFailed()
    {
        // Both failure handlers close the loading dialog and show the same stop message.
        Debug.Log("OnPhotonCreateRoomFailed ");
        X_Loading.CloseThisDialog();
        SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_GAME_STOP"));

    }
    //ルームへの参加が失敗した際に呼ばれる
    private void OnPhotonJoinRoomFailed()
    {
        Debug.Log("OnPhotonJoinRoomFailed ");
        X_Loading.CloseThisDialog();
        SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_GAME_STOP"));
    }

    /// <summary>
    /// プレイルームへ遷移
    /// </summary>
    private void OnJoinedRoom()//入室できた時
    {
        // Reads the table name from the "rn" property set at creation. It records that table for
        // the user and stores the player count, which now includes this player.
        string roomName = (string)PhotonNetwork.room.customProperties["rn"];
        DBuser.ChangeRoom(null, roomName);
        DBgameRoom.RefreshUserNum(null, PhotonNetwork.room.playerCount);

        // Pauses Photon message dispatch so messages that arrive during the scene switch are held
        // rather than handled by lobby objects.
        PhotonNetwork.isMessageQueueRunning = false; // ゲーム中はメッセージ処理をストップする
        Application.LoadLevel(GAME_SCENE_NAME); // 試合シーンへ切り替える
    }

    /// <summary>デバイスへの通信の一時停止と復帰</summary>
    /// <param name="isPause">true:一時停止、false:復帰</param>
    private void OnApplicationPause(bool isPause)
    {
        Debug.Log("-----------------------------------OnApplicationPause " + isPause);
        ControlActive(isPause);
    }

    /// <summary>アクティブ状態の更新</summary>
    /// <param name="isPause">true:一時停止、false:復帰</param>
    private void ControlActive(bool isPause)
    {
        //一時停止時の処理
        if (isPause == true)
        {
            // Marks the user inactive only if the active device in the database is this device, so
            // pausing never releases another device's login.
            if (DBuser.userData.ContainsKey("activeDevice") && DBuser.userData["activeDevice"].ToString() == PlayerPrefs.GetString("ACTIVE_DEVICE", string.Empty))
            {
                //同時ログインの制御を解除するため、非アクティブへ更新
                DBuser.ChangeActive(null, false);
            }
        }
        //復帰時の処理
        else
        {
            //ユーザ情報取得
            DBuser.RefreshUserInfo(GetUserData_callback);         
        }
    }

    /// <summary>ユーザ情報更新成功後コールバック</summary>
    /// <param name="retval">データ受信成功の可否</param>
    /// <param name="networkError">通信エラーの有無</param>
    private void GetUserData_callback(bool retval, bool networkError)
    {
        // A network error returns before ConnectToLobby; every other outcome continues to the
        // lobby connection below.
        if (networkError)
        {
            SystemControl.ShowNetworkErrorDialog();
            return;
        }
        else if (retval)
        {
            //アクティブならば同時ログインで制御
            if (DBuser.GetActive())
            {
                // Another device is already active. The message dialog is shown with callback
                // handling enabled and dialog status 2.
                Y_Dialog.isUseCallbackFlag = true;
                SystemControl.dialogInputStatus = 2;
                SystemControl.ShowMessageDialog(LanguageController.Read("ERROR_SAME_TIME_LOGIN"));
            }
            //非アクティブであれば
            else
            {
                //自分のデバイスをアクティブへ更新
                DBuser.ChangeActive(null, true);
            }
        }
        else
        {
            SystemControl.dialogInputStatus = 2;
            Debug.Log(DBuser.errorMessage);

            //接続できませんでした
            SystemControl.ShowNetworkErrorDialog();
        }

        // Because isStart stays true after Start, this branch also runs for every resume.
        if (isStart)
        {
            ConnectToLobby();
        }
    }
}
