/*
 * Checks that the device culture picks the language LanguageController reads from: its texts, the
 * flag stored in PlayerPrefs, the coin sprites and the voice clips, with English for other devices
 * and the key itself for unknown keys. Each test sets the culture and then adds a LanguageStarter
 * object. The constructor clears the static LanguageController.langs first, so every test starts
 * with no language loaded.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// LanguageStarter picks the device's language and loads Resources/LanguageData; LanguageController reads from it.
public class LanguageTests : GameTest {
	public LanguageTests() {
		LanguageController.langs = null;
	}

	static void StartOn(string device) {
		// Both cultures are set before the starter is created because the starter reads the
		// language from them; GameTest.Dispose puts the originals back.
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(device);
		new GameObject("LanguageStarter").AddComponent<LanguageStarter>();
	}

	[Fact]
	public void JapaneseDeviceReadsJapaneseTextsAndItsFlag() {
		StartOn("ja-JP");
		GameObject label = new GameObject("LoginLabel");
		label.AddComponent<Text>();
		label.AddComponent<LanguageController>().langParamName = "loginBtn";
		// One frame lets the new components start, and only then is the label's text filled from
		// its langParamName.
		EngineHost.Step();

		Assert.Equal("ja", PlayerPrefs.GetString("lang"));
		Assert.Equal("JP", PlayerPrefs.GetString("flag"));
		Assert.NotNull(LanguageController.ReadSpriteCountryFlag(PlayerPrefs.GetString("flag")));
		Assert.Equal("ログイン", label.GetComponent<Text>().text);
		Assert.Equal("ログアウトしますか？", LanguageController.Read("logoutDialogTxt"));
	}

	[Fact]
	public void CoinFacesAndVoicesAreTheLanguagesOwn() {
		StartOn("ja-JP");
		Sprite jaCoin = LanguageController.ReadSprite("coin_10man_btn");
		AudioClip jaVoice = LanguageController.ReadAudioClip("voice_bankerWin");
		// Starting again on an English device switches the language while the Japanese assets are
		// still held, so NotSame shows that each language has its own objects under the same
		// names.
		StartOn("en-US");
		Assert.Equal(("coin_10man_btn", "voice_bankerWin"), (jaCoin.name, jaVoice.name));
		Assert.NotSame(jaCoin, LanguageController.ReadSprite("coin_10man_btn"));
		Assert.NotSame(jaVoice, LanguageController.ReadAudioClip("voice_bankerWin"));
		Assert.NotNull(LanguageController.ReadAudioClip("voice_bankerWin"));
	}

	[Fact]
	public void OtherDevicesReadEnglishAndUnknownKeysComeBackAsThemselves() {
		StartOn("en-US");
		Assert.Equal("Do you want to log out?", LanguageController.Read("logoutDialogTxt"));
		Assert.Equal("noSuchKey", LanguageController.Read("noSuchKey"));
	}
}
