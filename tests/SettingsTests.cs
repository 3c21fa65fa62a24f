using System;
using System.Collections.Generic;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The settings menu (MenuUI on "Setting", as at the table) of a guest: toggles kept in PlayerPrefs and in the static flags,
// board type, card direction, colours, the support mail, the game and bonus logs (X_Log) and the shop.
public class SettingsTests : GameTest {
	public SettingsTests() {
		GuestInLobby();
	}

	public override void Dispose() {
		ShopTests.CloseShop();
		MenuUI.isSound = MenuUI.isVoice = MenuUI.isVib = MenuUI.isSqueeze = MenuUI.isAlarm = true;
		Board.isAutoBoardShow = Board.isPairShow = Board.isNumShow = Board.isColorChange = true;
		Board.isTieView = false;
		base.Dispose();
	}

	// The toggles that MenuUI looks up (on, as saved in the scene) and the key each one's On Value Changed hands to MenuUI.ChangeToggle.
	static readonly Dictionary<string, string> keys = new Dictionary<string, string> {
		{ "Kouka_Toggle", "SQUEEZE" }, { "SE_Toggle", "SOUND" }, { "Voice_Toggle", "VOICE" }, { "Vib_Toggle", "VIB" }, { "Tie_Toggle", "TIE" },
		{ "Auto_Toggle", "AUTO" }, { "Pair_Toggle", "PAIR" }, { "Suuji_Toggle", "NUMSHOW" }, { "Alarm_Toggle", "ALARM" }, { "T_Toggle", "TIE2" },
	};

	// The table's settings menu as the start builds it; opened again, a new menu and a new side tie toggle, as at the next table.
	static MenuUI OpenSettings() {
		GameObject setting = GameObject.Find("Setting");
		if (setting != null) {
			UnityEngine.Object.Destroy(setting);
			UnityEngine.Object.Destroy(GameObject.Find("T_Toggle"));
			EngineHost.Step();
		}
		Scenes.TableSetting();
		EngineHost.Step();
		return GameObject.Find("Setting").GetComponent<MenuUI>();
	}

	static Toggle Toggle(string name) {
		return GameObject.Find("Setting/" + name).GetComponent<Toggle>();
	}

	// A tap flips the toggle; its On Value Changed does the rest.
	static void Tap(string toggle) {
		Toggle(toggle).isOn = !Toggle(toggle).isOn;
	}

	[Theory]
	[InlineData("SE_Toggle", typeof(MenuUI), "isSound")]
	[InlineData("Voice_Toggle", typeof(MenuUI), "isVoice")]
	[InlineData("Vib_Toggle", typeof(MenuUI), "isVib")]
	[InlineData("Kouka_Toggle", typeof(MenuUI), "isSqueeze")]
	[InlineData("Alarm_Toggle", typeof(MenuUI), "isAlarm")]
	[InlineData("Auto_Toggle", typeof(Board), "isAutoBoardShow")]
	[InlineData("Pair_Toggle", typeof(Board), "isPairShow")]
	[InlineData("Suuji_Toggle", typeof(Board), "isNumShow")]
	[InlineData("Tie_Toggle", typeof(Board), "isTieView")]
	public void ToggleSavesItsKeyAndFlag(string toggle, Type owner, string flag) {
		string key = keys[toggle];
		OpenSettings();
		Assert.True(Toggle(toggle).isOn);
		Tap(toggle);
		Assert.Equal(0, PlayerPrefs.GetInt(key, -1));
		Assert.False((bool)owner.GetField(flag).GetValue(null));
		Assert.Equal(Toggle("Tie_Toggle").isOn, GameObject.Find("T_Toggle").GetComponent<Toggle>().isOn);

		OpenSettings();
		Assert.False(Toggle(toggle).isOn);
		Tap(toggle);
		Assert.Equal(1, PlayerPrefs.GetInt(key, -1));
		Assert.True((bool)owner.GetField(flag).GetValue(null));
	}

	// At the next start the saved settings turn the toggles, and through them the flags, off.
	[Fact]
	public void SavedTogglesSetTheFlagsAtStart() {
		PlayerPrefs.SetInt("SOUND", 0);
		PlayerPrefs.SetInt("VOICE", 0);
		PlayerPrefs.SetInt("PAIR", 0);
		OpenSettings();
		Assert.Equal((false, false, false), (MenuUI.isSound, MenuUI.isVoice, Board.isPairShow));
		Assert.Equal((true, true), (MenuUI.isVib, Board.isNumShow));
	}

	[Fact]
	public void BoardTypeCardDirectionAndColoursAreKept() {
		MenuUI menu = OpenSettings();
		Assert.Equal((false, true, true), (Toggle("Syokyu").isOn, Toggle("Kokyu").isOn, Toggle("Suityoku").isOn));
		string playerFirst = "<color=red>" + LanguageController.Read("playerTxt") + "</color>  <color=blue>" + LanguageController.Read("bankerTxt") + "</color>";
		Assert.Equal(playerFirst, GameObject.Find("SettingPanelsColorText").GetComponent<Text>().text);

		// Each set is one choice: the toggle turned on turns the others off, and a tap on the one on leaves it on.
		Tap("Syokyu");
		Tap("Suihei");
		Tap("Suihei");
		menu.ChangeToggle("COLOR");
		Assert.Equal((1, false, 2, false, 1), (PlayerPrefs.GetInt("BOARDTYPE"), Toggle("Kokyu").isOn, PlayerPrefs.GetInt("CARDDIRECTION"), Toggle("Suityoku").isOn, PlayerPrefs.GetInt("COLOR")));
		Assert.True(Toggle("Suihei").isOn && Board.isColorChange);

		OpenSettings();
		Assert.Equal((true, false, true, false), (Toggle("Syokyu").isOn, Toggle("Kokyu").isOn, Toggle("Suihei").isOn, Toggle("Suityoku").isOn));
		Assert.Equal(playerFirst.Replace("red", "x").Replace("blue", "red").Replace("x", "blue"), GameObject.Find("SettingPanelsColorText").GetComponent<Text>().text);
		Tap("Kokyu");
		Tap("Suityoku");
		Assert.Equal((3, false, 1, false), (PlayerPrefs.GetInt("BOARDTYPE"), Toggle("Syokyu").isOn, PlayerPrefs.GetInt("CARDDIRECTION"), Toggle("Suihei").isOn));
	}

	// Away from the tables (the ranking pane open, no GameControler) the board settings are kept all the same.
	[Fact]
	public void BoardSettingsAreKeptAwayFromTheTables() {
		GameObject.Find("C_Script").GetComponent<C_Lobby>().PushToScreenG();
		EngineHost.Step();
		Assert.Null(GameObject.Find("GameControler"));
		MenuUI menu = OpenSettings();
		Tap("Chukyu");
		menu.ChangeToggle("COLOR");
		Tap("Suuji_Toggle");
		Assert.Equal((2, 1, 0), (PlayerPrefs.GetInt("BOARDTYPE"), PlayerPrefs.GetInt("COLOR"), PlayerPrefs.GetInt("NUMSHOW")));
	}

	[Fact]
	public void SupportMailNamesTheUserAndTheDevice() {
		OpenSettings().MailAppear();
		string url = Application.openedURL;
		Assert.StartsWith("mailto:support@mail.example?subject=Baccarat3D&body=", url);
		string body = Uri.UnescapeDataString(url.Substring(url.IndexOf("&body=") + 6));
		Assert.Contains("UserName : " + DBuser.user.UserName + "\n", body);
		Assert.Contains("Device   : " + SystemInfo.deviceModel + "\n", body);
		Assert.Contains(LanguageController.Read("mailContentFooter3"), body);
	}

	// The logs are listed newest first: game logs by table with wins/bets and chips, bonus logs with what gave them.
	[Fact]
	public void LogsOpenInXLog() {
		LogToJson.writeGameLog("3", true, true, 1500);
		LogToJson.writeGameLog("7", true, false, -200);
		LogToJson.writeBonusLog("Tapjoy", 6000);
		MenuUI menu = OpenSettings();

		menu.GameLogAppear();
		Assert.True(StepUntil(() => GameObject.Find("X_Log/X_Title") != null && GameObject.Find("X_Log/X_Title").GetComponent<Text>().text != ""));
		X_Log log = GameObject.Find("X_Log").GetComponent<X_Log>();
		Assert.Equal(LanguageController.Read("gameLogTxt"), log.titleText.text);
		string[] lines = log.logText.text.Split('\n');
		Assert.EndsWith("  " + LanguageController.Read("tableTxt") + "7  0/1  " + (-200).ToString("N0"), lines[0]);
		Assert.EndsWith("  " + LanguageController.Read("tableTxt") + "3  1/1  " + 1500.ToString("N0"), lines[1]);
		log.CloseThisDialog();
		EngineHost.Step();

		menu.BonusLogAppear();
		Assert.True(StepUntil(() => GameObject.Find("X_Log/X_Title") != null && GameObject.Find("X_Log/X_Title").GetComponent<Text>().text != ""));
		log = GameObject.Find("X_Log").GetComponent<X_Log>();
		Assert.Equal(LanguageController.Read("bonusLogTxt"), log.titleText.text);
		Assert.EndsWith("  Tapjoy  " + 6000.ToString("N0") + "\n", log.logText.text);
	}

	[Fact]
	public void ShopOpensTheItemPurchase() {
		OpenSettings().ShopAppear();
		Assert.True(StepUntil(() => GameObject.Find("J_ItemGroup") != null && GameObject.Find("J_ItemGroup").transform.childCount == 7));
		Assert.Equal(SystemControl.popupLevel, J_ItemPurchase.myPopupLevel);
	}
}
