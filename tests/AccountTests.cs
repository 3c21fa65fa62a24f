using System;
using System.Collections.Generic;
using System.IO;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The account: from B_Registration's buttons and the popups of examples/Host, with the data store from the master data
// and the Facebook stand-in; then the refusals and the network failures.
public class AccountTests : GameTest {
	const string FB_NAME = "Taro Facebook";
	const string FB_EMAIL = "taro@facebook.example";

	public AccountTests() {
		// This is a static, so it outlives the previous test; it is reset so a value left by an
		// earlier test doesn't carry over.
		B_Registration.isFacebookCallback = false;
		Facebook(null, null);
	}

	public override void Dispose() {
		// Close the popups a test may have left open before base.Dispose steps the remaining
		// answers and resets the engine.
		foreach (string popup in new string[] { "D_CreateAccount", "E_Facebook", "F_Login", "R_PasswordReset", "K_Mypage" }) {
			SystemControl.ClosePopup(popup);
		}
		Facebook(null, null);
		base.Dispose();
	}

	// The account the Facebook stand-in signs in from now on (none: cancelled), signed out of the last one.
	static void Facebook(string name, string email) {
		// Clear the variables before FB.Login and set them only after it, so that call signs in
		// nobody and the new account counts from the next log-in.
		Environment.SetEnvironmentVariable("FACEBOOK_USER_NAME", null);
		Environment.SetEnvironmentVariable("FACEBOOK_USER_EMAIL", null);
		FB.Login("", null);
		Environment.SetEnvironmentVariable("FACEBOOK_USER_NAME", name);
		Environment.SetEnvironmentVariable("FACEBOOK_USER_EMAIL", email);
	}

	// The app started (as after a log-out: no auto-login) up to B_Registration.
	static B_Registration Registration() {
		Launch();
		// Set after Launch, which turns auto-login on. Launch only starts loading A_Splash, so
		// this still reaches the splash before its first frame runs.
		A_Splash.autoLogin = false;
		Assert.True(StepUntil(() => Application.loadedLevelName == "B_Registration"));
		return GameObject.Find("B_Registration").GetComponent<B_Registration>();
	}

	static T Popup<T>(string name) where T : Component {
		// Popups appear a few frames after the press; the test fails if none does within
		// StepUntil's 300 frames.
		Assert.True(StepUntil(() => GameObject.Find(name) != null));
		return GameObject.Find(name).GetComponent<T>();
	}

	static void Type(string field, string text) {
		// This writes the field's text directly. Nothing is typed, so no input event runs.
		GameObject.Find(field).GetComponent<InputField>().text = text;
	}

	// The first dialog shown from now on.
	static string Dialog() {
		// The test fails if no dialog opens within 300 frames.
		Assert.True(StepUntil(() => DialogText() != null));
		return DialogText();
	}

	static string Read(string key) {
		return LanguageController.Read(key);
	}

	static NCMBObject User(string key, object value) {
		// Assert.Single: a duplicate record fails the test as surely as a missing one.
		return Assert.Single(Find("user", key, value));
	}

	static void Guest() {
		Registration().PushToScreenC();
		InLobby();
	}

	// The retry of the network dialog.
	static void Retry() {
		Y_Dialog dialog = GameObject.Find("Y_Dialog").GetComponent<Y_Dialog>();
		// Only the network dialog shows the retry button; any other dialog fails here.
		Assert.True(dialog.retryButton.activeSelf);
		dialog.Retry();
		// One frame so the retried work starts before the caller waits on it.
		EngineHost.Step();
	}

	// Guest play: a new guest with the starting chips, saved in Config, its avatar on the server; pressed again on the title, the same guest.
	[Fact]
	public void GuestPlayEntersTheLobbyAndComesBackAsTheSameGuest() {
		Registration().PushToScreenC();
		Assert.Equal(Read("MESSAGE_GUESTPLAY_ADMITTED"), Dialog());
		Assert.Equal("C_Lobby", Application.loadedLevelName);
		NCMBObject guest = User("userName", DBuser.user.UserName);
		// The data store gives numbers back as long. A boxed int 0 would not equal a boxed long 0
		// inside the tuple, hence 0L.
		Assert.Equal((0L, 100000L, 0L), (guest["loginType"], guest["freeCredits"], guest["paidCredits"]));
		// The casts to object make both tuples the same type for Assert.Equal.
		Assert.Equal((Config.CONFIG_LOGIN_MODE_GUEST, guest["userName"], guest["mailAddress"]), (Config.loginMode, (object)Config.localUserName, (object)Config.localEmail));
		Assert.NotEmpty(Config.localPassword);
		Assert.Single(Find("avatarImages", "userObjectId", guest.ObjectId));

		// The saved guest is reused: still only one record with loginType 0.
		Registration().PushToScreenC();
		InLobby();
		Assert.Equal(guest.ObjectId, DBuser.user.ObjectId);
		Assert.Single(Find("user", "loginType", 0));
	}

	// Sign-up, from my page in the lobby: the guest's chips, level and friends go to the new user, its avatar too, the logs are cleared.
	[Fact]
	public void CreateAccountFromMyPageTakesOverTheGuest() {
		Guest();
		string guestId = DBuser.user.ObjectId;
		// Give the guest a level, a friend and a game log, so the sign-up can be seen to carry the
		// first two over and clear the third.
		DBuser.ChangeUserData(null, "level", 3);
		DBuser.ChangeUserData(null, "following", new List<string> { "friend1" });
		long chips = DBuser.GetCreditsAll();
		LogToJson.writeGameLog("101", true, true, 500);
		GameObject.Find("C_Script").GetComponent<C_Lobby>().PushToScreenK();
		Popup<K_Mypage>("K_Mypage").PushToScreenD();
		D_CreateAccount create = Popup<D_CreateAccount>("D_CreateAccount");
		// Setting isOn raises onValueChanged, as a tap does.
		GameObject.Find("AgreementToggle").GetComponent<Toggle>().isOn = true;
		Type("D_InputUserID", "taro");
		Type("D_InputPassword", "secret");
		Type("D_InputEmail", "taro@example.com");
		create.PushToScreenC();

		// Sign-up answers over several frames; the lobby header showing the new name marks the
		// end.
		Assert.True(StepUntil(() => GameObject.Find("C_MyName").GetComponent<Text>().text == "taro"));
		Assert.Null(GameObject.Find("D_CreateAccount"));
		Assert.Equal("taro", GameObject.Find("K_NameText").GetComponent<Text>().text);
		NCMBObject user = User("mailAddress", "taro@example.com");
		// GetCreditsAll(user) must equal the guest's total read before the sign-up.
		Assert.Equal((1L, chips, 3L), (user["loginType"], DBuser.GetCreditsAll(user), user["level"]));
		Assert.Equal("friend1", Assert.Single((System.Collections.IList)user["following"]));
		Assert.Single(Find("avatarImages", "userObjectId", user.ObjectId));
		// The guest's avatar record is gone, not copied.
		Assert.Empty(Find("avatarImages", "userObjectId", guestId));
		Assert.Equal((Config.CONFIG_LOGIN_MODE_REGUSER, "taro", "secret"), (Config.loginMode, Config.localUserName, Config.localPassword));
		// Reload from the saved file, so the assert sees what was written rather than the list in
		// memory.
		LogToJson.DataLoad(true);
		Assert.Empty(LogToJson.gameLogList);
	}

	// The registered user logs in with mail and password.
	[Fact]
	public void LogInWithMailAndPasswordEntersTheLobby() {
		B_Registration title = Registration();
		Registered("hanako", "secret", "hanako@example.com", false);
		title.PushToScreenF();
		F_Login login = Popup<F_Login>("F_Login");
		Type("F_InputEmail", "hanako@example.com");
		Type("F_InputPassword", "secret");
		login.TryLogin();

		Assert.Equal(Read("MESSAGE_LOGIN_OK"), Dialog());
		Assert.Equal(("C_Lobby", "hanako"), (Application.loadedLevelName, DBuser.user.UserName));
		Assert.Equal((Config.CONFIG_LOGIN_MODE_REGUSER, "hanako@example.com", "secret"), (Config.loginMode, Config.localEmail, Config.localPassword));
	}

	// The reminder goes to a known address, then the popup closes.
	[Fact]
	public void PasswordReminderIsSentToAKnownAddress() {
		B_Registration title = Registration();
		Registered("hanako", "secret", "hanako@example.com", false);
		title.PushToScreenF();
		Popup<F_Login>("F_Login").PushToScreenR();
		R_PasswordReset reset = Popup<R_PasswordReset>("R_PasswordReset");
		// The address is set on the field's Text child, which the reminder reads here. The
		// trailing space must not stop the known address from being found.
		GameObject.Find("R_InputEmail/Text").GetComponent<Text>().text = "hanako@example.com ";
		reset.SendPasswordReminder();

		Assert.Equal(Read("MESSAGE_PASSWPRD_REMINDER_SENT"), Dialog());
		Assert.Null(GameObject.Find("R_PasswordReset"));
		Assert.NotNull(GameObject.Find("F_Login"));
	}

	// Facebook log-in from my page: a guest's data goes to the new Facebook user with the first-login bonus; the next start logs it in again, no second bonus.
	[Fact]
	public void FacebookLogInTakesOverTheGuestWithItsBonusOnce() {
		Facebook(FB_NAME, FB_EMAIL);
		Guest();
		long chips = DBuser.GetCreditsAll();
		GameObject.Find("C_Script").GetComponent<C_Lobby>().PushToScreenK();
		Popup<K_Mypage>("K_Mypage").PushToScreenE();
		// N0 under the invariant culture set in GameTest gives "200,000".
		Assert.Equal(Read("fbBonusLongTxt") + "\n200,000 " + Read("chipPresentTxt"), Dialog());
		Assert.Equal("C_Lobby", Application.loadedLevelName);
		// The dialog can come before the user's save has landed; wait for it.
		Settle();
		NCMBObject user = User("mailAddress", FB_EMAIL);
		Assert.Equal((2L, chips + 200000, true), (user["loginType"], DBuser.GetCreditsAll(user), user["isFacebookBonus"]));
		Assert.Equal(Config.CONFIG_LOGIN_MODE_FACEBOOK, Config.loginMode);
		LogToJson.DataLoad(false);
		Assert.Single(LogToJson.bonusLogList, l => l.content == Read("fbBonusTxt") && l.getChip == 200000);
		// The Facebook picture saved under persistentDataPath must be what the avatar record
		// holds, as base64.
		byte[] picture = File.ReadAllBytes(Path.Combine(dir, "myAvatar.png"));
		Assert.Equal(Convert.ToBase64String(picture), Assert.Single(Find("avatarImages", "userObjectId", user.ObjectId))["imageData"]);
		Assert.Equal(180, GameObject.Find("C_AvatarImage").GetComponent<Image>().sprite.texture.width);
		bool loggedIn = false;
		// A Facebook user's password is EncryptRJ256 of its e-mail, so it can log in with these.
		NCMBUser.LogInAsync(FB_NAME, StringUtils.EncryptRJ256(FB_EMAIL), (NCMBException e) => loggedIn = e == null);
		EngineHost.Step();
		Assert.True(loggedIn);

		// The saved Facebook mode logs in at this start. The unchanged chips show the bonus isn't
		// given twice.
		Launch();
		InLobby();
		Assert.Equal(user.ObjectId, DBuser.user.ObjectId);
		Assert.Equal(chips + 200000, DBuser.GetCreditsAll(User("mailAddress", FB_EMAIL)));
	}

	// Facebook log-in from E_Facebook: connected there, the next start (A_Splash, mode 19) creates the Facebook user.
	[Fact]
	public void FacebookConnectedFromItsPopupLogsInAtTheNextStart() {
		Facebook(FB_NAME, FB_EMAIL);
		Registration();
		SystemControl.OpenPopup("E_Facebook");
		E_Facebook connect = Popup<E_Facebook>("E_Facebook");
		// Connecting only saves the Facebook login mode; the user isn't created until the next
		// start.
		connect.ConnectToFacebook();
		connect.CloseThisDialog();
		Assert.Equal(Config.CONFIG_LOGIN_MODE_FACEBOOK, Config.loginMode);

		Launch();
		InLobby();
		NCMBObject user = User("mailAddress", FB_EMAIL);
		// 300000 = the guest's starting 100000 + the 200000 first-login bonus.
		Assert.Equal((FB_NAME, 2L, 300000L), (DBuser.user.UserName, user["loginType"], DBuser.GetCreditsAll(user)));
	}

	// Log-out: the yes of W_InputDialog, from the lobby or from my page: the device released, logged out, the title without auto-login.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LogOutReleasesTheDeviceAndGoesBackToTheTitle(bool fromMyPage) {
		Guest();
		// The lobby writes activeDevice some frames after entry. Log out only once it is set, so
		// releasing it is really tested.
		Assert.True(StepUntil(() => DBuser.userData.ContainsKey("activeDevice") && (string)DBuser.userData["activeDevice"] != ""));
		string id = DBuser.user.ObjectId;
		if (fromMyPage) {
			GameObject.Find("C_Script").GetComponent<C_Lobby>().PushToScreenK();
			Popup<K_Mypage>("K_Mypage").PushLogout();
		} else {
			GameObject.Find("C_Script").GetComponent<C_Lobby>().PushToTitle();
		}
		W_InputDialog dialog = Popup<W_InputDialog>("W_InputDialog");
		// One frame for the dialog to fill in its message.
		EngineHost.Step();
		Assert.Equal(Read("logoutDialogTxt"), dialog.messageText.text);
		dialog.PushYes();

		// After a log-out the app goes through A_Splash to the title instead of logging in again.
		Assert.True(StepUntil(() => Application.loadedLevelName == "A_Splash"));
		Assert.True(StepUntil(() => Application.loadedLevelName == "B_Registration"));
		Assert.Null(NCMBUser.CurrentUser);
		NCMBObject user = User("objectId", id);
		Assert.Equal((false, ""), (user["isActive"], user["activeDevice"]));
	}

	// The terms from D_CreateAccount, help and FAQ from the settings menu.
	[Fact]
	public void TermsHelpAndFaqShowTheirTexts() {
		Registration().PushToScreenD();
		Popup<D_CreateAccount>("D_CreateAccount").PushAgreement();
		MenuUI menu = new GameObject("MenuUI").AddComponent<MenuUI>();
		// Disabled, so only the calls below drive it.
		menu.enabled = false;
		// The first entry does nothing: PushAgreement has already opened the terms.
		Action[] opens = { () => { }, menu.HelpAppear, menu.FaqAppear };
		string[] titles = { "利用規約", "ヘルプ", "よくある質問" };
		for (int i = 0; i < opens.Length; i++) {
			opens[i]();
			Y_Agreement agreement = Popup<Y_Agreement>("Y_Agreement");
			EngineHost.Step();
			Assert.StartsWith(titles[i] + "\n", agreement.agreementText.text);
			agreement.CloseThisDialog();
			// One frame for the closed popup to go, so the next Popup doesn't find it.
			EngineHost.Step();
		}
	}

	// Sign-up's refusals: the agreement, an empty field, a used e-mail; the log-out before it failing.
	[Theory]
	[InlineData(false, "jiro", false, "ERROR_NOT_AGREEMENT")]
	[InlineData(true, "", false, "ERROR_ALL_REQUIRED_FIELDS_ARE_NOT_FILLED")]
	[InlineData(true, "jiro", false, "ERROR_ALREADY_USER_REGISTERED")]
	[InlineData(true, "jiro", true, "ERROR_LOGOUT_FAILED")]
	public void CreateAccountRefusals(bool agreed, string name, bool networkDown, string error) {
		B_Registration title = Registration();
		// hanako holds the e-mail typed below, so an agreed, filled form is refused as already
		// registered.
		Registered("hanako", "secret", "hanako@example.com", false);
		title.PushToScreenD();
		D_CreateAccount create = Popup<D_CreateAccount>("D_CreateAccount");
		GameObject.Find("AgreementToggle").GetComponent<Toggle>().isOn = agreed;
		Type("D_InputUserID", name);
		Type("D_InputPassword", "secret");
		Type("D_InputEmail", "hanako@example.com");
		NCMBStore.networkDown = networkDown;
		create.PushToScreenC();

		Assert.Equal(Read(error), Dialog());
		// Bring the store back before Find, which would otherwise fail too.
		NCMBStore.networkDown = false;
		Assert.Single(Find("user", "mailAddress", "hanako@example.com"));
		Assert.Empty(Find("user", "userName", "jiro"));
		Assert.NotNull(GameObject.Find("D_CreateAccount"));
	}

	// Log-in's refusals: an empty field, an unknown e-mail, a wrong password, a Facebook user's e-mail.
	[Theory]
	[InlineData("hanako@example.com", "", "ERROR_ALL_REQUIRED_FIELDS_ARE_NOT_FILLED")]
	[InlineData("nobody@example.com", "secret", "ERROR_LOGIN_FAILED")]
	[InlineData("hanako@example.com", "wrong", "ERROR_LOGIN_FAILED")]
	[InlineData(FB_EMAIL, "secret", "ERROR_LOGIN_FAILED")]
	public void LogInRefusals(string email, string password, string error) {
		B_Registration title = Registration();
		Registered("hanako", "secret", "hanako@example.com", false);
		// A Facebook user with the same password is still refused by the mail log-in.
		Registered(FB_NAME, "secret", FB_EMAIL, true);
		title.PushToScreenF();
		F_Login login = Popup<F_Login>("F_Login");
		Type("F_InputEmail", email);
		Type("F_InputPassword", password);
		login.TryLogin();

		Assert.Equal(Read(error), Dialog());
		Assert.Equal(("B_Registration", Config.CONFIG_LOGIN_MODE_UNPLAYED), (Application.loadedLevelName, Config.loginMode));
	}

	// The password reminder's refusals: an empty field, an unknown address, the data store down.
	[Theory]
	[InlineData(" ", false, "ERROR_ALL_REQUIRED_FIELDS_ARE_NOT_FILLED")]
	[InlineData("nobody@example.com", false, "ERROR_PASSWORD_REMINDER_NOT_SENT")]
	[InlineData("nobody@example.com", true, "ERROR_NETWORK_FAILED")]
	public void PasswordReminderRefusals(string address, bool networkDown, string error) {
		Registration().PushToScreenF();
		Popup<F_Login>("F_Login").PushToScreenR();
		R_PasswordReset reset = Popup<R_PasswordReset>("R_PasswordReset");
		GameObject.Find("R_InputEmail/Text").GetComponent<Text>().text = address;
		NCMBStore.networkDown = networkDown;
		reset.SendPasswordReminder();

		// StartsWith, as more can follow the message.
		Assert.StartsWith(Read(error), Dialog());
		Assert.NotNull(GameObject.Find("R_PasswordReset"));
	}

	// Facebook log-in from B_Registration with no Facebook account: the login-failed message, and the button works again once there is one.
	[Fact]
	public void FacebookWithoutAnAccountFails() {
		B_Registration title = Registration();
		SystemControl.OpenPopup("E_Facebook");
		Popup<E_Facebook>("E_Facebook").ConnectToFacebook();
		title.PushToScreenE();
		Assert.Equal(Read("ERROR_LOGIN_FAILED") + "(code:104)", Dialog());
		// The loading is closed on failure, so the button works again.
		Assert.Equal((Config.CONFIG_LOGIN_MODE_UNPLAYED, false), (Config.loginMode, SystemControl.showingLoading));

		// Close the failure dialog before the second press.
		GameObject.Find("Y_Dialog").GetComponent<Y_Dialog>().CloseThisDialog();
		Facebook(FB_NAME, FB_EMAIL);
		title.PushToScreenE();
		InLobby();
		Assert.Equal(FB_NAME, DBuser.user.UserName);
	}

	// Facebook log-in from B_Registration: the user is found by its e-mail, under a new Facebook name too.
	[Fact]
	public void FacebookLogInFindsTheUserByItsEmail() {
		Registered(FB_NAME, StringUtils.EncryptRJ256(FB_EMAIL), FB_EMAIL, true);
		// Registered leaves the new user as DBuser.user.
		string id = DBuser.user.ObjectId;
		// Same e-mail, new name: the existing record must still be found.
		Facebook("Taro Renamed", FB_EMAIL);
		Registration().PushToScreenE();
		InLobby();
		Assert.Equal(id, DBuser.user.ObjectId);
	}

	// A guest's Facebook name that another user has: the user can't be created, the loading closed.
	[Fact]
	public void FacebookNameOfAnotherUserIsRefused() {
		Guest();
		// Registered after Guest, so the Facebook name is already taken when the guest logs in
		// with it.
		Registered(FB_NAME, "secret", "hanako@example.com", false);
		Facebook(FB_NAME, FB_EMAIL);
		Registration().PushToScreenE();
		Assert.StartsWith(Read("ERROR_CREATEUSER_FAILED"), Dialog());
		Assert.False(SystemControl.showingLoading);
	}

	// Facebook log-in at the start (mode 19) with the e-mail withheld from Facebook: that message, then the title.
	[Fact]
	public void FacebookWithoutEmailAtTheStartGoesToTheTitle() {
		Facebook(FB_NAME, null);
		Config.loginMode = Config.CONFIG_LOGIN_MODE_FACEBOOK;
		// Saved, so the next start's A_Splash reads mode 19 from the config.
		Config.SaveConfig();
		Launch();
		string shown = Dialog();
		Assert.Equal(Read("ERROR_FB_EMAIL_NONE"), shown);
		CloseDialogs();
		Assert.True(StepUntil(() => Application.loadedLevelName == "B_Registration"));
	}

	// The data store down on B_Registration's buttons: the network dialog; its retry goes back to the title, which logs in a saved guest.
	[Theory]
	[InlineData("guest", false)]
	[InlineData("guest", true)]
	[InlineData("facebook", false)]
	public void RegistrationNetworkFailureRetriesFromTheTitle(string button, bool savedGuest) {
		Facebook(FB_NAME, FB_EMAIL);
		if (savedGuest) {
			Guest();
		}
		B_Registration title = Registration();
		NCMBStore.networkDown = true;
		if (button == "guest") {
			title.PushToScreenC();
		} else {
			title.PushToScreenE();
		}
		Assert.Equal(Read("ERROR_NETWORK_FAILED"), Dialog());
		NCMBStore.networkDown = false;
		Retry();

		Assert.True(StepUntil(() => Application.loadedLevelName == "A_Splash"));
		// Wait to leave the splash, then check where it went.
		Assert.True(StepUntil(() => Application.loadedLevelName != "A_Splash"));
		Assert.Equal(savedGuest ? "C_Lobby" : "B_Registration", Application.loadedLevelName);
	}

	// D_CreateAccount's retry signs the user up, taking over a guest (logged out first) as the first try does.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CreateAccountNetworkFailureRetriesTheSignUp(bool guest) {
		if (guest) {
			Guest();
			DBuser.ChangeUserData(null, "level", 3);
		}
		Registration().PushToScreenD();
		D_CreateAccount create = Popup<D_CreateAccount>("D_CreateAccount");
		GameObject.Find("AgreementToggle").GetComponent<Toggle>().isOn = true;
		Type("D_InputUserID", "jiro");
		Type("D_InputPassword", "secret");
		Type("D_InputEmail", "jiro@example.com");
		// With a guest, the store is up at the press, so the log-out that comes first succeeds and
		// gives no log-out error. It goes down right after, so a later step of the sign-up hits
		// the network error. Without a guest it is down from the start.
		NCMBStore.networkDown = !guest;
		create.PushToScreenC();
		NCMBStore.networkDown = true;
		Assert.Equal(Read("ERROR_NETWORK_FAILED"), Dialog());
		NCMBStore.networkDown = false;
		Retry();

		Assert.Equal(Read("MESSAGE_ACCOUNT_CREATED"), Dialog());
		Assert.Equal(("C_Lobby", Config.CONFIG_LOGIN_MODE_REGUSER), (Application.loadedLevelName, Config.loginMode));
		NCMBObject user = User("mailAddress", "jiro@example.com");
		// Level 3 comes over from the guest; a fresh user has level 1.
		Assert.Equal((1L, guest ? 3L : 1L), (user["loginType"], user["level"]));
	}

	// F_Login's retry logs in again when the log-in itself failed.
	[Fact]
	public void LogInNetworkFailureRetriesTheLogIn() {
		B_Registration title = Registration();
		Registered("hanako", "secret", "hanako@example.com", false);
		title.PushToScreenF();
		F_Login login = Popup<F_Login>("F_Login");
		Type("F_InputEmail", "hanako@example.com");
		Type("F_InputPassword", "secret");
		login.TryLogin();
		// Down only after TryLogin, so what fails and is retried is the log-in itself.
		NCMBStore.networkDown = true;
		Assert.Equal(Read("ERROR_NETWORK_FAILED"), Dialog());
		NCMBStore.networkDown = false;
		Retry();

		Assert.Equal(Read("MESSAGE_LOGIN_OK"), Dialog());
		Assert.Equal(("C_Lobby", "hanako"), (Application.loadedLevelName, DBuser.user.UserName));
	}
}
