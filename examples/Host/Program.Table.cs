// The session's round: at the table, a bet on Player and the round played out, then back to the lobby.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program {
	const int ROUND_FRAMES = 3000;

	static bool PlayRound() {
		if (!Reach("table_1")) {
			return false;
		}
		GameObject controler = GameObject.Find("GameControler");
		BaccaratControl baccarat = controler.GetComponent<BaccaratControl>();
		DealControl deal = controler.GetComponent<DealControl>();

		// A new shoe: the card cut (the player picks where the cut card goes), two burned cards and a demo game.
		bool cut = false;
		// The cut card is clicked only once, on the first frame it appears. Waiting ends when
		// betting is open and fewer than defTotalCards-2 cards are left, so the two burned cards
		// alone do not end it. For example, with defTotalCards at 100, it needs 97 or fewer left.
		if (!StepWhile(() => {
			GameObject cutCard = GameObject.Find("CardCut/CardCutSet_40");
			if (!cut && cutCard != null) {
				cut = true;
				Console.WriteLine("The card cut: the player puts the cut card at 40.");
				Click(cutCard);
			}
			return baccarat.state != BaccaratControl.GameState.BET || baccarat.totalCards >= baccarat.defTotalCards - 2;
		})) {
			return false;
		}
		Console.WriteLine("The shoe is open (" + baccarat.totalCards + " cards left); betting.");

		// The smallest coin of the table's stake, dragged onto Player.
		long before = DBuser.GetCreditsAll();
		GameObject.Find("coinBtn_1").GetComponent<BtnControl>().PushBtn();
		GameObject coin = GameObject.Find("Draggable1");
		// A drag is simulated here: the pointer holds the coin for a frame, P_area gets the
		// trigger a dropped coin would give, then the pointer is released.
		EngineHost.pointerOver = coin.GetComponent<Collider>();
		EngineHost.mouseHeld = true;
		EngineHost.Step();
		GameObject.Find("P_area").SendMessage("OnTriggerEnter", coin.GetComponent<Collider>());
		EngineHost.mouseHeld = false;
		EngineHost.Step();
		EngineHost.pointerOver = null;
		// userScripts[0] holds this player's bets. A zero means the drop was not taken.
		long bet = baccarat.userScripts[0].betTable["Player"];
		if (bet == 0) {
			Console.Error.WriteLine("The bet on Player was not taken.");
			return false;
		}
		Console.WriteLine("Bet " + bet + " on Player (chips " + before + ").");
		baccarat.RightBtn();

		string cards = null;
		// The cards are opened whenever SHOW is reached. They are recorded once on the first
		// RESULT frame, before the next round moves them. Waiting ends at BET only after that.
		if (!StepWhile(() => {
			if (baccarat.state == BaccaratControl.GameState.SHOW) {
				baccarat.OpenBtn();
			}
			if (cards == null && baccarat.state == BaccaratControl.GameState.RESULT) {
				// % 10 keeps the baccarat value, so points of 15 print as 5.
				cards = "Player " + Cards(deal, 0, 1, 2) + " = " + deal.playerPoint % 10 + ", Banker " + Cards(deal, 3, 4, 5) + " = " + deal.bankerPoint % 10;
			}
			return cards == null || baccarat.state != BaccaratControl.GameState.BET;
		})) {
			return false;
		}
		EngineHost.Step();
		DataToJson record = controler.GetComponent<DataToJson>();
		Console.WriteLine(cards + "; winner: " + record.resultList[record.resultList.Count - 1].winner + ".");
		Console.WriteLine("Chips " + before + " -> " + DBuser.GetCreditsAll() + ".");
		string counts = "Board: games " + BoardText("gameNumTX");
		foreach (string name in new string[] { "P", "B", "T", "N", "PP", "BP" }) {
			counts += ", " + name + " " + BoardText(name.ToLower() + "NumTX");
		}
		Console.WriteLine(counts);

		GameObject.Find("RoomController").GetComponent<RoomController>().BackToLobby();
		EngineHost.Step();
		// BackToLobby first asks for confirmation; the scene only changes after Yes.
		GameObject dialog = GameObject.Find("W_InputDialog");
		if (dialog == null) {
			Console.Error.WriteLine("Leaving the table was not asked.");
			return false;
		}
		dialog.GetComponent<W_InputDialog>().PushYes();
		return Reach("C_Lobby");
	}

	// Steps frames while the condition holds; false when the table stops before it ends.
	static bool StepWhile(Func<bool> condition) {
		// The condition is checked before each step, so a condition already false costs no frame.
		for (int frame = 0; frame < ROUND_FRAMES; frame++) {
			if (!condition()) {
				return true;
			}
			EngineHost.Step();
		}
		Console.Error.WriteLine("The round did not go on (state: " + GameObject.Find("GameControler").GetComponent<BaccaratControl>().state + ").");
		return false;
	}

	// A tap on an object: pressed for a frame, then released.
	public static void Click(GameObject target) {
		EngineHost.pointerOver = target.GetComponent<Collider>();
		EngineHost.mouseHeld = true;
		EngineHost.Step();
		EngineHost.mouseHeld = false;
		EngineHost.Step();
		EngineHost.pointerOver = null;
	}

	// The cards on the table (those left at the shoe were drawn for the round but not dealt).
	static string Cards(DealControl deal, params int[] places) {
		TrumpCards shoe = deal.GetComponent<TrumpCards>();
		GameObject[] cards = { deal.p1Card, deal.p2Card, deal.p3Card, deal.b1Card, deal.b2Card, deal.b3Card };
		string text = string.Empty;
		foreach (int place in places) {
			// A card counts only when it has an id (not -1) and has left spawnPos.
			if (deal.cardIDs[place] != -1 && cards[place].transform.position != deal.spawnPos.transform.position) {
				CardAssets card = shoe.allCards[deal.cardIDs[place]];
				// card.num runs from 1 to 13, so 1 prints A and 13 prints K. The suit is the first
				// letter of the sprite name.
				text += (text.Length > 0 ? " " : string.Empty) + "A23456789TJQK"[card.num - 1] + card.image.name.Substring(0, 1);
			}
		}
		return text;
	}

	static string BoardText(string name) {
		// This strips rich-text tags, so "<color=red>12</color>" gives "12".
		return Regex.Replace(GameObject.Find(name).GetComponent<Text>().text, "<[^>]*>", string.Empty);
	}
}
