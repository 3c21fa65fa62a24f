/*
 * Message dialog that works through SystemControl.dialogMessages one entry at a time and keeps a
 * single instance across scene loads. Network errors show a retry button and report the choice
 * through networkErrorStatus. When the queue is empty it closes; if isUseCallbackFlag is set, it
 * sets dialogInputStatus to 1 once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Y_Dialog : MonoBehaviour
{
	// true のとき、閉じたら SystemControl.dialogInputStatus を 1 にする
	public static bool isUseCallbackFlag = false;

	// Y_Dialog のシーンを読み込み済み（または読み込み中）
	public static bool isOpen = false;

	public Text messageText;
	public GameObject retryButton;

	static Y_Dialog current;
	bool isNetworkError;

	void Awake ()
	{
		// シーンが切り替わっても、閉じるまで表示しておく
		DontDestroyOnLoad (gameObject);
		// A duplicate, or an instance loaded after the queue was emptied, destroys itself, because
		// ShowNextMessage throws on an empty queue.
		if (current != null || SystemControl.dialogMessages.Count == 0) {
			Destroy (gameObject);
			return;
		}
		current = this;
		ShowNextMessage ();
	}

	// 表示待ちのメッセージを一つずつ表示する
	void ShowNextMessage ()
	{
		KeyValuePair<string, bool> message = SystemControl.dialogMessages.Dequeue ();
		messageText.text = message.Key;
		isNetworkError = message.Value;
		retryButton.SetActive (isNetworkError);
	}

	// OK（ネットワークエラーのときは「閉じる」）
	public void CloseThisDialog ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		if (isNetworkError) {
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES;
		}
		Next ();
	}

	// ネットワークエラーの「再試行」
	public void Retry ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO;
		Next ();
	}

	void Next ()
	{
		if (0 < SystemControl.dialogMessages.Count) {
			ShowNextMessage ();
			return;
		}
		Close ();
		Destroy (gameObject);
		// Destroy takes effect at the end of the frame, so OnDestroy runs after Close has already
		// cleared current and leaves the queue alone.
		if (isUseCallbackFlag) {
			isUseCallbackFlag = false;
			SystemControl.dialogInputStatus = 1;
		}
	}

	void Close ()
	{
		current = null;
		isOpen = false;
		SystemControl.showingDialog = W_InputDialog.isOpen;
	}

	void OnDestroy ()
	{
		// Only the active instance resets the shared state; destroying it any other way also drops
		// any messages still queued.
		if (current == this) {
			Close ();
			SystemControl.dialogMessages.Clear ();
		}
	}
}
