/*
 * Opens a yes/no dialog by loading its scene additively and passing the text and button options
 * through static fields, which Start copies into the UI. Either button stores its answer in
 * SystemControl.dialogInputStatus and destroys the dialog. OnDestroy then clears isOpen and leaves
 * showingDialog set only while a Y_Dialog is still open.
 */
using UnityEngine;
using UnityEngine.UI;

public class W_InputDialog : MonoBehaviour
{
	// W_InputDialog のシーンを読み込み済み（または読み込み中）
	public static bool isOpen = false;

	static string message = string.Empty;
	static bool useNoButton;
	static bool useInputField;

	public Text messageText;
	public GameObject noButton;
	public GameObject inputField;

	// はい/いいえのダイアログを開く。「はい」で SystemControl.dialogInputStatus が 1 になる
	public static void OpenDialog (string _message, bool _useNoButton, bool _useInputField)
	{
		message = LanguageController.Read (_message);
		useNoButton = _useNoButton;
		useInputField = _useInputField;
		SystemControl.dialogInputStatus = 0;
		SystemControl.showingDialog = true;
		// A second call while a dialog is open only changes the statics, so a dialog whose Start
		// has already run keeps its old text.
		if (!isOpen) {
			isOpen = true;
			Application.LoadLevelAdditive ("W_InputDialog");
		}
	}

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		messageText.text = message;
		noButton.SetActive (useNoButton);
		inputField.SetActive (useInputField);
	}

	public void PushYes ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		SystemControl.dialogInputStatus = 1;
		Destroy (gameObject);
	}

	public void PushNo ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		SystemControl.dialogInputStatus = 0;
		Destroy (gameObject);
	}

	void OnDestroy ()
	{
		isOpen = false;
		SystemControl.showingDialog = Y_Dialog.isOpen;
	}
}
