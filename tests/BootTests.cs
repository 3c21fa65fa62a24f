/*
 * Starts the app through Launch and steps the engine with StepUntil to see where each boot ends:
 * the title on a first start, a dialog held on A_Splash when the master data stops it, or the
 * lobby when a saved guest or mail user logs back in.
 */
using NCMB;
using UnityEngine;
using Xunit;

// Boot: A_Splash as the host starts it, with the scenes of examples/Host and the data store from the master data.
public class BootTests : GameTest {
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
		NCMBObject master = Find("systemMaster", "maintenanceFlag", false)[0];
		master[key] = value;
		// The change is saved and a step taken before Launch, so the boot reads the changed master
		// data.
		master.SaveAsync();
		EngineHost.Step();
		Launch();
		Assert.True(StepUntil(() => DialogText() != null));
		// Takes up to 90 more steps with nothing to wait for, so a later dialog or a scene change
		// would show before the checks.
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
		// Waiting for either scene lets a fall-back to the title fail the next assert instead of
		// timing out.
		Assert.True(StepUntil(() => Application.loadedLevelName == "C_Lobby" || Application.loadedLevelName == "B_Registration"));
		Assert.Equal("C_Lobby", Application.loadedLevelName);
		Assert.Equal(Config.CONFIG_LOGIN_MODE_GUEST, Config.loginMode);
		Assert.Equal(guest, DBuser.user.UserName);
	}

	// Login mode 5: the registered user saved in the config logs in by mail and password at the start.
	[Fact]
	public void SavedMailUserLogsBackInToTheLobby() {
		Registered("hanako", "secret", "hanako@example.com", false);
		Config.loginMode = Config.CONFIG_LOGIN_MODE_REGUSER;
		Config.localEmail = "hanako@example.com";
		Config.localPassword = "secret";
		Config.SaveConfig();
		// Reset only in memory, so the lobby can come only from the saved config.
		Config.loginMode = Config.CONFIG_LOGIN_MODE_UNPLAYED;

		Launch();
		Assert.True(StepUntil(() => Application.loadedLevelName == "C_Lobby" || Application.loadedLevelName == "B_Registration"));
		Assert.Equal(("C_Lobby", "hanako"), (Application.loadedLevelName, DBuser.user.UserName));
	}
}
