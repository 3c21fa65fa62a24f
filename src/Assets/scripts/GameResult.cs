/*
 * Serializable result of one game that packs itself into small integer codes for the room data and
 * can be rebuilt from them.
 */
using System;

// 1ゲームの結果
[Serializable]
public class GameResult
{
	public string winner = "Player";	// "Player" / "Banker" / "TIE"
	public bool myWin;
	public int winNum;
	public int loseNum;
	public bool playerPair;
	public bool bankerPair;
	public bool isPlayerNatural;
	public bool isBankerNatural;
	public int restCards;

	public GameResult() {
	}

	public GameResult(string _winner, bool _myWin, int _winNum, bool _playerPair, bool _bankerPair, bool _isPlayerNatural, int _restCards, int _loseNum, bool _isBankerNatural) {
		winner = _winner;
		myWin = _myWin;
		winNum = _winNum;
		playerPair = _playerPair;
		bankerPair = _bankerPair;
		isPlayerNatural = _isPlayerNatural;
		restCards = _restCards;
		loseNum = _loseNum;
		isBankerNatural = _isBankerNatural;
	}

	// 卓データに結果を追加する（勝敗 1:Player 2:Banker 3:TIE、ペアとナチュラル 1:Player 2:Banker 3:両方、数値 勝ち点*10+負け点）
	public void ServerSave(int speed) {
		int win = winner == "Player" ? 1 : winner == "Banker" ? 2 : 3;
		int pair = (playerPair ? 1 : 0) + (bankerPair ? 2 : 0);
		int natural = (isPlayerNatural ? 1 : 0) + (isBankerNatural ? 2 : 0);
		// For example, winNum 7 and loseNum 3 are stored as 73; unpacking splits it back correctly
		// only while loseNum stays within 0 to 9.
		DBgameRoom.AppendGameData(null, win, pair, natural, winNum * 10 + loseNum, restCards, speed);
	}

	// 卓データの1件から結果を作る
	public static GameResult FromRoomData(int win, int pair, int natural, int number) {
		// myWin and restCards are not read back here, so they come back as false and 0. Any win
		// code other than 1 or 2 reads as TIE.
		return new GameResult(win == 1 ? "Player" : win == 2 ? "Banker" : "TIE", false, number / 10, (pair & 1) != 0, (pair & 2) != 0, (natural & 1) != 0, 0, number % 10, (natural & 2) != 0);
	}
}
