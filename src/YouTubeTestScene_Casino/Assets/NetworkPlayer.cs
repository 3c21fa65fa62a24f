/*
 * Holds one seated player's bets, money, squeeze roles, timer and deal-sync state, and RPCs from
 * the network set these fields on every client's copy of this player. On Start, a copy this client
 * does not own seats itself through NetworkGameController.Seat. When the deal-phase flag is
 * cleared, the owning client's copy also passes the deal state on to the local DealControl.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// 卓に座っているプレイヤー（自分はBaccaratControl.userScripts[0]）
public class NetworkPlayer : Photon.MonoBehaviour {

	/// <summary>
	/// SetBetTable relies on these five keys and overwrites all of them on each call.
	/// </summary>
	public Dictionary<string, long> betTable = new Dictionary<string, long>() {
		{ "Player", 0 }, { "Banker", 0 }, { "TIE", 0 }, { "PP", 0 }, { "BP", 0 }
	};
	public long holdMoney;
	public bool isAlreadyBet;

	// スクイーズ
	public int squeezeNum;
	public bool isPlayerSqueezer;
	public bool isBankerSqueezer;
	public bool isSqueezeParam;
	public bool isSqueezeDirectionHorizontal;
	public Transform squeezeMarkerObj;	//スクイーズする人のマーカー位置

	// タイマー
	public Image timerImage;
	public bool isTimerBarDecrease;
	public float myDealTime;

	// ディールの同期
	public bool isDealPhase;
	public int dealState;

	public GameObject winEffect;
	public Text messageText;	//チャットメッセージ

	void Start() {
		if (!photonView.isMine) {
			GameObject.Find("GameControler").GetComponent<NetworkGameController>().Seat(this);
		}
	}

	[PunRPC]
	public void SetTimerAmount(float num) {
		timerImage.fillAmount = num;
	}

	[PunRPC]
	public void SetSqueezeNum(int num) {
		squeezeNum = num;
	}

	[PunRPC]
	public void SetBetTable(long player, long banker, long tie, long pp, long bp) {
		betTable["Player"] = player;
		betTable["Banker"] = banker;
		betTable["TIE"] = tie;
		betTable["PP"] = pp;
		betTable["BP"] = bp;
	}

	[PunRPC]
	public void SetMessage(int id) {
		messageText.text = LanguageController.Read("messageTxt" + id);
		messageText.enabled = true;
		// Cancelling first restarts the 3-second timer, so a hide scheduled for an earlier message
		// cannot hide this newer one early.
		CancelInvoke("HideMessage");
		Invoke("HideMessage", 3f);
	}

	void HideMessage() {
		messageText.enabled = false;
	}

	[PunRPC]
	public void SetSqueezerFlag(bool isPlayer, bool isBanker) {
		isPlayerSqueezer = isPlayer;
		isBankerSqueezer = isBanker;
	}

	// ディールの終わりに着いたことを伝える（マスターが全員の到着を見てfalseで次へ進める）
	[PunRPC]
	public void SetIsDealPhaseFlag(bool flag, int state) {
		isDealPhase = flag;
		dealState = state;
		// Only this client's own player object passes the state to the local DealControl. This
		// keeps the RPC copies for other seated players from moving this client's deal.
		if (!flag && photonView.isMine) {
			GameObject.Find("GameControler").GetComponent<DealControl>().dealState = state;
		}
	}
}
