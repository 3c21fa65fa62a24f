/*
 * Builds the baccarat table scene and registers it as "table_1", together with the prefabs it
 * instantiates. RegisterTablePrefabs registers every prefab at registration time, so when
 * Table_1Scene runs its Resources.Load calls can get them back by the same names. Table_1Scene
 * creates the loose scene objects, puts the game scripts on GameControler and fills their
 * inspector fields, then calls TableBoard and TableSetting last. Q_RoomSelect reuses TableBoard
 * for its preview board. UiChild makes every UI child with a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	/// <summary>
	/// Coin prefab names, used twice in the same order: they are registered as prefabs, then loaded
	/// back into TableControl's coin fields, so index 0 goes to coin100 and index 14 to coin10oku.
	/// Inserting or reordering an entry shifts every field after it.
	/// </summary>
	static readonly string[] TABLE_COINS = { "coin100", "coin500", "coin1000", "coin5000", "coin10000", "coin5man", "coin10man", "coin50man", "coin100man", "coin500man", "coin1000man", "coin5000man", "coin1oku", "coin5oku", "coin10oku" };

	static void RegisterTableScenes() {
		EngineHost.RegisterScene("table_1", Table_1Scene);
		RegisterTablePrefabs();
	}

	// The prefabs the table instantiates: the seated player, the stacked chips, the cards and the scoreboard's icons.
	static void RegisterTablePrefabs() {
		// The seated player prefab carries a timer image, a message text, a squeeze marker and a
		// win effect.
		GameObject player = new GameObject("NetworkPlayer");
		EngineHost.RegisterPrefab("NetworkPlayer", player);
		NetworkPlayer script = player.AddComponent<NetworkPlayer>();
		script.timerImage = UiChild<Image>("Timer", player);
		script.messageText = UiChild<Text>("Message", player);
		script.squeezeMarkerObj = Child("SqueezeMarker", player).transform;
		script.winEffect = Child("WinEffect", player);
		WinEffect effect = script.winEffect.AddComponent<WinEffect>();
		effect.haloObj = Child("Halo", script.winEffect);
		effect.haloObj.AddComponent<Animation>();
		effect.haloEdgeObj = Child("HaloEdge", script.winEffect);
		effect.coinTowerObj = Child("CoinTower", script.winEffect);
		effect.panelAnimeObj = Child("PanelAnime", script.winEffect);
		// Every win effect part starts inactive.
		foreach (GameObject part in new GameObject[] { effect.haloObj, effect.haloEdgeObj, effect.coinTowerObj, effect.panelAnimeObj }) {
			part.SetActive(false);
		}

		// Each coin prefab is registered under its own name with a CoinControl, the same name
		// Table_1Scene loads it by.
		foreach (string name in TABLE_COINS) {
			GameObject coin = new GameObject(name);
			EngineHost.RegisterPrefab(name, coin);
			coin.AddComponent<CoinControl>();
		}
		foreach (string name in new string[] { "Card", "RedCard" }) {
			GameObject card = new GameObject(name);
			EngineHost.RegisterPrefab(name, card);
			// Each card has two materials. Index 1 gets the texture named after the prefab, for
			// example Textures/trump/RedCard. Its collider starts disabled.
			card.AddComponent<MeshRenderer>().materials = new Material[] { new Material(), new Material() };
			card.renderer.materials[1].mainTexture = Resources.Load<Texture>("Textures/trump/" + name);
			card.AddComponent<Collider>().enabled = false;
			card.AddComponent<Animator>();
			card.AddComponent<CardTap>();
		}
		// The scoreboard icons are registered under Prefab/ScoreBoard/. Each has an Image, a Text
		// child and three mark images, all disabled.
		foreach (string name in new string[] { "BigRoadIcon", "BigEyeRoadIcon", "SmallRoadIcon", "CockroachRoadIcon", "BreadRoadIcon" }) {
			GameObject icon = new GameObject(name, typeof(RectTransform));
			EngineHost.RegisterPrefab("Prefab/ScoreBoard/" + name, icon);
			icon.AddComponent<Image>();
			UiChild<Text>("Text", icon);
			foreach (string mark in new string[] { "PpImage", "BpImage", "TieImage" }) {
				UiChild<Image>(mark, icon).enabled = false;
			}
		}
	}

	// The table: GameControler with the game's scripts, the bet areas and coins, the cards' places, the card cut, the scoreboard and the menu.
	public static void Table_1Scene() {
		// The MainCamera tag lets Camera.main find this camera.
		new GameObject("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
		GameObject table = new GameObject("Table");
		table.AddComponent<MeshRenderer>();
		// Six table textures are loaded, table0 to table5.
		TableColorChanger color = table.AddComponent<TableColorChanger>();
		color.textures = new Texture[6];
		for (int i = 0; i < 6; i++) {
			color.textures[i] = Resources.Load<Texture>("Textures/table/table" + i);
		}
		GameObject blink = new GameObject("TableBlink");
		blink.AddComponent<MeshRenderer>();
		blink.AddComponent<Animation>();
		new GameObject("BankerMarker", typeof(RectTransform)).AddComponent<Image>();
		new GameObject("PlayerMarker", typeof(RectTransform)).AddComponent<Image>();
		foreach (string name in new string[] { "P_Natural_tex", "B_Natural_tex", "PP_tex", "BP_tex" }) {
			new GameObject(name, typeof(RectTransform)).AddComponent<Text>().enabled = false;
		}
		GameObject secretKey = new GameObject("SecretKeyPanel", typeof(RectTransform));
		UiChild<Text>("Text", UiChild<RectTransform>("DispArea", secretKey).gameObject);
		new GameObject("RoomController").AddComponent<RoomController>();
		new GameObject("RoomChangeBtn", typeof(RectTransform)).AddComponent<Button>();
		GameObject watch = new GameObject("Watch", typeof(RectTransform));
		foreach (string name in new string[] { "RoomNumberOrWatch", "MinInput", "MaxInput" }) {
			UiChild<Text>("Text", UiChild<RectTransform>(name, watch).gameObject);
		}
		watch.AddComponent<WatchController>();
		GameObject debugLog = new GameObject("DebugLog", typeof(RectTransform));
		debugLog.AddComponent<DebugLogGUI>().gui = debugLog.AddComponent<Text>();

		// GameControler holds the PhotonView and every game script on one object, and the fields
		// of three of those scripts are filled below.
		GameObject controler = new GameObject("GameControler");
		controler.AddComponent<PhotonView>();
		BaccaratControl baccarat = controler.AddComponent<BaccaratControl>();
		DealControl deal = controler.AddComponent<DealControl>();
		TableControl tableControl = controler.AddComponent<TableControl>();
		controler.AddComponent<DataToJson>();
		controler.AddComponent<Board>();
		controler.AddComponent<TrumpCards>();
		controler.AddComponent<SqueezeTypeController>()._inputType = SqueezeType.Anime;
		NetworkGameController network = controler.AddComponent<NetworkGameController>();

		// areas and tags are parallel arrays. Area i gets tag i, for example TIE_area is tagged
		// TIE, and its DraggableReBet goes to dragRebets[i] in the same order.
		string[] areas = { "P_area", "B_area", "TIE_area", "PP_area", "BP_area" };
		string[] tags = { "Player", "Banker", "TIE", "PP", "BP" };
		baccarat.dragRebets = new DraggableReBet[5];
		for (int i = 0; i < 5; i++) {
			GameObject area = new GameObject(areas[i]);
			area.tag = tags[i];
			area.AddComponent<Collider>();
			area.AddComponent<JudgeDraggableCoin>();
			baccarat.dragRebets[i] = area.AddComponent<DraggableReBet>();
		}
		baccarat.draggableCoin = new GameObject("DraggableCoin");
		baccarat.CoinCanvas = new GameObject("CoinCanvas", typeof(RectTransform)).AddComponent<Canvas>();
		// Five draggable coins, Draggable1 to Draggable5 under DraggableCoin, each pair with a
		// button coinBtn_1 to coinBtn_5 on CoinCanvas.
		for (int i = 1; i <= 5; i++) {
			GameObject coin = Child("Draggable" + i, baccarat.draggableCoin);
			coin.AddComponent<MeshRenderer>();
			coin.AddComponent<Collider>();
			coin.AddComponent<TouchScript>();
			UiChild<Image>("coinBtn_" + i, baccarat.CoinCanvas.gameObject).gameObject.AddComponent<BtnControl>();
		}

		baccarat.totalCards = 416;
		baccarat.speedImage = new GameObject("SpeedImage", typeof(RectTransform)).AddComponent<Image>();
		baccarat.speedImages = new Sprite[3];
		for (int i = 0; i < 3; i++) {
			baccarat.speedImages[i] = Resources.Load<Sprite>("Textures/speed/speed" + i);
		}
		baccarat.ButtonCanvas = new GameObject("ButtonCanvas", typeof(RectTransform));
		baccarat.ButtonCanvas.AddComponent<Canvas>();
		baccarat.leftSlideObj = UiChild<RectTransform>("LeftSlide", baccarat.ButtonCanvas).gameObject;
		baccarat.rightSlideObj = UiChild<RectTransform>("RightSlide", baccarat.ButtonCanvas).gameObject;
		foreach (GameObject slide in new GameObject[] { baccarat.leftSlideObj, baccarat.rightSlideObj }) {
			// Each slide gets an Animation with an empty clip and an UpperButton child.
			slide.AddComponent<Animation>().clip = new AnimationClip();
			UiChild<RectTransform>("UpperButton", slide);
		}
		baccarat.leftBtnText = UiChild<Text>("LeftBtnText", baccarat.ButtonCanvas).gameObject;
		baccarat.rightBtnText = UiChild<Text>("RightBtnText", baccarat.ButtonCanvas).gameObject;
		baccarat.MessageCanvas = new GameObject("MessageCanvas", typeof(RectTransform)).AddComponent<Canvas>();
		UiChild<Text>("Text", UiChild<Button>("ShowButton", baccarat.MessageCanvas.gameObject).gameObject);
		baccarat.messageBG = UiChild<Image>("MessageBG", baccarat.MessageCanvas.gameObject).gameObject;
		baccarat.messageBtns = UiChild<RectTransform>("MessageBtns", baccarat.MessageCanvas.gameObject).gameObject;
		baccarat.SqueezeOpenTimer = new GameObject("SqueezeOpenTimer", typeof(RectTransform));
		baccarat.SqueezeOpenTimer.AddComponent<Image>();
		baccarat.BankerImg = new GameObject("BankerImg").transform;
		baccarat.PlayerImg = new GameObject("PlayerImg").transform;
		baccarat.CenterMarkerP = new GameObject("CenterMarkerP");
		baccarat.CenterMarkerB = new GameObject("CenterMarkerB");
		baccarat.tableBlinkImages = new Texture[3];
		for (int i = 0; i < 3; i++) {
			baccarat.tableBlinkImages[i] = Resources.Load<Texture>("Textures/table/blink" + i);
		}
		baccarat.voiceSource = new GameObject("Voice").AddComponent<AudioSource>();

		// The card cut: CardCutSet_1..count to insert the cut card at, the two halves and the cut card.
		GameObject cut = new GameObject("CardCut");
		CardCutController cutter = cut.AddComponent<CardCutController>();
		// count sets how many insert points are made below. With 80 they are CardCutSet_1 to
		// CardCutSet_80, each with a Collider.
		cutter.count = 80;
		cutter.margin = 0.01f;
		foreach (string name in new string[] { "CardCutSet_Left", "CardCutSet_Right", "cutcard" }) {
			Child(name, cut);
		}
		for (int i = 1; i <= cutter.count; i++) {
			Child("CardCutSet_" + i, cut).AddComponent<Collider>();
		}
		// The card cut starts inactive, after all its children exist.
		cut.SetActive(false);
		baccarat.CardCutCont = cutter;

		deal.totalCardsText = new GameObject("TotalCards", typeof(RectTransform));
		deal.totalCardsText.AddComponent<Text>();
		// These loads only find the Card and RedCard prefabs because RegisterTablePrefabs has
		// already registered them.
		deal.cardPrefab = Resources.Load("Card") as GameObject;
		deal.redCardPrefab = Resources.Load("RedCard") as GameObject;
		deal.spawnPos = new GameObject("SpawnPos");
		deal.spawnPos.transform.position = new Vector3(1.5f, 0.1f, 1f);
		Transform[] places = new Transform[7];
		// The names follow the order the deal fields are assigned in after the loop, so places[6]
		// is the squeeze card's place.
		string[] names = { "PlayerCardPos1", "PlayerCardPos2", "PlayerCardPos3", "BankerCardPos1", "BankerCardPos2", "BankerCardPos3", "SqueezeCardPos" };
		for (int i = 0; i < places.Length; i++) {
			places[i] = new GameObject(names[i]).transform;
			// Integer division i / 3 moves each group of three by 0.9. Player cards get x = -0.6,
			// -0.3 and 0, banker cards 0.3, 0.6 and 0.9, and for i = 6 the squeeze place gets 0 -
			// 0.6 + 2 * 0.9 = 1.2. All sit at y 0.01 and z 0.3.
			places[i].position = new Vector3(i % 3 * 0.3f - 0.6f + i / 3 * 0.9f, 0.01f, 0.3f);
		}
		deal.playerCardPos1 = places[0];
		deal.playerCardPos2 = places[1];
		deal.playerCardPos3 = places[2];
		deal.bankerCardPos1 = places[3];
		deal.bankerCardPos2 = places[4];
		deal.bankerCardPos3 = places[5];
		deal.squeezeCardPos = places[6];
		deal.SqueezeCanvas = new GameObject("SqueezeOpenCanvas", typeof(RectTransform));
		// The squeeze canvas starts disabled.
		deal.SqueezeCanvas.AddComponent<Canvas>().enabled = false;

		// Loading in TABLE_COINS order is what keeps coins[i] matched to the field it is assigned
		// to below.
		GameObject[] coins = new GameObject[TABLE_COINS.Length];
		for (int i = 0; i < coins.Length; i++) {
			coins[i] = Resources.Load(TABLE_COINS[i]) as GameObject;
		}
		tableControl.coin100 = coins[0];
		tableControl.coin500 = coins[1];
		tableControl.coin1000 = coins[2];
		tableControl.coin5000 = coins[3];
		tableControl.coin10000 = coins[4];
		tableControl.coin5man = coins[5];
		tableControl.coin10man = coins[6];
		tableControl.coin50man = coins[7];
		tableControl.coin100man = coins[8];
		tableControl.coin500man = coins[9];
		tableControl.coin1000man = coins[10];
		tableControl.coin5000man = coins[11];
		tableControl.coin1oku = coins[12];
		tableControl.coin5oku = coins[13];
		tableControl.coin10oku = coins[14];
		tableControl.playerValue = new GameObject("PlayerValue", typeof(RectTransform)).AddComponent<Text>();
		tableControl.bankerValue = new GameObject("BankerValue", typeof(RectTransform)).AddComponent<Text>();
		tableControl.tieValue = new GameObject("TieValue", typeof(RectTransform)).AddComponent<Text>();
		tableControl.ppValue = new GameObject("PpValue", typeof(RectTransform)).AddComponent<Text>();
		tableControl.bpValue = new GameObject("BpValue", typeof(RectTransform)).AddComponent<Text>();
		tableControl.playerScore = new GameObject("PlayerScore", typeof(RectTransform));
		tableControl.playerScore.AddComponent<Text>();
		tableControl.bankerScore = new GameObject("BankerScore", typeof(RectTransform));
		tableControl.bankerScore.AddComponent<Text>();

		network.playerPrefab = Resources.Load("NetworkPlayer") as GameObject;
		network.seats = new Transform[5];
		network.squeezeCardPosition = new Vector3[5];
		// The five seats sit at x = i * 0.5 - 1, that is -1, -0.5, 0, 0.5 and 1, at z -1. Each
		// seat's squeeze card has the same x, at y 0.1 and z -0.6.
		for (int i = 0; i < 5; i++) {
			network.seats[i] = new GameObject("Seat" + i).transform;
			network.seats[i].position = new Vector3(i * 0.5f - 1f, 0f, -1f);
			network.squeezeCardPosition[i] = new Vector3(i * 0.5f - 1f, 0.1f, -0.6f);
		}

		// TableBoard must run before TableSetting: it creates T_Toggle, which TableSetting finds
		// by name and wires instead of making a second one.
		TableBoard();
		TableSetting();
	}

	// The scoreboard's canvases, panels and texts (Board finds them by name).
	static void TableBoard() {
		// The root keeps the name BoardCanvas because Q_RoomSelect finds it by that name and moves
		// it under its pane.
		GameObject board = new GameObject("BoardCanvas", typeof(RectTransform));
		board.AddComponent<Canvas>();
		string[] canvases = { "CanvasBigRoad", "CanvasBigRoad2", "CanvasBigEyeRoad", "CanvasSmallRoad", "CanvasCockroachRoad", "CanvasBreadRoad" };
		foreach (string name in canvases) {
			GameObject canvas = UiChild<Canvas>(name, board).gameObject;
			// Each panel is named from its canvas, and its sprite is named from the panel. For
			// example, CanvasBigEyeRoad gets PanelBigEyeRoad with its sprite loaded from
			// Textures/scoreboard/PanelBigEyeRoad.
			Image panel = UiChild<Image>(name.Replace("Canvas", "Panel"), canvas);
			panel.sprite = Resources.Load<Sprite>("Textures/scoreboard/" + panel.name);
			panel.rectTransform.anchorMax = new Vector2(1f, 1f);
		}
		GameObject next = UiChild<Canvas>("CanvasNextMark", board).gameObject;
		foreach (string name in new string[] { "pNextBigEyeImg", "pNextSmallImg", "pNextCockroachImg", "bNextBigEyeImg", "bNextSmallImg", "bNextCockroachImg", "PanelNextMark" }) {
			UiChild<Image>(name, next);
		}
		GameObject right = UiChild<Canvas>("CanvasRightSide", board).gameObject;
		foreach (string name in new string[] { "gameNumTX", "BoardLabel_P", "BoardLabel_B", "BoardLabel_PP", "BoardLabel_BP", "pNumTX", "bNumTX", "tNumTX", "nNumTX", "ppNumTX", "bpNumTX" }) {
			UiChild<Text>(name, right);
		}
		UiChild<RectTransform>("PanelRightSideOver", right);
		// This tie toggle is the one TableSetting hands the TIE2 key to.
		GameObject tie = UiChild<Toggle>("T_Toggle", right).gameObject;
		UiChild<Image>("T_Toggle_Back", tie);
		UiChild<Image>("T_Togglr_Checkmark", tie);
	}

	// The menu (MenuUI on "Setting"): its canvases and the settings' toggles, on as saved in the scene, each handing its key to MenuUI.ChangeToggle;
	// turned on, the board type toggles select their type (1 to 3) and the card direction toggles their direction (1, 2), one of each set on.
	public static void TableSetting() {
		GameObject setting = new GameObject("Setting");
		// The five menu canvases start disabled.
		MenuUI menu = setting.AddComponent<MenuUI>();
		foreach (string name in new string[] { "MenuCanvas", "SettingCanvas", "SoundCanvas", "ScoreBoardCanvas", "SqueezeCanvas" }) {
			UiChild<Canvas>(name, setting).enabled = false;
		}
		string[] toggles = { "Kouka_Toggle", "SE_Toggle", "Voice_Toggle", "Vib_Toggle", "Tie_Toggle", "Auto_Toggle", "Pair_Toggle", "Suuji_Toggle", "Alarm_Toggle", "T_Toggle" };
		// keys is parallel to toggles, for example Suuji_Toggle hands NUMSHOW and T_Toggle hands
		// TIE2.
		string[] keys = { "SQUEEZE", "SOUND", "VOICE", "VIB", "TIE", "AUTO", "PAIR", "NUMSHOW", "ALARM", "TIE2" };
		for (int i = 0; i < toggles.Length; i++) {
			// A toggle already in the scene is reused, otherwise a new one is made under Setting.
			// In this file only T_Toggle exists beforehand.
			Toggle toggle = GameObject.Find(toggles[i]) != null ? GameObject.Find(toggles[i]).GetComponent<Toggle>() : UiChild<Toggle>(toggles[i], setting);
			// The key is copied into a local because the lambda would otherwise capture the loop's
			// single variable i and read it after the loop has ended.
			string key = keys[i];
			// isOn is set before the listener is added, so turning the toggle on here does not
			// call ChangeToggle.
			toggle.isOn = true;
			toggle.onValueChanged.AddListener(on => menu.ChangeToggle(key));
		}
		string[] choices = { "Syokyu", "Chukyu", "Kokyu", "Suityoku", "Suihei" };
		Toggle[] set = new Toggle[choices.Length];
		for (int i = 0; i < choices.Length; i++) {
			bool boardType = i < 3;
			// For i = 0 to 2 (Syokyu, Chukyu, Kokyu) the set is indices 0 to 2 with types 1 to 3.
			// For i = 3 (Suityoku) and i = 4 (Suihei) it is indices 3 and 4 with types 1 and 2.
			int type = boardType ? i + 1 : i - 2, first = boardType ? 0 : 3, count = boardType ? 3 : 2;
			// The listener reads set only when a toggle changes, by which time every slot is
			// filled.
			Toggle toggle = set[i] = UiChild<Toggle>(choices[i], setting);
			toggle.onValueChanged.AddListener(on => {
				// Each set is one choice, as a toggle group: the toggle turned on turns the others of its set off, and the one on stays on.
				for (int j = first; on && j < first + count; j++) {
					// Turning Chukyu on sets Syokyu and Kokyu off. Their listeners run with on
					// false, find Chukyu still on, and leave the set as it is.
					set[j].isOn = set[j] == toggle;
				}
				// If the last toggle that was on is turned off, it is turned back on. That change
				// runs this listener again as turned on, which repeats the selection.
				if (!on && System.Array.FindIndex(set, first, count, other => other.isOn) < 0) {
					toggle.isOn = true;
				} else if (on && boardType) {
					menu.SelectBoardType(type);
				} else if (on) {
					menu.SelectCardDirection(type);
				}
			});
		}
		UiChild<Text>("SettingPanelsColorText", setting);
	}

	static T UiChild<T>(string name, GameObject parent) where T : Component {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		// The constructor already adds a RectTransform, so for T = RectTransform the existing one
		// is returned rather than a second being added.
		return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
	}
}
