/*
 * Shows the player's chip and gold balances in the vault popup and runs chip-to-gold and
 * gold-to-chip exchanges through DBuser. Start triggers a user-info refresh. Each button handler
 * disables its button, records the job in SystemControl.networkJob and calls DBuser with a
 * callback. The callbacks re-read the balances, write them into the two on-screen fields and,
 * after an exchange, refresh C_Lobby and K_Mypage too. Update watches
 * SystemControl.networkErrorStatus and, when a retry is pending, reissues whichever DBuser call
 * networkJob names.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class M_Vault : MonoBehaviour
{

	// チップ->ゴールド、ゴールド→チップの交換レート
	// ストレージに保存されている現在のチップ、ゴールド額
	public const long EXCHANGE_RATE = 100000000;
	/// <summary>
	/// Both balances are overwritten from DBuser after each successful refresh or exchange and are
	/// only used to build the displayed text.
	/// </summary>
	private long currentChipAmount;
	private long currentGoldAmount;

	// このファイルが出しているアラートダイアログのポップアップレベル
	public static int myPopupLevel = 0;
	/// <summary>
	/// Each button is disabled while its exchange request is out and re-enabled on every callback
	/// outcome, so it cannot be pressed again until DBuser answers.
	/// </summary>
	public Button ChipToGoldBtn;
	public Button GoldToChipBtn;

	// Use this for initialization
	void Start ()
	{
		// 最初の画面表示時にユーザ情報読み出し実行
		UpdateUserInfo ();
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
		
		// オフライン状態だったら、何もできない
		if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES) {
			return;
		}
		
		// オフラインのメッセージが閉じられたら、状態を戻す
		if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES) {
			// Clears the status without retrying, so the failed request is dropped and the fields
			// keep their last values.
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			return;
		}
		
		if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO) {
			// 再試行
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			
			// networkJob was set just before the failed request, so the same call is reissued with
			// the same callback and rate; NETWORK_JOB_NONE maps to the user-info refresh that
			// Start and UpdateUserInfo record, and any other job value does nothing here.
			switch (SystemControl.networkJob) {
			case SystemControl.NETWORK_JOB_EXCHANGE_CHIPS_TO_GOLDS:
				DBuser.ExchangeChipsToGolds (ExchangeChipsToGolds_callback, EXCHANGE_RATE);
				break;
			case SystemControl.NETWORK_JOB_EXCHANGE_GOLDS_TO_CHIPS:
				DBuser.ExchangeGoldsToChips (ExchangeGoldsToChips_callback, EXCHANGE_RATE);
				break;
			case SystemControl.NETWORK_JOB_NONE:
				DBuser.RefreshUserInfo (UpdateUserInfo_callback);
				break;
			}
			return;
		}
	}

	//
	//	チップ→ゴールド交換ボタンが押された
	//
	public void ExchangeChipsToGolds ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		ChipToGoldBtn.interactable = false;
		
		// Must be recorded before calling DBuser so that Update can repeat this exact exchange if
		// the network fails.
		SystemControl.networkJob = SystemControl.NETWORK_JOB_EXCHANGE_CHIPS_TO_GOLDS;
		DBuser.ExchangeChipsToGolds (ExchangeChipsToGolds_callback, EXCHANGE_RATE);
	}

	//
	//	チップ→ゴールド交換処理の終了
	//
	private void ExchangeChipsToGolds_callback (bool statusOK, bool networkError)
	{
		// On a network error the balances are left untouched; what happens next is decided in
		// Update through networkErrorStatus.
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			ChipToGoldBtn.interactable = true;
			return;
		}
		
		if (statusOK == true) {
			currentChipAmount = DBuser.GetCreditsAll ();
			currentGoldAmount = Convert.ToInt64 (DBuser.userData ["gold"]);
			
			// N0 adds group separators and no decimals, e.g. 1234567 becomes 1,234,567 under an
			// English culture.
			string myStr = currentChipAmount.ToString ("N0");
			GameObject.Find ("M_fieldChips").transform.FindChild ("Text").gameObject.GetComponent<Text> ().text = myStr;
			myStr = currentGoldAmount.ToString ("N0");
			GameObject.Find ("M_fieldGolds").transform.FindChild ("Text").gameObject.GetComponent<Text> ().text = myStr;
			
			// Other screens that show balances are refreshed so that they match the exchanged
			// amounts.
			C_Lobby.UpdateUserInfo ();
			K_Mypage.UpdateUserInfo ();
			
			SystemControl.ShowMessageDialog (SystemControl.MESSAGE_EXCHANGE_CHIPS_TO_GOLDS_SUCCEEDED);
			ChipToGoldBtn.interactable = true;
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_EXCHANGE_CHIPS_TO_GOLDS_FAILED"));
			ChipToGoldBtn.interactable = true;
		}
	}

	//
	//	ゴールド→チップ交換ボタンが押された
	//
	public void ExchangeGoldsToChips ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		GoldToChipBtn.interactable = false;
		
		SystemControl.networkJob = SystemControl.NETWORK_JOB_EXCHANGE_GOLDS_TO_CHIPS;
		DBuser.ExchangeGoldsToChips (ExchangeGoldsToChips_callback, EXCHANGE_RATE);
	}

	//
	// ゴールド→チップ交換処理の終了
	private void ExchangeGoldsToChips_callback (bool statusOK, bool networkError)
	{
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			GoldToChipBtn.interactable = true;
			return;
		}
		
		if (statusOK == true) {
			currentChipAmount = DBuser.GetCreditsAll ();
			currentGoldAmount = Convert.ToInt64 (DBuser.userData ["gold"]);
			
			string myStr = currentChipAmount.ToString ("N0");
			GameObject.Find ("M_fieldChips").transform.FindChild ("Text").gameObject.GetComponent<Text> ().text = myStr;
			myStr = currentGoldAmount.ToString ("N0");
			GameObject.Find ("M_fieldGolds").transform.FindChild ("Text").gameObject.GetComponent<Text> ().text = myStr;

			
			C_Lobby.UpdateUserInfo ();
			K_Mypage.UpdateUserInfo ();
			
			SystemControl.ShowMessageDialog (SystemControl.MESSAGE_EXCHANGE_GOLDS_TO_CHIPS_SUCCEEDED);
			GoldToChipBtn.interactable = true;
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_EXCHANGE_GOLDS_TO_CHIPS_FAILED"));
			GoldToChipBtn.interactable = true;
		}
	}

	//
	//	ユーザ情報の更新
	public void UpdateUserInfo ()
	{
		// ストレージから読み出します
		SystemControl.networkJob = SystemControl.NETWORK_JOB_NONE;
		// Recording NETWORK_JOB_NONE beforehand is what makes the retry path in Update fall back
		// to this refresh.
		DBuser.RefreshUserInfo (UpdateUserInfo_callback);
	}

	//
	//	ユーザ情報読み出し終了
	private void UpdateUserInfo_callback (bool resultOK, bool networkError)
	{
		// Unlike the exchange callbacks, there is no button to re-enable and no other screen is
		// notified; only the vault's two fields are rewritten.
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		
		if (resultOK == true) {
			currentChipAmount = DBuser.GetCreditsAll ();
			currentGoldAmount = Convert.ToInt64 (DBuser.userData ["gold"]);
			
			string myStr = currentChipAmount.ToString ("N0");
			GameObject.Find ("M_fieldChips").transform.FindChild ("Text").gameObject.GetComponent<Text> ().text = myStr;
			myStr = currentGoldAmount.ToString ("N0");
			GameObject.Find ("M_fieldGolds").transform.FindChild ("Text").gameObject.GetComponent<Text> ().text = myStr;
		} else {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RETRIEVING_USERDATA_FAILED"));
		}
	}

	//
	//	Vaultダイアログを閉じる。
	public void CloseThisDialog ()
	{
		if (MenuUI.isSound == true) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		// 自分のポップアップレベルをクローズして、GameMenuのレベルまで返す
		SystemControl.ClosePopup ("M_Vault");
		// Reset to 0 so that the level check in Update no longer treats this closed vault as the
		// active popup.
		myPopupLevel = 0;
		return;
	}
}
