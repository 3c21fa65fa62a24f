// The lobby's panes and popups: Q_RoomSelect (the tables by stake, the table preview with its score board, the secret key dialog)
// and P_Room (a table's record).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	// Tables per stake panel (table numbers <panel>01 to <panel>05).
	const int TABLES_PER_PANEL = 5;

	static void RegisterLobbyScenes() {
		EngineHost.RegisterScene("Q_RoomSelect", Q_RoomSelectScene);
		EngineHost.RegisterScene("P_Room", P_RoomScene);
	}

	// A lobby pane: its root is named as its scene and sits in C_Lobby's pane area, so SystemControl.SwitchPane finds and replaces it.
	internal static GameObject Pane(string name) {
		GameObject pane = new GameObject(name, typeof(RectTransform));
		GameObject area = GameObject.Find("C_Pane");
		if (area != null) {
			pane.transform.SetParent(area.transform, false);
		}
		return pane;
	}

	static Sprite[] Sprites(string path, int count) {
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++) {
			sprites[i] = Resources.Load<Sprite>(path + i);
		}
		return sprites;
	}

	// The tables: the stake tabs and panels with a button per table (named as its number), the preview panel
	// (PreTableCanvas: speed toggles wired to SpeedSet, seat and reset buttons, secret key button), its score board and the secret key dialog.
	public static void Q_RoomSelectScene() {
		GameObject root = Pane("Q_RoomSelect");
		root.AddComponent<Q_RoomSelect>();
		GameObject control = Child("GameControler", root);
		control.AddComponent<DataToJson>();
		LobbyTableBtnController tables = control.AddComponent<LobbyTableBtnController>();
		tables.playerNumImage = Sprites("Textures/lobby/playerNum", LobbyController.GAME_MAX_PLAYER_COUNT + 1);
		tables.gameSpeedImage = Sprites("Textures/lobby/speed", 3);
		tables.roomTabImages = Sprites("Textures/lobby/tab", 2);
		tables.preTablePanelImages = Sprites("Textures/lobby/preTable", 6);

		tables.roomTabs = new GameObject[8];
		for (int i = 0; i < tables.roomTabs.Length; i++) {
			tables.roomTabs[i] = Child("Q_Tab" + (i + 1), root);
			tables.roomTabs[i].AddComponent<Image>();
		}
		tables.roomNumber = new int[6];
		tables.roomPanels = new Canvas[6];
		for (int panel = 1; panel <= 6; panel++) {
			tables.roomNumber[panel - 1] = TABLES_PER_PANEL + 1;
			GameObject canvas = Child("Q_Panel" + panel, root);
			tables.roomPanels[panel - 1] = canvas.AddComponent<Canvas>();
			tables.roomPanels[panel - 1].enabled = panel == 1;
			for (int table = 1; table <= TABLES_PER_PANEL; table++) {
				GameObject button = Child(panel + table.ToString("D2"), canvas);
				LobbyTableBtnGUI gui = button.AddComponent<LobbyTableBtnGUI>();
				gui.playerNumImage = Child("PlayerNum", button).AddComponent<Image>();
				gui.gameSpeedImage = Child("Speed", button).AddComponent<Image>();
			}
		}

		GameObject preTable = Child("PreTableCanvas", root);
		tables.preTablePanel = preTable;
		GameObject prePanel = Child("PreTablePanel", preTable);
		Child("Image", prePanel).AddComponent<Image>();
		Child("secretKey", prePanel);
		tables.speedSelectCanvas = Child("SpeedSelectCanvas", prePanel);
		tables.speedLow = Child("SpeedLow", tables.speedSelectCanvas).AddComponent<Toggle>();
		tables.speedMiddle = Child("SpeedMiddle", tables.speedSelectCanvas).AddComponent<Toggle>();
		tables.speedHigh = Child("SpeedHigh", tables.speedSelectCanvas).AddComponent<Toggle>();
		tables.speedLow.onValueChanged.AddListener(on => tables.SpeedSet(1));
		tables.speedMiddle.onValueChanged.AddListener(on => tables.SpeedSet(2));
		tables.speedHigh.onValueChanged.AddListener(on => tables.SpeedSet(3));
		tables.speedDecideImage = Child("SpeedDecideImage", prePanel).AddComponent<Image>();
		tables.seatBtn = Child("SeatButton", prePanel).AddComponent<Button>();
		tables.resetBtn = Child("ResetButton", prePanel).AddComponent<Button>();
		preTable.SetActive(false);

		// The preview's score board: the table's (its icons are the table's prefabs too).
		TableBoard();
		GameObject board = GameObject.Find("BoardCanvas");
		board.transform.SetParent(root.transform, false);
		tables.board = board.AddComponent<Board>();
		tables.board.isPreTableScene = true;

		GameObject secretKey = Child("SecretKeyDialog", root);
		secretKey.AddComponent<Canvas>();
		Child("Message", secretKey).AddComponent<Text>();
		Child("InputField", secretKey).AddComponent<InputField>();
		secretKey.AddComponent<SecretKeyController>();
	}

	// A table's record (P_Room.CallRoomData shows it in P_fieldResult).
	public static void P_RoomScene() {
		GameObject root = new GameObject("P_Room");
		root.AddComponent<P_Room>();
		Child("Text", Child("P_fieldResult", root)).AddComponent<Text>();
	}
}
