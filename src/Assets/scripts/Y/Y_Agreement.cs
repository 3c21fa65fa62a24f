/*
 * Shows the agreement, help or FAQ text from Resources, picked by the static fileType set before
 * the scene opens. Escape closes it unless a dialog is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Y_Agreement : MonoBehaviour
{
	// 表示するテキスト 0:利用規約 1:ヘルプ 2:FAQ
	public static int fileType = 0;

	static readonly string[] fileNames = { "Texts/Agreement", "Texts/Help", "Texts/FAQ" };

	public Text agreementText;

	void Start ()
	{
		// fileType must be 0, 1 or 2 to index fileNames.
		TextAsset textAsset = Resources.Load (fileNames [fileType], typeof(TextAsset)) as TextAsset;
		agreementText.text = textAsset.text;
	}

	void Update ()
	{
		// エラーまたはメッセージダイアログが出ていたらそちらを優先
		if (SystemControl.showingDialog == true) {
			return;
		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			CloseThisDialog ();
		}
	}

	public void CloseThisDialog ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		Destroy (gameObject);
	}
}
