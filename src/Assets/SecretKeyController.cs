/*
 * Lets the player set, check or clear a room key stored in the "secretKey" field of the NCMB
 * "gameRoom" record whose "roomNo" matches. Start must run first to find the dialog, the input
 * field and the lobby table controller, and SetRoomNo must run before QuerySecretKey or the
 * server-checking branch of InputSecretKey, since both query by the static roomNo. The static
 * isSetSecretKey flag decides whether InputSecretKey only checks the key's length or compares it
 * with the stored key. Server calls are asynchronous, so results arrive later in callbacks that
 * show error dialogs or enter the table.
 */
using UnityEngine;
using System.Collections.Generic;
using NCMB;

public class SecretKeyController : MonoBehaviour
{
	// SecretKey 入力ダイアログ
	static public Canvas secretKeyDialog;

	// 表示するシークレットキーを保持
	static public string dispSecretKey;

	//シークレットキーを表示するか表示しないかのフラグ
	static public bool isDispSecretKey;

	//プレイヤーがシークレットキーを入力時にの判定に使用
	static public bool isSetSecretKey =  false;

	//カスタムダイアログ用
	private UnityEngine.UI.InputField secretKey;
	private LobbyTableBtnController tableController;


	// 入室予定のテーブル番号を保持
	static int roomNo;

	// Use this for initialization
	void Start ()
	{
		secretKey = transform.FindChild("InputField").GetComponentInChildren<UnityEngine.UI.InputField>();
		secretKeyDialog = GameObject.Find("SecretKeyDialog").GetComponent<Canvas>();
		tableController =  GameObject.Find ("Q_RoomSelect/GameControler").GetComponent<LobbyTableBtnController>();
		// The dialog starts hidden and the display flag is cleared each time this component
		// starts.
		secretKeyDialog.enabled = false;
		isDispSecretKey = false;
	}

	// Update is called once per frame
	void Update ()
	{
	}

	// 部屋番号のセット
	static public void SetRoomNo(string tableID)
	{
		Debug.Log("部屋番号セット：" + tableID);
		// int.Parse throws on null or non-numeric text, which leaves the previous roomNo in place.
		roomNo = int.Parse(tableID);
	}

	/// <summary>
	/// SecretKey入力ダイアログを閉じる
	/// </summary>
	public void CloseDialog()	{
        if(MenuUI.isSound)SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		secretKeyDialog.enabled = false;
	}

	/// <summary>
	/// Writes the typed key onto the first matching gameRoom record. It returns early without a
	/// request when no room is set or the field is empty.
	/// </summary>
	public void QuerySecretKey(){
		if(roomNo  == 0 || secretKey.text == string.Empty)return;
	
	  NCMB.NCMBQuery<NCMBObject> query = new NCMB.NCMBQuery<NCMBObject>("gameRoom");
	  query.WhereEqualTo("roomNo",roomNo);
	  query.FindAsync ((List<NCMBObject> objList ,NCMBException e) => {
	      // A failed query and a room with no record show the same error.
	      if (e != null || objList.Count == 0) {
	          //取得失敗時
              if(MenuUI.isSound)SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
	          Debug.Log ("取得時エラー発生");
	          SystemControl.ShowErrorDialog(LanguageController.Read("SecretKeyTxt4"));

	      } else {
	          //取得成功時
	          Debug.Log("objList.Count=" + objList.Count);
	          // When several records share the room number, only the first is changed.
	          objList[0]["secretKey"] = secretKey.text;
	          objList[0].SaveAsync ((NCMBException sync_e) => {
	          if (sync_e != null) {
	              Debug.Log ("保存時エラー発生");
	              SystemControl.ShowErrorDialog(LanguageController.Read("SecretKeyTxt4"));
	          } else {
	              Debug.Log ("正常に登録しました" + secretKey.text);
	          }
	          });
	      }
	  });
	}

	/// <summary>
	/// SecretKey入力の確定
	/// </summary>
	public void InputSecretKey()	{


		// In the local branch, exactly four characters closes the dialog and nothing is sent to
		// the server; any other length keeps it open with an error.
		if(!isSetSecretKey){

			if(secretKey.text.Length == 4){

				CloseDialog();
			}else{
                if(MenuUI.isSound)SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
				SystemControl.ShowErrorDialog(LanguageController.Read("SecretKeyTxt5"));
			}
		}else{

	    NCMB.NCMBQuery<NCMBObject> query = new NCMB.NCMBQuery<NCMBObject>("gameRoom");

			Debug.Log("roomNo="+roomNo);
	    query.WhereEqualTo("roomNo",roomNo);
	    query.FindAsync ((List<NCMBObject> objList ,NCMBException e) => {
	        if (e != null || objList.Count == 0) {
	            //取得失敗時
	            Debug.Log ("取得時エラー発生");
	            SystemControl.ShowErrorDialog(LanguageController.Read("SecretKeyTxt4"));

	        } else {
	            //取得成功時
                if(MenuUI.isSound)SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);

				// Convert.ToString turns a null stored value into an empty string before the
				// comparison.
				if(System.Convert.ToString(objList[0]["secretKey"]) == secretKey.text){
					Debug.Log("入室");
					// On a match the table is selected, the flag is cleared and the table is
					// entered. CloseDialog then plays the button sound when sound is on.
					LobbyTableBtnGUI.nowObject.SelectTable();
					isSetSecretKey = false;
					secretKeyDialog.enabled = false;
					tableController.GoToTable();
					CloseDialog();
				}
				else{
					SystemControl.ShowErrorDialog(LanguageController.Read("SecretKeyTxt6"));
				}

	        }
	    });
		}
	}

	//シークレットキーを解除
	static public void RemoveSecretKey(string _roomNo)
	{
    	NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("gameRoom");

		// Only room numbers at or above DISP_SECRET_KEY are cleared, and a null number does
		// nothing. A non-numeric number throws in int.Parse.
		if(_roomNo !=null && int.Parse(_roomNo) >= LobbyTableBtnController.DISP_SECRET_KEY){
			query.WhereEqualTo("roomNo",int.Parse(_roomNo));
      query.FindAsync ((List<NCMBObject> objList ,NCMBException e) => {
          if (e != null) {
              //取得失敗時
              Debug.Log ("取得時エラー発生" + e.Message);
          } else {
              //取得成功時
              Debug.Log("objList.Count=" + objList.Count);
              // An empty result is not treated as an error; nothing is saved.
              if (objList.Count > 0) {
                  objList[0]["secretKey"] = string.Empty;
                  objList[0].SaveAsync ((NCMBException sync_e) => {
                      if (sync_e != null) {
                          Debug.Log (@"シークレットキー解除時エラー発生:"+sync_e.ErrorMessage);
                      } else {
                          Debug.Log (@"シークレットキーを解除しました");
                      }
                  });
              }
          }
      });
    	}
	}

	/// <summary>
	/// Copies the typed key into the public static display fields, or clears both when the field is
	/// empty.
	/// </summary>
	public void SetDispSecretKey(){

		Debug.Log("SetDispSecretKey "+DBgameRoom.objectGameRoom);

		if(secretKey.text != string.Empty)
		{
			// シークレットキーを保持する変数に一時的に格納する。
			dispSecretKey = secretKey.text;

			// 表示フラグを出す。
			isDispSecretKey = true;
			Debug.Log("dispSecretKey:"+dispSecretKey);
		}
		else {
			dispSecretKey = string.Empty;
			// 表示フラグを立てない。
			isDispSecretKey = false;
		}
	}

	public void InitSecretkeyInputField(){
		Debug.Log("secretKey:"+secretKey.text);
		// Empties the input; the two log lines show the text before and after.
		secretKey.text = string.Empty;
		Debug.Log("secretKey2:"+secretKey.text);
	}

}
