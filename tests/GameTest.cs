using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NCMB;
using UnityEngine;
using Xunit;

// The tests' fixture: a fresh persistentDataPath, the data store from the master data, nobody logged in; and the steps the tests start from.
public abstract class GameTest : IDisposable {
	/// <summary>
	/// A new folder per test, so a config saved by one test is never read by another.
	/// </summary>
	protected string dir = Path.Combine(Path.GetTempPath(), "baccarat-test-" + Guid.NewGuid().ToString("N"));
	string before = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
	CultureInfo culture = CultureInfo.CurrentCulture, uiCulture = CultureInfo.CurrentUICulture;

	protected GameTest() {
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		// Invariant culture, so N0 gives "100,000" whatever the machine's culture.
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		NCMBStore.Load(AppContext.BaseDirectory + "NCMBMaster.json");
		Config.loginMode = Config.CONFIG_LOGIN_MODE_UNPLAYED;
		Config.localUserName = Config.localPassword = Config.localEmail = string.Empty;
		PhotonHost.Reset();
		LogToJson.gameLogList.Clear();
		LogToJson.bonusLogList.Clear();
	}

	// The data store's answers still on their way are delivered: a lost one would leave DBgameRoom loading for the next test.
	public virtual void Dispose() {
		NCMBStore.networkDown = false;
		// Not asserted: a test that failed midway is still torn down after at most 30 frames.
		StepUntil(() => !DBgameRoom.isNowLoading && !DBuser.isNowLoading, 30);
		EngineHost.Reset();
		PhotonHost.Reset();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", before);
		CultureInfo.CurrentCulture = culture;
		CultureInfo.CurrentUICulture = uiCulture;
		if (Directory.Exists(dir)) {
			Directory.Delete(dir, true);
		}
	}

	// The app (re)started on this device: nothing on screen, the game's statics as at launch, A_Splash loading.
	internal static void Launch() {
		EngineHost.Reset();
		// These statics outlive the scenes, so each relaunch clears them as a fresh start would
		// have them.
		SystemControl.showingDialog = SystemControl.showingLoading = false;
		SystemControl.dialogMessages.Clear();
		SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
		SystemControl.networkJob = SystemControl.NETWORK_JOB_NONE;
		SystemControl.dialogInputStatus = 0;
		Y_Dialog.isOpen = W_InputDialog.isOpen = Y_Dialog.isUseCallbackFlag = false;
		A_Splash.autoLogin = true;
		DBuser.user = new NCMBUser();
		// Register again after the reset, which drops scenes registered since, such as table_1.
		Scenes.RegisterAll();
		Application.LoadLevel("A_Splash");
	}

	internal static bool StepUntil(Func<bool> done, int frames = 300) {
		// done is checked before each frame, and once more after the last. frames 0 steps nothing.
		for (int i = 0; i < frames && !done(); i++) {
			EngineHost.Step();
		}
		return done();
	}

	// A user made as D_CreateAccount (mail) or the Facebook log-in makes it.
	internal static void Registered(string name, string password, string email, bool facebook) {
		bool done = false;
		// The network flag is ignored; only a true result within 300 frames passes.
		DBuser.CreateUser((bool result, bool networkError) => done = result, name, password, email, facebook);
		Assert.True(StepUntil(() => done));
	}

	// The records of a class whose key holds the value, once the data store has answered.
	internal static List<NCMBObject> Find(string className, string key, object value) {
		List<NCMBObject> found = null;
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>(className);
		query.WhereEqualTo(key, value);
		// found stays null until an answer comes; an empty list counts as an answer.
		query.FindAsync((List<NCMBObject> objList, NCMBException e) => found = objList);
		Assert.True(StepUntil(() => found != null));
		return found;
	}

	internal static string DialogText() {
		GameObject dialog = GameObject.Find("Y_Dialog");
		return dialog == null ? null : dialog.GetComponent<Y_Dialog>().messageText.text;
	}

	// A new guest's first lobby entry from B_Registration: the texts of the dialogs shown, closed.
	internal static List<string> GuestInLobby() {
		Launch();
		Assert.True(StepUntil(() => Application.loadedLevelName == "B_Registration"));
		GameObject.Find("B_Registration").GetComponent<B_Registration>().PushToScreenC();
		return InLobby();
	}

	// In the lobby, settled: the texts of the dialogs shown, closed.
	internal static List<string> InLobby() {
		Assert.True(StepUntil(() => Application.loadedLevelName == "C_Lobby"));
		Settle();
		return CloseDialogs();
	}

	// The lobby entry saved and the tables listed.
	internal static void Settle() {
		Assert.True(StepUntil(() => !StartControl.isAwaked && !SystemControl.showingLoading && !DBuser.isNowLoading && !DBgameRoom.isNowLoading));
	}

	// The texts of the dialogs shown (on the next frame), each closed with OK.
	internal static List<string> CloseDialogs() {
		// Step first, so a dialog opened on the last frame is seen.
		EngineHost.Step();
		List<string> texts = new List<string>();
		// Closing one dialog can show the next queued one; stop only when none is left.
		for (string text = DialogText(); text != null; text = DialogText()) {
			texts.Add(text);
			GameObject.Find("Y_Dialog").GetComponent<Y_Dialog>().CloseThisDialog();
			EngineHost.Step();
		}
		return texts;
	}
}
