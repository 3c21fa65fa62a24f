/*
 * Drives the table-selection panel in the lobby. Start refreshes every table button. OpenPrePanel
 * shows the detail panel for one table id and fetches that table's data; the callback then either
 * offers speed selection or shows the fixed speed, and rebuilds the board. The reset path clears
 * the speed and user count in the database, then fetches that table and all tables again.
 * GoToTable either opens the secret-key dialog or hands the table id and speed to
 * LobbyController.EnterRoom. PushTab switches the visible panel and tabs and sets
 * TableControl.tens for the chosen stake.
 */
using System.Collections; // コルーチンを使う

using UnityEngine; // ユニティ
using System.Collections.Generic; // Dictionary
using UnityEngine.UI;
using System.Net.Sockets;

public class LobbyTableBtnController : MonoBehaviour {

    /// <summary> テーブル詳細パネル </summary>
    public GameObject preTablePanel;

    /// <summary> 部屋情報の文字情報ボード </summary>
    public Board board;

    /// <summary> 速度設定用キャンバス </summary>
    public GameObject speedSelectCanvas;

    /// <summary> 速度決定用画像 </summary>
    public Image speedDecideImage;

    /// <summary> 速度設定：低速ボタン </summary>
    public Toggle speedLow;

    /// <summary> 速度設定：中速ボタン </summary>
    public Toggle speedMiddle;

    /// <summary> 速度設定：高速ボタン </summary>
    public Toggle speedHigh;

    /// <summary> プレイルームへ入るボタン </summary>
    public Button seatBtn;

    /// <summary> 速度設定の再設定ボタン </summary>
    public Button resetBtn;

    /// <summary> プレイヤー人数画像 </summary>
    public Sprite[] playerNumImage;

    /// <summary> ゲーム速度画像 </summary>
    public Sprite[] gameSpeedImage;

    /// <summary> 部屋ラベリングのためのプロパティ：１～２５のint型のID </summary>
    public static int[] roomNumbers;

    /// <summary> 部屋ラベリングのためのプロパティ：ログインシーンでは未使用 </summary>
    public int[] roomNumber;

    /// <summary> 「１＄ＴAB」「１０＄ＴAB」など賭け額の文字パネル </summary>
    public GameObject[] roomTabs;

    /// <summary> 賭け額のタブの画像 </summary>
    public Sprite[] roomTabImages;

    /// <summary> テーブルを選択するパネル </summary>
    public Canvas[] roomPanels;

    /// <summary>
    /// Detail panel background per lobby panel, indexed by nowLobbyPanel - 1.
    /// </summary>
    public Sprite[] preTablePanelImages;

  

    /// <summary> 呼び出し先テーブルID </summary>
    private string callTableID;

    /// <summary> テーブル速度 </summary>
    private static int tableSpeed;

    /// <summary>
    /// Table ids at or above this value show the secret-key element in the detail panel.
    /// </summary>
    public static int DISP_SECRET_KEY = 401;
    /// <summary>
    /// Minimum user level for the speed reset button to appear.
    /// </summary>
    private static int CAN_RESET_LEVEL = 5;

    /// <summary> jsonでデータを処理する際に呼び出すクラス</summary>
    private static DataToJson dataToJson;

    /// <summary>
    /// One-based index of the visible lobby panel, set by PushTab.
    /// </summary>
    public static int nowLobbyPanel = 1;

    /// <summary> ルームボタン情報の取得 </summary>
    private LobbyTableBtnGUI[] roomBtns;

    void Start()
    {
        //テーブルボタンを作成する親ゲームオブジェクトを取得
        GameObject q_RoomSelect = transform.parent.gameObject;
       

        //jsonでデータを処理する際のクラスを取得↓
        dataToJson = GetComponent<DataToJson>();
        //テーブルラベル（ボタン）用の配列を取得
        roomNumbers = roomNumber;
        // Assigning the array shares the inspector array with the static field rather than copying
        // it.
        nowLobbyPanel = 1;

        if (q_RoomSelect != null)
        {
            //ロビーの情報（ボタン）を全取得して、情報を更新
            roomBtns = q_RoomSelect.GetComponentsInChildren<LobbyTableBtnGUI>();
            foreach (LobbyTableBtnGUI button in roomBtns)
            {
                button.Refresh();
            }
        }
    }

   /// <summary>画像のみのテーブル詳細パネルを表示する </summary>
    public void OpenPrePanel(string _tableID)
    {
        // The id string is parsed as an int twice: once to compare with DISP_SECRET_KEY and once
        // as the room number to fetch. For example, "401" shows the secret-key element.
        preTablePanel.SetActive(true);
        callTableID = _tableID;
        Debug.Log("呼び出し先：（" + callTableID + "）");
        // For example, with nowLobbyPanel 3 this uses preTablePanelImages[2].
        preTablePanel.transform.FindChild("PreTablePanel").transform.FindChild("Image").GetComponent<Image>().sprite = preTablePanelImages[nowLobbyPanel - 1];

        //シークレットキー発行情報はテーブルの数値がDISP_SECRET_KEY以上なら表示
        GameObject.Find("PreTableCanvas").transform.FindChild("PreTablePanel").transform.FindChild("secretKey").gameObject.SetActive(int.Parse(callTableID) >= DISP_SECRET_KEY);
        // テーブル情報を取得する 
        CallRoomData(int.Parse(callTableID));
    }

    /// <summary>指定のルーム指定のデータを取得する</summary>
    /// <param name="roomNo">検索ルーム名</param> 
    public void CallRoomData(int roomNo)
    {
        // テーブル番号を格納する
        DBgameRoom.roomNo = roomNo;
        // エラー番号設定
        SystemControl.networkJob = SystemControl.NETWORK_JOB_ROOM_READ;

        // 指定の部屋番号から、ゲームデータを取得する
        DBgameRoom.RetrieveGameData(CallRoomData_callback);
    }

    /// <summary> テーブル詳細パネルにボード情報を表示する </summary>
    private void CallRoomData_callback(bool retrievingDataOK, bool networkError)
    {
        //キャラクター人数と速度を取得
        if (networkError)
        {
            //例外処理
            SystemControl.ShowNetworkErrorDialog();
        }
        else if (retrievingDataOK)
        {
            //ルームの速度取得

            seatBtn.interactable = true;
            // Re-enables both buttons that OnResetButton or GoToTable disabled while a request was
            // in flight.
            resetBtn.interactable = true;


            // Overwrites any speed chosen earlier with the database value; 0 means the table has
            // no speed yet.
            tableSpeed = DBgameRoom.gameSpeed;
            if (tableSpeed == 0)
            {//速度未決定ならMiddle速度
                // With no speed set, the selector opens on the middle speed, and there is nothing
                // to reset.
                speedSelectCanvas.SetActive(true);
                speedMiddle.isOn = true;
                speedDecideImage.enabled = false;
                resetBtn.gameObject.SetActive(false);
            }
            else
            {//速度決定ならinfoAreaに表示
                // The speed sprite is gameSpeedImage[tableSpeed - 1], so a speed of 2 shows
                // element 1.
                speedSelectCanvas.SetActive(false);
                //速度選択状態にここでChange処理が入るため、変数をchange内で更新するのはなしでおねがいします。
                speedDecideImage.sprite = gameSpeedImage[tableSpeed - 1];
                speedDecideImage.enabled = true;
                // The reset button appears only for users at level 5 or higher, and only when the
                // table has no users.
                resetBtn.gameObject.SetActive(DBuser.GetLevel() >= CAN_RESET_LEVEL && DBgameRoom.userNum == 0);
            }

            //テーブルリソースの読み込み
            dataToJson.DataLoad();//ここ他の編成でつかうからjsonが用意する程度にとどめる

           
            // The board is cleared before it is built, so reopening the panel does not stack old
            // entries.
            board.ClearBoards();
            board.CreateBoards();
            board.ShowBoard();
            //プレイルームへの入室を可。
            seatBtn.interactable = true;
        }
        else
        {
            // エラー表示
            SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RETRIEVING_ROOMDATA_FAILED"));
            // On failure, the detail panel is hidden so no stale data stays visible.
            preTablePanel.SetActive(false);
           
        }

    }


    //速度再設定
    //DB上で速度をリセットするためにコールバック
    public void OnResetButton()
    {
     
        // Both buttons stay disabled until CallRoomData_callback re-enables them after the reset
        // chain finishes.
        seatBtn.interactable = false;
        resetBtn.interactable = false;
        DBgameRoom.gameSpeed = 0;
        speedDecideImage.enabled = false;

        //速度を0にしてリセットする
        DBgameRoom.ClearGameData(Reset_callback);
    }

    /// <summary>
    /// Second step of the reset chain: ClearGameData, then RefreshUserNum set to 0, then fetches of
    /// this table and of all tables.
    /// </summary>
    private void Reset_callback(bool retrievingDataOK, bool networkError)
    {
        if (networkError)
        {
            //例外処理
            SystemControl.ShowNetworkErrorDialog();
        }
        else if (retrievingDataOK)
        {
            //速度をリセットしたら自分の入っているテーブルのuserNumをリセットする
            DBgameRoom.RefreshUserNum(Reset2_callback, 0);
        }
        else
        {
            // エラー表示
            SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RETRIEVING_ROOMDATA_FAILED"));
            preTablePanel.SetActive(false);
            return;
        }
    }

    private void Reset2_callback(bool retrievingDataOK, bool networkError)
    {
        // On success, both fetches are started here. This table's fetch redraws the detail panel,
        // and the full fetch redraws every table button.
        if (networkError)
        {
            //例外処理
            SystemControl.ShowNetworkErrorDialog();
         }
        else if (retrievingDataOK)
        {
            //情報を再取得
            DBgameRoom.RetrieveGameData(CallRoomData_callback);
            //全台情報を再取得する
            DBgameRoom.RetrieveGameDataAll(Refresh_callback);
        }
        else
        {
            // エラー表示
            SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RETRIEVING_ROOMDATA_FAILED"));
            preTablePanel.SetActive(false);
            return;
        }
    }

    //全テーブル表示を更新（DBの情報を元に更新）
    private void Refresh_callback(bool retrievingDataOK, bool networkError)
    {
        //それぞれRefreshしてキャラクター情報をゲームデータから取得し直す
        if (networkError)
        {
            //例外処理
            SystemControl.ShowNetworkErrorDialog();

        }
        else if (retrievingDataOK)
        {
            // Uses the buttons collected in Start.
            foreach (LobbyTableBtnGUI button in roomBtns)
            {
                button.Refresh();
            }
        }
    }

    /// <summary> 速度設定のために速度を更新する </summary>
    /// <param name="speed"> 速度のタイプ 数値が低いほど遅い（速い）</param>
    public void SpeedSet(int speed)
    {
        // This is the speed GoToTable passes on; CallRoomData_callback replaces it with the
        // database value whenever the panel opens.
        tableSpeed = speed;
        Debug.Log("設定速度は" + speed);
    }

    //テーブル（プレイルーム）へ遷移
    public void GoToTable()
    {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
       
        // シークレットキー入力用のキャンバス
        SecretKeyController secretCon = GameObject.Find("SecretKeyDialog").GetComponent<SecretKeyController>();

        // While a secret key is set, the key dialog opens instead of entering the table.
        if (SecretKeyController.isSetSecretKey)
        {
            // シークレットキーを入力
            OpenSecretKeyDialog();
        }
        else
        {
            // Otherwise the secret-key state is updated and queried, the loading dialog is shown,
            // and the seat button is disabled before entering; the loading dialog is closed by
            // LobbyController's result paths.
            secretCon.SetDispSecretKey();
            secretCon.QuerySecretKey();

            SystemControl.ShowLoading();
            seatBtn.interactable = false;
            LobbyController.EnterRoom(callTableID,tableSpeed);
        }
    }

    /// <summary> シークレットキー入力用のダイアログを表示 </summary>
    public void OpenSecretKeyDialog()
    {
        // シークレットキー入力
        SecretKeyController.secretKeyDialog.gameObject.GetComponentInChildren<Text>().text = LanguageController.Read("SecretKeyTxt3");
        SecretKeyController.secretKeyDialog.enabled = true;
        // Uses DBgameRoom.roomNo, which CallRoomData set from the opened table's id.
        SecretKeyController.SetRoomNo(DBgameRoom.roomNo.ToString());
    }

    /// <summary> テーブルの「１＄」などのボタンを押した際のアクション </summary>
    /// <param name="tabId">「１＄」テーブルのタブを押した場合は１、左方向へのボタンを押した場合は－１００など</param>
    public void PushTab(int tabId)
    {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}

        // Clears the board only when it is shown, then hides the detail panel so the new panel
        // starts empty.
        if (board.gameObject.activeInHierarchy) {
            board.ClearBoards();
        }
        preTablePanel.SetActive(false);

		int tabIdx;
		// The arrow values map to panels: 100 goes to panel 4 and -100 to panel 1; any other tabId
		// is the panel number itself. For example, 100 enables only roomPanels[3].
		if (tabId == 100) {
			tabIdx = 4;
		} else if (tabId == -100) {
			tabIdx = 1;
		} else {
			tabIdx = tabId;
		}
		nowLobbyPanel = tabIdx;
		for (int i = 0; i < roomPanels.Length; i++) {
			roomPanels [i].enabled = (i == tabIdx - 1);
		}

		for (int i = 0; i < roomTabs.Length; i++) {
			// Highlights one tab: tabId 1 to 3 uses tabs 0 to 2, tabId 4 to 6 uses tabs 5 to 7,
			// 100 uses tab 5 and -100 uses tab 0. Tabs 3 and 4 are never highlighted.
			if ((i == 0 && tabId == 1) || (i == 1 && tabId == 2) || (i == 2 && tabId == 3) ||
				(i == 5 && tabId == 100) || (i == 5 && tabId == 4) || (i == 6 && tabId == 5) || (i == 7 && tabId == 6) || (i == 0 && tabId == -100)) 
			{
				roomTabs [i].GetComponent<Image> ().sprite = roomTabImages [1];
			} else {
				roomTabs [i].GetComponent<Image> ().sprite = roomTabImages [0];
			}
			// Only the arrow values change visibility: 100 shows tabs 4 and up, -100 shows tabs 0
			// to 3, and other tabIds leave it unchanged.
			if (tabId == 100) {
				roomTabs [i].SetActive ((i > 3));
			} else if (tabId == -100) {
				roomTabs [i].SetActive ((i <= 3));
			}
		}


        //1$か10$か100$か1000$＋タブかを判別し、テーブル情報を更新する
        switch (nowLobbyPanel) {

			//bet値で代用する
            case 1:
                // Panel n sets tens to 10 to the power n - 1, so panel 4 gives 1000. A panel
                // outside 1 to 6 leaves tens unchanged.
                TableControl.tens = 1;
                break;
			case 2:
				TableControl.tens = 10;
				break;
			case 3:
				TableControl.tens = 100;
				break;
			case 4:
				TableControl.tens = 1000;
				break;
			case 5:
				TableControl.tens = 10000;
				break;
			case 6:
				TableControl.tens = 100000;
				break;
        }
    }

    /// <summary> シークレットキー設定 </summary>
    public void SetSecretKey()
    {
        if (MenuUI.isSound)
        {
            SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
        }

        // シークレットキーが設定されていない
        if (!SecretKeyController.isSetSecretKey) {

            // プレイルームに誰も入っていない
            bool isRoomInUse = false;

            // A Photon room named after the table id means the table is in use, so a key can be
            // created only while no such room is listed.
            RoomInfo[] rooms = PhotonNetwork.GetRoomList();
            foreach (RoomInfo room in rooms)
            {
                //ルーム名を取得
                string roomName = room.name;

                if (roomName == callTableID)
                {
                    isRoomInUse = true;
                    break;
                }
            }

            // シークレットキーを作るためのダイアログでキーを設定させる
            if (!isRoomInUse) {
                Debug.Log("シークレットキーを作るためのダイアログを表示します");

                // シークレットキー入力
                SecretKeyController.secretKeyDialog.gameObject.GetComponentInChildren<Text>().text = LanguageController.Read("SecretKeyTxt1");
                SecretKeyController.secretKeyDialog.enabled = true;
                // Passes the raw table id string, while OpenSecretKeyDialog passes
                // DBgameRoom.roomNo converted back to text.
                SecretKeyController.SetRoomNo(callTableID);
            }
            // プレイルーム内にユーザがいたらダイアログを出す
            else
            {
                // The table is occupied, so an error is shown and no key dialog opens.
                SystemControl.ShowErrorDialog(LanguageController.Read("SecretKeyTxt2"));
            }
        }
    }

}
