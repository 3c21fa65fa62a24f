/*
 * Runs one networked baccarat table through Photon, keeping the local player's stakes in
 * userScripts[0].betTable and chips in holdMoney. Update drives a state machine. In BET, the chip
 * and button handlers move money into the five bet areas and log each step in preBetTableOne for
 * undo, while ReStack redraws the chips and pushes the stakes to other clients. When the timer
 * runs out or every seat has confirmed, EndBetStartDeal saves the stakes as the previous bet and
 * hands off to the deal. Once isDeal is false again, DEAL starts the JudgeResult coroutine, which
 * compares the two points, pays out through GetMoneyEffect, saves the result and clears the round,
 * and RESULT then reopens betting and refills the shoe when few cards remain.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Derives from Photon.MonoBehaviour, which supplies the photonView used for table-wide RPCs here;
/// per-seat RPCs go through each NetworkPlayer's own photonView instead.
/// </summary>
public class BaccaratControl : Photon.MonoBehaviour {

	/// <summary>
	/// BET, DEAL, RESULT and back to BET is the loop set in this class; WATCH is entered when the
	/// local player confirms or passes, and Update also reacts to WAIT and SHOW.
	/// </summary>
	public enum GameState {
		WAIT, WATCH, BET, DEAL, SHOW, RESULT
	}

	/// <summary>
	/// Cards left in the shoe. defTotalCards keeps the starting value taken in Start, and
	/// totalCards equal to defTotalCards marks a fresh shoe that needs a card cut before any bet.
	/// </summary>
	public int totalCards; //トランプの枚数
	[HideInInspector]
	public int defTotalCards;
	/// <summary>
	/// When totalCards falls below this after a round, RESULT refills the shoe, clears the board
	/// and replaces the card cut controller.
	/// </summary>
	public int finCardNum = 30; //最終カード枚数(たぶん途中で値が変わっちゃうかも)
	public Image speedImage;
	public GameObject SqueezeOpenTimer;
	public Sprite[] speedImages;
	/// <summary>
	/// Seat scripts. Index 0 is the seat every handler here edits as the local player; null slots
	/// are skipped by the loops that walk all seats.
	/// </summary>
	public NetworkPlayer[] userScripts; //ユーザーの数字を格納
	[HideInInspector]
	public float dealTimer; //ゲーム開始までの時間
	/// <summary>
	/// Bet window lengths in seconds for room speeds 1, 2 and 3; Start copies one of them into
	/// betLimitTime.
	/// </summary>
	public float LowSpeedTime = 15f;
	public float MiddleSpeedTime = 10f;
	public float HighSpeedTime = 5f;
	/// <summary>
	/// Squeeze reveal lengths for the same three speeds; SHOW drains SqueezeOpenTimer over the
	/// chosen one.
	/// </summary>
	public float squeezeTimeLow = 10f;
	public float squeezeTimeMiddle = 7.5f;
	public float squeezeTimeHigh = 5f;


	public GameObject ButtonCanvas; //ボタンCanvas
	public GameObject draggableCoin; //Dragable ベット用コインのgameobject
	public Canvas CoinCanvas; //ベット用コインcanvas
	public Canvas MessageCanvas; //Message用コインcanvas

	public GameObject messageBG; //メッセージのリストの背景用のゲームオブジェクト
	public GameObject messageBtns; //メッセージのリスト用のゲームオブジェクト

	/// <summary>
	/// Percent chances used by ResultSelect: loseRate for the side with the bigger local stake
	/// getting its lose flag, winRate for the other side getting its win flag.
	/// </summary>
	public float winRate = 5f;
	public float loseRate = 1f;


	/// <summary>
	/// Running change to the local chips within one round: bets subtract from it, clears and undos
	/// add back, and RESULT sets it to 0.
	/// </summary>
	public long nowTurnMoney; //一回のベットでいくらつかったか。左右ボタンのテキストコントロールに使用

	public GameObject leftBtnText; //一回前に戻すときの
	public GameObject rightBtnText; // Betするときの


	//ベット用のコインを格納しておく整数変数
	[HideInInspector]
	public int betCoin;

	public GameObject BetSideSign; //ベットタイムのときに

	//バンカー、プレイヤーの画像を入れる変数　12/25
	public Transform BankerImg;
	public Transform PlayerImg;

	//真ん中に出てくるバンカー、プレイヤー画像
	public GameObject CenterMarkerP;
	public GameObject CenterMarkerB;


	//プレイヤーとバンカーの画像の初期位置用
	private Vector3 bankerImgDef;
	private Vector3 playerImgDef;


	//ゲームの遷移
	[HideInInspector]
	public GameState state;

	/*
	 * true is dealing card;
	 * false is end deal
	 */
	[HideInInspector]
	public bool isDeal;
	
	/*
	 * isDeal = false && isReadyDeal = true -> stop stack chips
	 */
	[HideInInspector]
	public bool isReadyDeal;

	/// <summary>
	/// Filled by JudgeResult and GetMoneyEffect, then written to JSON and, on the master client,
	/// saved to the server.
	/// </summary>
	[HideInInspector]
	public GameResult gameResult;

	//ナチュラルかどうか
	[HideInInspector]
	public bool isPlayerNatural;
	[HideInInspector]
	public bool isBankerNatural;


	public GameObject leftSlideObj;
	public GameObject rightSlideObj;


	//派手に光るエフェクト
	public GameObject firework;

	//ゲーム内容に応じてテーブルが光るエフェクト
	public Texture[] tableBlinkImages;

	public CardCutController CardCutCont;

	//ゲーム音声用のスピーカー
	public AudioSource voiceSource;

	public Sprite[] winnerMarkers;

	/// <summary>
	/// Static switch read by GetMoneyEffect: when set, a Banker win on a point of 6 pays half the
	/// stake instead of 0.95 times it.
	/// </summary>
	public static bool isBanker6Rule;


	/// <summary>
	/// Counter kept on the master client; each SetSqueezeNumMaster call hands out the next number,
	/// and JudgeResult sets it back to 0 after every round.
	/// </summary>
	public int squeezeNumMaster;

	/// <summary>
	/// Player and Banker stakes as of the last ReStack, used to spot a side going from 0 to a
	/// positive stake.
	/// </summary>
	private long beforeStockChipPlayer;  //前のプレイヤーの掛け金
	private long beforeStockChipBanker;  //前のバンカーの掛け金

	public DraggableReBet[] dragRebets;

	/// <summary>
	/// When true, JudgeResult and GetMoneyEffect skip their waits, sounds and voice lines but still
	/// pay out and save.
	/// </summary>
	public bool isNoThereRoom;

	public int gameCount;
	public float betLimitTime = 20f;

	/// <summary>
	/// Stakes of the last dealt round, keyed by the five area names; RecordPreBet fills it, and the
	/// same-bet, double and max buttons read it.
	/// </summary>
	public Dictionary<string, long> preBetTable = new Dictionary<string, long>();
	/// <summary>
	/// Undo log for the current round in order of placement; LeftBackBtn pops from its end, and
	/// confirming, passing or clearing empties it.
	/// </summary>
	public List<BetLog> preBetTableOne = new List<BetLog>();


	// 呼び出し用のコンポーネント群
	private TableControl tableControl;
	private DealControl dealControl;
	private DataToJson jsonData;
	private Board scoreBoard;

	/// <summary>
	/// Keeps JudgeResult from running twice and holds RESULT in Update until that coroutine
	/// finishes.
	/// </summary>
	private bool isJudge;

	/// <summary>
	/// Room speed 1, 2 or 3, read from the room's custom properties in Start and also passed to
	/// ServerSave.
	/// </summary>
	private int gameSpeed = 1;
	private float squeezeTime = 10f;

	private long allPlayerBet;
	private long allBankerBet;

	private MeshRenderer tableBlink;

	private Transform tableObj;
	private Vector3 tableDefPosition;

	/// <summary>
	/// Stops the bet countdown in Update; EndBetStartDeal sets it, while Start and RESULT clear it.
	/// </summary>
	private bool paused = true;

	private Image bankerMarker;
	private Image playerMarker;
	private float bankerMarkerYsize = 0;
	private float playerMarkerYsize = 0;
	private int playerMarkerChangeFlg = 0;
	private int bankerMarkerChangeFlg = 0;


	/// <summary>
	/// Card cut handshake: isWaitCardCut makes the cutter choice happen once, isCardCutterIsMe says
	/// this client cuts, and isEndCardCut is set by the CardCutEnd RPC; EndBetStartDeal clears all
	/// three.
	/// </summary>
	private bool isWaitCardCut;
	private bool isCardCutterIsMe;
	private bool isEndCardCut;
	private GameObject cardCutOrigin;	//新しいシューでカットし直すための未使用のカードカット




	//左ボタンが押されたときの処理
	public void LeftBtn() {
		// In BET, the left button either clears the stakes or, with nothing bet in a room of two
		// or more, passes: it hides the betting controls and moves to WATCH with the timer at 0,
		// leaving Update to wait for the others. After the switch it always folds the left slide
		// button away and hides the score board.
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		var sumChip = userScripts [0].betTable ["Player"] + userScripts [0].betTable ["Banker"] + userScripts [0].betTable ["TIE"] + userScripts [0].betTable ["PP"] + userScripts [0].betTable ["BP"];
		switch (state) {
		case BaccaratControl.GameState.WAIT:
			break;
		case BaccaratControl.GameState.BET:
			if (sumChip > 0) {
				ClearBet ();
			} else {
				if (PhotonNetwork.room.playerCount > 1) {
					preBetTableOne.Clear();
					ButtonCanvas.GetComponent<Canvas>().enabled = false;
					draggableCoin.SetActive(false);
					CoinCanvas.enabled = false;
					MessageCanvas.enabled = true;
					StopCoroutine ("TimerSound");
					Debug.Log("パス");
					SetImageFillAmount(0, 0f);
					dealTimer = 0f;
					state = BaccaratControl.GameState.WATCH;
				}
			}
			break;
		}

		UpperBtnDown (leftSlideObj);
		leftSlideObj.SetActive (false);
		scoreBoard.HideBoard ();
	}

	//右ボタンが押されたときの処理
	public void RightBtn() {
		// With stakes on the table this confirms them: the seat is marked as having bet and the
		// state moves to WATCH, where Update deals once everyone is done. With no stakes but a
		// previous round's bet, it re-places that bet, logging one undo entry per area so
		// LeftBackBtn can take it back piece by piece.
		var sumChip = userScripts[0].betTable["Player"] + userScripts[0].betTable["Banker"] + userScripts[0].betTable["TIE"] + userScripts[0].betTable["PP"] + userScripts[0].betTable["BP"];
		switch (state) {
		case BaccaratControl.GameState.WAIT:
			break;
		case BaccaratControl.GameState.BET:
			if (sumChip > 0) { //ベットしているとき
				if (MenuUI.isSound) {
					SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
				}
			
				StopCoroutine("TimerSound");
				Debug.Log("bet");
				SetImageFillAmount(0, 0f);
				dealTimer = 0f;
				state = BaccaratControl.GameState.WATCH;
				ButtonCanvas.GetComponent<Canvas>().enabled = false;
				draggableCoin.SetActive(false);
				CoinCanvas.enabled = false;
				MessageCanvas.enabled = true;
				userScripts[0].isAlreadyBet = true;
				preBetTableOne.Clear();
			} else if (IsPreBet()) { //ベットしてないが、前のゲームでベットしていたとき
				var totalPre = preBetTable["Player"] + preBetTable["Banker"] + preBetTable["PP"] + preBetTable["BP"] + preBetTable["TIE"];
				// The whole previous bet must fit in holdMoney; if it does not, only a click sound
				// plays and nothing changes.
				if (totalPre <= userScripts[0].holdMoney) {
					userScripts[0].betTable["Player"] = preBetTable["Player"];
					userScripts[0].betTable["Banker"] = preBetTable["Banker"];
					userScripts[0].betTable["PP"] = preBetTable["PP"];
					userScripts[0].betTable["BP"] = preBetTable["BP"];
					userScripts[0].betTable["TIE"] = preBetTable["TIE"];
					ReStack();
					if (userScripts[0].betTable["Player"] > 0) {
						preBetTableOne.Add(new BetLog("Player", userScripts[0].betTable["Player"]));
					}
					if (userScripts[0].betTable["Banker"] > 0) {
						preBetTableOne.Add(new BetLog("Banker", userScripts[0].betTable["Banker"]));
					}
					if (userScripts[0].betTable["TIE"] > 0) {
						preBetTableOne.Add(new BetLog("TIE", userScripts[0].betTable["TIE"]));
					}
					if (userScripts[0].betTable["PP"] > 0) {
						preBetTableOne.Add(new BetLog("PP", userScripts[0].betTable["PP"]));
					}
					if (userScripts[0].betTable["BP"] > 0) {
						preBetTableOne.Add(new BetLog("BP", userScripts[0].betTable["BP"]));
					}
					// Money is taken once as a total, matching the per-area entries just logged,
					// which LeftBackBtn refunds one at a time.
					userScripts[0].holdMoney -= totalPre;
					nowTurnMoney -= totalPre;
					UpperBtnDown (leftSlideObj);
					leftSlideObj.SetActive (true);
					UpperBtnDown (rightSlideObj);
					rightSlideObj.SetActive (false);
					// Any area landing exactly on the table cap (TableControl.tens * TENS_FACTOR)
					// gets the same buzz and shake as a max bet in CoinBet.
					if (userScripts[0].betTable["Player"] == TableControl.tens * TableControl.TENS_FACTOR 
					    || userScripts[0].betTable["Banker"] == TableControl.tens * TableControl.TENS_FACTOR
					    || userScripts[0].betTable["PP"] == TableControl.tens * TableControl.TENS_FACTOR
					    || userScripts[0].betTable["BP"] == TableControl.tens * TableControl.TENS_FACTOR
					    || userScripts[0].betTable["TIE"] == TableControl.tens * TableControl.TENS_FACTOR) {
						if (MenuUI.isSound) {
							SoundControl.ButtonSE.PlayOneShot(SoundControl.JudgeSE.clip);
						}
						if (MenuUI.isVib) {
							Handheld.Vibrate();
						}
						StartCoroutine("TableShake");
					} else {
						if (MenuUI.isSound) {
							SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
						}
					}
				} else { //ベット額がオーバーしてるとき
					if (MenuUI.isSound) {
						SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
					}
				}
			} else { //ベットしてもいないし、前のゲームでもベットしていないとき
				if (MenuUI.isSound) {
					SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
				}
			}
			break;
		}
		scoreBoard.HideBoard ();
	}


	//ボタンを動かす
	public void UpperBtn(RectTransform myTransform) {
		// Toggles a slide button: a z angle of 91 or less counts as closed, so the parent's legacy
		// animation plays forward, the arrow turns to 270 and the button canvas goes to sorting
		// order 2; otherwise the clip plays backward from its end, the arrow returns to 90 and the
		// order drops to 0.
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		scoreBoard.HideBoard ();
		var animObj = myTransform.parent.animation;
		if (myTransform.localEulerAngles.z <= 91f) {
			animObj[animObj.clip.name].time = 0;
			animObj[animObj.clip.name].speed = 1;
			animObj.Play();
			myTransform.localEulerAngles = new Vector3(0f, 0f, 270f);
			ButtonCanvas.GetComponent<Canvas>().sortingOrder = 2;
		} else {
			animObj[animObj.clip.name].time = animObj.clip.length;
			animObj[animObj.clip.name].speed = -1;
			animObj.Play();
			myTransform.localEulerAngles = new Vector3(0f, 0f, 90f);
			ButtonCanvas.GetComponent<Canvas>().sortingOrder = 0;
		}
	}
	
	//ボタンを動かす
	private void UpperBtnDown(GameObject slideObj) {
		// Forces a slide button into its closed pose (arrow at 90, slide at its local origin)
		// without animation, so the next UpperBtn call opens it again.
		var upperRect = slideObj.transform.Find("UpperButton").GetComponent<RectTransform>();
		upperRect.localEulerAngles = new Vector3(0f, 0f, 90f);
		slideObj.transform.localPosition = Vector3.zero;
	}
	
	//プレイヤーとバンカーのベットが入れ替わる処理
	public void LeftOppositeBtn() {
		// Swaps the Player and Banker stakes, then logs ExchangeP and ExchangeB with the new
		// values so LeftBackBtn can undo the swap as one step. For example Player 500, Banker 0
		// becomes Player 0, Banker 500 with entries ExchangeP 0 and ExchangeB 500.
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		var buf = userScripts[0].betTable["Player"];
		userScripts[0].betTable["Player"] = userScripts[0].betTable["Banker"];
		userScripts[0].betTable["Banker"] = buf;
		preBetTableOne.Add(new BetLog("ExchangeP", userScripts[0].betTable["Player"]));
		preBetTableOne.Add(new BetLog("ExchangeB", userScripts[0].betTable["Banker"]));
		ReStack ();
	}

	/// <summary>
	/// Undoes the newest entry of preBetTableOne and redraws the chips; once the log is empty it
	/// restores the idle labels and slide buttons and unmarks the local seat as having bet.
	/// </summary>
	public void LeftBackBtn() {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		
		Debug.Log("preBetTableOne.Count " + preBetTableOne.Count);
		if (preBetTableOne.Count > 0) {
			var lastIndex = preBetTableOne.Count - 1;
			var log = preBetTableOne[lastIndex];
			Debug.Log("preBetTableOne.log " + log.name + " " + log.number);
			// A swap is undone from its pair: the ExchangeB value is the old Player stake and the
			// ExchangeP value before it is the old Banker stake. With the log ExchangeP 0,
			// ExchangeB 500, Player goes back to 500, Banker to 0, and both entries are removed.
			if (log.name == "ExchangeB") {
				userScripts[0].betTable["Player"] = log.number;
				preBetTableOne.RemoveAt(lastIndex);
				userScripts[0].betTable["Banker"] = preBetTableOne[lastIndex - 1].number;
				preBetTableOne.RemoveAt(lastIndex - 1);
			} else if (log.name == "Exchange") {
				preBetTableOne.RemoveAt(lastIndex);
				userScripts[0].betTable[preBetTableOne[lastIndex - 1].name] -= preBetTableOne[lastIndex - 1].number;
				userScripts[0].betTable[preBetTableOne[lastIndex - 2].name] += preBetTableOne[lastIndex - 1].number;
				preBetTableOne.RemoveAt(lastIndex - 1);
				preBetTableOne.RemoveAt(lastIndex - 2);
			} else {
				// A plain bet entry is taken off its area and returned to both holdMoney and
				// nowTurnMoney.
				userScripts[0].betTable[log.name] -= log.number;
				userScripts[0].holdMoney += log.number;
				nowTurnMoney += log.number;
				preBetTableOne.RemoveAt(lastIndex);
			}
			ReStack ();
		}
		if (preBetTableOne.Count == 0) {
			if (PhotonNetwork.room.playerCount == 1) {
				leftBtnText.GetComponent<Text>().text = LanguageController.Read("clearBtn");
			} else {
				leftBtnText.GetComponent<Text>().text = LanguageController.Read("passBtn");
			}
			UpperBtnDown (leftSlideObj);
			leftSlideObj.SetActive (false);
			if (IsPreBet ()) {
				rightBtnText.GetComponent<Text>().text = LanguageController.Read("sameBetBtn");
				UpperBtnDown (rightSlideObj);
				rightSlideObj.SetActive (true);
			}
			userScripts[0].isAlreadyBet = false;
		}
	}

	/// <summary>
	/// Puts the table cap on every area that had a stake in the previous round, as far as holdMoney
	/// allows, then shows the deal and clear buttons if anything was placed. The sound and shake
	/// depend on the stored credits exceeding the cap, not on what was placed.
	/// </summary>
	public void RightMaxBtn() {
		if (MenuUI.isSound) {
			if (DBuser.GetCreditsAll() > TableControl.tens * TableControl.TENS_FACTOR) {
				SoundControl.ButtonSE.PlayOneShot(SoundControl.JudgeSE.clip);
				if (MenuUI.isVib) {
					Handheld.Vibrate();
				}
				StartCoroutine("TableShake");
			} else {
				SoundControl.ButtonSE.PlayOneShot(SoundControl.TimerSE.clip);
			}
		}
		var useMoney = 0L;
		useMoney = useMoney + RightMaxBtnCal("Player");
		useMoney = useMoney + RightMaxBtnCal("Banker");
		useMoney = useMoney + RightMaxBtnCal ("TIE");
		useMoney = useMoney + RightMaxBtnCal ("PP");
		useMoney = useMoney + RightMaxBtnCal ("BP");
		ReStack();
		nowTurnMoney = nowTurnMoney - useMoney;
		if (useMoney > 0) {
			rightBtnText.GetComponent<Text>().text = LanguageController.Read("dealBtn");
			leftBtnText.GetComponent<Text>().text = LanguageController.Read("clearBtn");
			UpperBtnDown (rightSlideObj);
			rightSlideObj.SetActive (true);
			UpperBtnDown (leftSlideObj);
			leftSlideObj.SetActive (true);
		}
	}

	/// <summary>
	/// Returns what it took so RightMaxBtn can reduce nowTurnMoney; 0 means the area had no
	/// previous stake or the cap was not affordable, and then the area is left as it was.
	/// </summary>
	private long RightMaxBtnCal(string targetName) {
		long money = TableControl.tens * TableControl.TENS_FACTOR;
		if (preBetTable[targetName] > 0 && money <= userScripts[0].holdMoney) {
			userScripts[0].betTable[targetName] = money;
			userScripts[0].holdMoney = userScripts[0].holdMoney - money;
			preBetTableOne.Add(new BetLog(targetName, money));
		} else {
			money = 0;
		}
		return money;
	}

	//掛け金がオーバーした時に振動させる
	public IEnumerator TableShake() {
		// Nudges the table down 0.1 units and back over about 0.2 seconds; snapping to
		// tableDefPosition at both ends keeps overlapping shakes from drifting the table.
		tableObj.position = tableDefPosition;
		iTween.MoveAdd(tableObj.gameObject, Vector3.up * -0.1f, 0.1f);
		yield return new WaitForSeconds(0.1f);
		iTween.MoveAdd(tableObj.gameObject, Vector3.up * 0.1f, 0.1f);
		yield return new WaitForSeconds(0.1f);
		tableObj.position = tableDefPosition;
	}
	
	/// <summary>
	/// Re-places the previous round's bet at twice its size, each area capped and skipped if
	/// unaffordable, then deducts the sum of all stakes now on the table from nowTurnMoney.
	/// </summary>
	public void RightDubbleBtn() {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}

		RightDubbleBtnCal ("Player");
		RightDubbleBtnCal ("Banker");
		RightDubbleBtnCal ("TIE");
		RightDubbleBtnCal ("PP");
		RightDubbleBtnCal ("BP");
		ReStack ();

		var useMoney = userScripts [0].betTable ["Player"] + userScripts [0].betTable ["Banker"] + userScripts [0].betTable ["TIE"] + userScripts [0].betTable ["PP"] + userScripts [0].betTable ["BP"];
		nowTurnMoney = nowTurnMoney - useMoney;
		if (useMoney > 0) {
			rightBtnText.GetComponent<Text>().text = LanguageController.Read("dealBtn");
			leftBtnText.GetComponent<Text>().text = LanguageController.Read("clearBtn");
			UpperBtnDown (rightSlideObj);
			rightSlideObj.SetActive (true);
			UpperBtnDown (leftSlideObj);
			leftSlideObj.SetActive (true);
		}
	}

	/// <summary>
	/// A previous stake of 3000 becomes 6000, or the cap if that is lower; when affordable the
	/// area's stake is replaced with this value, not added to.
	/// </summary>
	private void RightDubbleBtnCal(string targetName) {
		var money = preBetTable [targetName] * 2L;
		money = (long)Mathf.Clamp (money, 0, (TableControl.tens * TableControl.TENS_FACTOR));
		if (money <= userScripts [0].holdMoney) {
			userScripts [0].holdMoney = userScripts [0].holdMoney - money;
			userScripts [0].betTable [targetName] = money;
			preBetTableOne.Add(new BetLog(targetName, money));
		}
	}

	/// <summary>
	/// Sends the timer fill to every client through the local seat's SetTimerAmount RPC; being
	/// buffered, it also reaches players who join later. The value is sent whatever id is passed.
	/// </summary>
	private void SetImageFillAmount(int id, float num) { //タイマーの表示
		for (int i = 0; i < userScripts.Length; i++) {
			if (id == -1 || id == i) {
				if (num == 0f || num == 1f) {
					if (userScripts [i] != null) {
					}
				}
			}
		}
		userScripts [0].photonView.RPC ("SetTimerAmount", PhotonTargets.AllBuffered, num);
	}
	
	/// <summary>
	/// Shorthand for all seats, id -1.
	/// </summary>
	private void SetImageFillAmount(float num) { //タイマーの表示
		SetImageFillAmount (-1, num);
	}

	//所持金をリセットする
	public void UserMoneyReset() {
		// Sets the local chips to 100000 and adds the same amount to the stored credits through
		// DBuser.
		userScripts[0].holdMoney = 100000L;
		DBuser.AddChips(null, 100000L, true);
		Debug.Log("所持金リセット");
	}

	/// <summary>
	/// Deletes every PlayerPrefs key for this app.
	/// </summary>
	public void PlayerPrefsReset() {
		PlayerPrefs.DeleteAll();
	}

	
	//下の方のボタンが押されたら、全てのコインをしまう
	public void ClearBet(){
		// Returns all five stakes to holdMoney and nowTurnMoney, zeroes the table, which also
		// redraws and syncs through ReStack, and empties the undo log. It offers same-bet again
		// when a previous bet exists, and in a room with others the left button reads pass again.
		var sumChip = userScripts[0].betTable["Player"] + userScripts[0].betTable["Banker"] + userScripts[0].betTable["TIE"] + userScripts[0].betTable["PP"] + userScripts[0].betTable["BP"];
		userScripts[0].holdMoney += sumChip;
		nowTurnMoney = nowTurnMoney + sumChip;
		InitBetTable ();
		if (IsPreBet ()) {
			rightBtnText.GetComponent<Text>().text = LanguageController.Read("sameBetBtn");
			UpperBtnDown (rightSlideObj);
			rightSlideObj.SetActive (true);
		}
		userScripts[0].isAlreadyBet = false;
		preBetTableOne.Clear();
		if (PhotonNetwork.room.playerCount != 1) {
			leftBtnText.GetComponent<Text>().text = LanguageController.Read("passBtn");
		}
	}

	//Playerにベットさせたときの処理
	public void InitPlayerBetTable () {
		// Each of these zeroes one area without refunding holdMoney or calling ReStack, so the
		// chips shown stay until the next redraw.
		userScripts[0].betTable["Player"] = 0L;
	}
	//Bankerにベットさせたときの処理
	public void InitBankerBetTable () {
		userScripts[0].betTable["Banker"] = 0L;
	}
	//TIEにベットさせたときの処理
	public void InitTIEBetTable () {
		userScripts[0].betTable["TIE"] = 0L;
	}
	public void InitPPBetTable () {
		userScripts[0].betTable["PP"] = 0L;
	}
	public void InitBPBetTable () {
		userScripts[0].betTable["BP"] = 0L;
	}

	//ベット終了後のゲームを始める際の条件式
	private bool IsBet () {
		// True when every occupied seat has isAlreadyBet set; an array holding only nulls also
		// gives true.
		var judge = true;
		for (int i = 0; i < userScripts.Length; i++) {
			if (userScripts[i] != null) {
				if (!userScripts[i].isAlreadyBet) {
					judge = false;
					break;
				}
			}
		}
		return judge;
	}
	
	/// <summary>
	/// True as soon as one occupied seat has confirmed or has any stake; Update deals only when
	/// this holds and otherwise restarts the bet timer.
	/// </summary>
	private bool IsSomeoneBet () {
		var judge = false;
		for (int i = 0; i < userScripts.Length; i++) {
			if (userScripts[i] != null) {
				var sumChip = userScripts[i].betTable["Player"] + userScripts[i].betTable["Banker"] + userScripts[i].betTable["TIE"] + userScripts[i].betTable["PP"] + userScripts[i].betTable["BP"];
				if (userScripts[i].isAlreadyBet || sumChip > 0) {
					judge = true;
					break;
				}
			}
		}
		return judge;
	}

	/// <summary>
	/// True when any area held a stake in the last dealt round; decides whether the right button
	/// offers same-bet.
	/// </summary>
	private bool IsPreBet () {
		if (preBetTable["Player"] != 0 || preBetTable["Banker"] != 0 || preBetTable["TIE"] != 0 || preBetTable["PP"] != 0 || preBetTable["BP"] != 0) {
			return true;
		} else {
			return false;
		}
	}

	//下のコイン部分から数字を変数に入れる用の処理
	public void SetCoin(int coin) {
		// Picks the chip value used by later CoinBet drops; no money moves here.
		scoreBoard.HideBoard ();
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		betCoin = coin;
	}

	//Dragableに付ける
	public void CoinBet(GameObject betArea) {
		// Bets only in BET, only once more than two cards have left the shoe (the card cut and the
		// next deal happen without bets in Update), and only when holdMoney covers one chip.
		// Player and Banker exclude each other: dropping on one while the other holds a stake
		// changes nothing.
		if (state == BaccaratControl.GameState.BET && totalCards != defTotalCards && 
		    totalCards < defTotalCards - 2 && userScripts[0].holdMoney >= betCoin) {
			bool isMaxBet = false;
			switch (betArea.tag) {
			case "Player" :
				if (userScripts[0].betTable["Banker"] == 0){ //もしバンカーにベットされていなかったなら
					isMaxBet = TransferMoney("Player");
				}
				break;
			case "Banker" :
				if (userScripts[0].betTable["Player"] == 0){ //プレイヤーにベットされていない場合
					isMaxBet = TransferMoney("Banker");
				}
				break;
			case "TIE" :
				isMaxBet = TransferMoney("TIE");
				break;
			case "PP" :
				isMaxBet = TransferMoney("PP");
				break;
			case "BP" :
				isMaxBet = TransferMoney("BP");
				break;
			}
			// Returns before the sound and redraw, so a refused Player or Banker drop gives no
			// feedback.
			if (betArea.tag == "Player" && userScripts[0].betTable["Banker"] != 0) { //プレイヤーベットは、バンカーベットが０以外の場合処理を中断
				return;
			} else if (betArea.tag == "Banker" && userScripts[0].betTable["Player"] != 0) { //バンカーベットはプレイヤーベットが０以外の場合処理を中断
				return;
			}

			// isMaxBet is true only when the drop lands exactly on the cap; a drop that would pass
			// the cap is refused by TransferMoney and gets the plain click.
			if (isMaxBet) {
				if (MenuUI.isSound) {
					SoundControl.ButtonSE.PlayOneShot(SoundControl.JudgeSE.clip);
				}
				if (MenuUI.isVib) {
					Handheld.Vibrate ();
				}
				StartCoroutine("TableShake");
			} else {
				if (MenuUI.isSound) {
					SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
				}
			}
			ReStack ();
			leftBtnText.GetComponent<Text>().text = LanguageController.Read("clearBtn");
			UpperBtnDown (leftSlideObj);
			leftSlideObj.SetActive (true);
			UpperBtnDown (rightSlideObj);
			rightSlideObj.SetActive (false);
		}
	}
	
	/// <summary>
	/// Adds one betCoin to an area unless that would pass the cap, and returns whether the area now
	/// sits exactly at the cap. With a cap of 10000 and betCoin 1000, a stake of 9000 becomes 10000
	/// and returns true, while 9500 returns false and stays at 9500.
	/// </summary>
	private bool TransferMoney (string targetName) {
		var total = userScripts[0].betTable[targetName] + betCoin;
		if (total > TableControl.tens * TableControl.TENS_FACTOR) {
			return false;
		} else {
			userScripts[0].betTable[targetName] += betCoin;
			userScripts[0].holdMoney = userScripts[0].holdMoney - betCoin;
			nowTurnMoney -= betCoin;
			preBetTableOne.Add(new BetLog(targetName, betCoin));
			return total == (TableControl.tens * TableControl.TENS_FACTOR);
		}
	}

	//チップを積み上げる処理
	public void ReStack(){
		// Redraws the five chip stacks from the local stakes, updates the local squeeze order
		// number, then sends the stakes to the other clients as a buffered SetBetTable RPC.
		tableControl.StackCoins (GameObject.FindWithTag ("Player"), userScripts [0].betTable ["Player"]); //tableControl.StackCoinsはPlayerに置いているスクリプト。
		
		//バンカーベット的なものを入れる
		tableControl.StackCoins (GameObject.FindWithTag ("Banker"), userScripts [0].betTable ["Banker"]);
		tableControl.StackCoins (GameObject.FindWithTag ("PP"), userScripts [0].betTable ["PP"]);
		tableControl.StackCoins (GameObject.FindWithTag ("BP"), userScripts [0].betTable ["BP"]);
		//TIEベット的なものを入れる
		tableControl.StackCoins (GameObject.FindWithTag ("TIE"), userScripts [0].betTable ["TIE"]);
		
		// The local seat needs a new squeeze number when it has none, when it has no Player or
		// Banker stake, or when either side just went from 0 to a positive stake since the last
		// redraw. With a stake it asks the master for the next number, so earlier bettors get
		// lower numbers; with none it broadcasts 0.
		var nullPlayer = userScripts[0].betTable ["Player"] == 0 && userScripts [0].betTable ["Banker"] == 0;
		var isBeforeNull = (beforeStockChipPlayer == 0 && userScripts[0].betTable ["Player"] > 0) || (beforeStockChipBanker == 0 && userScripts[0].betTable ["Banker"] > 0);
		if (userScripts [0].squeezeNum == 0 || nullPlayer || isBeforeNull) {
			if (userScripts [0].betTable ["Player"] > 0 || userScripts [0].betTable ["Banker"] > 0) {
				photonView.RPC ("SetSqueezeNumMaster", PhotonTargets.MasterClient, userScripts [0].photonView.ownerId);
			} else {
				if (nullPlayer) {
					userScripts [0].photonView.RPC ("SetSqueezeNum", PhotonTargets.AllBuffered, 0);
				}
			}
		}
		
		beforeStockChipPlayer = userScripts[0].betTable ["Player"]; //今表示しているコインとの違いを把握する
		beforeStockChipBanker = userScripts[0].betTable ["Banker"];
		
		userScripts[0].photonView.RPC("SetBetTable", PhotonTargets.OthersBuffered, userScripts [0].betTable ["Player"], userScripts [0].betTable ["Banker"], userScripts [0].betTable ["TIE"], userScripts [0].betTable ["PP"], userScripts [0].betTable ["BP"]);
	}

	/// <summary>
	/// Runs on the master client: finds the seat owned by ownerId, gives it the next counter value
	/// and broadcasts it buffered. The first two seats to ask in a round get 1 and 2; an unknown
	/// ownerId returns without using a number.
	/// </summary>
	[PunRPC]
	public void SetSqueezeNumMaster(int ownerId) {
		NetworkPlayer networkPlayer = null;
		foreach (var item in userScripts) {
			if (item != null && item.photonView.ownerId == ownerId) {
				networkPlayer = item;
				break;
			}
		}
		if (networkPlayer == null) {
			return;
		}
		squeezeNumMaster++;
		networkPlayer.photonView.RPC("SetSqueezeNum", PhotonTargets.AllBuffered, squeezeNumMaster);
	}

	//下の方のボタンが押されたときや、次のゲームに移るときに初期化するための処理
	private void InitBetTable () {
		// Rebuilds the table with all five keys at 0 rather than zeroing values, so a missing key
		// comes back too, then redraws and syncs through ReStack. The five keys must exist before
		// anything sums betTable.
		userScripts[0].betTable.Clear();
		userScripts[0].betTable.Add("Player", 0);
		userScripts[0].betTable.Add("Banker", 0);
		userScripts[0].betTable.Add("TIE", 0);
		userScripts[0].betTable.Add("PP", 0);
		userScripts[0].betTable.Add("BP", 0);
		ReStack();
	}

	/// <summary>
	/// Same five keys for the previous-bet table; Start calls it before any button can read
	/// preBetTable.
	/// </summary>
	private void InitPreBetTable() {
		preBetTable.Clear ();
		preBetTable.Add ("Player", 0);
		preBetTable.Add ("Banker", 0);
		preBetTable.Add ("TIE", 0);
		preBetTable.Add ("PP", 0);
		preBetTable.Add ("BP", 0);
	}

	//直前の配当
	private void RecordPreBet() {
		// Copies the current stakes as the previous bet. EndBetStartDeal calls it before
		// JudgeResult clears betTable, so same-bet, double and max refer to the round just dealt;
		// a round with no local stake leaves every entry 0 and IsPreBet false.
		preBetTable.Clear ();
		preBetTable.Add("Player", userScripts[0].betTable["Player"]);
		preBetTable.Add("Banker", userScripts[0].betTable["Banker"]);
		preBetTable.Add("TIE", userScripts[0].betTable["TIE"]);
		preBetTable.Add("PP", userScripts[0].betTable["PP"]);
		preBetTable.Add("BP", userScripts[0].betTable["BP"]);
	}


	//ゲーム終了時に再度ゲームを開始できる用に初期化する処理
	private void InitDeal() {
		// Destroys whichever of the six dealt card objects exist, zeroes both points and the
		// natural flags, and unmarks the local bet, ready for the next deal.
		if (dealControl.p1Card != null) {
			Destroy(dealControl.p1Card);
		}
		if (dealControl.p2Card != null) {
			Destroy(dealControl.p2Card);
		}
		if (dealControl.p3Card != null) {
			Destroy(dealControl.p3Card);
		}
		if (dealControl.b1Card != null) {
			Destroy(dealControl.b1Card);
		}
		if (dealControl.b2Card != null) {
			Destroy(dealControl.b2Card);
		}
		if (dealControl.b3Card != null) {
			Destroy(dealControl.b3Card);
		}

		dealControl.playerPoint = 0;
		dealControl.bankerPoint = 0;

		isPlayerNatural = false;
		isBankerNatural = false;
		userScripts[0].isAlreadyBet = false;
	}
	

	//ゲームの結果の処理
	private IEnumerator JudgeResult() {
		// Settles one round. isJudge makes a second start do nothing and stays true until the end,
		// which is what RESULT in Update waits for. The steps run in order: announce, compare
		// points, pay, save, then reset the table, the squeeze markers and the win effects.
		if (!isJudge) {
			isJudge = true;
			gameObject.GetPhotonView ().RPC ("SqueezeOpen", PhotonTargets.Others, null);
			Debug.Log ("結果発表！");
			
			// Experience earned is the total staked divided by 100, rounded down: 2550 in chips
			// gives 25.
			long totalCoin = 
				userScripts[0].betTable ["Player"]
					+ userScripts[0].betTable ["Banker"]
					+ userScripts[0].betTable ["TIE"]
					+ userScripts[0].betTable ["PP"]
					+ userScripts[0].betTable ["BP"];
			totalCoin = Mathf.FloorToInt (totalCoin / 100f);
			DBuser.AddExp (null, totalCoin);
			gameResult.restCards = totalCards;
			if (!isNoThereRoom) {
				if (MenuUI.isSound) {
					SoundControl.JudgeSE.PlayOneShot (SoundControl.JudgeSE.clip);
				}
				yield return new WaitForSeconds (0.5f);
				if (MenuUI.isVoice) {
					voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_player"));
					yield return new WaitForSeconds (0.8f);
					voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_" + (dealControl.playerPoint % 10) + ""));
					yield return new WaitForSeconds (1f);
					voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_banker"));
					yield return new WaitForSeconds (1f);
					voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_" + (dealControl.bankerPoint % 10) + ""));
					yield return new WaitForSeconds (1f);
				}
				if (isPlayerNatural || isBankerNatural) {
					if (MenuUI.isVoice) {
						voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_natural"));
					}
				}
				if (isPlayerNatural) {
					if (MenuUI.isSound) {
						SoundControl.NaturalSE.PlayOneShot (SoundControl.NaturalSE.clip);
					}
					if (MenuUI.isVib) {
						Handheld.Vibrate ();
					}
					GameObject.Find ("P_Natural_tex").GetComponent<Text> ().enabled = true;
					yield return new WaitForSeconds (1f);
					GameObject.Find ("P_Natural_tex").GetComponent<Text> ().enabled = false;	
				}
				if (isBankerNatural) {
					if (MenuUI.isSound) {
						SoundControl.NaturalSE.PlayOneShot (SoundControl.NaturalSE.clip);
					}
					if (MenuUI.isVib) {
						Handheld.Vibrate ();
					}
					GameObject.Find ("B_Natural_tex").GetComponent<Text> ().enabled = true;
					yield return new WaitForSeconds (1f);
					GameObject.Find ("B_Natural_tex").GetComponent<Text> ().enabled = false;	
				}
			}
			gameResult.isPlayerNatural = isPlayerNatural;
			gameResult.isBankerNatural = isBankerNatural;
			tableBlink.enabled = true;
			tableBlink.animation.Play();
			PlayerImg.gameObject.SetActive(false);
			BankerImg.gameObject.SetActive(false);
			// Only the last digit of each point counts: 15 against 8 compares 5 with 8, so Banker
			// wins.
			if ((dealControl.playerPoint % 10) > (dealControl.bankerPoint % 10)) {
				Debug.Log ("Playerの勝ち");
				tableBlink.material.mainTexture = tableBlinkImages[0];
				if (MenuUI.isVoice && !isNoThereRoom) {
					voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_playerWin"));
				}
				CenterMarkerP.SetActive (true);
				gameResult.winner = "Player";
				gameResult.winNum = dealControl.playerPoint % 10;
				gameResult.loseNum = dealControl.bankerPoint % 10;
				yield return StartCoroutine (GetMoneyEffect ("Player"));
			} else if ((dealControl.playerPoint % 10) < (dealControl.bankerPoint % 10)) {
				CenterMarkerB.SetActive (true);
				Debug.Log ("Bankerの勝ち");
				tableBlink.material.mainTexture = tableBlinkImages[1];
				if (MenuUI.isVoice && !isNoThereRoom) {
					voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_bankerWin"));
				}
				gameResult.winner = "Banker";
				gameResult.winNum = dealControl.bankerPoint % 10;
				gameResult.loseNum = dealControl.playerPoint % 10;
				// バンカーが勝った時のお金
				yield return StartCoroutine (GetMoneyEffect ("Banker"));
			} else if ((dealControl.playerPoint % 10) == (dealControl.bankerPoint % 10)) {
				Debug.Log ("TIE!");
				tableBlink.material.mainTexture = tableBlinkImages[2];
				if (MenuUI.isVoice && !isNoThereRoom) {
					voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_tie"));
				}
				gameResult.winner = "TIE";
				// On a tie both numbers are equal; winNum takes the Banker's and loseNum the
				// Player's.
				gameResult.winNum = dealControl.bankerPoint % 10;
				gameResult.loseNum = dealControl.playerPoint % 10;
				yield return StartCoroutine (GetMoneyEffect ("TIE"));
			}

			if (!isNoThereRoom) {
				yield return new WaitForSeconds (3f);
			}
			// Stakes are cleared only after GetMoneyEffect has read them for the payout.
			InitBetTable ();
			if (PhotonNetwork.isMasterClient) {
				gameResult.ServerSave (gameSpeed);
			}
			
			jsonData.writeResult (gameResult);
			jsonData.saveJson (); //.jsonファイルの書き込み
			if (!isNoThereRoom) {
				yield return new WaitForSeconds (0.5f);
			}
			// DealControl's dealState is set and its WaitTimer awaited before dealState returns to
			// 0; the lines below run only after that wait.
			dealControl.dealState = 21;
			yield return StartCoroutine (dealControl.WaitTimer (22));
			dealControl.dealState = 0;
			CenterMarkerP.SetActive (false);
			CenterMarkerB.SetActive (false);
			PlayerImg.position = playerImgDef;
			BankerImg.position = bankerImgDef;
			PlayerImg.gameObject.SetActive(true);
			BankerImg.gameObject.SetActive(true);
			// Clears squeeze ordering so the next round's first Player or Banker bettor starts
			// again from 1.
			squeezeNumMaster = 0;
			beforeStockChipPlayer = 0;
			beforeStockChipBanker = 0;
			playerSqueezeID = -1;
			bankerSqueezeID = -1;
			// The master clears the squeezer flags and squeeze numbers on every seat for all
			// clients, without buffering.
			if (PhotonNetwork.isMasterClient) {
				for (int i = 0; i < userScripts.Length; i++) {
					if (userScripts [i] != null) {
						userScripts [i].
							photonView.RPC ("SetSqueezerFlag", PhotonTargets.All, false, false);
						userScripts [i].
							photonView.RPC ("SetSqueezeNum", PhotonTargets.All, 0);
					}
				}
			}
			CheckSqueezeUser ();
			
			tableBlink.enabled = false;
			tableBlink.animation.Stop();
			for (int i = 0; i < userScripts.Length; i++) {
				if (userScripts [i] != null) {
					userScripts [i].winEffect.GetComponent <WinEffect> ().EndWinEffect ();
					userScripts [i].winEffect.GetComponent <WinEffect> ().EndLightWinEffect ();
				}
			}
			scoreBoard.ClearBoards();
			scoreBoard.CreateBoards();
			// Releases the RESULT state in Update to start the next round.
			isJudge = false;
		}
	}

	/// <summary>
	/// Lights and moves the win effect for every seat with a stake on the winning side, plays win
	/// or tie sounds for the local player, then credits the local payout to holdMoney, capped at
	/// SystemControl.MAX_CHIP. Only the local seat is paid here.
	/// </summary>
	private IEnumerator GetMoneyEffect(string winType) {
		bool isWin = false;
		long getChip = 0;
		
		if (!isNoThereRoom) {
			yield return new WaitForSeconds (0.5f);
		}
		var winnerIDs = new List<int>();
		for (int i = 0; i < userScripts.Length; i++) {
			if (userScripts [i] != null && userScripts [i].betTable[winType] > 0) {
				winnerIDs.Add (i);
				if (i == 0) {
					gameResult.myWin = true;
					isWin = true;
				}
			}
			// For the local seat with no stake on the winning side, isWin falls back to whether a
			// pair bet won, which can still trigger the win sound.
			if (i == 0 && userScripts [0].betTable [winType] == 0) {
				gameResult.myWin = false;
				isWin = dealControl.isPPWin || dealControl.isBPWin;
			}
		}

		foreach (var item in winnerIDs) {
			userScripts [item].winEffect.GetComponent<WinEffect> ().LightWinEffect ();
		}
		
		if (!isNoThereRoom) {
			if (isWin && MenuUI.isSound) {
				yield return new WaitForSeconds (1f);
				SoundControl.WinSE.PlayOneShot (SoundControl.WinSE.clip);
				yield return new WaitForSeconds (1f);
				SoundControl.GetMoneySE.PlayOneShot (SoundControl.GetMoneySE.clip);
			} else if (!isWin && MenuUI.isSound && winType == "TIE") {
				yield return new WaitForSeconds (1f);
				SoundControl.TieSE.PlayOneShot (SoundControl.TieSE.clip);
			}
		}

		foreach (var item in winnerIDs) {
			userScripts [item].winEffect.GetComponent<WinEffect> ().MoveWinEffect ();
		}
		
		// Payouts include the stake: Player 1000 returns 2000; Banker without the six rule returns
		// 1000 + 950 = 1950; with the rule, Banker winning on 6 returns 1500 and on any other
		// point 2000; TIE 100 returns 800.
		if (isWin) {
			getChip = 0;
			if (winType == "Player") { //プレイヤーの配当
				getChip = userScripts [0].betTable [winType] * 2;
			} else if (winType == "Banker") { //バンカーの配当
				if (isBanker6Rule) {
					//バンカー6ルール
					Debug.Log("バンカー6ルールです");
					if (dealControl.bankerPoint % 10 == 6) {
						Debug.Log("バンカーが6で勝ったので配当は半分");
						getChip = userScripts[0].betTable["Banker"] + System.Convert.ToInt64(userScripts[0].betTable["Banker"] * 0.5);
					} else {
						Debug.Log("バンカーが6以外で勝ったので配当は倍");
						getChip = userScripts[0].betTable["Banker"] + System.Convert.ToInt64(userScripts[0].betTable["Banker"] * 1);
					}
				} else {
					getChip = userScripts [0].betTable [winType] + System.Convert.ToInt64(userScripts [0].betTable [winType] * 0.95); 
				}
			} else if (winType == "TIE") { //ＴＩＥの倍率
				getChip = userScripts [0].betTable [winType] * 8;
			}
		}

		//タイになったら
		if (winType == "TIE") {
			// On a tie, Player and Banker stakes come back unchanged, so Player 500 with TIE 100
			// returns 500 + 800 = 1300.
			if (userScripts[0].betTable ["Player"] > 0) {
				getChip = getChip + userScripts [0].betTable ["Player"];
			}
			
			if (userScripts[0].betTable ["Banker"] > 0) {
				getChip = getChip + userScripts [0].betTable ["Banker"];
			}
		}
		
		userScripts[0].holdMoney = userScripts[0].holdMoney + getChip;
		if (userScripts[0].holdMoney > SystemControl.MAX_CHIP) {
			userScripts[0].holdMoney = SystemControl.MAX_CHIP;
		}
	}
	
	/// <summary>
	/// Sets DealControl's four outcome flags from the local stakes before dealing. The Player side
	/// is Player + PP and the Banker side is Banker + BP; equal sides leave every flag false. For
	/// the bigger side a first roll from 0 to 100 at or under loseRate sets its lose flag; failing
	/// that, a second roll at or under winRate sets the other side's win flag. With the defaults 1
	/// and 5 that is about 1%, then 5% of the remaining 99%.
	/// </summary>
	private void ResultSelect() {
		dealControl.playerWin = false;
		dealControl.playerLose = false;
		dealControl.bankerWin = false;
		dealControl.bankerLose = false;
		
		allPlayerBet = userScripts[0].betTable["Player"] + userScripts[0].betTable["PP"];
		allBankerBet = userScripts[0].betTable["Banker"] + userScripts[0].betTable["BP"];
		
		if (allPlayerBet > allBankerBet) {
			var random = Random.Range(0f, 100f);
			if (random <= loseRate) {
				dealControl.playerLose = true;
			} else {
				var random2 = Random.Range(0f, 100f);
				if (random2 <= winRate) {
					dealControl.bankerWin = true;
				}
			}
		} else if (allPlayerBet < allBankerBet) {
			var random = Random.Range(0f, 100f);
			if (random <= loseRate) {
				dealControl.bankerLose = true;
			} else {
				var random2 = Random.Range(0f, 100f);
				if (random2 <= winRate) {
					dealControl.playerWin = true;
				}
			}
		}
	}

	//スクイーズカード開示ボタンを押したら
	public void OpenBtn(){
		// Ends the squeeze early: empties the local squeeze timer and tells the other clients to
		// open through SqueezeOpen.
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SqueezeOpenTimer.GetComponent<Image>().fillAmount = 0;
		gameObject.GetPhotonView().RPC("SqueezeOpen", PhotonTargets.Others, null);
	}
	
	/// <summary>
	/// Stops before starting, since the coroutine is started by name and a second copy would tick
	/// twice.
	/// </summary>
	public void StartTimerSound() {
		StopCoroutine("TimerSound");
		StartCoroutine("TimerSound");
	}
	
	/// <summary>
	/// Ticks every 0.3 seconds while dealTimer is under 0.5, the second half of the bet window; it
	/// never ends on its own and is stopped by name from the handlers and Update.
	/// </summary>
	public IEnumerator TimerSound() {
		while (true) {
			yield return new WaitForSeconds(0.3f);
			if (MenuUI.isSound) {
				if (dealTimer < 0.5) {
					SoundControl.TimerSE.PlayOneShot(SoundControl.TimerSE.clip);
				}
			}
		}
	}
	
	/// <summary>
	/// Index of the chosen squeezer in the sorted list built by CheckSqueezeUser, or -1 for none.
	/// </summary>
	private int playerSqueezeID = -1;
	private int bankerSqueezeID = -1;
	/// <summary>
	/// Chooses which seat squeezes each side: the largest Player stake and the largest Banker
	/// stake, with ties going to the lower squeezeNum because seats are sorted by it first and only
	/// a strictly bigger stake replaces the current pick. It then sets isPlayerSqueezer and
	/// isBankerSqueezer and moves PlayerImg and BankerImg to the chosen seats' markers, or back to
	/// their start positions.
	/// </summary>
	private void CheckSqueezeUser()
	{
		var playerTarget = -1;
		long playerTargetAmount = 0;
		var bankerTarget = -1;
		long bankerTargetAmount = 0;

		if (playerSqueezeID != -1 && userScripts[playerSqueezeID] == null) {
			playerSqueezeID = -1;
		}

		if (bankerSqueezeID != -1 && userScripts[bankerSqueezeID] == null) {
			bankerSqueezeID = -1;
		}

		var no_null_userScripts = new List<NetworkPlayer>();
		for (int i = 0; i < userScripts.Length; i++) {
			if (userScripts[i] != null) {
				no_null_userScripts.Add(userScripts[i]);
			}
		}
		
		// A with squeezeNum 2 and B with 1 both stake 500 on Player; the sorted order is B, A, so
		// B keeps the Player squeeze.
		no_null_userScripts.Sort (delegate(NetworkPlayer a, NetworkPlayer b) {return a.squeezeNum - b.squeezeNum; });
		for (int i = 0; i < no_null_userScripts.Count; i++) {
			if (no_null_userScripts[i] != null && playerTargetAmount < no_null_userScripts[i].betTable["Player"]) {
				playerTargetAmount = no_null_userScripts[i].betTable["Player"];
				playerTarget = i;
			}
			
			if (no_null_userScripts[i] != null && bankerTargetAmount < no_null_userScripts[i].betTable["Banker"]) {
				bankerTargetAmount = no_null_userScripts[i].betTable["Banker"];
				bankerTarget = i;
			}
		}

		for (int i = 0; i < no_null_userScripts.Count; i++) {
			// With no Player stake anywhere every Player squeezer flag is cleared; otherwise
			// exactly the target seat gets it. Banker works the same way.
			if (playerTarget == -1) {
				if (no_null_userScripts[i] != null && no_null_userScripts[i].isPlayerSqueezer) {
					no_null_userScripts[i].isPlayerSqueezer = false;
				}
			}
			
			if (bankerTarget == -1) {
				if (no_null_userScripts[i] != null && no_null_userScripts[i].isBankerSqueezer) {
					no_null_userScripts[i].isBankerSqueezer = false;
				}
			}
			
			if (playerTarget != -1) {
				no_null_userScripts[i].isPlayerSqueezer = i == playerTarget;
			}
			
			if (bankerTarget != -1) {
				no_null_userScripts[i].isBankerSqueezer = i == bankerTarget;
			}
		}
		
		playerSqueezeID = playerTarget;
		bankerSqueezeID = bankerTarget;
		
		bool isDefaultPlayer = true;
		bool isDefaultBanker = true;
		// Markers follow the flags over the full seat array; a side with no flagged seat goes back
		// to the position saved in Start.
		for (int i = 0; i < userScripts.Length; i++) {
			if (userScripts[i] != null) {
				if (userScripts[i].isPlayerSqueezer) {
					PlayerImg.position = userScripts[i].squeezeMarkerObj.position;
					isDefaultPlayer = false;
				}
				
				if (userScripts[i].isBankerSqueezer) {
					BankerImg.position = userScripts[i].squeezeMarkerObj.position;
					isDefaultBanker = false;
				}
			}
		}
		
		if (isDefaultPlayer) {
			PlayerImg.position = playerImgDef;
		}
		
		if (isDefaultBanker) {
			BankerImg.position = bankerImgDef;
		}
	}

	/// <summary>
	/// Wires the scene, loads the shoe, sets chips, speed and buttons, and opens betting.
	/// defTotalCards is copied before the saved restCards replace totalCards, so a resumed shoe
	/// keeps counting down while defTotalCards stays the full size.
	/// </summary>
	private void Start() {
		tableBlink = GameObject.Find("TableBlink").GetComponent<MeshRenderer>();
		tableBlink.enabled = false;
		
		tableObj = GameObject.Find("Table").transform;
		tableDefPosition = tableObj.position;
		tableControl = GameObject.Find("GameControler").GetComponent<TableControl>();
		dealControl = GameObject.Find("GameControler").GetComponent<DealControl>();
		jsonData = GameObject.Find("GameControler").GetComponent<DataToJson>();
		scoreBoard = GameObject.Find ("GameControler").GetComponent<Board> ();
		defTotalCards = totalCards;

		bankerMarker = GameObject.Find("BankerMarker").GetComponent<Image>();
		playerMarker = GameObject.Find("PlayerMarker").GetComponent<Image>();
		bankerMarkerYsize = 1;
		playerMarkerYsize = 1;
		playerMarkerChangeFlg = 0;
		bankerMarkerChangeFlg = 0;

		leftSlideObj.SetActive (false);
		rightSlideObj.SetActive (false);
		cardCutOrigin = Instantiate(CardCutCont.gameObject) as GameObject;


		DBuser.ClearAddChipId ();

		if (jsonData.isJson){ // jsonがあったら。
			Debug.Log("JSONのデータ読み込み開始");
			var loadData = jsonData.resultList.Last(result => true);
			totalCards = loadData.restCards;
		}
		dealControl.totalCardsText.GetComponent<Text> ().text = totalCards.ToString();

		Debug.Log("totalCards " + totalCards);
		
		// The chip value is 100 times TableControl.tens for the listed values; any other tens
		// leaves betCoin unchanged.
		switch (TableControl.tens) { //ベットの単位
		case 1:
			betCoin = 100;
			break;
		case 10:
			betCoin = 1000;
			break;
		case 100:
			betCoin = 10000;
			break;
		case 1000:
			betCoin = 100000;
			break;
		case 10000:
			betCoin = 1000000;
			break;
		case 100000:
			betCoin = 10000000;
			break;
		}

		bankerImgDef = BankerImg.position;
		playerImgDef = PlayerImg.position;

		// Both tables need their five keys before Update and the buttons read them.
		InitBetTable (); //ベットしている金額の初期化
		InitPreBetTable (); //直前のベット額の初期化
		InitDeal (); //ゲームスタート前の下準備

		if (PhotonNetwork.room.customProperties.ContainsKey("speed")) {
			gameSpeed = System.Convert.ToInt32(PhotonNetwork.room.customProperties["speed"]);
		}
		else {
			// Rooms without a speed property play at speed 2; a value outside 1 to 3 keeps the
			// field values of betLimitTime and squeezeTime and leaves the speed sprite as it is.
			gameSpeed = 2;
		}
		
		switch (gameSpeed) {
		case 1:
			betLimitTime = LowSpeedTime;
			squeezeTime = squeezeTimeLow;
			speedImage.sprite = speedImages[0];
			break;
		case 2:
			betLimitTime = MiddleSpeedTime;
			squeezeTime = squeezeTimeMiddle;
			speedImage.sprite = speedImages[1];
			break;
		case 3:
			betLimitTime = HighSpeedTime;
			squeezeTime = squeezeTimeHigh;
			speedImage.sprite = speedImages[2];
			break;
		}
		
		userScripts[0].holdMoney = DBuser.GetCreditsAll(); //所持金の初期化
		
		paused = false;
		Debug.Log("paused = falseになった");
		ButtonCanvas.GetComponent<Canvas>().enabled = true;
		draggableCoin.SetActive(true);
		CoinCanvas.enabled = true;
		MessageCanvas.enabled = false;
		ShowMessageBtns(false);
		if (PhotonNetwork.room.playerCount == 1) {
			leftBtnText.GetComponent<Text>().text = LanguageController.Read("clearBtn");
		} else {
			leftBtnText.GetComponent<Text>().text = LanguageController.Read("passBtn");
		}
		if (MenuUI.isSound) {
			StartTimerSound();
			Debug.Log ("タイマー音開始");
		}
		state = BaccaratControl.GameState.BET;
		userScripts[0].isAlreadyBet = false;
		// Only the master starts with a full timer here.
		if (PhotonNetwork.isMasterClient) {
			dealTimer = 1f; //ベットが始まるようになる
		}
		Debug.Log("ベット開始");

		if (DBuser.GetCreditsAll () >= SystemControl.MAX_CHIP) {
			SystemControl.ShowMessageDialog (LanguageController.Read ("ERROR_OVER_CHIP"));
		}
		
		// Shows SecretKeyPanel with SecretKeyController's text when its display flag is set, and
		// hides the panel otherwise.
		if (SecretKeyController.isDispSecretKey) {
			GameObject.Find("SecretKeyPanel").SetActive(true);
			GameObject.Find("SecretKeyPanel").
				transform.FindChild("DispArea").transform.FindChild("Text").
					GetComponent<Text>().text = SecretKeyController.dispSecretKey.ToString();
		} else {
			GameObject.Find("SecretKeyPanel").SetActive(false);
		}
	}



	//毎フレーム呼ばれ続ける処理
	private void Update() {
		// Runs the current phase once per frame; each case either waits for a flag set elsewhere
		// or moves state on.
		switch (state){
		case BaccaratControl.GameState.WAIT :
			if (ButtonCanvas.GetComponent<Canvas>().enabled) {
				dealTimer = 0f;
				ButtonCanvas.GetComponent<Canvas>().enabled = false;
				draggableCoin.SetActive(false);
				CoinCanvas.enabled = false;
				MessageCanvas.enabled = true;
			}
			// First WAIT frame with isDeal false: empty the timer, mark the deal started and the
			// local bet done.
			if (!isDeal) {
				SetImageFillAmount(0, 0f);
				isDeal = true;
				userScripts[0].isAlreadyBet = true;
			}
			CheckSqueezeUser ();
			break;
		case BaccaratControl.GameState.WATCH :
			// Counting down while waiting for others; at 0 the local player counts as done, so
			// IsBet can pass.
			if (!paused) {
				dealTimer -= Time.deltaTime / betLimitTime; // ベット開始時間。１秒ずつ減っていく
				if (dealTimer <= 0f) {
					userScripts[0].isAlreadyBet = true;
				}
			}
			CheckSqueezeUser ();
			// When all seats are done or the player is alone, deal if anyone staked; otherwise
			// refill the timer and reopen betting.
			if (IsBet() || PhotonNetwork.room.playerCount == 1) {//見ている人がベットしたら
				if (IsSomeoneBet()) {
					EndBetStartDeal();
				} else {
					SetImageFillAmount(0, 1f);
					dealTimer = 1f;

				ButtonCanvas.GetComponent<Canvas>().enabled = true;
				draggableCoin.SetActive(true);
				CoinCanvas.enabled = true;
				MessageCanvas.enabled = false;
				ShowMessageBtns(false);
				if (MenuUI.isSound) {
					StartTimerSound();
				}
				state = BaccaratControl.GameState.BET;
				}
			}
			break;
		case BaccaratControl.GameState.BET :
			// Fresh shoe, so no betting: the master picks a cutter once, only that client shows
			// the card cut, and its CardCutEnd RPC, buffered via the server to all, lets every
			// client deal. This branch returns each frame until then.
			if (totalCards == defTotalCards) {
				for (int i = 1; i < userScripts.Length; i++) {
					if (userScripts [i] != null) {
						userScripts [i].isTimerBarDecrease = false;
					}
				}
				StopCoroutine ("TimerSound");
				ButtonCanvas.GetComponent<Canvas> ().enabled = false;
				draggableCoin.SetActive(false);
				CoinCanvas.enabled = false;
				MessageCanvas.enabled = true;

				if (!isWaitCardCut) {
					if (PhotonNetwork.isMasterClient) {
						ChooseRichestAsCardCutter ();
					}

					isWaitCardCut = true;
				}
				if (isCardCutterIsMe) {
					if (!CardCutCont.isStart) {
						CardCutCont.gameObject.SetActive (true);
						if (MenuUI.isVoice && !CardCutCont.isStart) {
							voiceSource.PlayOneShot (LanguageController.ReadAudioClip ("voice_cardcut"));
						}
						CardCutCont.isStart = true;
					}
					if (CardCutCont.isFinish && !isEndCardCut) {
						CardCutCont.gameObject.SetActive (false);
						isEndCardCut = true;
						photonView.RPC ("CardCutEnd", PhotonTargets.AllBufferedViaServer);
					}
				}
				if (isEndCardCut) {
					for (int i = 1; i < userScripts.Length; i++) {
						if (userScripts [i] != null) {
							userScripts [i].isTimerBarDecrease = false;
						}
					}
					EndBetStartDeal ();
				}
				userScripts[0].isAlreadyBet = false;

				return;
			}
			
			// After two cards have left a fresh shoe, the next deal also starts straight away
			// without bets, matching CoinBet's card count check.
			if (totalCards == defTotalCards - 2) {
				EndBetStartDeal ();
				userScripts[0].isAlreadyBet = false;
				return;
			}
			if (!paused) {
				dealTimer -= Time.deltaTime / betLimitTime; // ベット開始時間。１秒ずつ減っていく
			}

			if (IsPreBet()) { //前回のゲームで賭けていたら
				var totalChip = userScripts[0].betTable["Player"] + userScripts[0].betTable["Banker"] + userScripts[0].betTable["TIE"] + userScripts[0].betTable["PP"] + userScripts[0].betTable["BP"];
				if (totalChip > 0) {
					rightBtnText.GetComponent<Text>().text = LanguageController.Read("dealBtn");
					UpperBtnDown (rightSlideObj);
					rightSlideObj.SetActive (false);
					leftBtnText.GetComponent<Text>().text = LanguageController.Read("clearBtn");
				}

			}

			CheckSqueezeUser ();
			// Timer out: deal if any seat staked, else start a fresh window.
			if (dealTimer <= 0f) { //ゲームが始まったら
				if (IsSomeoneBet()) { //もし、掛け金したなら
					userScripts[0].isAlreadyBet = true;
					EndBetStartDeal();
				} else { //掛け金してないなら
					SetImageFillAmount(0, 1f);
					dealTimer = 1f;
					if (MenuUI.isSound) {
						StartTimerSound();
					}
				}
			}
			break;
		case BaccaratControl.GameState.DEAL :
			// DEAL waits for isDeal to be false again before judging.
			if (!isDeal) {
				StartCoroutine("JudgeResult");
				state = BaccaratControl.GameState.RESULT;
			}
			break;
		case BaccaratControl.GameState.SHOW :
			// Drains the squeeze timer over squeezeTime seconds; when empty it forces the open and
			// moves to DEAL.
			SqueezeOpenTimer.GetComponent<Image>().fillAmount -= Time.deltaTime / squeezeTime;
			if (SqueezeOpenTimer.GetComponent<Image>().fillAmount <= 0) {
				dealControl.SqueezeCanvas.GetComponent<Canvas>().enabled = false;
				SqueezeOpenTimer.GetComponent<Image>().fillAmount = 1;
				StopCoroutine("TimerSound");
				gameObject.GetPhotonView().RPC("SqueezeOpen", PhotonTargets.Others, null);
				state = BaccaratControl.GameState.DEAL;
			}
			break;
		case BaccaratControl.GameState.RESULT :
			// Runs once JudgeResult finishes: removes this player's buffered RPCs, clears the
			// cards and restores the bet controls for the next round.
			if (!isJudge) {
				PhotonNetwork.RemoveRPCs (PhotonNetwork.player);
				InitDeal();	//ゲーム終了時に再度ゲームを開始できる用に初期化する処理
				if (Board.isAutoBoardShow) {
					scoreBoard.ShowBoard ();
				}

				ButtonCanvas.GetComponent<Canvas>().enabled  = true;
				draggableCoin.SetActive (true);
				CoinCanvas.enabled = true;
				MessageCanvas.enabled = false;
				ShowMessageBtns(false);

				if (PhotonNetwork.room.playerCount == 1) {
					leftBtnText.GetComponent<Text>().text = LanguageController.Read("clearBtn");
				} else {
					leftBtnText.GetComponent<Text>().text = LanguageController.Read("passBtn");
				}
				UpperBtnDown (leftSlideObj);
				leftSlideObj.SetActive (false);
				if (IsPreBet()) {
					rightBtnText.GetComponent<Text>().text = LanguageController.Read("sameBetBtn");
					UpperBtnDown (rightSlideObj);
					rightSlideObj.SetActive (true);
				} else {
					rightBtnText.GetComponent<Text>().text = LanguageController.Read("dealBtn");
					UpperBtnDown (rightSlideObj);
					rightSlideObj.SetActive (false);
				}
				
				tableControl.bankerScore.GetComponent<Text>().enabled = false;
				tableControl.playerScore.GetComponent<Text>().enabled = false;
				
				
				gameCount++;
				userScripts[0].isAlreadyBet = false;
				nowTurnMoney = 0;
				
				// Shoe exhausted: refill to defTotalCards, reset the cards and board, and swap in
				// a card cut controller cloned from cardCutOrigin, so the next BET starts with a
				// card cut.
				if (totalCards < finCardNum) { // カードの枚数の残りが、finCardNumの値を下回ったら
					Debug.Log("配布カード枚数が無くなりました。");
					totalCards = defTotalCards;
					dealControl.totalCardsText.GetComponent<Text>().text = totalCards.ToString();
					dealControl.ResetAllCards();
					gameCount = 0;
					scoreBoard.DataDelete();
					scoreBoard.ClearBoards();
					Destroy(CardCutCont.gameObject);
					CardCutCont = (Instantiate(cardCutOrigin) as GameObject).GetComponent<CardCutController>();
				}
		
				//ゲーム開始までの時間
				if (MenuUI.isSound) {
					StartTimerSound();
				}
				dealTimer = 1f;

				SetImageFillAmount(1f);
				paused = false;
				state = BaccaratControl.GameState.BET; // 次の場面へ。（状態が変わった）
				DealControl.SetRoomEnterPermission(true);
				Debug.Log("ベット開始");
			}
			break;

		}
	}
	
	/// <summary>
	/// Picks the seat with the most chips, keeping the lower index on a tie, and announces its
	/// owner as cutter to all clients, buffered via the server. Update calls it only on the master.
	/// </summary>
	private void ChooseRichestAsCardCutter () {
		var maxId = 0;
		for (int i = 0; i < userScripts.Length; i++) {
			if (userScripts[i] != null) {
				if (userScripts[maxId].holdMoney < userScripts[i].holdMoney) {
					maxId = i;
				}
			}
		}

		photonView.RPC ("CardCutter", PhotonTargets.AllBufferedViaServer, userScripts[maxId].photonView.ownerId);
	}

	/// <summary>
	/// Each client checks whether the announced owner id is its own player.
	/// </summary>
	[PunRPC]
	public void CardCutter(int playerID) {
		Debug.Log (playerID + " " + PhotonNetwork.player.ID);
		isCardCutterIsMe = playerID == PhotonNetwork.player.ID;
	}
	
	/// <summary>
	/// Marks the card cut finished on every client, which lets BET in Update deal.
	/// </summary>
	[PunRPC]
	public void CardCutEnd() {
		isEndCardCut = true;
	}

	/// <summary>
	/// Closes betting and starts the deal. The card cut flags are reset for the next fresh shoe,
	/// remote seats start their timer bars, the stake is saved as the previous bet and ResultSelect
	/// reads the stakes, all before state becomes DEAL; only the master deals the cards.
	/// </summary>
	private void EndBetStartDeal() {
		isWaitCardCut = false;
		isCardCutterIsMe = false;
		isEndCardCut = false;
		for (int i = 1; i < userScripts.Length; i++) {
			if (userScripts[i] != null) {
				userScripts[i].isTimerBarDecrease = true;
				userScripts[i].myDealTime = 0f;
			}
		}
		dealTimer = 0f;
		paused = true;
		ButtonCanvas.GetComponent<Canvas>().enabled = false;
		draggableCoin.SetActive(false);
		CoinCanvas.enabled = false;
		MessageCanvas.enabled = true;
		foreach (DraggableReBet dragRebet in dragRebets) {
			dragRebet.ChipRerease ();
		}
		RecordPreBet();
		
		ResultSelect();
		StopCoroutine("TimerSound");

		Debug.Log("ベット終了、ディール開始");
		isDeal = true;
		state = BaccaratControl.GameState.DEAL;
		isReadyDeal = true;
		
		Debug.Log("BET");
		if (PhotonNetwork.isMasterClient) {
			dealControl.PreDealCards(); //ゲーム開始
		}
	}

	/// <summary>
	/// Toggles the message list based on whether its background is active.
	/// </summary>
	public void PushShowMessage() {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		ShowMessageBtns(! messageBG.activeSelf);
	}

	/// <summary>
	/// Shows or hides the list and sets the toggle button's glyph to match.
	/// </summary>
	private void ShowMessageBtns(bool isShow) {
		if (isShow) {
			messageBG.SetActive(true);
			messageBtns.SetActive(true);
			MessageCanvas.transform.Find("ShowButton").GetComponentInChildren<Text>().text = "×";
		} else {
			messageBG.SetActive(false);
			messageBtns.SetActive(false);
			MessageCanvas.transform.Find("ShowButton").GetComponentInChildren<Text>().text = "→";
		}
	}

	/// <summary>
	/// Sends message id to every client through the local seat's SetMessage RPC, not buffered.
	/// </summary>
	public void PushSendMessage(int id) {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		userScripts[0].photonView.RPC("SetMessage", PhotonTargets.All, id);
	}




	//配当の結果によって、マーカーが動く
	private void ChangeMarker () {
		if (playerMarkerChangeFlg > 0) {
			var playerPos = playerMarker.rectTransform.localPosition;
			if (playerPos.y <= 0) {
				if (playerMarkerChangeFlg == 1) {
					playerMarkerYsize -= Time.deltaTime * 12;
					if (playerMarkerYsize <= 0f) {
						playerMarkerYsize = 0f;
						playerMarker.sprite = winnerMarkers[3];
						playerMarkerChangeFlg = 2;
					}
				} else {
					playerMarkerYsize += Time.deltaTime * 12;
					if (playerMarkerYsize >= 1f) {
						playerMarkerYsize = 1f;
						playerMarkerChangeFlg = 0;
					}
				}
				playerMarker.rectTransform.localScale = new Vector3(1, playerMarkerYsize, 1);
			}
		}
		if (bankerMarkerChangeFlg > 0) {
			var bankerPos = bankerMarker.rectTransform.localPosition;
			if (bankerPos.y <= 0) {
				if (bankerMarkerChangeFlg == 1) {
					bankerMarkerYsize -= Time.deltaTime * 12;
					if (bankerMarkerYsize <= 0f) {
						bankerMarkerYsize = 0f;
						bankerMarker.sprite = winnerMarkers[1];
						bankerMarkerChangeFlg = 2;
					}
				} else {
					bankerMarkerYsize += Time.deltaTime * 12;
					if (bankerMarkerYsize >= 1f) {
						bankerMarkerYsize = 1f;
						bankerMarkerChangeFlg = 0;
					}
				}
				bankerMarker.rectTransform.localScale = new Vector3(1, bankerMarkerYsize, 1);
			}
		}
	}
}
