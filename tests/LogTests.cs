/*
 * Checks that game and bonus logs survive a round trip through their files: entries are written,
 * the in-memory lists are cleared, and DataLoad(true) for game logs and DataLoad(false) for bonus
 * logs read them back. Deleting the first game log and every bonus log then leaves only the table
 * 7 entry on reload.
 */
using Xunit;

// Game and bonus logs written to, read back from and deleted in persistentDataPath/Database.
public class LogTests : GameTest {
	[Fact]
	public void GameLogAddsUpPerTableAndReadsBackFromTheFile() {
		// Two games at table 3 add up to a single entry: two bets, one win, and 500 - 200 = 300
		// chips.
		LogToJson.writeGameLog("3", true, true, 500);
		LogToJson.writeGameLog("3", true, false, -200);
		LogToJson.writeGameLog("7", false, false, 0);
		LogToJson.writeBonusLog("daily", 10000);

		LogToJson.gameLogList.Clear();
		LogToJson.bonusLogList.Clear();
		LogToJson.DataLoad(true);
		LogToJson.DataLoad(false);
		Assert.Equal(2, LogToJson.gameLogList.Count);
		GameLog first = LogToJson.gameLogList[0];
		Assert.Equal(("3", 2, 1, 300L), (first.table, first.totalBet, first.winBet, first.getChip));
		Assert.False(string.IsNullOrEmpty(first.time));
		Assert.Equal(("7", 0, 0), (LogToJson.gameLogList[1].table, LogToJson.gameLogList[1].totalBet, LogToJson.gameLogList[1].winBet));
		BonusLog bonus = Assert.Single(LogToJson.bonusLogList);
		Assert.Equal(("daily", 10000L), (bonus.content, bonus.getChip));

		// Index 0 is the table 3 entry, so only table 7 is left.
		LogToJson.DataDelete(true, 0);
		LogToJson.DataDeleteAll(false);
		LogToJson.DataLoad(true);
		LogToJson.DataLoad(false);
		Assert.Equal("7", Assert.Single(LogToJson.gameLogList).table);
		Assert.Empty(LogToJson.bonusLogList);
	}
}
