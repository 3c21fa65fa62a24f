/*
 * Holds the current table's game results. Awake rebuilds the list from the room data in
 * DBgameRoom, adding fields from the saved file for this room number, or uses the file alone when
 * no room object is loaded. writeResult appends a result, saveJson writes the whole list, and
 * DataDelete clears both.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.IO;

// 卓の結果一覧（卓データとローカルの記録）
public class DataToJson : MonoBehaviour
{
	public bool isJson;

	public List<GameResult> resultList = new List<GameResult>();

	void Awake() {
		DataLoad();
	}

	/// <summary>
	/// One file per room number, so DBgameRoom.roomNo must be set before loading or saving.
	/// </summary>
	private static string FilePath() {
		return Application.persistentDataPath + "/Database/table" + DBgameRoom.roomNo + ".json";
	}

	// 卓データ（DBgameRoomが保持しているもの）から結果を作り、自分の勝敗と残りカード数はローカルの記録から補う
	public void DataLoad() {
		List<GameResult> local = new List<GameResult>();
		if (File.Exists(FilePath())) {
			string jsonString = File.ReadAllText(FilePath());
			if (!string.IsNullOrEmpty(jsonString)) {
				local.AddRange(JsonMapper.ToObject<GameResult[]>(jsonString));
			}
		}

		if (DBgameRoom.objectGameRoom == null) {
			resultList = local;
		} else {
			resultList = new List<GameResult>();
			for (int i = 0; i < DBgameRoom.scoreWinner.Count; i++) {
				GameResult result = GameResult.FromRoomData(DBgameRoom.scoreWinner[i], DBgameRoom.scorePair[i], DBgameRoom.scoreNatural[i], DBgameRoom.scoreNumber[i]);
				// Local fields are copied only when the same index has the same winner; otherwise
				// they stay as built from room data.
				if (i < local.Count && local[i].winner == result.winner) {
					result.myWin = local[i].myWin;
					result.restCards = local[i].restCards;
				}
				resultList.Add(result);
			}
			if (resultList.Count > 0) {
				// The newest result takes the room's current scoreCards, overriding any local
				// value.
				resultList[resultList.Count - 1].restCards = System.Convert.ToInt32(DBgameRoom.objectGameRoom["scoreCards"]);
			}
		}
		isJson = resultList.Count > 0;
	}

	// 結果のコピーを追加する
	public void writeResult(GameResult result) {
		// Adds a new object, so later changes to the caller's result leave the list unchanged.
		resultList.Add(new GameResult(result.winner, result.myWin, result.winNum, result.playerPair, result.bankerPair, result.isPlayerNatural, result.restCards, result.loseNum, result.isBankerNatural));
		isJson = true;
	}

	public void saveJson() {
		string databasePath = Application.persistentDataPath + "/Database/";
		if (!Directory.Exists(databasePath)) {
			Directory.CreateDirectory(databasePath);
		}
		File.WriteAllText(FilePath(), JsonMapper.ToJson(resultList));
	}

	// シューの終わり：結果を消す（マスターは卓データも）
	public void DataDelete() {
		resultList.Clear();
		isJson = false;
		// Saving the empty list leaves the file holding an empty array rather than removing it.
		saveJson();
		if (PhotonNetwork.isMasterClient) {
			DBgameRoom.ClearGameData(null);
		}
	}
}
