// The session's lobby: the lobby entry (its messages and bonuses, the user panel), then a quick seat (C_Lobby.PushRoomIn) to table_1.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program {
	static bool QuickSeat() {
		int frame = 0;
		// Steps frames until the lobby entry and any loading screen end, or until MAX_FRAMES (600)
		// have passed.
		while (frame < MAX_FRAMES && (StartControl.isAwaked || SystemControl.showingLoading)) {
			EngineHost.Step();
			frame++;
		}
		GameObject lobby = GameObject.Find("C_Script");
		// Fails if the lobby script object is missing or the entry is still running, but not if
		// only the loading screen is still up.
		if (lobby == null || StartControl.isAwaked) {
			Console.Error.WriteLine("The lobby entry did not end (scene: " + Application.loadedLevelName + ").");
			return false;
		}
		Console.WriteLine("The lobby entry is done after " + frame + " frames.");
		// Closes the Y_Dialog messages one at a time, stepping a frame after each and searching
		// again, so messages raised later are closed too.
		for (GameObject dialog = GameObject.Find("Y_Dialog"); dialog != null; dialog = GameObject.Find("Y_Dialog")) {
			Console.WriteLine("Lobby message: " + dialog.GetComponent<Y_Dialog>().messageText.text);
			dialog.GetComponent<Y_Dialog>().CloseThisDialog();
			EngineHost.Step();
		}
		Console.WriteLine("Lobby: " + GameObject.Find("C_MyName").GetComponent<Text>().text + ", " + GameObject.Find("C_MyScore").GetComponent<Text>().text
			+ " chips, " + GameObject.Find("C_MyLevel").GetComponent<Text>().text);

		// Presses quick seat, then Reach steps frames until the game scene loads and fails after
		// MAX_FRAMES.
		lobby.GetComponent<C_Lobby>().PushRoomIn(GameObject.Find("C_buttonRoomIn").GetComponent<Button>());
		if (!Reach(LobbyController.GAME_SCENE_NAME)) {
			return false;
		}
		Console.WriteLine("Quick seat: " + DBuser.GetCreditsAll().ToString("N0") + " chips, table " + DBgameRoom.roomNo + ", speed " + DBgameRoom.gameSpeed);
		return true;
	}
}
