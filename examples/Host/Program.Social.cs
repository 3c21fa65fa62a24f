// The session's ranking: back in the lobby after the round, the player opens the ranking pane (C_Lobby.PushToScreenG).
// It opens on yesterday's daily board, the newest one the pane shows; the year's board (G_Ranking.ShowLeaderData) already holds today's round.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program {
	const int RANKING_LINES = 5;

	static bool OpenRanking() {
		// The lobby start-up runs again after the round, so its loading and messages are waited
		// out as on first entry.
		if (!Reach("C_Lobby") || !WaitWhile(() => StartControl.isAwaked || SystemControl.showingLoading)) {
			return false;
		}
		for (GameObject dialog = GameObject.Find("Y_Dialog"); dialog != null; dialog = GameObject.Find("Y_Dialog")) {
			Console.WriteLine("Lobby message: " + dialog.GetComponent<Y_Dialog>().messageText.text);
			dialog.GetComponent<Y_Dialog>().CloseThisDialog();
			EngineHost.Step();
		}

		Console.WriteLine("The player opens the ranking.");
		GameObject.Find("C_Script").GetComponent<C_Lobby>().PushToScreenG();
		EngineHost.Step();
		GameObject pane = GameObject.Find("G_Ranking");
		// The header text is only written by UpdateHeader once a list has arrived, so an empty
		// header means the first fetch is still running.
		if (pane == null || !WaitWhile(() => Header() == string.Empty || SystemControl.showingLoading)) {
			Console.Error.WriteLine("The ranking pane did not open.");
			return false;
		}
		PrintBoard("Daily board");
		// This rebuilds the lines for the year's board. Until the fetch ends, the lines of the
		// daily board stay in place.
		pane.GetComponent<G_Ranking>().ShowLeaderData();
		if (!WaitWhile(() => SystemControl.showingLoading)) {
			return false;
		}
		if (!PrintBoard("Year's board")) {
			Console.Error.WriteLine("The player " + DBuser.user.UserName + " is not on the year's board.");
			return false;
		}
		return true;
	}

	// Steps frames while the condition holds; false when it does not end.
	static bool WaitWhile(Func<bool> condition) {
		for (int frame = 0; frame < MAX_FRAMES && condition(); frame++) {
			EngineHost.Step();
		}
		// The condition is checked once more, so a wait that ends on the last allowed frame still
		// counts as ended.
		return !condition();
	}

	static string Header() {
		return GameObject.Find("G_rankingHeaderText").GetComponent<Text>().text;
	}

	// Prints the board's header and first lines (rank, name, value, flag); true when the player is on it.
	static bool PrintBoard(string title) {
		Console.WriteLine(title + " " + Header() + ": " + DBuserList.leadersCount + " players.");
		bool found = false;
		Transform data = GameObject.Find("G_ranking_data").transform;
		// G_Ranking names the lines rankingChip0 up to leadersCount-1. All of them are searched
		// for the player, but only the first RANKING_LINES are printed.
		for (int j = 0; j < DBuserList.leadersCount; j++) {
			Transform line = data.FindChild("rankingChip" + j);
			string name = line.FindChild("name").GetComponent<Text>().text;
			found |= name == DBuser.user.UserName;
			if (j < RANKING_LINES) {
				Console.WriteLine("  " + line.FindChild("rankingImage/rankingText").GetComponent<Text>().text + ". " + name + " "
					+ line.FindChild("score").GetComponent<Text>().text + " [" + line.FindChild("country").GetComponent<Image>().sprite.name + "]");
			}
		}
		return found;
	}
}
