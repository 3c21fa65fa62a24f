// The lobby's ranking and friends panes (SystemControl.SwitchPane loads them over C_Lobby), my page, the vault and the avatar settings popup,
// with the list lines the panes instantiate (inspector prefabs: a friend's table button carries H_FriendsBtn).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	/// <summary>
	/// The line prefabs are kept here so the pane builders can hand the very object registered with
	/// the engine to the scripts' line fields. They are set only in RegisterSocialScenes, which
	/// RegisterAll runs before Main loads any scene.
	/// </summary>
	static GameObject rankingLine;
	static GameObject friendLine;

	static void RegisterSocialScenes() {
		EngineHost.RegisterScene("G_Ranking", G_RankingScene);
		EngineHost.RegisterScene("H_Friends", H_FriendsScene);
		EngineHost.RegisterScene("K_Mypage", K_MypageScene);
		EngineHost.RegisterScene("M_Vault", M_VaultScene);
		EngineHost.RegisterScene("L_SettingIcon", L_SettingIconScene);

		// A ranking line holds name and score texts, a rank text nested under rankingImage, and
		// avatar and country images. It is registered under its object's name.
		rankingLine = new GameObject("rankingLine");
		EngineHost.RegisterPrefab("rankingLine", rankingLine);
		Child("name", rankingLine).AddComponent<Text>();
		Child("score", rankingLine).AddComponent<Text>();
		Child("rankingText", Child("rankingImage", rankingLine)).AddComponent<Text>();
		Child("avatarImage", rankingLine).AddComponent<Image>();
		Child("country", rankingLine).AddComponent<Image>();

		// A friend line holds a name, a country image, a level text nested under levelImage, a
		// score, the table id button, an empty table child and an avatar image.
		friendLine = new GameObject("friendLine");
		EngineHost.RegisterPrefab("friendLine", friendLine);
		Child("name", friendLine).AddComponent<Text>();
		Child("country", friendLine).AddComponent<Image>();
		Child("levelText", Child("levelImage", friendLine)).AddComponent<Text>();
		Child("score", friendLine).AddComponent<Text>();
		GameObject table = Child("tableId", friendLine);
		table.AddComponent<Text>();
		// The table id text, its H_FriendsBtn and the Button handed to that script all sit on one
		// object, so the label and its button are the same child.
		table.AddComponent<H_FriendsBtn>().btn = table.AddComponent<Button>();
		Child("table", friendLine);
		Child("avatarImage", friendLine).AddComponent<Image>();
	}

	/// <summary>
	/// Index 0 is the off tab and index 1 the on tab, so for "G" it loads G_tabOff and then
	/// G_tabOn.
	/// </summary>
	static Sprite[] TabSprites(string pane) {
		return new Sprite[] { Resources.Load<Sprite>(pane + "_tabOff"), Resources.Load<Sprite>(pane + "_tabOn") };
	}

	public static void G_RankingScene() {
		GameObject root = Pane("G_Ranking");
		// G_Ranking sits on the pane root itself, while the friends pane puts its script on a
		// child.
		G_Ranking script = root.AddComponent<G_Ranking>();
		script.rankingLine = rankingLine;
		script.defAvater = Resources.Load<Sprite>("defaultAvatar");
		script.tabSprites = TabSprites("G");
		Child("G_rankingHeaderText", Child("G_rankingHeader", root)).AddComponent<Text>();
		Child("G_ranking_data", root).AddComponent<VerticalLayoutGroup>();
		Child("G_buttonNextTerm", root);
		Child("G_tabDaily", root).AddComponent<Image>();
		Child("G_tabLeader", root).AddComponent<Image>();
		Child("G_tabGold", root).AddComponent<Image>();
	}

	// LobbyController refreshes the list through "H_Script".
	public static void H_FriendsScene() {
		GameObject root = Pane("H_Friends");
		H_Friends script = Child("H_Script", root).AddComponent<H_Friends>();
		script.friendLine = friendLine;
		script.tabSprites = TabSprites("H");
		script.facebookBtn = Child("H_buttonFacebook", root);
		// The Facebook button starts hidden, and H_friends_data is made inside the friend tree
		// rather than under the root.
		script.facebookBtn.SetActive(false);
		script.friendTreeObj = Child("H_friendTree", root);
		Child("H_friends_data", script.friendTreeObj);
		script.FBGuideObj = Child("H_FBGuide", root);
		Child("H_tabFollowing", root).AddComponent<Image>();
		Child("H_tabFollowed", root).AddComponent<Image>();
		Child("H_tabInvite", root).AddComponent<Image>();
	}

	// The buttons show as the page's owner and login mode call for them.
	public static void K_MypageScene() {
		// Unlike the panes, my page is a plain root and is not placed under C_Pane.
		GameObject root = new GameObject("K_Mypage");
		K_Mypage script = root.AddComponent<K_Mypage>();
		// The six buttons start inactive through HiddenChild, while the FB guide and the texts
		// start active.
		script.vaultObj = HiddenChild("K_buttonVault", root);
		script.registObj = HiddenChild("K_buttonRegist", root);
		script.facebookObj = HiddenChild("K_buttonFacebook", root);
		script.followObj = HiddenChild("K_buttonFollow", root);
		script.unfollowObj = HiddenChild("K_buttonUnfollow", root);
		script.logoutObj = HiddenChild("K_buttonLogout", root);
		script.FBGuideObj = Child("K_FBGuide", root);
		foreach (string name in new string[] { "K_NameText", "K_ChipText", "K_GoldText", "K_LevelText", "K_ExpText" }) {
			Child(name, root).AddComponent<Text>();
		}
		// K_MyExp gets a RectTransform from its constructor and no other component.
		new GameObject("K_MyExp", typeof(RectTransform)).transform.SetParent(root.transform, false);
		Child("K_myImage", root).AddComponent<Image>();
	}

	public static void M_VaultScene() {
		GameObject root = new GameObject("M_Vault");
		M_Vault script = root.AddComponent<M_Vault>();
		// Each amount's text lives in a Text child of its field object.
		Child("Text", Child("M_fieldChips", root)).AddComponent<Text>();
		Child("Text", Child("M_fieldGolds", root)).AddComponent<Text>();
		script.ChipToGoldBtn = Child("M_buttonChipToGold", root).AddComponent<Button>();
		script.GoldToChipBtn = Child("M_buttonGoldToChip", root).AddComponent<Button>();
	}

	public static void L_SettingIconScene() {
		new GameObject("L_SettingIcon").AddComponent<L_SettingIcon>();
	}

	/// <summary>
	/// Returns the new child already inactive, so the caller can keep it in a field and show it
	/// later.
	/// </summary>
	static GameObject HiddenChild(string name, GameObject parent) {
		GameObject go = Child(name, parent);
		go.SetActive(false);
		return go;
	}
}
