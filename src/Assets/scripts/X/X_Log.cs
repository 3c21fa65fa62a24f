/*
 * Log window that loads the game log or the bonus log through LogToJson, chosen by the static
 * isGameLog set before it opens. Escape closes it unless a dialog is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class X_Log : MonoBehaviour
{
	// true:ゲームログ false:ボーナスログ
	public static bool isGameLog = true;

	public Text titleText;
	public Text logText;

	void Start ()
	{
		string myStr = string.Empty;

		LogToJson.DataLoad (isGameLog);
		if (isGameLog) {
			titleText.text = LanguageController.Read ("gameLogTxt");
			// Walks the list backwards so its last entry is shown first; each game line shows
			// time, table, winBet/totalBet and chips with thousands separators.
			for (int i = LogToJson.gameLogList.Count - 1; i >= 0; i--) {
				GameLog log = LogToJson.gameLogList [i];
				myStr += log.time + "  " + LanguageController.Read ("tableTxt") + log.table + "  " + log.winBet + "/" + log.totalBet + "  " + log.getChip.ToString ("N0") + "\n";
			}
		} else {
			titleText.text = LanguageController.Read ("bonusLogTxt");
			for (int i = LogToJson.bonusLogList.Count - 1; i >= 0; i--) {
				BonusLog log = LogToJson.bonusLogList [i];
				myStr += log.time + "  " + log.content + "  " + log.getChip.ToString ("N0") + "\n";
			}
		}
		logText.text = myStr;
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
