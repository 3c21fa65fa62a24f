/*
 * Drives the social screens from the lobby as a guest: the ranking pane's daily, yearly and gold
 * boards, the friends pane with table joining, my page and following another user, the vault's
 * chip and gold exchange, and avatar pictures from the device or camera. Data is seeded by writing
 * NCMBObject records straight to the data store through Save and Player, and read back with Find.
 * Screens open through the lobby's PushToScreen methods or SystemControl.OpenPopup. Saves and
 * screen loads finish over later frames, so most steps are followed by StepUntil with a never-true
 * condition, which runs a fixed number of frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// From the lobby a new guest reaches (the scenes of examples/Host, the data store from the master data):
// the ranking and friends panes, my page and follows, the vault, the avatar; then the rules they rest on.
public class SocialTests : GameTest {
	static C_Lobby Lobby() {
		return GameObject.Find("C_Script").GetComponent<C_Lobby>();
	}

	/// <summary>
	/// Runs the opener and steps six frames, then finds the popup by name. If it never opened,
	/// GameObject.Find gives null and GetComponent throws, failing the test at that point.
	/// </summary>
	static T Popup<T>(Action open, string name) {
		open();
		StepUntil(() => false, 6);
		return GameObject.Find(name).GetComponent<T>();
	}

	static string TextOf(string name) {
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	static string[] List(NCMBObject user, string key) {
		// Reads a list field as strings whatever its element type, such as the following and
		// followed id lists.
		return ((System.Collections.IList)user[key]).Cast<object>().Select(o => o.ToString()).ToArray();
	}

	/// <summary>
	/// Writes the three balances to the guest's record and saves without waiting; the frames
	/// stepped afterwards let the save finish.
	/// </summary>
	static void SetChips(long free, long paid, long gold) {
		DBuser.userData["freeCredits"] = free;
		DBuser.userData["paidCredits"] = paid;
		DBuser.userData["gold"] = gold;
		DBuser.userData.SaveAsync();
	}

	/// <summary>
	/// Fields alternate name and value, so ("userName", "RIVAL", "gold", 3L) sets two fields; the
	/// count must be even. The object is returned as soon as the save is started.
	/// </summary>
	static NCMBObject Save(string className, params object[] fields) {
		NCMBObject obj = new NCMBObject(className);
		for (int i = 0; i < fields.Length; i += 2) {
			obj[(string)fields[i]] = fields[i + 1];
		}
		obj.SaveAsync();
		return obj;
	}

	static string Day(DateTime d) {
		// Year times 10000 plus month times 100 plus day, so month 3, day 5 ends in 0305; this is
		// the form recordDate takes on the daily board.
		return (d.Year * 10000 + d.Month * 100 + d.Day).ToString();
	}

	static string Header() {
		return GameObject.Find("G_rankingHeaderText").GetComponent<Text>().text;
	}

	// "rank name score flag" of each line on the ranking pane
	static string[] RankingLines() {
		Transform data = GameObject.Find("G_ranking_data").transform;
		List<string> lines = new List<string>();
		// Lines are named rankingChip0, rankingChip1 and so on. The loop stops at the first
		// missing index, so an empty board gives an empty array.
		for (int j = 0; data.FindChild("rankingChip" + j) != null; j++) {
			Transform line = data.FindChild("rankingChip" + j);
			// The flag is the country Image's sprite name, hence JP in "1 RIVAL 9,000 JP".
			lines.Add(line.FindChild("rankingImage/rankingText").GetComponent<Text>().text + " " + line.FindChild("name").GetComponent<Text>().text + " "
				+ line.FindChild("score").GetComponent<Text>().text + " " + line.FindChild("country").GetComponent<Image>().sprite.name);
		}
		return lines.ToArray();
	}

	static Sprite RankingAvatar(int j) {
		return GameObject.Find("G_ranking_data").transform.FindChild("rankingChip" + j + "/avatarImage").GetComponent<Image>().sprite;
	}

	static void StepUntilShown(Action push) {
		push();
		// Eight frames cover the fetch; loading must have cleared by then, or the board is still
		// pending.
		StepUntil(() => false, 8);
		Assert.False(SystemControl.showingLoading);
	}

	// Chips won and lost feed the day's and the year's boards; the ranking pane shows yesterday's board, the year's and the gold board.
	[Fact]
	public void RankingPaneShowsTheBoardsThatAddChipsFeeds() {
		GuestInLobby();
		string me = DBuser.user.UserName;
		DateTime yesterday = DateTime.UtcNow.Date.AddDays(-1);
		// RIVAL has 3 gold against the guest's 0 and a 32x32 avatar, so RIVAL leads the gold board
		// and its picture loads there.
		NCMBObject rival = Save("user", "userName", "RIVAL", "gold", 3L, "paidCredits", 0L, "country", "JP");
		Save("avatarImages", "userObjectId", rival.ObjectId, "imageData", Convert.ToBase64String(new Texture2D(32, 32).EncodeToPNG()));
		// Yesterday's daily entry is the only one on yesterday's board, which the pane opens on;
		// the guest's chips won today are not on it.
		Save("leaderBoardDaily", "userName", "RIVAL", "userObjectId", rival.ObjectId, "credits", 9000L, "recordDate", Day(yesterday), "country", "JP");
		// Winning 5000 and then losing 2000 leaves 3000, the guest's score on the year's board.
		DBuser.AddChips(null, 5000, true);
		StepUntil(() => false, 5);
		DBuser.AddChips(null, -2000, true);
		StepUntil(() => false, 5);

		C_Lobby lobby = Lobby();
		StepUntilShown(lobby.PushToScreenG);
		G_Ranking ranking = GameObject.Find("G_Ranking").GetComponent<G_Ranking>();
		Assert.Equal(yesterday.ToString("yyyy/MM/dd"), Header());
		Assert.Equal(new[] { "1 RIVAL 9,000 JP" }, RankingLines());
		// The newest board has no next-term button.
		Assert.Null(GameObject.Find("G_buttonNextTerm"));

		StepUntilShown(ranking.ShowLeaderData);
		Assert.Equal(DateTime.UtcNow.Year.ToString(), Header());
		Assert.Equal(new[] { "1 " + me + " 3,000 " + DBuser.GetCountry() }, RankingLines());
		Assert.NotSame(ranking.defAvater, RankingAvatar(0));
		// The texture is kept to check that it is let go once the gold board replaces the lines.
		Texture2D mine = RankingAvatar(0).texture;

		StepUntilShown(ranking.ShowGoldData);
		// Unity's == reports a destroyed object as null, so this shows the previous board's avatar
		// texture was destroyed.
		Assert.True(mine == null);
		Assert.Null(GameObject.Find("G_rankingHeader"));
		Assert.Equal(new[] { "1 RIVAL 3 JP", "2 " + me + " 0 " + DBuser.GetCountry() }, RankingLines());
		StepUntil(() => false, 5);
		Assert.Equal(32, RankingAvatar(0).texture.width);
	}

	// Previous and next term move the board's date, next hidden at the newest; a board fetched once comes from the cache (flags too) until the pane opens again;
	// one that can't be fetched is the network error.
	[Fact]
	public void RankingTermsAndCache() {
		GuestInLobby();
		DateTime yesterday = DateTime.UtcNow.Date.AddDays(-1);
		Save("leaderBoardDaily", "userName", "RIVAL", "userObjectId", "r1", "credits", 9000L, "recordDate", Day(yesterday), "country", "JP");
		C_Lobby lobby = Lobby();
		StepUntilShown(lobby.PushToScreenG);
		G_Ranking ranking = GameObject.Find("G_Ranking").GetComponent<G_Ranking>();

		StepUntilShown(ranking.ShowPrevTermData);
		// One day before yesterday has no entries, but it does have a next-term button.
		Assert.Equal(yesterday.AddDays(-1).ToString("yyyy/MM/dd"), Header());
		Assert.Empty(RankingLines());
		Assert.NotNull(GameObject.Find("G_buttonNextTerm"));
		StepUntilShown(ranking.ShowNextTermData);
		Assert.Equal(yesterday.ToString("yyyy/MM/dd"), Header());
		Assert.Null(GameObject.Find("G_buttonNextTerm"));

		StepUntilShown(ranking.ShowLeaderData);
		StepUntilShown(ranking.ShowPrevTermData);
		// On the year's board, previous term steps back one year.
		Assert.Equal((DateTime.UtcNow.Year - 1).ToString(), Header());
		Assert.NotNull(GameObject.Find("G_buttonNextTerm"));
		StepUntilShown(ranking.ShowNextTermData);
		Assert.Null(GameObject.Find("G_buttonNextTerm"));

		// NEWCOMER is saved after the daily board was fetched, so returning to that board still
		// shows RIVAL alone: it comes from the cache.
		Save("leaderBoardDaily", "userName", "NEWCOMER", "userObjectId", "r2", "credits", 20000L, "recordDate", Day(yesterday), "country", "US");
		StepUntilShown(ranking.ShowGoldData);
		StepUntilShown(ranking.ShowDailyData);
		Assert.Equal(new[] { "1 RIVAL 9,000 JP" }, RankingLines());

		StepUntilShown(lobby.PushToScreenH);
		// Leaving for the friends pane and opening the ranking again drops the cache, so the
		// refetched board has NEWCOMER's 20,000 first.
		StepUntilShown(lobby.PushToScreenG);
		Assert.Equal(new[] { "1 NEWCOMER 20,000 US", "2 RIVAL 9,000 JP" }, RankingLines());

		// The year's board has not been fetched since the pane reopened, so with the network down
		// it ends in the network error.
		NCMBStore.networkDown = true;
		StepUntilShown(ranking.ShowLeaderData);
		Assert.Equal(LanguageController.Read("ERROR_NETWORK_FAILED"), DialogText());
	}

	// A board shown again from the cache and left before its avatar came: the avatar does not land on the next board's line.
	[Fact]
	public void RankingTabLeftWhileAnAvatarLoads() {
		GuestInLobby();
		Save("avatarImages", "userObjectId", "r1", "imageData", Convert.ToBase64String(new Texture2D(32, 32).EncodeToPNG()));
		Save("leaderBoardDaily", "userName", "RIVAL", "userObjectId", "r1", "credits", 9000L, "recordDate", Day(DateTime.UtcNow.Date.AddDays(-1)), "country", "JP");
		Save("leaderBoardYearly", "userName", "ANN", "userObjectId", "a1", "credits", 500L, "recordDate", DateTime.UtcNow.Year.ToString(), "country", "US");
		StepUntilShown(Lobby().PushToScreenG);
		G_Ranking ranking = GameObject.Find("G_Ranking").GetComponent<G_Ranking>();
		StepUntilShown(ranking.ShowLeaderData);
		// No frame is stepped after ShowDailyData, so its avatar for r1 is still pending when the
		// year's board takes the lines.
		ranking.ShowDailyData();
		StepUntilShown(ranking.ShowLeaderData);
		Assert.Equal(new[] { "1 ANN 500 US" }, RankingLines());
		Assert.Same(ranking.defAvater, RankingAvatar(0));
	}

	/// <summary>
	/// A user record with the fields the friends pane reads. nowRoom "0" is the value of a user
	/// with no table, as TableTests expects after a return to the lobby.
	/// </summary>
	static NCMBObject Player(string name, string country, long level, long freeCredits, string nowRoom) {
		return Save("user", "userName", name, "country", country, "level", level, "freeCredits", freeCredits, "paidCredits", 0L, "gold", 0L,
			"exp", 0L, "nowRoom", nowRoom, "following", new List<string>(), "followed", new List<string>());
	}

	// "name flag level chips table" of each line on the friends pane
	static string[] FriendLines() {
		List<string> lines = new List<string>();
		foreach (Transform line in GameObject.Find("H_friends_data").transform) {
			// The table number is the Text that carries an H_FriendsBtn; a row counts as seated
			// when its table object is active.
			Text table = line.GetComponentsInChildren<Text>().First(t => t.GetComponent<H_FriendsBtn>() != null);
			lines.Add(line.FindChild("name").GetComponent<Text>().text + " " + line.FindChild("country").GetComponent<Image>().sprite.name + " "
				+ line.FindChild("levelImage").GetComponentInChildren<Text>().text + " " + line.FindChild("score").GetComponent<Text>().text + " "
				+ table.text + (line.FindChild("table").gameObject.activeSelf ? " seated" : ""));
		}
		return lines.ToArray();
	}

	static Texture2D[] FriendAvatars() {
		return GameObject.Find("H_friends_data").transform.Cast<Transform>().Select(line => line.FindChild("avatarImage").GetComponent<Image>().sprite.texture).ToArray();
	}

	// The following and followers lists (in the data store's order, each friend with their own avatar, loaded again when the list refreshes); a friend's table joined from the list.
	[Fact]
	public void FriendsPaneListsFriendsAndJoinsTheirTable() {
		GuestInLobby();
		NCMBObject bob = Player("BOB", "US", 1, 1200, "0");
		NCMBObject ann = Player("ANN", "JP", 3, 250000, "101");
		Save("avatarImages", "userObjectId", ann.ObjectId, "imageData", Convert.ToBase64String(new Texture2D(32, 32).EncodeToPNG()));
		// ANN is followed before BOB, yet the pane lists BOB first: the row order is not the
		// following list's order.
		DBuser.userData["following"] = new List<string> { ann.ObjectId, bob.ObjectId };
		DBuser.userData["followed"] = new List<string> { ann.ObjectId };
		DBuser.userData.SaveAsync();
		// Table 101 in the Photon host with 1 player of 5, so the guest joining makes 2; ANN's
		// nowRoom points to it.
		PhotonHost.AddRoom("101", 1, 5, new ExitGames.Client.Photon.Hashtable { { "rn", "101" }, { "speed", "1" }, { "enter", "1" } });
		StepUntil(() => false, 5);

		StepUntilShown(Lobby().PushToScreenH);
		// BOB's nowRoom "0" leaves his table text empty and the row unseated.
		Assert.Equal(new[] { "BOB US Lv.1 1,200 ", "ANN JP Lv.3 250,000 101 seated" }, FriendLines());
		Texture2D[] shown = FriendAvatars();
		// BOB has no avatar record and shows the default texture; ANN shows her 32-pixel picture.
		Assert.Equal(new[] { Resources.Load<Texture2D>("defaultAvatar").width, 32 }, shown.Select(t => t.width));
		H_Friends friends = GameObject.Find("H_Script").GetComponent<H_Friends>();
		friends.onRefresh();
		StepUntil(() => false, 8);
		// Refreshing destroyed the textures shown before (Unity's == null), and the new rows
		// loaded their avatars again.
		Assert.True(shown.All(t => t == null));
		Assert.Equal(new[] { Resources.Load<Texture2D>("defaultAvatar").width, 32 }, FriendAvatars().Select(t => t.width));
		StepUntilShown(friends.ShowFollowedData);
		Assert.Equal(new[] { "ANN JP Lv.3 250,000 101 seated" }, FriendLines());

		// The join button's object is named by the table number.
		GameObject.Find("101").GetComponent<H_FriendsBtn>().PushBtn();
		Assert.True(StepUntil(() => Application.loadedLevelName == "table_1"));
		Assert.Equal("101", PhotonNetwork.room.name);
		Assert.Equal(2, PhotonNetwork.room.playerCount);
		// Joining writes the table to the guest's nowRoom in the data store.
		Assert.Equal("101", Find("user", "objectId", DBuser.user.ObjectId)[0]["nowRoom"]);
	}

	// A friend's table asks for 100 times its stake and refuses a player at the chip limit; invite goes to Facebook, or offers its login.
	[Theory]
	[InlineData(150000L, "ERROR_LESS_CHIP")]
	[InlineData(SystemControl.MAX_CHIP, "ERROR_OVER_CHIP")]
	public void FriendsTableChipChecks(long chips, string message) {
		GuestInLobby();
		// ANN sits at table 601. 150000 chips is short of what that table asks, and a player at
		// MAX_CHIP is refused as over the limit.
		NCMBObject ann = Player("ANN", "JP", 3, 250000, "601");
		DBuser.userData["following"] = new List<string> { ann.ObjectId };
		SetChips(chips, 0, 0);
		StepUntilShown(Lobby().PushToScreenH);
		H_FriendsBtn join = GameObject.Find("601").GetComponent<H_FriendsBtn>();
		join.PushBtn();
		StepUntil(() => false, 5);
		Assert.Equal(LanguageController.Read(message), DialogText());
		// A refusal leaves the join button usable and the lobby scene loaded.
		Assert.True(join.btn.interactable);
		Assert.Equal("C_Lobby", Application.loadedLevelName);
	}

	[Fact]
	public void FriendsInviteGoesToFacebook() {
		GuestInLobby();
		// With FACEBOOK_USER_NAME unset before the login, the invite screen shows the Facebook
		// button and no friends list.
		Environment.SetEnvironmentVariable("FACEBOOK_USER_NAME", null);
		FB.Login("public_profile,email,user_friends", null);
		StepUntilShown(Lobby().PushToScreenH);
		H_Friends friends = GameObject.Find("H_Script").GetComponent<H_Friends>();
		friends.ShowInviteScreen();
		Assert.NotNull(GameObject.Find("H_buttonFacebook"));
		Assert.Null(GameObject.Find("H_friends_data"));

		Environment.SetEnvironmentVariable("FACEBOOK_USER_NAME", "Ann Facebook");
		try {
			FB.Login("public_profile,email,user_friends", null);
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured only around the invite call, and the original writer is
			// put back right after it.
			Console.SetOut(log);
			friends.ShowInviteScreen();
			Console.SetOut(console);
			Assert.Contains("Request cancelled", log.ToString());
		} finally {
			// The variable is cleared and the login repeated even if an assert failed, so later
			// tests see the same state as this test's first half.
			Environment.SetEnvironmentVariable("FACEBOOK_USER_NAME", null);
			FB.Login("public_profile,email,user_friends", null);
		}
	}

	// Nothing in these scripts opens another user's page yet: it opens as the lobby opens one's own, with the statics K_Mypage reads.
	static K_Mypage OtherPage(string userName) {
		K_Mypage.isMyData = false;
		K_Mypage.targetName = userName;
		return Popup<K_Mypage>(() => {
			SystemControl.OpenPopup("K_Mypage");
			// myPopupLevel is read right after OpenPopup, so it holds the level the page opened
			// at.
			K_Mypage.myPopupLevel = SystemControl.popupLevel;
		}, "K_Mypage");
	}

	// One's own page with its buttons; another user's page follows and unfollows, on both users' lists.
	[Fact]
	public void MyPageShowsOwnPageAndFollowsAnother() {
		GuestInLobby();
		// 120000 free plus 3000 paid shows as 123,000 chips, beside 2 gold.
		SetChips(120000, 3000, 2);
		K_Mypage page = Popup<K_Mypage>(Lobby().PushToScreenK, "K_Mypage");
		Assert.Equal(DBuser.user.UserName, TextOf("K_NameText"));
		Assert.Equal("123,000", TextOf("K_ChipText"));
		Assert.Equal("2", TextOf("K_GoldText"));
		Assert.Equal("Lv. " + DBuser.GetLevel(), TextOf("K_LevelText"));
		Assert.StartsWith("EXP " + DBuser.GetExp().ToString("N0") + "\n/ ", TextOf("K_ExpText"));
		Assert.NotNull(GameObject.Find("K_buttonVault"));
		Assert.NotNull(GameObject.Find("K_buttonFacebook"));
		// One's own page has no follow button.
		Assert.Null(GameObject.Find("K_buttonFollow"));
		Assert.NotNull(GameObject.Find("K_myImage").GetComponent<Image>().sprite);
		page.CloseThisDialog();

		NCMBObject ann = Player("ANN", "JP", 3, 250000, "0");
		page = OtherPage("ANN");
		Assert.Equal("ANN", TextOf("K_NameText"));
		Assert.NotNull(GameObject.Find("K_buttonFollow"));
		page.AddFollowing();
		StepUntil(() => false, 3);
		Assert.Equal(LanguageController.Read("MESSAGE_FOLLOW_ADDED"), DialogText());
		// Following writes both records: ANN's id goes into the guest's following, and the guest's
		// id into ANN's followed.
		Assert.Equal(new[] { ann.ObjectId }, List(Find("user", "objectId", DBuser.user.ObjectId)[0], "following"));
		Assert.Equal(new[] { DBuser.user.ObjectId }, List(Find("user", "objectId", ann.ObjectId)[0], "followed"));
		CloseDialogs();
		page.CloseThisDialog();
		page = OtherPage("ANN");
		// Opened again, the page sees the follow and offers unfollow instead.
		Assert.NotNull(GameObject.Find("K_buttonUnfollow"));
		Assert.Null(GameObject.Find("K_buttonFollow"));
	}

	// Following twice keeps one entry on each list; unfollowing clears both, and again changes nothing.
	[Fact]
	public void FollowTwiceAndUnfollow() {
		GuestInLobby();
		NCMBObject ann = Player("ANN", "JP", 3, 250000, "0");
		K_Mypage page = OtherPage("ANN");
		page.AddFollowing();
		StepUntil(() => false, 3);
		page.AddFollowing();
		StepUntil(() => false, 3);
		// After two follows, each list still holds a single id.
		Assert.Equal(new[] { ann.ObjectId }, List(Find("user", "objectId", DBuser.user.ObjectId)[0], "following"));
		Assert.Equal(new[] { DBuser.user.ObjectId }, List(Find("user", "objectId", ann.ObjectId)[0], "followed"));
		page.UnFollowing();
		StepUntil(() => false, 3);
		page.UnFollowing();
		StepUntil(() => false, 3);
		// After two unfollows, both lists are empty; the second call found nothing left to remove.
		Assert.Empty(List(Find("user", "objectId", DBuser.user.ObjectId)[0], "following"));
		Assert.Empty(List(Find("user", "objectId", ann.ObjectId)[0], "followed"));
	}

	static string Field(string name) {
		// Reads the Text child of an input field such as M_fieldChips.
		return GameObject.Find(name).transform.FindChild("Text").GetComponent<Text>().text;
	}

	// The vault changes EXCHANGE_RATE chips for one gold and back; the fields, my page and the lobby follow.
	[Fact]
	public void VaultExchangesChipsAndGold() {
		GuestInLobby();
		// One gold's worth of chips plus 500 that stay behind after the exchange.
		SetChips(M_Vault.EXCHANGE_RATE + 500, 0, 0);
		K_Mypage page = Popup<K_Mypage>(Lobby().PushToScreenK, "K_Mypage");
		M_Vault vault = Popup<M_Vault>(page.PushToScreenM, "M_Vault");
		Assert.Equal((M_Vault.EXCHANGE_RATE + 500).ToString("N0"), Field("M_fieldChips"));

		vault.ExchangeChipsToGolds();
		StepUntil(() => false, 4);
		Assert.Equal(LanguageController.Read("MESSAGE_EXCHANGE_CHIPS_TO_GOLDS_OK"), DialogText());
		// The vault fields, my page and the lobby's C_MyScore all show 500 chips and 1 gold.
		Assert.Equal(new[] { "500", "1", "500", "1", "500" },
			new[] { Field("M_fieldChips"), Field("M_fieldGolds"), TextOf("K_ChipText"), TextOf("K_GoldText"), TextOf("C_MyScore") });
		CloseDialogs();

		vault.ExchangeGoldsToChips();
		StepUntil(() => false, 4);
		Assert.Equal(LanguageController.Read("MESSAGE_EXCHANGE_GOLDS_TO_CHIPS_OK"), DialogText());
		Assert.Equal((M_Vault.EXCHANGE_RATE + 500).ToString("N0"), TextOf("C_MyScore"));
		NCMBObject me = Find("user", "objectId", DBuser.user.ObjectId)[0];
		// Exchanging the gold back returns the full rate as free chips and sets gold to 0.
		Assert.Equal(new object[] { 0L, M_Vault.EXCHANGE_RATE + 500 }, new[] { me["gold"], me["freeCredits"] });
	}

	// Chips to gold takes paid chips first and is refused when short; gold to chips is refused with no gold; a refusal changes nothing.
	[Theory]
	[InlineData(120000000L, 5000L, true, 20000000L, 5000L, 1L, "MESSAGE_EXCHANGE_CHIPS_TO_GOLDS_OK")]
	[InlineData(30000000L, 60000000L, true, 30000000L, 60000000L, 0L, "ERROR_EXCHANGE_CHIPS_TO_GOLDS_FAILED")]
	[InlineData(0L, 5000L, false, 0L, 5000L, 0L, "ERROR_EXCHANGE_GOLDS_TO_CHIPS_FAILED")]
	public void VaultExchangeRules(long paid, long free, bool toGold, long paidAfter, long freeAfter, long goldAfter, string message) {
		GuestInLobby();
		// Case one: 120000000 paid and 5000 free, changed to one gold, leaves 20000000 paid and
		// 5000 free, so all 100000000 came from paid chips. Case two: 90000000 in all is refused
		// and nothing changes. Case three: no gold to change.
		SetChips(free, paid, 0);
		M_Vault vault = Popup<M_Vault>(Popup<K_Mypage>(Lobby().PushToScreenK, "K_Mypage").PushToScreenM, "M_Vault");
		if (toGold) {
			vault.ExchangeChipsToGolds();
		} else {
			vault.ExchangeGoldsToChips();
		}
		StepUntil(() => false, 4);
		Assert.Equal(LanguageController.Read(message), DialogText());
		NCMBObject me = Find("user", "objectId", DBuser.user.ObjectId)[0];
		Assert.Equal(new object[] { paidAfter, freeAfter, goldAfter }, new[] { me["paidCredits"], me["freeCredits"], me["gold"] });
	}

	static int ShownWidth(string image) {
		return GameObject.Find(image).GetComponent<Image>().sprite.texture.width;
	}

	// A picture from the device (the image selector's callback) becomes myAvatar.png and the avatarImages record, shown in the lobby and my page.
	[Fact]
	public void AvatarFromTheDevice() {
		GuestInLobby();
		K_Mypage page = Popup<K_Mypage>(Lobby().PushToScreenK, "K_Mypage");
		L_SettingIcon settings = Popup<L_SettingIcon>(page.PushToScreenL, "L_SettingIcon");
		U_SelectPicture select = Popup<U_SelectPicture>(settings.PushToScreenU, "U_SelectPicture");
		byte[] picture = new Texture2D(90, 90).EncodeToPNG();
		// The picked file is a 90x90 PNG written under dir, and OnCallback receives its path.
		File.WriteAllBytes(Path.Combine(dir, "picked.png"), picture);
		select.camRollSupport.OnCallback(Path.Combine(dir, "picked.png"));
		StepUntil(() => false, 5);
		// The bytes are saved unchanged as myAvatar.png and, base64-encoded, as the user's
		// avatarImages record.
		Assert.Equal(picture, File.ReadAllBytes(Path.Combine(dir, "myAvatar.png")));
		Assert.Equal(Convert.ToBase64String(picture), Find("avatarImages", "userObjectId", DBuser.user.ObjectId)[0]["imageData"]);
		Assert.Equal(new[] { 90, 90 }, new[] { ShownWidth("C_AvatarImage"), ShownWidth("K_myImage") });
		// The selector has closed itself after the pick.
		Assert.Null(GameObject.Find("U_SelectPicture"));
	}

	// A camera shot takes the same way; with no camera the shot is refused.
	[Fact]
	public void AvatarFromTheCamera() {
		GuestInLobby();
		K_Mypage page = Popup<K_Mypage>(Lobby().PushToScreenK, "K_Mypage");
		L_SettingIcon settings = Popup<L_SettingIcon>(page.PushToScreenL, "L_SettingIcon");
		// With no webcam devices, PushToScreenT leaves L_SettingIcon showing and raises the
		// no-camera error instead of opening T_ShootPicture.
		Popup<L_SettingIcon>(settings.PushToScreenT, "L_SettingIcon");
		Assert.Equal(LanguageController.Read("ERROR_NO_CAMERA_FOUND"), DialogText());
		Assert.Null(GameObject.Find("T_ShootPicture"));
		CloseDialogs();

		// One device named front lets T_ShootPicture open. The list is emptied again even if the
		// shot throws.
		WebCamTexture.devices = new[] { new WebCamDevice { name = "front" } };
		try {
			Popup<T_ShootPicture>(settings.PushToScreenT, "T_ShootPicture").ShootPicture();
		} finally {
			WebCamTexture.devices = new WebCamDevice[0];
		}
		StepUntil(() => false, 5);
		byte[] shot = File.ReadAllBytes(Path.Combine(dir, "myAvatar.png"));
		Assert.Equal(Convert.ToBase64String(shot), Find("avatarImages", "userObjectId", DBuser.user.ObjectId)[0]["imageData"]);
		// The camera shot is 640 pixels wide in both the lobby and my page.
		Assert.Equal(new[] { 640, 640 }, new[] { ShownWidth("C_AvatarImage"), ShownWidth("K_myImage") });
		Assert.Null(GameObject.Find("T_ShootPicture"));
	}
}
