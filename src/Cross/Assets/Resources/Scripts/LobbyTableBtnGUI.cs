/*
 * Lobby table button that finds its room in DBgameRoom.objectGameRoomAll by matching roomNo
 * against the object's name. Refresh shows player-count and speed sprites taken from
 * LobbyTableBtnController. SelectTable records this button, flags whether the room has a secret
 * key and opens the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using NCMB;

/// <summary>
/// ロビーのテーブルボタン（ゲームオブジェクト名が部屋番号）
/// </summary>
public class LobbyTableBtnGUI : MonoBehaviour {

    /// <summary> 選択中のテーブルボタン </summary>
    public static LobbyTableBtnGUI nowObject;

    /// <summary> プレイヤー人数の画像 </summary>
    public Image playerNumImage;

    /// <summary> ゲーム速度の画像 </summary>
    public Image gameSpeedImage;

    /// <summary> 部屋の卓データ（無ければnull） </summary>
    private NCMBObject RoomData()
    {
        if (DBgameRoom.objectGameRoomAll != null)
        {
            foreach (NCMBObject room in DBgameRoom.objectGameRoomAll)
            {
                // The first room whose roomNo text equals the object name wins.
                if (room["roomNo"].ToString() == gameObject.name)
                {
                    return room;
                }
            }
        }
        return null;
    }

    /// <summary> 部屋の人数と速度を表示する </summary>
    public void Refresh()
    {
        LobbyTableBtnController controller = GameObject.Find("Q_RoomSelect/GameControler").GetComponent<LobbyTableBtnController>();
        NCMBObject room = RoomData();
        // With no room or no userNum entry the count is 0, so playerNumImage needs one sprite for
        // each count starting from 0.
        int userNum = (room != null && room.ContainsKey("userNum")) ? System.Convert.ToInt32(room["userNum"]) : 0;
        int speed = (room != null) ? System.Convert.ToInt32(room["gameSpeed"]) : 0;

        playerNumImage.sprite = controller.playerNumImage[userNum];
        // Speed 0 hides the icon; speed n uses gameSpeedImage[n - 1], so speed 1 shows the first
        // sprite.
        gameSpeedImage.enabled = speed > 0;
        if (speed > 0)
        {
            gameSpeedImage.sprite = controller.gameSpeedImage[speed - 1];
        }
    }

    /// <summary> テーブルを選択して詳細パネルを開く（秘密鍵のある部屋は入室時に鍵を聞く） </summary>
    public void SelectTable()
    {
        nowObject = this;
        NCMBObject room = RoomData();
        // A secretKey that is missing, null or empty all count as no key.
        SecretKeyController.isSetSecretKey = room != null && room.ContainsKey("secretKey") && room["secretKey"] != null && room["secretKey"].ToString() != string.Empty;
        GameObject.Find("Q_RoomSelect/GameControler").GetComponent<LobbyTableBtnController>().OpenPrePanel(gameObject.name);
    }
}
