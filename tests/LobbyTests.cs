/*
 * Drives the lobby as a new guest: entry through B_Registration, then changes to the user's stored
 * data followed by a reload of C_Lobby, checking the stored user record, the dialogs shown and the
 * panel texts. Table tests seed gameRoom records with SeedRoom and Photon rooms with
 * PhotonHost.AddRoom, step a frame and Settle, and then open a preview, take a seat or quick-seat
 * until table_1 loads or a dialog appears. The constructor clears DBuserList.rankingCache, so no
 * test starts with a ranking cached by an earlier one.
 */
using System;
using System.Collections.Generic;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The lobby (C_Lobby with the Q_RoomSelect pane of examples/Host), the data store from the master data and the Photon stand-in.
public class LobbyTests : GameTest {
	public LobbyTests() {
		DBuserList.rankingCache = null;
	}

	// A new guest's first lobby entry; table_1 is only its name here. The dialogs shown, closed.
	static List<string> EnterLobby() {
		List<string> shown = GuestInLobby();
		// Registered only once the guest is in the lobby, so a later LoadLevel("table_1") succeeds
		// and shows up in loadedLevelName.
		EngineHost.RegisterScene("table_1", () => { });
		return shown;
	}

	// Back to the lobby with the user's data as set.
	static void ReenterLobby() {
		// Reloading C_Lobby reruns its entry checks against the changed DBuser.userData; one step
		// starts the scene so that Settle has loading flags to wait on.
		Application.LoadLevel("C_Lobby");
		EngineHost.Step();
		Settle();
	}

	// Back from the table as its RoomController goes (the Photon messages running again).
	static void BackToLobby() {
		PhotonNetwork.isMessageQueueRunning = true;
		ReenterLobby();
	}

	static string Read(string key) {
		return LanguageController.Read(key);
	}

	[Fact]
	public void EnteringTheLobbySavesTheEntryAndFillsTheUserPanel() {
		List<string> shown = EnterLobby();
		// A first entry shows only the guest-admitted dialog: no daily bonus, level-up or recovery
		// dialog.
		Assert.Equal(new List<string> { Read("MESSAGE_GUESTPLAY_ADMITTED") }, shown);
		NCMBObject stored = Find("user", "objectId", DBuser.user.ObjectId)[0];
		Assert.True(stored.ContainsKey("lastBootTime") && stored.ContainsKey("rankingRefleshTime"));
		Assert.Equal(true, stored["isActive"]);
		Assert.Equal(DBuser.user.UserName, GameObject.Find("C_MyName").GetComponent<Text>().text);
		// A new guest holds 100,000 free chips, and N0 under the invariant culture set by the
		// fixture formats this as "100,000".
		Assert.Equal(100000.ToString("N0"), GameObject.Find("C_MyScore").GetComponent<Text>().text);
		Assert.Equal("Lv.1", GameObject.Find("C_MyLevel").GetComponent<Text>().text);
		// The exp bar is scaled by the share of the next level already reached, so zero exp gives
		// a width of 0.
		Assert.Equal(0f, GameObject.Find("C_MyExp").transform.localScale.x);
		Assert.Equal(PlayerPrefs.GetString("flag", "_UNKNOWN"), GameObject.Find("C_Flag").GetComponent<Image>().sprite.name);
		Assert.Same(C_Lobby.myAvatarSprite, GameObject.Find("C_AvatarImage").GetComponent<Image>().sprite);
	}

	/// <summary>
	/// 23 hours since the last boot pays the 10,000 daily bonus and 22 hours pays nothing, so the
	/// cut-off lies between the two cases.
	/// </summary>
	[Theory]
	[InlineData(23, 10000)]
	[InlineData(22, 0)]
	public void DailyBonusAfterTipTime(int hoursAgo, long bonus) {
		EnterLobby();
		DBuser.userData["lastBootTime"] = DateTime.UtcNow.AddHours(-hoursAgo);
		ReenterLobby();
		Assert.Equal(100000 + bonus, Convert.ToInt64(Find("user", "objectId", DBuser.user.ObjectId)[0]["freeCredits"]));
		Assert.Equal(bonus == 0 ? new List<string>() : new List<string> { bonus.ToString("N0") + " " + Read("freeChipTxt") }, CloseDialogs());
		// DataLoad(false) reads the bonus log file back into bonusLogList, so a count of one shows
		// that the bonus was also written to disk.
		LogToJson.DataLoad(false);
		Assert.Equal(bonus == 0 ? 0 : 1, LogToJson.bonusLogList.Count);
	}

	[Fact]
	public void LevelUpsWhileExpCoversTheNextLevel() {
		EnterLobby();
		// From level 1, 40,000 exp ends at level 3 with 2,000 left, so the two level-ups cost
		// 38,000. Their presents of 12,000 and 14,000 add up to 26,000, shown in a single dialog,
		// and at level 3 the bar is 2,000 of 52,000.
		DBuser.userData["exp"] = 40000;
		ReenterLobby();
		NCMBObject stored = Find("user", "objectId", DBuser.user.ObjectId)[0];
		Assert.Equal(3L, stored["level"]);
		Assert.Equal(2000L, stored["exp"]);
		Assert.Equal(100000L + 12000 + 14000, stored["freeCredits"]);
		Assert.Equal(new List<string> { Read("levelupTxt") + "\n" + 26000.ToString("N0") + " " + Read("chipPresentTxt") }, CloseDialogs());
		Assert.Equal("Lv.3", GameObject.Find("C_MyLevel").GetComponent<Text>().text);
		Assert.Equal(2000f / 52000f, GameObject.Find("C_MyExp").transform.localScale.x);
	}

	// Under 100 chips: three recoveries, then one an hour after the last.
	[Theory]
	[InlineData(2, 0, 10000, 3)]
	[InlineData(3, 30, 0, 3)]
	[InlineData(3, 90, 10000, 1)]
	public void FreeChipRecovery(int recovered, int minutesAgo, long chips, long recoveredAfter) {
		EnterLobby();
		// 50 chips puts the user under the 100 limit below which recovery applies.
		DBuser.userData["freeCredits"] = 50;
		DBuser.ChangeUserData(null, "chipRecoverNum", recovered);
		DBuser.ChangeUserData(null, "chipRecoverTime", DateTime.UtcNow.AddMinutes(-minutesAgo));
		ReenterLobby();
		NCMBObject stored = Find("user", "objectId", DBuser.user.ObjectId)[0];
		Assert.Equal(50 + chips, Convert.ToInt64(stored["freeCredits"]));
		Assert.Equal(recoveredAfter, Convert.ToInt64(stored["chipRecoverNum"]));
		Assert.Equal(chips == 0 ? 0 : 1, CloseDialogs().Count);
	}

	// Yesterday's second place gets the second rank bonus once a day.
	[Theory]
	[InlineData(1, 70000)]
	[InlineData(0, 0)]
	public void RankingBonusForYesterdaysTopTen(int daysSinceRefresh, long bonus) {
		EnterLobby();
		DateTime yesterday = DateTime.UtcNow.Date.AddDays(-1);
		// The board's recordDate is an eight-digit year, month and day number built from
		// yesterday's UTC date.
		string day = (yesterday.Year * 10000 + yesterday.Month * 100 + yesterday.Day).ToString();
		// Two board rows for that day, one at 900,000 and the user's at 500,000, put the user in
		// second place.
		foreach (object[] row in new object[][] { new object[] { "top", 900000L }, new object[] { DBuser.user.ObjectId, 500000L } }) {
			NCMBObject board = new NCMBObject("leaderBoardDaily");
			board["recordDate"] = day;
			board["userObjectId"] = row[0];
			board["userName"] = "name";
			board["credits"] = row[1];
			board.SaveAsync();
		}
		// A refresh one day ago pays the 70,000 second-place bonus; a refresh today pays nothing.
		DBuser.userData["rankingRefleshTime"] = DateTime.UtcNow.AddDays(-daysSinceRefresh);
		// Cleared again after the board rows are saved, so the reload reads the new board and not
		// one cached at entry.
		DBuserList.rankingCache = null;
		ReenterLobby();
		Assert.Equal(100000 + bonus, Convert.ToInt64(Find("user", "objectId", DBuser.user.ObjectId)[0]["freeCredits"]));
		Assert.Equal(bonus == 0 ? 0 : 1, CloseDialogs().Count);
	}

	// The same user on a second device within the hour: refused and logged out.
	[Fact]
	public void SecondDeviceGetsSameTimeLogin() {
		EnterLobby();
		// With ACTIVE_DEVICE cleared, the next launch looks like a different device, while the
		// stored user is still marked active from the first entry.
		PlayerPrefs.SetString("ACTIVE_DEVICE", string.Empty);
		Launch();
		EngineHost.RegisterScene("table_1", () => { });
		Assert.True(StepUntil(() => Application.loadedLevelName == "B_Registration"));
		GameObject.Find("B_Registration").GetComponent<B_Registration>().PushToScreenC();
		Assert.True(StepUntil(() => DialogText() == Read("ERROR_SAME_TIME_LOGIN")));
		CloseDialogs();
		Assert.True(StepUntil(() => Application.loadedLevelName == "A_Splash"));
		// After the refusal dialog is closed the user is logged out, and the app goes back to
		// A_Splash.
		Assert.Null(NCMBUser.CurrentUser);
	}

	static LobbyTableBtnController Tables() {
		return GameObject.Find("Q_RoomSelect/GameControler").GetComponent<LobbyTableBtnController>();
	}

	// A table's record as the table saves it: its results (1 Player, 2 Banker, 3 Tie), speed and players.
	static void SeedRoom(int roomNo, int speed, int userNum, params int[] winners) {
		// Room number first, then RetrieveGameData; the step delivers the store's answer, so the
		// appends and the player count are written to the loaded record.
		DBgameRoom.roomNo = roomNo;
		DBgameRoom.RetrieveGameData(null);
		EngineHost.Step();
		foreach (int winner in winners) {
			DBgameRoom.AppendGameData(null, winner, 0, 0, 52, 300, speed);
		}
		DBgameRoom.gameSpeed = speed;
		DBgameRoom.RefreshUserNum(null, userNum);
		// This step delivers the player count's save, so the lobby lists it on its next read.
		EngineHost.Step();
	}

	static void OpenPreview(string table) {
		GameObject.Find(table).GetComponent<LobbyTableBtnGUI>().SelectTable();
		// The preview is ready once the room record is loaded and the seat button can be pressed;
		// one more step lets its board be drawn.
		Assert.True(StepUntil(() => DBgameRoom.objectGameRoom != null && Tables().seatBtn.interactable));
		EngineHost.Step();
	}

	static ExitGames.Client.Photon.Hashtable Enter() {
		// Only a room whose "enter" property is "1" lets players in;
		// JoiningWaitsUntilTheRoomLetsPlayersIn sets it later to release a waiting join.
		return new ExitGames.Client.Photon.Hashtable() { { "enter", "1" } };
	}

	[Fact]
	public void TablesListShowsPlayersAndSpeedAndTabsSetTheStake() {
		EnterLobby();
		Assert.Equal(ConnectionState.Connected, PhotonNetwork.connectionState);
		Assert.Equal(DBuser.user.UserName, PhotonNetwork.player.customProperties["name"]);
		// Table 102 gets speed 3 and two players, both in the store and in Photon. Table 103 gets
		// neither, so its button shows playerNumImage[0] and no speed image.
		SeedRoom(102, 3, 2);
		PhotonHost.AddRoom("102", 2, 5, Enter());
		EngineHost.Step();
		Settle();
		LobbyTableBtnController tables = Tables();
		LobbyTableBtnGUI button = GameObject.Find("102").GetComponent<LobbyTableBtnGUI>();
		Assert.Same(tables.playerNumImage[2], button.playerNumImage.sprite);
		Assert.True(button.gameSpeedImage.enabled);
		Assert.Same(tables.gameSpeedImage[2], button.gameSpeedImage.sprite);
		Assert.Same(tables.playerNumImage[0], GameObject.Find("103").GetComponent<LobbyTableBtnGUI>().playerNumImage.sprite);
		Assert.False(GameObject.Find("103").GetComponent<LobbyTableBtnGUI>().gameSpeedImage.enabled);

		// Tab 2 sets a stake of 10 and shows the second panel; tab 100 sets 1000.
		tables.PushTab(2);
		Assert.Equal(10, TableControl.tens);
		Assert.True(tables.roomPanels[1].enabled);
		Assert.False(tables.roomPanels[0].enabled);
		Assert.Same(tables.roomTabImages[1], tables.roomTabs[1].GetComponent<Image>().sprite);
		tables.PushTab(100);
		Assert.Equal(1000, TableControl.tens);
	}

	[Fact]
	public void PreviewShowsTheRecordAndSpeed() {
		EnterLobby();
		// Three results (Player, Banker, Banker) give the big road three children; since the speed
		// is already set, the speed selector stays hidden.
		SeedRoom(102, 3, 0, 1, 2, 2);
		OpenPreview("102");
		LobbyTableBtnController tables = Tables();
		Assert.False(tables.speedSelectCanvas.activeSelf);
		Assert.True(tables.speedDecideImage.enabled);
		Assert.Same(tables.gameSpeedImage[2], tables.speedDecideImage.sprite);
		Assert.Null(GameObject.Find("PreTableCanvas/PreTablePanel/secretKey"));
		Assert.Equal(3, GameObject.Find("PanelBigRoad").transform.childCount);

		OpenPreview("103");
		// Opening 103 creates its record, exactly one. With no speed yet, the selector is shown
		// with the middle speed chosen and no board.
		Assert.Single(Find("gameRoom", "roomNo", 103));
		Assert.True(tables.speedSelectCanvas.activeSelf);
		Assert.True(tables.speedMiddle.isOn);
		Assert.False(tables.speedDecideImage.enabled);
		Assert.Equal(0, GameObject.Find("PanelBigRoad").transform.childCount);
	}

	// The speed reset: offered from level 5 on an empty table; it clears the record and the speed.
	[Theory]
	[InlineData(5, 0, true)]
	[InlineData(4, 0, false)]
	[InlineData(5, 1, false)]
	public void SpeedResetAtLevelFiveOnAnEmptyTable(int level, int players, bool offered) {
		EnterLobby();
		DBuser.userData["level"] = level;
		SeedRoom(102, 3, players, 1, 2);
		OpenPreview("102");
		LobbyTableBtnController tables = Tables();
		Assert.Equal(offered, tables.resetBtn.gameObject.activeSelf);
		if (offered) {
			tables.OnResetButton();
			Assert.True(StepUntil(() => tables.speedSelectCanvas.activeSelf));
			NCMBObject room = Find("gameRoom", "roomNo", 102)[0];
			Assert.Empty((System.Collections.IList)room["scoreWinner"]);
			Assert.Equal(0L, room["gameSpeed"]);
			EngineHost.Step();
			Assert.Equal(0, GameObject.Find("PanelBigRoad").transform.childCount);
		}
	}

	[Fact]
	public void SittingAtATableCreatesTheRoomAndSavesTheSeat() {
		EnterLobby();
		OpenPreview("103");
		// The low speed is saved as "1" in the Photon room's speed property and as 1 in the room
		// record.
		Tables().speedLow.isOn = true;
		Tables().GoToTable();
		Assert.True(StepUntil(() => Application.loadedLevelName == "table_1"));
		Assert.Equal("103", PhotonNetwork.room.name);
		Assert.Equal("1", PhotonNetwork.room.customProperties["speed"]);
		// One step delivers the seat's saves, the user's nowRoom and the room's userNum, before
		// they are read back.
		EngineHost.Step();
		Assert.Equal("103", Find("user", "objectId", DBuser.user.ObjectId)[0]["nowRoom"]);
		NCMBObject room = Find("gameRoom", "roomNo", 103)[0];
		Assert.Equal(1L, room["userNum"]);
		Assert.Equal(1L, room["gameSpeed"]);
	}

	// Another player's room: joined while it has a seat, refused when full.
	[Theory]
	[InlineData(2, true)]
	[InlineData(5, false)]
	public void JoiningAnotherPlayersRoom(int players, bool joined) {
		EnterLobby();
		SeedRoom(104, 2, players);
		PhotonHost.AddRoom("104", players, 5, new ExitGames.Client.Photon.Hashtable() { { "rn", "104" }, { "speed", "2" }, { "enter", "1" } });
		EngineHost.Step();
		Settle();
		OpenPreview("104");
		Tables().GoToTable();
		if (joined) {
			Assert.True(StepUntil(() => Application.loadedLevelName == "table_1"));
			EngineHost.Step();
			Assert.Equal(3L, Find("gameRoom", "roomNo", 104)[0]["userNum"]);
		} else {
			Assert.True(StepUntil(() => DialogText() != null));
			Assert.Equal(Read("ERROR_ROOM_PLAYER_FULL"), DialogText());
			Assert.Equal("C_Lobby", Application.loadedLevelName);
		}
	}

	// A room that lets nobody in yet is waited for, and joined once it does.
	[Fact]
	public void JoiningWaitsUntilTheRoomLetsPlayersIn() {
		EnterLobby();
		SeedRoom(104, 2, 2);
		Room room = PhotonHost.AddRoom("104", 2, 5, new ExitGames.Client.Photon.Hashtable() { { "rn", "104" }, { "speed", "2" } });
		EngineHost.Step();
		Settle();
		OpenPreview("104");
		Tables().GoToTable();
		// Sixty frames with no stop condition show that a join to a room without "enter" neither
		// fails nor loads the table.
		StepUntil(() => false, 60);
		Assert.Null(DialogText());
		room.SetCustomProperties(Enter());
		Assert.True(StepUntil(() => Application.loadedLevelName == "table_1", 60));
	}

	static void PushRoomIn() {
		GameObject.Find("C_Script").GetComponent<C_Lobby>().PushRoomIn(GameObject.Find("C_buttonRoomIn").GetComponent<Button>());
	}

	[Fact]
	public void QuickSeatTakesTheFirstTableOfTheStake() {
		EnterLobby();
		PushRoomIn();
		Assert.True(StepUntil(() => Application.loadedLevelName == "table_1"));
		// 100,000 chips set a stake of 1000, and the first table of that stake is 401.
		Assert.Equal(1000, TableControl.tens);
		Assert.Equal("401", PhotonNetwork.room.name);
		EngineHost.Step();
		Assert.Equal("401", Find("user", "objectId", DBuser.user.ObjectId)[0]["nowRoom"]);
		Assert.Equal(1L, Find("gameRoom", "roomNo", 401)[0]["userNum"]);
	}

	// The stake panel follows the chips.
	[Theory]
	[InlineData(100, 1, "101")]
	[InlineData(1000, 10, "201")]
	[InlineData(1000000, 10000, "501")]
	[InlineData(10000000, 100000, "601")]
	public void QuickSeatStakeThresholds(long chips, long tens, string table) {
		EnterLobby();
		DBuser.userData["freeCredits"] = chips;
		PushRoomIn();
		Assert.True(StepUntil(() => Application.loadedLevelName == "table_1"));
		Assert.Equal(tens, TableControl.tens);
		Assert.Equal(table, PhotonNetwork.room.name);
	}

	// Too few or too many chips, or the tables' records not read: refused, the button usable again.
	[Theory]
	[InlineData(99, "ERROR_LESS_CHIP", false)]
	[InlineData(SystemControl.MAX_CHIP, "ERROR_OVER_CHIP", false)]
	[InlineData(100000, "ERROR_RETRIEVING_ROOMDATA_FAILED", true)]
	public void QuickSeatRefusals(long chips, string message, bool networkDown) {
		EnterLobby();
		DBuser.userData["freeCredits"] = chips;
		NCMBStore.networkDown = networkDown;
		PushRoomIn();
		Assert.True(StepUntil(() => DialogText() != null));
		Assert.Equal(Read(message), DialogText());
		Assert.True(GameObject.Find("C_buttonRoomIn").GetComponent<Button>().interactable);
		StepUntil(() => false, 10);
		Assert.Equal("C_Lobby", Application.loadedLevelName);
	}

	// CanInRoom: a full table and a table with a secret key are passed over; with none free the player stays.
	[Fact]
	public void QuickSeatPassesOverFullAndKeyedTables() {
		EnterLobby();
		SeedRoom(401, 2, LobbyController.GAME_MAX_PLAYER_COUNT);
		SeedRoom(402, 2, 0);
		// Table 402 is given a key by saving its loaded record directly, so the quick seat passes
		// it over although it is empty.
		DBgameRoom.objectGameRoom["secretKey"] = "1234";
		DBgameRoom.objectGameRoom.SaveAsync();
		// 401 is full and 402 keyed; 403 has one seat left and is the one taken.
		SeedRoom(403, 2, LobbyController.GAME_MAX_PLAYER_COUNT - 1);
		PushRoomIn();
		Assert.True(StepUntil(() => Application.loadedLevelName == "table_1"));
		Assert.Equal("403", PhotonNetwork.room.name);

		BackToLobby();
		// 100 chips picks the 101 group; with 101 to 105 all full, no table is taken and the
		// loading screen is closed again.
		DBuser.userData["freeCredits"] = 100;
		for (int table = 101; table <= 105; table++) {
			SeedRoom(table, 2, LobbyController.GAME_MAX_PLAYER_COUNT);
		}
		PushRoomIn();
		StepUntil(() => false, 10);
		Assert.Equal("C_Lobby", Application.loadedLevelName);
		Assert.True(GameObject.Find("C_buttonRoomIn").GetComponent<Button>().interactable);
		Assert.False(SystemControl.showingLoading);
	}

	static void TypeSecretKey(string key) {
		GameObject.Find("SecretKeyDialog/InputField").GetComponent<InputField>().text = key;
		GameObject.Find("SecretKeyDialog").GetComponent<SecretKeyController>().InputSecretKey();
	}

	// A key set on an empty table from 401 is saved with the seat; the table then asks for it.
	[Fact]
	public void SecretKeyTables() {
		EnterLobby();
		Tables().PushTab(4);
		// Tab 4 lists the 401 group, where the preview offers a key on an empty table.
		OpenPreview("401");
		Assert.NotNull(GameObject.Find("PreTableCanvas/PreTablePanel/secretKey"));
		// The key dialog opens with its first message; a four-character key closes it and is saved
		// with the seat.
		Tables().SetSecretKey();
		Assert.True(SecretKeyController.secretKeyDialog.enabled);
		Assert.Equal(Read("SecretKeyTxt1"), GameObject.Find("SecretKeyDialog/Message").GetComponent<Text>().text);
		TypeSecretKey("1234");
		Assert.False(SecretKeyController.secretKeyDialog.enabled);
		Tables().GoToTable();
		Assert.True(StepUntil(() => Application.loadedLevelName == "table_1"));
		Assert.Equal("1234", Find("gameRoom", "roomNo", 401)[0]["secretKey"]);
		Assert.True(SecretKeyController.isDispSecretKey);
		Assert.Equal("1234", SecretKeyController.dispSecretKey);

		BackToLobby();
		OpenPreview("401");
		Tables().GoToTable();
		// Back at 401, sitting asks for the key. A wrong one shows SecretKeyTxt6 and the right one
		// joins, displaying the key.
		Assert.True(SecretKeyController.secretKeyDialog.enabled);
		Assert.Equal(Read("SecretKeyTxt3"), GameObject.Find("SecretKeyDialog/Message").GetComponent<Text>().text);
		TypeSecretKey("9999");
		Assert.True(StepUntil(() => DialogText() != null));
		Assert.Equal(Read("SecretKeyTxt6"), CloseDialogs()[0]);
		TypeSecretKey("1234");
		Assert.True(StepUntil(() => Application.loadedLevelName == "table_1"));
		Assert.Equal("401", PhotonNetwork.room.name);
		Assert.Equal("1234", SecretKeyController.dispSecretKey);

		// Removing the key saves an empty string, not null, to the room record.
		SecretKeyController.RemoveSecretKey("401");
		EngineHost.Step();
		Assert.Equal("", Find("gameRoom", "roomNo", 401)[0]["secretKey"]);
	}

	// No key on a table with players; a key has four characters.
	[Fact]
	public void SecretKeyRefusals() {
		EnterLobby();
		PhotonHost.AddRoom("402", 1, 5, Enter());
		EngineHost.Step();
		Settle();
		OpenPreview("402");
		// Table 402 has one Photon player, so no key dialog opens and SecretKeyTxt2 is shown.
		Tables().SetSecretKey();
		Assert.False(SecretKeyController.secretKeyDialog.enabled);
		Assert.Equal(Read("SecretKeyTxt2"), CloseDialogs()[0]);
		OpenPreview("403");
		Tables().SetSecretKey();
		// A three-character key keeps the dialog open and shows SecretKeyTxt5.
		TypeSecretKey("123");
		Assert.True(SecretKeyController.secretKeyDialog.enabled);
		Assert.Equal(Read("SecretKeyTxt5"), CloseDialogs()[0]);
	}

	// The room record's results; when the data store can't be read, the room data error, then the record on the next call.
	// A record with a null key reloads; a new table's record that can't be saved is the room data error too.
	[Fact]
	public void RoomRecordScreenShowsTheResultsAfterARoomDataError() {
		EnterLobby();
		SeedRoom(102, 2, 0, 1, 2);
		SystemControl.OpenPopup("P_Room");
		EngineHost.Step();
		// The popup's level is set by hand to the current popup level.
		P_Room.myPopupLevel = SystemControl.popupLevel;
		P_Room room = GameObject.Find("P_Room").GetComponent<P_Room>();
		Text results = GameObject.Find("P_fieldResult/Text").GetComponent<Text>();
		NCMBStore.networkDown = true;
		room.CallRoomData(102);
		Assert.True(StepUntil(() => DialogText() != null));
		Assert.Equal(Read("ERROR_RETRIEVING_ROOMDATA_FAILED"), DialogText());
		NCMBStore.networkDown = false;
		CloseDialogs();
		room.CallRoomData(102);
		Assert.True(StepUntil(() => results.text != ""));
		// Each result is written as a line "winner/0/0/52", one per game, in the order appended.
		Assert.Equal("1/0/0/52\n2/0/0/52\n", results.text);

		// A null key is saved on purpose; the reload turns it into an empty DBgameRoom.secretKey.
		DBgameRoom.objectGameRoom["secretKey"] = null;
		DBgameRoom.objectGameRoom.SaveAsync();
		bool reloaded = false;
		DBgameRoom.ReloadGameData((bool result, bool networkError) => reloaded = result);
		Assert.True(StepUntil(() => reloaded));
		Assert.Equal("", DBgameRoom.secretKey);
		room.CallRoomData(150);
		// The store goes down after the call for room 150, which has no record, so creating its
		// record fails and shows the room data error.
		NCMBStore.networkDown = true;
		Assert.True(StepUntil(() => DialogText() != null));
		Assert.Equal(Read("ERROR_RETRIEVING_ROOMDATA_FAILED"), DialogText());
	}
}
