using System;
using System.Collections.Generic;
using System.IO;
using NCMB;
using UnityEngine;
using Xunit;

// Job 1 (boot): A_Splash as the host starts it, with the scenes of examples/Host and the data store from the master data.
public class BootTests : IDisposable {
	string dir = Path.Combine(Path.GetTempPath(), "baccarat-boot-" + Guid.NewGuid().ToString("N"));
	string before = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");

	public BootTests() {
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		NCMBStore.Load(AppContext.BaseDirectory + "NCMBMaster.json");
		Config.loginMode = Config.CONFIG_LOGIN_MODE_UNPLAYED;
		Config.localUserName = Config.localPassword = Config.localEmail = string.Empty;
	}

	public void Dispose() {
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", before);
		Directory.Delete(dir, true);
	}

	// The app (re)started on this device: nothing on screen, the game's statics as at launch, A_Splash loading.
	internal static void Launch() {
		EngineHost.Reset();
		SystemControl.showingDialog = SystemControl.showingLoading = false;
		SystemControl.dialogMessages.Clear();
		SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
		SystemControl.networkJob = SystemControl.NETWORK_JOB_NONE;
		SystemControl.dialogInputStatus = 0;
		Y_Dialog.isOpen = W_InputDialog.isOpen = Y_Dialog.isUseCallbackFlag = false;
		A_Splash.autoLogin = true;
		DBuser.user = new NCMBUser();
		Scenes.RegisterAll();
		Application.LoadLevel("A_Splash");
	}

	internal static bool StepUntil(Func<bool> done, int frames = 300) {
		for (int i = 0; i < frames && !done(); i++) {
			EngineHost.Step();
		}
		return done();
	}

	internal static string DialogText() {
		GameObject dialog = GameObject.Find("Y_Dialog");
		return dialog == null ? null : dialog.GetComponent<Y_Dialog>().messageText.text;
	}

	static void SetSystemMaster(string key, object value) {
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("systemMaster");
		query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
			objList[0][key] = value;
			objList[0].SaveAsync();
		});
		EngineHost.Step();
	}

	[Fact]
	public void FirstStartReachesRegistration() {
		Launch();
		Assert.True(StepUntil(() => Application.loadedLevelName == "B_Registration"));
		Assert.False(SystemControl.showingDialog);
	}

	[Theory]
	[InlineData("version", "1.1.0", "ERROR_NEW_VERSION")]
	[InlineData("maintenanceFlag", true, "ERROR_MAINTENANCE")]
	public void MasterDataStopsTheBoot(string key, object value, string message) {
		SetSystemMaster(key, value);
		Launch();
		Assert.True(StepUntil(() => DialogText() != null));
		StepUntil(() => false, 90);
		Assert.Equal(LanguageController.Read(message), DialogText());
		Assert.Equal("A_Splash", Application.loadedLevelName);
	}

	[Fact]
	public void SavedGuestLogsBackInToTheLobby() {
		Launch();
		Assert.True(StepUntil(() => Application.loadedLevelName == "B_Registration"));
		GameObject.Find("B_Registration").GetComponent<B_Registration>().PushToScreenC();
		Assert.True(StepUntil(() => Application.loadedLevelName == "C_Lobby"));
		string guest = DBuser.user.UserName;

		Launch();
		Assert.True(StepUntil(() => Application.loadedLevelName == "C_Lobby" || Application.loadedLevelName == "B_Registration"));
		Assert.Equal("C_Lobby", Application.loadedLevelName);
		Assert.Equal(Config.CONFIG_LOGIN_MODE_GUEST, Config.loginMode);
		Assert.Equal(guest, DBuser.user.UserName);
	}
}
