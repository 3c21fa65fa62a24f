using System;
using System.Collections.Generic;
using System.Linq;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The table: table_1 as examples/Host builds it, a guest seated alone at table 101 (this client the master of the Photon stand-in).
public class TableTests : GameTest {
	/// <summary>
	/// Field initializers run before the constructor body, so this keeps the flags as they were
	/// before the constructor turns them off. Dispose puts them back.
	/// </summary>
	bool[] sounds = { MenuUI.isSound, MenuUI.isVoice, MenuUI.isVib };
	BaccaratControl baccarat;
	DealControl deal;

	// Sound, voice and vibration off, as saved: the table's menu sets the flags from the saved settings when it starts.
	public TableTests() {
		MenuUI.isSound = MenuUI.isVoice = MenuUI.isVib = false;
		// Saved as off too, since the table's menu reads these when it starts and would otherwise
		// set the flags again.
		PlayerPrefs.SetInt("SOUND", 0);
		PlayerPrefs.SetInt("VOICE", 0);
		PlayerPrefs.SetInt("VIB", 0);
	}

	public override void Dispose() {
		MenuUI.isSound = sounds[0];
		MenuUI.isVoice = sounds[1];
		MenuUI.isVib = sounds[2];
		// These statics are changed by the tests and reset here so the next test sees the
		// defaults.
		TableControl.tens = 1;
		BaccaratControl.isBanker6Rule = false;
		LobbyTableBtnController.roomNumbers = null;
		base.Dispose();
	}

	// Table 101's record in the data store: the results so far and the cards left in the shoe.
	static void SeedRoom(int cards, int[] winners, int[] pairs, int[] naturals, int[] numbers) {
		NCMBObject room = new NCMBObject("gameRoom");
		room.Add("roomNo", 101);
		room.Add("gameNo", 0);
		room.Add("scoreWinner", new List<int>(winners));
		room.Add("scorePair", new List<int>(pairs));
		room.Add("scoreNatural", new List<int>(naturals));
		room.Add("scoreNumber", new List<int>(numbers));
		room.Add("scoreCards", cards);
		room.Add("gameSpeed", 1);
		room.Add("secretKey", string.Empty);
		room.Add("userNum", 0);
		room.SaveAsync();
	}

	// A shoe in progress: one result, 400 cards left.
	static void SeedRoom() {
		SeedRoom(400, new int[] { 1 }, new int[] { 0 }, new int[] { 0 }, new int[] { 95 });
	}

	// A new guest enters table 101 from the lobby (LobbyController.EnterRoom creates the room) at the stake and speed given.
	void Sit(long tens = 1, int speed = 1, long chips = 100000) {
		EngineHost.Reset();
		PhotonHost.Reset();
		SystemControl.showingDialog = SystemControl.showingLoading = false;
		SystemControl.dialogMessages.Clear();
		SystemControl.dialogInputStatus = 0;
		Y_Dialog.isOpen = W_InputDialog.isOpen = false;
		SecretKeyController.isDispSecretKey = false;
		Scenes.RegisterAll();
		TableControl.tens = tens;
		new GameObject("LanguageStarter").AddComponent<LanguageStarter>();
		// CreateGuest replaces userData, so the old object tells when the new guest has arrived.
		// Chips are set only after that.
		NCMBObject before = DBuser.userData;
		DBuser.CreateGuest(null);
		PhotonNetwork.ConnectUsingSettings("0.1");
		DBgameRoom.roomNo = 101;
		Assert.True(StepUntil(() => PhotonNetwork.connectionState == ConnectionState.Connected && DBuser.userData != before));
		DBuser.userData["freeCredits"] = chips;
		// The room's record loads a frame before entering, so the table starts from the seeded
		// results.
		DBgameRoom.RetrieveGameData(null);
		EngineHost.Step();
		LobbyController.EnterRoom("101", speed);
		Assert.True(StepUntil(() => PhotonNetwork.room != null));
		// Messages are held while the table scene loads, so none is handled before its objects
		// exist.
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel("table_1");
		EngineHost.Step();
		EngineHost.Step();
		baccarat = GameObject.Find("GameControler").GetComponent<BaccaratControl>();
		deal = baccarat.GetComponent<DealControl>();
	}

	// Steps the table (0.2 s a frame) until done; the player opens the squeezed cards at once.
	bool Play(Func<bool> done, int frames = 1500) {
		// At most 1,500 frames of 0.2 s, which is 300 s of game time.
		for (int i = 0; i < frames && !done(); i++) {
			if (baccarat.state == BaccaratControl.GameState.SHOW) {
				baccarat.OpenBtn();
			}
			EngineHost.Step(0.2f);
		}
		return done();
	}

	// A coin (1..5, the coin buttons' order) dragged from the tray onto a bet area.
	static void Drop(int coin, string area) {
		// Coin values scale with the stake: coin 3 is 1,000 at stake 1 and 10,000 at stake 10.
		Drag("Draggable" + coin, area);
	}

	// Pressed, dragged over the area (the physics' trigger), released.
	static void Drag(string dragged, string area) {
		Collider collider = GameObject.Find(dragged).GetComponent<Collider>();
		EngineHost.pointerOver = collider;
		EngineHost.mouseHeld = true;
		EngineHost.Step();
		// The drop is sent by hand while the button is held, as the trigger would be on a physical
		// overlap.
		GameObject.Find(area).SendMessage("OnTriggerEnter", collider);
		EngineHost.mouseHeld = false;
		EngineHost.Step();
		EngineHost.pointerOver = null;
	}

	// The master's deal as its RPC brings it, cards by rank (0: none) in the order p1 p2 p3 b1 b2 b3, once the betting has ended.
	void Deal(params int[] ranks) {
		// Card id = suit × 13 + rank − 1, with the suit taken from the position mod 4. b1 (index
		// 3) of rank 2 is 40, and two cards of one rank at p1 and p2 differ in suit (2 and 15).
		// Rank 0 gives −1, meaning no card.
		int[] ids = ranks.Select((rank, i) => rank == 0 ? -1 : i % 4 * 13 + rank - 1).ToArray();
		// Set as though betting had ended, so the deal is taken as the current round's.
		baccarat.state = BaccaratControl.GameState.DEAL;
		baccarat.isDeal = true;
		baccarat.GetComponent<NetworkGameController>().DealComplete(ids[0], ids[1], ids[2], ids[3], ids[4], ids[5]);
	}

	long Bet(string area) {
		return baccarat.userScripts[0].betTable[area];
	}

	static GameResult LastResult() {
		List<GameResult> results = GameObject.Find("GameControler").GetComponent<DataToJson>().resultList;
		return results[results.Count - 1];
	}

	static string BoardText(string name) {
		return System.Text.RegularExpressions.Regex.Replace(GameObject.Find(name).GetComponent<Text>().text, "<[^>]*>", string.Empty);
	}

	// A new shoe is cut, burned and opened with a demo game; then a coin on Player, the deal, the payout, the chips, exp, logs and records.
	[Fact]
	public void ARoundOnANewShoePaysTheBetAndRecordsIt() {
		Sit();
		Assert.True(Play(() => baccarat.CardCutCont.gameObject.activeSelf));
		Program.Click(GameObject.Find("CardCut/CardCutSet_40"));
		// A full shoe is 416 cards, as the renewal test shows. The count falls under 414 only once
		// cards have gone to the burn and the demo game, whose result is the one score.
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET && baccarat.totalCards < 414));
		Assert.True(baccarat.CardCutCont.isFinish);
		Assert.Single(DBgameRoom.scoreWinner);
		long chips = DBuser.GetCreditsAll();
		long exp = DBuser.GetExp();
		Assert.Equal(100000, chips);
		int shoe = baccarat.totalCards;

		Drop(3, "P_area");
		Assert.Equal(1000, Bet("Player"));
		Assert.Equal("coin1000(Clone)", GameObject.Find("P_area").transform.Cast<Transform>().Single().name);
		baccarat.RightBtn();
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.RESULT));
		int left = baccarat.totalCards;
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET));

		GameResult result = LastResult();
		// Player pays even money, Banker loses the coin, and a tie returns it.
		long won = result.winner == "Player" ? 1000 : result.winner == "Banker" ? -1000 : 0;
		Assert.Equal(chips + won, DBuser.GetCreditsAll());
		Assert.Equal(chips + won, baccarat.userScripts[0].holdMoney);
		Assert.Equal(exp + 10, DBuser.GetExp());
		Assert.Equal(result.winner == "Player", result.myWin);
		Assert.Equal(new int[] { 2, 2 }, new int[] { DBgameRoom.scoreWinner.Count, GameObject.Find("GameControler").GetComponent<DataToJson>().resultList.Count });
		Assert.Equal(left, Convert.ToInt32(DBgameRoom.objectGameRoom["scoreCards"]));
		Assert.Equal(won, LogToJson.gameLogList.Single().getChip);
		Assert.Equal(left + 2, baccarat.GetComponent<TrumpCards>().allCards.Sum(card => card.sets));
		Assert.InRange(shoe - left, 4, 6);
		Assert.True(baccarat.CoinCanvas.enabled);
		Assert.Empty(GameObject.Find("P_area").transform.Cast<Transform>());
	}

	// The board drawn from the table's record when seated, and redrawn by the settings.
	[Fact]
	public void BoardShowsTheRecordAndRedrawsOnTheSettings() {
		SeedRoom(400, new int[] { 1, 2, 3 }, new int[] { 1, 0, 0 }, new int[] { 0, 2, 0 }, new int[] { 85, 90, 44 });
		Sit();
		Board board = baccarat.GetComponent<Board>();
		Assert.Equal(new string[] { "3", "1", "1", "1", "1", "1", "0" }, new string[] { "gameNumTX", "pNumTX", "bNumTX", "tNumTX", "nNumTX", "ppNumTX", "bpNumTX" }.Select(BoardText));
		Transform bigRoad = GameObject.Find("PanelBigRoad").transform;
		Assert.Equal(new string[] { "8", "9", "4" }, bigRoad.Cast<Transform>().Select(icon => icon.FindChild("Text").GetComponent<Text>().text));
		Assert.True(bigRoad.GetChild(0).FindChild("PpImage").GetComponent<Image>().enabled);
		// The board without ties flags the tie on the icon before it, the second.
		Assert.True(GameObject.Find("PanelBigRoad2").transform.GetChild(1).FindChild("TieImage").GetComponent<Image>().enabled);
		Assert.Equal(3, GameObject.Find("PanelBreadRoad").transform.childCount);
		Transform today = GameObject.Find("PanelRightSideOver").transform;
		Vector3 closed = today.position;
		board.OpenTotalResult();
		Play(() => false, 2);
		board.CloseTotalResult();
		Play(() => false, 2);
		Assert.Equal(closed, today.position);

		MenuUI menu = GameObject.Find("Setting").GetComponent<MenuUI>();
		GameObject.Find("Suuji_Toggle").GetComponent<Toggle>().isOn = false;
		EngineHost.Step();
		Assert.All(bigRoad.Cast<Transform>(), icon => Assert.False(icon.FindChild("Text").GetComponent<Text>().enabled));
		bool blue = GameObject.Find("BoardLabel_P").GetComponent<Text>().text.Contains("blue");
		menu.ChangeToggle("COLOR");
		Assert.NotEqual(blue, GameObject.Find("BoardLabel_P").GetComponent<Text>().text.Contains("blue"));
		GameObject.Find("Pair_Toggle").GetComponent<Toggle>().isOn = false;
		GameObject.Find("Syokyu").GetComponent<Toggle>().isOn = true;
		EngineHost.Step();
		Assert.False(bigRoad.GetChild(0).FindChild("PpImage").GetComponent<Image>().enabled);
		Assert.Equal("0", BoardText("ppNumTX"));
		GameObject.Find("Tie_Toggle").GetComponent<Toggle>().isOn = false;
		board.ShowBoard();
		Assert.Equal(1, PlayerPrefs.GetInt("BOARDTYPE"));
		Assert.False(GameObject.Find("CanvasBigEyeRoad").GetComponent<Canvas>().enabled);
		Assert.True(GameObject.Find("CanvasBigRoad2").GetComponent<Canvas>().enabled);
		Assert.False(GameObject.Find("CanvasBigRoad").GetComponent<Canvas>().enabled);
	}

	// Leaving is refused while the player's bet is in play, then back to the lobby; a table change seats the player at another table.
	[Fact]
	public void LeavingTheTableWaitsForTheRoundThenGoesToTheLobbyOrAnotherTable() {
		SeedRoom();
		Sit();
		RoomController room = GameObject.Find("RoomController").GetComponent<RoomController>();
		Drop(3, "P_area");
		Deal(4, 5, 0, 2, 3, 0);
		EngineHost.Step();
		room.BackToLobby();
		room.PushRoomIn(GameObject.Find("RoomChangeBtn").GetComponent<Button>());
		EngineHost.Step();
		// Both leaving and changing table are refused while the bet is in play, with no confirm
		// dialog.
		Assert.Equal(LanguageController.Read("notGoOutGameTxt"), DialogText());
		Assert.Null(GameObject.Find("W_InputDialog"));
		GameObject.Find("Y_Dialog").GetComponent<Y_Dialog>().CloseThisDialog();
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET));

		// With these counts the change lands on table 401 at stake 1,000, as asserted below.
		LobbyTableBtnController.roomNumbers = new int[] { 3, 3, 3, 3, 3, 3 };
		room.PushRoomIn(GameObject.Find("RoomChangeBtn").GetComponent<Button>());
		EngineHost.Step();
		GameObject.Find("W_InputDialog").GetComponent<W_InputDialog>().PushYes();
		// The table scene reloads; this waits until a new BaccaratControl exists in another room.
		Assert.True(StepUntil(() => PhotonNetwork.room != null && PhotonNetwork.room.name != "101" && GameObject.Find("GameControler") != null && GameObject.Find("GameControler").GetComponent<BaccaratControl>() != baccarat));
		Assert.Equal("401", PhotonNetwork.room.name);
		Assert.Equal(401, DBgameRoom.roomNo);
		Assert.Equal(1000, TableControl.tens);
		Assert.Equal("table_1", Application.loadedLevelName);

		Sit();
		GameObject.Find("RoomController").GetComponent<RoomController>().BackToLobby();
		EngineHost.Step();
		GameObject.Find("W_InputDialog").GetComponent<W_InputDialog>().PushYes();
		Assert.True(StepUntil(() => Application.loadedLevelName == "C_Lobby"));
		Assert.Equal("0", DBuser.userData["nowRoom"]);
	}

	// With no other table free at the stake the player stays at the table, the loading closed.
	[Fact]
	public void ChangingTableWithNoOtherTableFreeStays() {
		SeedRoom();
		Sit(chips: 500);
		LobbyTableBtnController.roomNumbers = new int[] { 2, 2, 2, 2, 2, 2 };
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET));
		GameObject.Find("RoomController").GetComponent<RoomController>().PushRoomIn(GameObject.Find("RoomChangeBtn").GetComponent<Button>());
		EngineHost.Step();
		GameObject.Find("W_InputDialog").GetComponent<W_InputDialog>().PushYes();
		// With 500 chips and counts of 2 nothing is free, so the room stays 101 and the loading is
		// down.
		StepUntil(() => false, 10);
		Assert.False(SystemControl.showingLoading);
		Assert.Equal("101", PhotonNetwork.room.name);
	}

	// The table's colour by stake, the watch and room number, chat messages, the chip stacks and the win effects.
	[Fact]
	public void TheTableShowsItsStakeWatchChatStacksAndWinEffects() {
		SeedRoom();
		Sit(10);
		TableColorChanger table = GameObject.Find("Table").GetComponent<TableColorChanger>();
		Assert.Same(table.textures[1], table.renderer.material.mainTexture);
		Text watch = GameObject.Find("Watch/RoomNumberOrWatch/Text").GetComponent<Text>();
		Assert.Matches("^[0-2][0-9]:[0-5][0-9]$", watch.text);
		GameObject.Find("Watch").SendMessage("ChecngeDisp");
		EngineHost.Step();
		Assert.Equal("101", watch.text);
		// At stake 10 the limits are 100 and 100,000 times the stake.
		Assert.Equal(new string[] { "1,000", "1,000,000" }, new string[] { "MinInput", "MaxInput" }.Select(n => GameObject.Find("Watch/" + n + "/Text").GetComponent<Text>().text));

		Text message = baccarat.userScripts[0].messageText;
		baccarat.PushSendMessage(2);
		Assert.True(message.enabled);
		Assert.Equal(LanguageController.Read("messageTxt2"), message.text);
		Play(() => false, 20);
		Assert.False(message.enabled);

		foreach (int coin in new int[] { 4, 3, 2, 1, 1 }) {
			Drop(coin, "P_area");
		}
		// At stake 10, coins 4, 3, 2, 1, 1 give 50,000 + 10,000 + 5,000 + 1,000 + 1,000 = 67,000,
		// stacked in the order dropped.
		Assert.Equal(67000, Bet("Player"));
		Assert.Equal(new string[] { "coin5man", "coin10000", "coin5000", "coin1000", "coin1000" }, GameObject.Find("P_area").transform.Cast<Transform>().Select(chip => chip.name.Replace("(Clone)", string.Empty)));

		WinEffect effect = baccarat.userScripts[0].winEffect.GetComponent<WinEffect>();
		bool shown = false;
		// Player 9 against banker 5, so the Player bet wins. The effects show during the payout
		// and are gone once betting reopens.
		Deal(4, 5, 0, 2, 3, 0);
		Assert.True(Play(() => {
			shown |= effect.haloObj.activeSelf && effect.coinTowerObj.activeSelf;
			return baccarat.state == BaccaratControl.GameState.BET;
		}));
		Assert.True(shown);
		Assert.False(effect.haloObj.activeSelf || effect.coinTowerObj.activeSelf);
	}

	// Two other players sit down; the one in seat 1 leaves. The squeeze number the master gives the player in seat 2 still reaches them.
	[Fact]
	public void TheMasterNumbersASqueezerBehindAnEmptySeat() {
		SeedRoom();
		Sit();
		NetworkPlayer[] others = new int[] { 2, 3 }.Select(id => {
			GameObject other = PhotonNetwork.Instantiate("NetworkPlayer", Vector3.zero, Quaternion.identity, 0);
			other.GetComponent<PhotonView>().ownerId = id;
			return other.GetComponent<NetworkPlayer>();
		}).ToArray();
		EngineHost.Step();
		UnityEngine.Object.Destroy(others[0].gameObject);
		EngineHost.Step();
		baccarat.SetSqueezeNumMaster(3);
		EngineHost.Step();
		Assert.Equal(1, others[1].squeezeNum);
	}

	// The drawing rules: the player draws on 0 to 5; the banker by its total against the player's third card; naturals stand.
	[Theory]
	[InlineData(2, 3, 1, 3, 4, 1, 6, 7, false, false)]	// player 5 draws, banker 7 stands
	[InlineData(2, 4, 1, 2, 5, 1, 6, 7, false, false)]	// player 6 stands, banker 7 stands
	[InlineData(3, 5, 1, 2, 3, 1, 8, 5, true, false)]	// player's natural: nobody draws
	[InlineData(2, 3, 1, 4, 5, 1, 5, 9, false, true)]	// banker's natural
	[InlineData(2, 4, 1, 1, 13, 3, 6, 4, false, false)]	// banker 1 draws
	[InlineData(2, 3, 8, 1, 2, 4, 3, 3, false, false)]	// banker 3 stands on an 8
	[InlineData(2, 3, 9, 1, 2, 4, 4, 7, false, false)]	// banker 3 draws on a 9
	[InlineData(2, 3, 1, 1, 3, 2, 6, 4, false, false)]	// banker 4 stands on a 1
	[InlineData(2, 3, 2, 1, 3, 2, 7, 6, false, false)]	// banker 4 draws on a 2
	[InlineData(1, 4, 3, 2, 3, 1, 8, 5, false, false)]	// banker 5 stands on a 3
	[InlineData(1, 4, 4, 2, 3, 1, 9, 6, false, false)]	// banker 5 draws on a 4
	[InlineData(1, 4, 5, 2, 4, 1, 0, 6, false, false)]	// banker 6 stands on a 5
	[InlineData(1, 4, 6, 2, 4, 1, 1, 7, false, false)]	// banker 6 draws on a 6
	[InlineData(3, 4, 1, 2, 4, 1, 7, 6, false, false)]	// banker 6 stands when the player stood
	[InlineData(3, 4, 1, 2, 3, 2, 7, 7, false, false)]	// banker 5 draws when the player stood
	public void CardsAreDrawnByTheBaccaratRules(int p1, int p2, int p3, int b1, int b2, int b3, int player, int banker, bool playerNatural, bool bankerNatural) {
		SeedRoom();
		Sit();
		Deal(p1, p2, p3, b1, b2, b3);
		Assert.True(Play(() => !baccarat.isDeal));
		// Points are taken mod 10. In row one, player 2 + 3 = 5 draws a 1 for 6, and banker 3 + 4
		// = 7 stands.
		Assert.Equal(new int[] { player, banker }, new int[] { deal.playerPoint % 10, deal.bankerPoint % 10 });
		Assert.Equal(new bool[] { playerNatural, bankerNatural }, new bool[] { baccarat.isPlayerNatural, baccarat.isBankerNatural });
	}

	// The payouts (Player 2, Banker 1.95 or the banker-6 rule, Tie 8 with Player and Banker returned, pairs 11), the chips saved and the result recorded.
	[Theory]
	[InlineData("P_area", 4, 5, 0, 2, 3, 0, false, 1000, "Player", 0, 1)]
	[InlineData("B_area", 2, 4, 0, 3, 4, 0, false, 950, "Banker", 0, 0)]
	[InlineData("B_area", 2, 3, 10, 7, 9, 0, true, 500, "Banker", 0, 0)]
	[InlineData("P_area TIE_area", 2, 5, 0, 3, 4, 0, false, 7000, "TIE", 0, 0)]
	[InlineData("PP_area BP_area", 3, 3, 0, 2, 2, 10, false, 20000, "Player", 3, 0)]
	public void RoundsPayByTheirResult(string areas, int p1, int p2, int p3, int b1, int b2, int b3, bool banker6, long won, string winner, int pair, int natural) {
		BaccaratControl.isBanker6Rule = banker6;
		SeedRoom();
		Sit();
		long chips = DBuser.GetCreditsAll();
		foreach (string area in areas.Split(' ')) {
			Drop(3, area);
		}
		Deal(p1, p2, p3, b1, b2, b3);
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET));
		Assert.Equal(chips + won, DBuser.GetCreditsAll());
		Assert.Equal(chips + won, baccarat.userScripts[0].holdMoney);
		GameResult result = LastResult();
		Assert.Equal(winner, result.winner);
		Assert.Equal(new int[] { pair, natural }, new int[] { (result.playerPair ? 1 : 0) + (result.bankerPair ? 2 : 0), (result.isPlayerNatural ? 1 : 0) + (result.isBankerNatural ? 2 : 0) });
		// Index 1 is used because index 0 holds the seeded result.
		Assert.Equal(new int[] { pair, natural }, new int[] { DBgameRoom.scorePair[1], DBgameRoom.scoreNatural[1] });
	}

	// The payout's banker draw goes by this round's player card: the player drew last round, stands now; banker 5 draws a 3 and wins.
	[Fact]
	public void PayoutDrawsTheBankerByThisRoundsPlayerCard() {
		SeedRoom();
		Sit();
		// Last round the player drew a 1. Now player 3 + 4 = 7 stands, and banker 2 + 3 = 5 draws
		// a 3 for 8 only because the player stood this round.
		Deal(2, 3, 1, 3, 4, 0);
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET));
		long chips = DBuser.GetCreditsAll();
		Drop(3, "B_area");
		Deal(3, 4, 0, 2, 3, 3);
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET));
		Assert.Equal(chips + 950, DBuser.GetCreditsAll());
	}

	// The bet's limit (tens x TENS_FACTOR), Player and Banker not both bet, swap, a stack moved, undo, clear; after a round, same bet, double and max.
	[Fact]
	public void BetButtonsKeepTheLimitAndTheirOwnMeaning() {
		SeedRoom();
		Sit(chips: 200000);
		// At stake 1 the limit is 100,000, so eleven coins of 10,000 stop at ten.
		for (int i = 0; i < 11; i++) {
			Drop(5, "P_area");
		}
		Assert.Equal(new long[] { 100000, 100000 }, new long[] { Bet("Player"), baccarat.userScripts[0].holdMoney });
		Drop(1, "B_area");
		Assert.Equal(0, Bet("Banker"));
		baccarat.LeftOppositeBtn();
		Assert.Equal(new long[] { 0, 100000 }, new long[] { Bet("Player"), Bet("Banker") });
		// After the swap the Player drop is refused, so only TIE's 100 goes on.
		Drop(1, "P_area");
		Drop(1, "TIE_area");
		Assert.Equal(new long[] { 0, 100, 99900 }, new long[] { Bet("Player"), Bet("TIE"), baccarat.userScripts[0].holdMoney });
		// Each undo goes back one step: first the TIE coin, then the swap.
		baccarat.LeftBackBtn();
		baccarat.LeftBackBtn();
		Assert.Equal(new long[] { 100000, 0, 0, 100000 }, new long[] { Bet("Player"), Bet("Banker"), Bet("TIE"), baccarat.userScripts[0].holdMoney });
		Drag("P_area", "B_area");
		Assert.Equal(new long[] { 0, 100000 }, new long[] { Bet("Player"), Bet("Banker") });
		baccarat.LeftBackBtn();
		Assert.Equal(new long[] { 100000, 0 }, new long[] { Bet("Player"), Bet("Banker") });
		for (int i = 0; i < 11; i++) {
			baccarat.LeftBackBtn();
		}
		Assert.Equal(new long[] { 0, 200000 }, new long[] { Bet("Player"), baccarat.userScripts[0].holdMoney });
		Drop(2, "TIE_area");
		baccarat.LeftBtn();
		Assert.Equal(new long[] { 0, 200000 }, new long[] { Bet("TIE"), baccarat.userScripts[0].holdMoney });

		Drop(3, "P_area");
		baccarat.RightBtn();
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.RESULT));
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET));
		long hold = baccarat.userScripts[0].holdMoney;
		// Same bet repeats the last round's 1,000, double makes 2,000, and max goes to the limit.
		baccarat.RightBtn();
		Assert.Equal(new long[] { 1000, hold - 1000 }, new long[] { Bet("Player"), baccarat.userScripts[0].holdMoney });
		baccarat.LeftBtn();
		baccarat.RightDubbleBtn();
		Assert.Equal(new long[] { 2000, 0 }, new long[] { Bet("Player"), Bet("Banker") });
		baccarat.LeftBtn();
		baccarat.RightMaxBtn();
		Assert.Equal(new long[] { 100000, hold - 100000 }, new long[] { Bet("Player"), baccarat.userScripts[0].holdMoney });
	}

	// The roads of a known sequence: a streak, a switch, a tie; the big road with and without ties, big eye, small and cockroach roads and the next marks.
	[Fact]
	public void RoadsFollowTheResults() {
		int[] winners = { 1, 1, 1, 2, 2, 1, 3, 2, 2, 1 };
		SeedRoom(400, winners, new int[10], new int[10], Enumerable.Repeat(95, 10).ToArray());
		Sit();
		Board board = baccarat.GetComponent<Board>();
		Func<string[], int[]> cells = road => Enumerable.Range(0, road.Length).Where(i => road[i] != null).ToArray();

		// Each column has six rows. P P P fill 0–2, B B fill 6–7, P sits at 12 with the tie under
		// it at 13, B B fill 18–19, and P is at 24.
		Assert.Equal(new int[] { 0, 1, 2, 6, 7, 12, 13, 18, 19, 24 }, cells(board.bigRoadSQs.Select(sq => sq.winner).ToArray()));
		Assert.Equal("TIE", board.bigRoadSQs[13].winner);
		// Without ties the tie's cell is dropped and the tie is flagged on the Player icon at 12.
		Assert.Equal(new int[] { 0, 1, 2, 6, 7, 12, 18, 19, 24 }, cells(board.bigRoadSQs2.Select(sq => sq.winner).ToArray()));
		Assert.True(board.bigRoadSQs2[12].icon.transform.FindChild("TieImage").GetComponent<Image>().enabled);
		Assert.Equal(new string[] { "RED", "BLUE", "BLUE", "BLUE", "BLUE" }, new int[] { 0, 6, 7, 8, 9 }.Select(i => board.bigEyeRoadSQs[i].iconColor));
		Assert.Equal(new string[] { "BLUE", "RED", "RED" }, new int[] { 0, 6, 7 }.Select(i => board.smallRoadSQs[i].iconColor));
		Assert.Equal(new string[] { "RED", "BLUE" }, new int[] { 0, 6 }.Select(i => board.cockroachRoadSQs[i].iconColor));
		Assert.Equal(new string[] { "miniRedCircle", "miniBlueDot", "redSlush" }, new string[] { "pNextBigEyeImg", "pNextSmallImg", "pNextCockroachImg" }.Select(n => GameObject.Find(n).GetComponent<Image>().sprite.name));
		Assert.Equal("PPPBBPTBBP", string.Concat(GameObject.Find("PanelBreadRoad").transform.Cast<Transform>().Select(icon => icon.FindChild("Text").GetComponent<Text>().text)));
		Assert.Equal(new string[] { "10", "5", "4", "1" }, new string[] { "gameNumTX", "pNumTX", "bNumTX", "tNumTX" }.Select(BoardText));
	}

	// Seven Players, six Bankers, five Players (columns 7, 6, 5): a Player next would be the third column's sixth, and the first has a sixth: red.
	[Fact]
	public void ADragonInTheFirstColumnKeepsTheNextMarks() {
		int[] winners = "PPPPPPPBBBBBBPPPPP".Select(c => c == 'P' ? 1 : 2).ToArray();
		SeedRoom(400, winners, new int[18], new int[18], Enumerable.Repeat(95, 18).ToArray());
		Sit();
		Assert.Equal("miniRedDot", GameObject.Find("pNextSmallImg").GetComponent<Image>().sprite.name);
	}

	// A long shoe of runs of six: the big road's 32 columns, the bead road's 72 beads, the derived roads' dragons to their last square.
	[Fact]
	public void ALongShoeFillsTheRoadsToTheirLastSquare() {
		// Runs of six alternate between P and B, so 192 results make 32 columns.
		int[] winners = Enumerable.Range(0, 192).Select(i => i / 6 % 2 + 1).ToArray();
		SeedRoom(400, winners, new int[192], new int[192], Enumerable.Repeat(95, 192).ToArray());
		Sit();
		// The bead road stops at 72 beads and each derived road at 54 squares.
		Assert.Equal(new int[] { 72, 54, 54, 54 }, new string[] { "PanelBreadRoad", "PanelBigEyeRoad", "PanelSmallRoad", "PanelCockroachRoad" }.Select(n => GameObject.Find(n).transform.childCount));
	}

	// A result saved to the room record (GameResult.ServerSave) and the local record (DataToJson) reads back the same through DataLoad.
	[Fact]
	public void ResultsComeBackFromTheRoomAndLocalRecords() {
		// Room 102 has no seeded record, so only what this test saves comes back.
		DBgameRoom.roomNo = 102;
		DBgameRoom.RetrieveGameData(null);
		EngineHost.Step();
		DataToJson record = new GameObject("GameControler").AddComponent<DataToJson>();
		GameResult[] results = { new GameResult("Banker", true, 7, false, true, false, 380, 3, true), new GameResult("TIE", false, 5, true, false, false, 374, 5, false) };
		foreach (GameResult result in results) {
			result.ServerSave(2);
			record.writeResult(result);
		}
		record.saveJson();
		EngineHost.Step();

		// Cleared so the reload must refill it from the room record.
		DBgameRoom.scoreWinner.Clear();
		DBgameRoom.RetrieveGameData(null);
		EngineHost.Step();
		record.DataLoad();
		Assert.Equal(2, DBgameRoom.gameSpeed);
		Assert.Equal(results.Select(ToJson), record.resultList.Select(ToJson));
	}

	static string ToJson(GameResult result) {
		return LitJson.JsonMapper.ToJson(result);
	}

	// When the shoe runs under finCardNum it is renewed after the round: the board cleared, a new card cut, burned cards and a demo game.
	[Fact]
	public void ALowShoeIsRenewedAndCutAgain() {
		SeedRoom(31, new int[] { 1 }, new int[] { 0 }, new int[] { 0 }, new int[] { 95 });
		Sit();
		// With 31 cards left, under finCardNum, the shoe is renewed after the round.
		Assert.Equal(31, baccarat.totalCards);
		CardCutController used = baccarat.CardCutCont;
		Deal(2, 4, 0, 3, 4, 0);
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET));
		Assert.Equal(416, baccarat.totalCards);
		Assert.All(baccarat.GetComponent<TrumpCards>().allCards, card => Assert.Equal(TrumpCards.DECKS, card.sets));
		Assert.Empty(baccarat.GetComponent<DataToJson>().resultList);
		Assert.Empty(DBgameRoom.scoreWinner);
		Assert.Equal(0, GameObject.Find("PanelBigRoad").transform.childCount);

		Assert.True(Play(() => baccarat.CardCutCont.gameObject.activeSelf));
		Assert.NotSame(used, baccarat.CardCutCont);
		Assert.True(Play(() => baccarat.state == BaccaratControl.GameState.BET && baccarat.totalCards < 414));
		Assert.True(baccarat.CardCutCont.isFinish);
		Assert.Single(DBgameRoom.scoreWinner);
	}
}
