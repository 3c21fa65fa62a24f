/*
 * Runs the password reset popup. It reads the trimmed e-mail text, rejects an empty value, and
 * asks DBuser.PasswordReset to send a reminder, passing a callback. The callback either shows a
 * success message and closes the popup, or shows the localized failure text joined with
 * DBuser.errorMessage. Escape also closes the popup when no dialog or higher popup is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class R_PasswordReset : MonoBehaviour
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

		// Escape is checked only after the dialog and popup-level guards, so it closes this popup
		// only when it is the top one.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			CloseThisDialog ();
			return;
		}
		
	}
	
	//
	//	パスワードの再発行
	//
	public void SendPasswordReminder ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		
		// 入力フィールドのチェック
		GameObject myObj;

		string emailAddr = string.Empty;

		myObj = GameObject.Find ("R_InputEmail");
		// Trim makes input made only of spaces count as empty.
		emailAddr = myObj.transform.FindChild ("Text").gameObject.GetComponent<Text> ().text.Trim ();
		
		if (emailAddr == string.Empty) {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_ALL_REQUIRED_FIELDS_ARE_NOT_FILLED"));
			return;
		}

		// サーバーに依頼して、処理終了を待つ
		SystemControl.networkJob = SystemControl.NETWORK_JOB_PASSWORD_RESET;
		DBuser.PasswordReset (SendPasswordReminder_callback, emailAddr);
	}
	
	//
	//	パスワード再発行の処理が終了した
	private void SendPasswordReminder_callback (bool reminderSent, bool networkError)
	{
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		
		if (reminderSent == true) {
			SystemControl.ShowMessageDialog (SystemControl.MESSAGE_PASSWORD_REMINDER_HAS_BEEN_SENT);
			CloseThisDialog ();
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_PASSWORD_REMINDER_NOT_SENT") + ":" + DBuser.errorMessage);
		}
	}

	//
	// パスワード再発行画面を閉じる
	public void CloseThisDialog ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		
		// 自分のポップアップレベルをクローズして、CommunityのLoginRegisterのレベルまで返す
		SystemControl.ClosePopup ("R_PasswordReset");
		myPopupLevel = 0;
	}
	
}
