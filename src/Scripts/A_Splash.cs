/*
 * Runs the launch screen. It locks rotation to landscape, plays the title sound once, initializes
 * the Facebook SDK and the ads wrapper, loads the local config, and then loads a server master
 * record. Based on that record it either blocks on a forced-update or maintenance dialog, or
 * starts a login. Email and guest logins only set initialLoginStatus, and Update hands that status
 * to PushToScreenB once the start timer runs out and no dialog is showing. A successful Facebook
 * login loads the lobby directly. The static flags isFBInit, autoLogin and isTitleSound keep their
 * values across scene reloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

public class A_Splash : MonoBehaviour
{
	public bool DEBUG_MODE;
	public bool DEBUG_GotoSceneB;

	/// <summary>
	/// Values for initialLoginStatus. WAITING makes PushToScreenB do nothing until a login callback
	/// sets a different value.
	/// </summary>
	const int INITIAL_LOGIN_WAITING = 0;

	const int INITIAL_LOGIN_GOOD = 1;
	const int INITIAL_LOGIN_FAILED = 9;
	const int INITIAL_LOGIN_NOT_PLAYED = 19;
	const int INITIAL_LOGIN_NETWORK_ERROR = 99;
	int initialLoginStatus = INITIAL_LOGIN_WAITING;

	/// <summary>
	/// Seconds that Update counts down before it starts calling PushToScreenB. With 2.0 the splash
	/// stays up for at least two seconds even when login answers sooner.
	/// </summary>
	float startTimer = 2.0f;
	
	string userName = string.Empty;
	string email = string.Empty;

	/// <summary>
	/// Start checks this together with FB.IsInitialized, so FB.Init runs again if either one says
	/// the SDK is not ready.
	/// </summary>
	static bool isFBInit = false;
	
	/// <summary>
	/// When false, the splash skips login and goes to B_Registration. Every branch that acts on
	/// false sets it back to true, so it lasts for one pass only.
	/// </summary>
	public static bool autoLogin = true;
	public static bool isTitleSound = true;

	void Awake () {
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}

	void PlayTitleSE() {
		// Static, so the sound plays once per app run even if this scene is entered again.
		if (isTitleSound) {
			SoundControl.TitleSE.PlayOneShot (SoundControl.TitleSE.clip);
			isTitleSound = false;
		}
	}

	void Start() {
		Invoke ("PlayTitleSE", 0.2f);

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			SystemControl.ShowNetworkErrorDialog();
		}
		else {
			if (DEBUG_MODE) {
				// In debug mode the inspector toggle decides whether to log in or go straight to
				// registration.
				autoLogin = !DEBUG_GotoSceneB;
			}

			if (!FB.IsInitialized || !isFBInit) {
				Debug.Log("scond " +isFBInit);
				FB.Init( OnFBInitCompleted, OnHideUnity );
			}
			else {
				OnFBInitCompleted();
			}
		}
	}
	
	void OnFBInitCompleted() {
		Debug.Log("OnFBInitCompleted");
		isFBInit = true;
		if (!Ads.isInit) {
			Ads.ActivateEvent();
			Ads.Init();
		}
		// Config must be loaded before the master request, because Login later reads
		// Config.loginMode and the stored credentials.
		Config.LoadConfig ();
		SystemControl.LoadBonusMaster (LoadBonusMaster_callback);
	}

	public void LoadBonusMaster_callback (bool result, bool networkError) {
		// On failure or a null master this calls OnFBInitCompleted again, which reloads config and
		// repeats the request, with no retry limit.
		if (!result || SystemControl.systemMaster == null) {
			Debug.LogWarning("Scene Reload" + result + " " + SystemControl.systemMaster);
			OnFBInitCompleted();
			return;
		}

		// Compares major, then minor, then patch as integers. For example, a server version of
		// 1.1.0 against 1.0.7 has an equal major part and a higher minor part, so the
		// forced-update branch runs. The server version needs at least three numeric dot-separated
		// parts.
		string[] curVer = "1.0.7".Split('.');
		string[] newVer = SystemControl.systemMaster.version.Split('.');
		
		// 【強制バージョンアップ】
		if (int.Parse (curVer [0]) < int.Parse (newVer [0])) {
			// Once the dialog is closed, Update sees status 1, opens the store page and returns
			// before the timer, so the splash never moves on.
			SystemControl.dialogInputStatus = 1;
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_NEW_VERSION"));
		} else if (int.Parse (curVer [0]) == int.Parse (newVer [0]) && int.Parse (curVer [1]) < int.Parse (newVer [1])) {
			SystemControl.dialogInputStatus = 1;
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_NEW_VERSION"));
		} else if (int.Parse (curVer [0]) == int.Parse (newVer [0]) && int.Parse (curVer [1]) == int.Parse (newVer [1]) && int.Parse (curVer [2]) < int.Parse (newVer [2])) {
			SystemControl.dialogInputStatus = 1;
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_NEW_VERSION"));
		}else if (SystemControl.systemMaster.maintenanceFlag) {
			// メンテナンス中
			System.DateTime dt = System.DateTime.Parse (SystemControl.systemMaster.maintenanceStartTime);
			// The local start time is only logged. After this dialog, initialLoginStatus stays
			// WAITING, so PushToScreenB never changes scene.
			dt = dt.ToLocalTime ();
			Debug.Log (dt);
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_MAINTENANCE"));
		} else {
			if (autoLogin) {
				Login ();
			} else {
				autoLogin = true;
				Application.LoadLevel ("B_Registration");
			}
		}
	}
	
	void SetInit() {
		enabled = true;
	}

	/// <summary>
	/// Stops game time while the Facebook UI hides the game and restores it when the game is shown
	/// again.
	/// </summary>
	void OnHideUnity(bool gameIsShown)
	{
		if (!gameIsShown) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	void Update () {
		// The dialog and network-error checks come first, so neither the timer nor scene changes
		// advance while an error is pending.
		if (SystemControl.showingDialog) {
			return;
		} else if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES) {
			return;
		} else if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES) {
			Application.Quit();
			return;
		} else if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO) {
			// When the user dismisses the network error, the status is reset. If the last job was
			// a login (networkJob 10), Login runs again and dispatches on Config.loginMode once
			// more.
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			
			if (SystemControl.networkJob == 10) {
				Login();
			}
			
			return;
		}
		
		// On Android the back button arrives as Escape.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		// Set only by the forced-update branches.
		if (SystemControl.dialogInputStatus == 1) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=APP_STORE_ID&mt=8");
			} else if (Application.platform == RuntimePlatform.Android) {
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.baccarat");
			}

			return;
		}
		
		if (startTimer < 0f) {
			PushToScreenB();
		}
		else {
			startTimer -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Runs every frame once the timer has expired. While the status is WAITING it does nothing, so
	/// the splash waits for a login callback.
	/// </summary>
	void PushToScreenB() {
		switch (initialLoginStatus) {
		case INITIAL_LOGIN_WAITING:
			break;
		case INITIAL_LOGIN_GOOD:
			if (autoLogin) {
				Application.LoadLevel ("C_Lobby");
			} else {
				autoLogin = true;
				Application.LoadLevel ("B_Registration");
			}
			break;
		case INITIAL_LOGIN_FAILED:
			Application.LoadLevel ("B_Registration");
			break;
		case INITIAL_LOGIN_NOT_PLAYED:
			Application.LoadLevel ("B_Registration");
			break;
		case INITIAL_LOGIN_NETWORK_ERROR:
			SystemControl.ShowNetworkErrorDialog();
			break;
		default:
			break;
		}
	}
	
	void Login() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			SystemControl.ShowNetworkErrorDialog();
		}
		else {
			// For the unplayed mode the status is set directly, which leads to registration. Guest
			// and registered users log in with the stored credentials. Facebook asks for three
			// permissions and continues in FBAuthCallback.
			switch (Config.loginMode) {
			case Config.CONFIG_LOGIN_MODE_UNPLAYED:
				initialLoginStatus = INITIAL_LOGIN_NOT_PLAYED;
				SystemControl.LoadAvatar();
				break;
			case Config.CONFIG_LOGIN_MODE_GUEST:
			case Config.CONFIG_LOGIN_MODE_REGUSER:
				SystemControl.networkJob = 10;
				DBuser.Login(Login_callback, Config.localEmail, Config.localPassword);
				break;
			case Config.CONFIG_LOGIN_MODE_FACEBOOK:
				FB.Login("public_profile,email,user_friends", FBAuthCallback);
				break;
			default:
				break;
			}
		}
	}

	void Login_callback(bool loginOK, bool networkError) {
		// A network error leaves the status at WAITING, and Update's retry path takes over after
		// the dialog.
		if (networkError) {
			SystemControl.ShowNetworkErrorDialog();
		}
		else {
			if (loginOK) {
				// When DBuser.GetActive() returns true, the user goes to registration, the same as
				// after a failed login.
				if (DBuser.GetActive()) {
					initialLoginStatus = INITIAL_LOGIN_FAILED;
				}
				else {
					initialLoginStatus = INITIAL_LOGIN_GOOD;
				}
			}
			else {
				initialLoginStatus = INITIAL_LOGIN_FAILED;
			}
		}
	}

	/// <summary>
	/// First step of the Facebook chain: authentication, then the /me profile, then a user lookup
	/// by email, then creating the account or logging in.
	/// </summary>
	void FBAuthCallback( FBResult result ) {
		if (result.Error != null) {
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGIN_FAILED"));
			X_Loading.CloseThisDialog();
		}
		else if (!FB.IsLoggedIn) {
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGIN_FAILED"));
			X_Loading.CloseThisDialog();
		}
		else {
			FB.API("/me?fields=name,email", HttpMethod.GET, FBAuthCallback2);
		}
	}

	void FBAuthCallback2( FBResult result ) {
		if (result.Error != null) {
			X_Loading.CloseThisDialog();
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGIN_FAILED"));
		}
		else if (!FB.IsLoggedIn) {
			X_Loading.CloseThisDialog();
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGIN_FAILED"));
		}
		else if (FB.IsLoggedIn) {
			IDictionary dict = Json.Deserialize (result.Text) as IDictionary;
			// Without an email no account can be matched, so the status is set to FAILED, which
			// leads to registration.
			if (!dict.Contains ("email")) {
				SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_FB_EMAIL_NONE"));
				X_Loading.CloseThisDialog();
				initialLoginStatus = INITIAL_LOGIN_FAILED;
				return;
			}
			userName = dict ["name"].ToString ();
			email = dict ["email"].ToString ();
			DBuser.GetTargetUserData(FBAuthCallback3, "mailAddress", email);
		}
		else {
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGIN_FAILED"));
			X_Loading.CloseThisDialog();
		}
	}
	
	void FBAuthCallback3(bool resultOK, bool networkError) {
		if (networkError) {
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
		}
		else {
			Debug.Log("resultOK " + resultOK);
			if (!resultOK) {
				Config.localUserName = string.Empty;
				SystemControl.networkJob = 12;
				// No user has this email, so one is created. Both this call and the login below
				// use EncryptRJ256(email) as the password, so the two must keep the same
				// derivation.
				DBuser.CreateUser(FBLogin_callback, userName, StringUtils.EncryptRJ256(email), email, true);
			}
			else {
				SystemControl.networkJob = 10;
				DBuser.Login(FBLogin_callback, email, StringUtils.EncryptRJ256(email));
			}
		}
	}

	void FBLogin_callback(bool loginOK, bool networkError) {
		Debug.Log ("Login_callback loginOK:" + loginOK);
		X_Loading.CloseThisDialog();

		if (networkError) {
			// ２回目以降の通信エラー
			SystemControl.ShowNetworkErrorDialog();
		}
		else {
			if (loginOK) {

				// Saving FACEBOOK as the login mode makes the next launch take the Facebook path
				// in Login.
				Config.loginMode = Config.CONFIG_LOGIN_MODE_FACEBOOK;
				Config.SaveConfig();
				// 【Facebookログイン】00003.1
				B_Registration.FBFirstLoginBonus();
				Application.LoadLevel("C_Lobby");

				FB.API("me/picture?width=180&height=180", HttpMethod.GET, B_Registration.GetPicture);

				// Also set to GOOD, so if PushToScreenB runs, it goes to the same lobby.
				initialLoginStatus = INITIAL_LOGIN_GOOD;
				Debug.Log("Facebookでログインしました。");
			}
			else {
				SystemControl.ShowErrorDialog(LanguageController.Read ("ERROR_RETRIEVING_USERDATA_FAILED"));
				initialLoginStatus = INITIAL_LOGIN_FAILED;
			}
		}
		Debug.Log ("Login_callback end");
	}
	
}
