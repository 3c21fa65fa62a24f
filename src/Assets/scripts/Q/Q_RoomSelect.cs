using UnityEngine;

/// <summary>
/// Room list popup. Update only yields to dialogs and higher popups.
/// </summary>
public class Q_RoomSelect : MonoBehaviour
{
	// このファイルが出しているアラートダイアログのポップアップレベル
	public static int myPopupLevel = 0;

	// Use this for initialization
	void Start ()
	{
	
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
	}

	private void MoveToRoom (int roomNo)
	{
		// 指定された部屋のポップアップを開く
		SystemControl.OpenPopup ("P_Room");
		// The level assigned by OpenPopup is stored, so P_Room's Update runs only while it is the
		// top popup.
		P_Room.myPopupLevel = SystemControl.popupLevel;
		P_Room.roomNo = roomNo;
	}
}
