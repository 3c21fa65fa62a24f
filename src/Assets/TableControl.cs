/*
 * Sets up a baccarat table for the current stake scale and keeps the bet and score labels current.
 * Start reads the static tens (1 to 100000 in powers of ten) to pick the five chip prefabs and the
 * values for the chip buttons and draggables; each step up multiplies every chip value by ten.
 * StackCoins turns a bet amount into a networked stack of those prefabs after DestroyChildren
 * removes this client's earlier chips from the area, so it relies on Start having run. Update
 * redraws the bet totals from the first entry of userScripts and both point scores every frame.
 */
using UnityEngine;
using UnityEngine.UI;	

public class TableControl : MonoBehaviour
{
	public GameObject coin100,coin500,coin1000,coin5000,coin10000,coin5man,coin10man,coin50man,coin100man,coin500man,coin1000man,coin5000man,coin1oku,coin5oku,coin10oku;
	public Text playerValue, bankerValue, tieValue ,ppValue ,bpValue;
	public GameObject bankerScore, playerScore;
	private BaccaratControl baccarat;
	private DealControl dealControl;
	/// <summary>
	/// Prefabs worth 100, 500, 1000, 5000 and 10000 times tens, chosen in Start. They stay null
	/// when tens is none of the listed values.
	/// </summary>
	private GameObject firstCoin, secondCoin, thirdCoin, fourthCoin, fifthCoin;
	/// <summary>
	/// Each new chip is placed this far above the one below it.
	/// </summary>
	public double coinHeight = 0.045;

	//1Gに対するウォルトの裏レート
	//1はlevel1用
	public static long tens = 1;
	public static long TENS_FACTOR = 100000; //100000


	// チップをベット金額に積み上げていくメソッド
	// チップの配置はRPCで全プレイヤーに反映される
	public void StackCoins(GameObject betArea, long amount)
	{
		// Vector3 is a struct, so raising pos.y moves only this copy and not the bet area.
		Vector3 pos = betArea.transform.position;
		long value = amount;
		//1万枚ベット     10,000 a
		long fifthCoinCount = Mathf.FloorToInt(value / (10000 * tens));
		// Example with tens 1 and an amount of 27800: two 10000 chips leave 7800; the seven
		// thousands become one 5000 and two 1000, leaving 800; the eight hundreds become one 500
		// and three 100.
		value = value - fifthCoinCount * (10000 * tens);

		//千枚チップベット  1,000    b
		long thirdCoinCount = Mathf.FloorToInt(value / (1000 * tens));
		long fourthCoinCount;
		//　千枚チップbが5以上ある場合、5000枚チップをベットして、千枚チップから５以下あまりを持ってきて、千枚チップに乗せるようにする。
		if (thirdCoinCount >= 5) {
			// Five or more thousands become one 5000 chip. Only one is ever needed, because at
			// most nine thousands remain after the 10000 split.
			thirdCoinCount = thirdCoinCount - 5;
			fourthCoinCount = 1;
		} else {
			fourthCoinCount = 0;
		}
		//ベットValueから千枚チップをベットする数字　１０００以下の端数を取得
		value = value - thirdCoinCount * (1000 * tens) - fourthCoinCount * (5000 * tens);


		//百枚チップベットのチップベット数　１００の端数　c
		long firstCoinCount = Mathf.FloorToInt(value / (100 * tens));
		long secondCoinCount;
		//　百枚チップcが5以上ある場合、500枚チップをベットして、残りを百枚チップに乗せるようにする。
		if (firstCoinCount >= 5) {
			// The hundreds split works the same way with a 500 chip. Any part below 100 times
			// tens, such as 50 at tens 1, places no chip.
			firstCoinCount = firstCoinCount - 5;
			secondCoinCount = 1;
		} else {
			secondCoinCount = 0;
		}


		// Clearing first means the new stack shows the whole amount instead of being added on top
		// of the old chips.
		DestroyChildren(betArea.tag);


		//万枚チップのプレハブを実体化して、ベット数を登録
		for (long k = 0; k < fifthCoinCount; k++) {

			// The height is raised before each chip, so the stack runs from the bottom up: 10000s,
			// then 5000, 1000s, 500 and 100s, all times tens.
			pos.y += (float)coinHeight;
			// coin5に対するプレハブを用意
			GameObject newChip = PhotonNetwork.Instantiate(fifthCoin.name, pos, fifthCoin.transform.rotation, 0);
			// AllBufferedViaServer keeps the Init call on the server so players who join later
			// also receive it, and the tag tells each chip its bet area.
			newChip.GetPhotonView().RPC("Init", PhotonTargets.AllBufferedViaServer, betArea.tag);
		}

		// 5千枚チップを実態化してベット
		if (fourthCoinCount != 0) {
			pos.y += (float)coinHeight;
			// coin4に対するプレハブを用意
			GameObject newChip = PhotonNetwork.Instantiate(fourthCoin.name, pos, fourthCoin.transform.rotation, 0);
			newChip.GetPhotonView().RPC("Init", PhotonTargets.AllBufferedViaServer, betArea.tag);
		}

		//千枚チップ　数
		for (int m = 0; m < thirdCoinCount; m++) {
			pos.y += (float)coinHeight;
			// coin3に対するプレハブを用意
			GameObject newChip = PhotonNetwork.Instantiate(thirdCoin.name, pos, thirdCoin.transform.rotation, 0);
			newChip.GetPhotonView().RPC("Init", PhotonTargets.AllBufferedViaServer, betArea.tag);
		}

		//5百枚チップ
		if (secondCoinCount != 0) {
			pos.y += (float)coinHeight;
			// coin2に対するプレハブを用意
			GameObject newChip = PhotonNetwork.Instantiate(secondCoin.name, pos, secondCoin.transform.rotation, 0);
			Extensions.GetPhotonView(newChip).RPC("Init", PhotonTargets.AllBufferedViaServer, betArea.tag);
		}

		//百枚チップ数
		for (int n = 0; n < firstCoinCount; n++) {
			pos.y += (float)coinHeight;
			// coin1に対するプレハブを用意
			GameObject newChip = PhotonNetwork.Instantiate(firstCoin.name, pos, firstCoin.transform.rotation, 0);
			Extensions.GetPhotonView(newChip).RPC("Init", PhotonTargets.AllBufferedViaServer, betArea.tag);
		}


	}

	// チップの子を全員削除する
	public void DestroyChildren(string objTag)
	{

		// チップタグからフィールド名を作る
		if (objTag == "Player") {
			objTag = "P";
		}

		if (objTag == "Banker") {
			objTag = "B";
		}

		// The Player and Banker tags map to the P and B areas, and any other tag is used as it is,
		// so the scene needs an object named tag plus "_area".
		GameObject areas = GameObject.Find(objTag + "_area");

		foreach (Transform n in areas.transform) {
			// Only chips this client owns are removed, and PhotonNetwork.Destroy removes them for
			// every player.
			if (Extensions.GetPhotonView(n.gameObject).isMine) {
				PhotonNetwork.Destroy(n.gameObject);
			}
		}
	}

	// Betした金額表示関数
	private void BetValueSet(Text valueText, string betName)
	{
		if (valueText != null) {
			// Turns the label to face the same way as the main camera.
			valueText.transform.forward = Camera.main.transform.forward;
			// A zero bet hides the label instead of showing 0.
			if (baccarat.userScripts [0].betTable [betName] == 0) {
				valueText.enabled = false;
			} else {
				valueText.enabled = true;
				valueText.text = baccarat.userScripts [0].betTable [betName].ToString("N0");
			}
		}
	}

	// 得点表示関数
	private void DealScoreSet(GameObject scoreObj, int point)
	{
		if (scoreObj != null) {
			// 0-9で表示用に加工　例:12点=2点
			scoreObj.GetComponent<Text>().text = (point % 10).ToString();
		}
	}

	// Use this for initialization
	void Start ()
	{

		//コントローラのオブジェクトからスクリプトをGETして格納
		baccarat = GameObject.Find("GameControler").GetComponent<BaccaratControl>();
		// Both controllers are read from the same GameControler object.
		dealControl = GameObject.Find("GameControler").GetComponent<DealControl>();

		// Buttons and draggables are found by fixed scene names, so all ten objects must exist or
		// Start throws.
		BtnControl[] coinBtn = new BtnControl[5];
		coinBtn[0] = GameObject.Find("coinBtn_1").GetComponent<BtnControl>();
		coinBtn[1] = GameObject.Find("coinBtn_2").GetComponent<BtnControl>();
		coinBtn[2] = GameObject.Find("coinBtn_3").GetComponent<BtnControl>();
		coinBtn[3] = GameObject.Find("coinBtn_4").GetComponent<BtnControl>();
		coinBtn[4] = GameObject.Find("coinBtn_5").GetComponent<BtnControl>();

		TouchScript[] coinTouch = new TouchScript[5];
		coinTouch[0] = GameObject.Find("Draggable1").GetComponent<TouchScript>();
		coinTouch[1] = GameObject.Find("Draggable2").GetComponent<TouchScript>();
		coinTouch[2] = GameObject.Find("Draggable3").GetComponent<TouchScript>();
		coinTouch[3] = GameObject.Find("Draggable4").GetComponent<TouchScript>();
		coinTouch[4] = GameObject.Find("Draggable5").GetComponent<TouchScript>();

		// Each level gives the buttons and draggables the same five values as the chosen prefabs,
		// with matching names. For example, tens 10 gives 1000, 5000, 10000, 50000 and 100000.
		if(tens == 1){
			firstCoin = coin100;
			secondCoin = coin500;
			thirdCoin = coin1000;
			fourthCoin = coin5000;
			fifthCoin = coin10000;

			coinBtn[0].Init(100,"coin_100_btn");
			coinBtn[1].Init(500,"coin_500_btn");
			coinBtn[2].Init(1000,"coin_1000_btn");
			coinBtn[3].Init(5000,"coin_5000_btn");
			coinBtn[4].Init(10000,"coin_1man_btn");

			coinTouch[0].Init(100,"coin_100");
			coinTouch[1].Init(500,"coin_500");
			coinTouch[2].Init(1000,"coin_1000");
			coinTouch[3].Init(5000,"coin_5000");
			coinTouch[4].Init(10000,"coin_1man");

		}else if(tens == 10){
			firstCoin = coin1000;
			secondCoin = coin5000;
			thirdCoin = coin10000;
			fourthCoin = coin5man;
			fifthCoin = coin10man;

			coinBtn[0].Init(1000,"coin_1000_btn");
			coinBtn[1].Init(5000,"coin_5000_btn");
			coinBtn[2].Init(10000,"coin_1man_btn");
			coinBtn[3].Init(50000,"coin_5man_btn");
			coinBtn[4].Init(100000,"coin_10man_btn");

			coinTouch[0].Init(1000,"coin_1000");
			coinTouch[1].Init(5000,"coin_5000");
			coinTouch[2].Init(10000,"coin_1man");
			coinTouch[3].Init(50000,"coin_5man");
			coinTouch[4].Init(100000,"coin_10man");

		}else if(tens == 100){
			firstCoin = coin10000;
			secondCoin = coin5man;
			thirdCoin = coin10man;
			fourthCoin = coin50man;
			fifthCoin = coin100man;

			coinBtn[0].Init(10000,"coin_1man_btn");
			coinBtn[1].Init(50000,"coin_5man_btn");
			coinBtn[2].Init(100000,"coin_10man_btn");
			coinBtn[3].Init(500000,"coin_50man_btn");
			coinBtn[4].Init(1000000,"coin_100man_btn");

			coinTouch[0].Init(10000,"coin_1man");
			coinTouch[1].Init(50000,"coin_5man");
			coinTouch[2].Init(100000,"coin_10man");
			coinTouch[3].Init(500000,"coin_50man");
			coinTouch[4].Init(1000000,"coin_100man");

		}else if(tens == 1000){
			firstCoin = coin10man;
			secondCoin = coin50man;
			thirdCoin = coin100man;
			fourthCoin = coin500man;
			fifthCoin = coin1000man;

			coinBtn[0].Init(100000,"coin_10man_btn");
			coinBtn[1].Init(500000,"coin_50man_btn");
			coinBtn[2].Init(1000000,"coin_100man_btn");
			coinBtn[3].Init(5000000,"coin_500man_btn");
			coinBtn[4].Init(10000000,"coin_1000man_btn");

			coinTouch[0].Init(100000,"coin_10man");
			coinTouch[1].Init(500000,"coin_50man");
			coinTouch[2].Init(1000000,"coin_100man");
			coinTouch[3].Init(5000000,"coin_500man");
			coinTouch[4].Init(10000000,"coin_1000man");

		}else if(tens == 10000){
			firstCoin = coin100man;
			secondCoin = coin500man;
			thirdCoin = coin1000man;
			fourthCoin = coin5000man;
			fifthCoin = coin1oku;

			coinBtn[0].Init(1000000,"coin_100man_btn");
			coinBtn[1].Init(5000000,"coin_500man_btn");
			coinBtn[2].Init(10000000,"coin_1000man_btn");
			coinBtn[3].Init(50000000,"coin_5000man_btn");
			coinBtn[4].Init(100000000,"coin_1oku_btn");

			coinTouch[0].Init(1000000,"coin_100man");
			coinTouch[1].Init(5000000,"coin_500man");
			coinTouch[2].Init(10000000,"coin_1000man");
			coinTouch[3].Init(50000000,"coin_5000man");
			coinTouch[4].Init(100000000,"coin_1oku");
		}else if(tens == 100000){
			firstCoin = coin1000man;
			secondCoin = coin5000man;
			thirdCoin = coin1oku;
			fourthCoin = coin5oku;
			fifthCoin = coin10oku;

			coinBtn[0].Init(10000000,"coin_1000man_btn");
			coinBtn[1].Init(50000000,"coin_5000man_btn");
			coinBtn[2].Init(100000000,"coin_1oku_btn");
			coinBtn[3].Init(500000000,"coin_5oku_btn");
			coinBtn[4].Init(1000000000,"coin_10oku_btn");

			coinTouch[0].Init(10000000,"coin_1000man");
			coinTouch[1].Init(50000000,"coin_5000man");
			coinTouch[2].Init(100000000,"coin_1oku");
			coinTouch[3].Init(500000000,"coin_5oku");
			coinTouch[4].Init(1000000000,"coin_10oku");
		}
	}

	// Update is called once per frame
	void Update ()
	{

		// The bet names must match the keys of betTable.
		BetValueSet(playerValue, "Player");
		BetValueSet(bankerValue, "Banker");
		BetValueSet(tieValue, "TIE");
		BetValueSet(ppValue, "PP");
		BetValueSet(bpValue, "BP");
		DealScoreSet(playerScore, dealControl.playerPoint);
		DealScoreSet(bankerScore, dealControl.bankerPoint);
	}

}
