/*
 * Drives the registration screen's entry routes: guest play, the account creation and password
 * login popups, and Facebook login. Each route ends by loading the C_Lobby scene on success. Guest
 * play chains PushToScreenC, its callback and an avatar upload. Facebook login runs as a chain of
 * static callbacks: FBAuthCallback checks the login result, FBAuthCallback2 reads name and email
 * from a profile request, FBAuthCallback3 chooses between creating an account (copying a guest's
 * progress in guest mode) and logging in, and Login_callback finishes. The static userName, email
 * and isFacebookCallback fields carry state between these callbacks, so they must run in that
 * order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using NCMB;
using Facebook.MiniJSON;

public class B_Registration : MonoBehaviour {
	/// <summary>
	/// Popup level this screen was opened at. Update ignores input while SystemControl.popupLevel
	/// is above it, meaning a later popup is open.
	/// </summary>
	public static int myPopupLevel;
	public Button guestBtn;
	public Outline guestBtnOutline;
	public GameObject FBGuideObj;
	
	/// <summary>
	/// Name and email read from the Facebook profile in FBAuthCallback2. The later callbacks reuse
	/// them to create or log in the account.
	/// </summary>
	static string userName = string.Empty;
	static string email = string.Empty;
	/// <summary>
	/// Chips granted once by FBFirstLoginBonus. They are shown with N0 formatting, e.g. 200,000 in
	/// an English culture.
	/// </summary>
	static int LOGIN_CHIP = 200000;
	
	/// <summary>
	/// Guard for FBAuthCallback. PushToScreenE clears it before a login, the first FBAuthCallback
	/// sets it so repeated calls return early, and FBAuthCallback2 clears it again. If
	/// FBAuthCallback stops on an error, it stays set until the next PushToScreenE.
	/// </summary>
	public static bool isFacebookCallback;

	void Start () {
		Debug.Log("Config.loginMode "+Config.loginMode);
		// Guest play is disabled once the device is in registered-user or Facebook login mode.
		if (Config.loginMode == Config.CONFIG_LOGIN_MODE_REGUSER || Config.loginMode == Config.CONFIG_LOGIN_MODE_FACEBOOK) {
			guestBtn.interactable   = false;
			guestBtnOutline.enabled = false;
		}

		// FBFirstLoginBonus sets the ALREADY_FACEBOOK preference, so the Facebook guide stays
		// hidden after the first Facebook login.
		if (PlayerPrefs.GetInt("ALREADY_FACEBOOK",0) == 1) {
			FBGuideObj.SetActive(false);
		}

    }
	
	void Update () {
		// Nothing is handled while a dialog is shown or while a popup above this screen's level is
		// open.
		if (SystemControl.showingDialog == true) {
			return;
		}
		
		if (myPopupLevel < SystemControl.popupLevel) {
			return;
		}

		if(SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES){
			return;
		}

		// Both packet-error states send the game back to the A_Splash scene with its title sound
		// enabled.
		if(SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES){
			A_Splash.isTitleSound = true;
			Application.LoadLevel("A_Splash");
		}

		if(SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO){
			A_Splash.isTitleSound = true;
			Application.LoadLevel("A_Splash");
			return;
		}


	}

	public void PushToScreenC () {
		//------------------------------------
		// Go to click screen (user registration)
		//------------------------------------
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.ShowLoading ("データを読み込み中です");

		// Outside guest mode, a new guest account is created and the guest-play message is
		// prepared for C_Lobby to show. In guest mode, the stored email and password are reused to
		// log in. Both paths end in PushToScreenC_callback.
		if (Config.loginMode != Config.CONFIG_LOGIN_MODE_GUEST) {
			SystemControl.PrepareMessageDialog (SystemControl.MESSAGE_GUESTPLAY_ADMITTED);
			SystemControl.networkJob = 11;
			DBuser.CreateGuest (PushToScreenC_callback);
		}else{
			SystemControl.networkJob = 10;
			DBuser.Login (PushToScreenC_callback, Config.localEmail, Config.localPassword);
		}
	}
	
	/// <summary>
	/// Shared callback of guest creation and guest login. On success it saves the account's name,
	/// password and email to Config with guest login mode, then uploads the avatar for the user's
	/// ObjectId before moving on.
	/// </summary>
	public static void PushToScreenC_callback (bool guestRegistrationIsOK, bool networkError) {
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		
		Debug.Log("guestRegistrationIsOK "+guestRegistrationIsOK);
		DebugLogGUI.message += "\nguestRegistrationIsOK "+guestRegistrationIsOK;

		if (guestRegistrationIsOK == true) {
			Config.localUserName = DBuser.user.UserName;
			Config.localPassword = DBuser.userPassword;
			Config.localEmail	 = DBuser.user.Email;
			Config.loginMode	 = Config.CONFIG_LOGIN_MODE_GUEST;
			Config.SaveConfig();
			SystemControl.SaveAvatarToServer (PushToScreenC_callback_callback, DBuser.user.ObjectId);
		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_GUESTPLAY_FAILED")+"(code:101)");
			X_Loading.CloseThisDialog();
		}	
	}
	
	/// <summary>
	/// Final step of guest play: the loading dialog closes and C_Lobby loads only after the avatar
	/// upload succeeds.
	/// </summary>
	public static void PushToScreenC_callback_callback (bool saveAvatarIsOK, bool networkError) {
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}

		if (saveAvatarIsOK == true) {
			X_Loading.CloseThisDialog();
			Application.LoadLevel("C_Lobby");
		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_AVATAR_REGIST_FAILED")+"(code:102)");
			X_Loading.CloseThisDialog();
		}
	}
	
	public void PushToScreenD () {
		//------------------------------------
		// Go to email screen (account creation)
		//------------------------------------
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.OpenPopup ("D_CreateAccount");
		// The child popup records the level it was opened at, so its own Update can ignore input
		// under later popups.
		D_CreateAccount.myPopupLevel = SystemControl.popupLevel;
	}
	
	public void PushToScreenE () {

		//------------------------------------
		// Facebook login
		//------------------------------------
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.ShowLoading ("データを読み込み中です");
		// Reset the guard so the next FBAuthCallback is processed.
		isFacebookCallback = false;
        // An existing Facebook session skips the login dialog. FBAuthCallback is then called
        // directly with a null result, which it treats as no error.
        if (!FB.IsLoggedIn)
        {
            FB.Login("public_profile,email,user_friends", FBAuthCallback);
		}else{
			Debug.Log("FBAuthCallback "+isFacebookCallback);
			FBAuthCallback(null);
		}
    }
	
	public static void FBAuthCallback (FBResult result) {
		Debug.Log("FBAuthCallback "+result);
		Debug.Log("FBAuthCallback loggin "+FB.IsLoggedIn);
		Debug.Log("FBAuthCallback isFBCB "+isFacebookCallback);
		
		//Facebookのやたら呼ばれるのを阻止
		if (isFacebookCallback) {
			return;
		}
		isFacebookCallback = true;
		
		// A null result (already logged in) falls through to the session check.
		if (result != null && result.Error != null) {
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_LOGIN_FAILED")+"(code:103)");
			X_Loading.CloseThisDialog();
		}else{
	        if (!FB.IsLoggedIn) {
				SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_LOGIN_FAILED")+"(code:104)");
				X_Loading.CloseThisDialog();
	        }else{
	            // Request the profile name and email; the reply goes to FBAuthCallback2.
	            FB.API("/me?fields=name,email", Facebook.HttpMethod.GET, FBAuthCallback2);
			}
		}
    }
	
	static void FBAuthCallback2 (FBResult result) {
		Debug.Log("FBAuthCallback2 ");
		//Facebookのやたら呼ばれるのを阻止
		Debug.Log("FBAuthCallback2 isFacebookCallback "+isFacebookCallback);
		// Clearing the guard here lets a later PushToScreenE run the whole chain again.
		isFacebookCallback = false;

		Debug.Log("FBAuthCallback2 "+result+" "+FB.IsLoggedIn);

		if (result == null || result.Error != null) {
			X_Loading.CloseThisDialog();
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_LOGIN_FAILED")+"(code:105)");
		}else{
			if (!FB.IsLoggedIn) {
				X_Loading.CloseThisDialog();
				SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_LOGIN_FAILED")+"(code:106)");
			}else if (FB.IsLoggedIn == true) {
				Debug.Log("result "+result.Text);
				// The reply text is parsed as a JSON object. Both name and email are required, and
				// a missing key stops the flow with its own error code.
				IDictionary dict = Json.Deserialize (result.Text) as IDictionary;
				
				if (!dict.Contains ("name")) { 
					SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_FB_NAME_NONE")+"(code:107)");
					X_Loading.CloseThisDialog();
					return;
				}
				if (!dict.Contains ("email")) {
					SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_FB_EMAIL_NONE")+"(code:108)");
					X_Loading.CloseThisDialog();
					return;
				}
				userName = dict["name"].ToString();
				email = dict["email"].ToString();

				// 新規会員のチェック
				Debug.Log("GetTargetUserData "+userName+" "+email);
				// Look up a user whose mailAddress matches the Facebook email. FBAuthCallback3
				// treats a false resultOK as no such user.
				DBuser.GetTargetUserData (FBAuthCallback3, "mailAddress", email);
			}else{
				SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_LOGIN_FAILED")+"(code:109)");
				X_Loading.CloseThisDialog();
			}
		}
	}
	
	static void FBAuthCallback3 (bool resultOK, bool networkError) {
		Debug.Log("FBAuthCallback3 "+resultOK+" "+networkError);
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			X_Loading.CloseThisDialog();
			return;
		}
		
		Debug.Log("resultOK "+resultOK);
		// Without a matching account, a new one is created. In guest mode, the guest's record is
		// first loaded by its stored user name so its progress can be copied. Otherwise, the local
		// user name is cleared and the account is created directly. With a matching account, the
		// user just logs in. Both paths pass the same EncryptRJ256(email) value, so the credential
		// depends only on the Facebook email.
		if (resultOK == false) {
			// 新規の場合はゲストからのコピー
			SystemControl.networkJob = 12;
			if (Config.loginMode == Config.CONFIG_LOGIN_MODE_GUEST) {
				DBuser.GetTargetUserData (GuestCopy_callback, "userName", Config.localUserName);
			}else{
				Config.localUserName = string.Empty;
				DBuser.CreateUser (Login_callback, userName, StringUtils.EncryptRJ256(email) , email, true);			
			}
		}else{
			// その他（機種変更）の場合はログインまで
			SystemControl.networkJob = 10;
			DBuser.Login (Login_callback, email, StringUtils.EncryptRJ256(email));
		}
	}
	
	/// <summary>
	/// Runs after the guest record lookup and creates the Facebook account only if that lookup
	/// succeeded.
	/// </summary>
	public static void GuestCopy_callback (bool createAccountIsOK, bool networkError) {
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		if (createAccountIsOK == true) {
			DBuser.CreateUser (GuestCopy2_callback, userName, StringUtils.EncryptRJ256(email) , email, true);
		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_CREATEUSER_FAILED")+":" + DBuser.errorMessage+"(code:110)");
			X_Loading.CloseThisDialog();
		}
	}

	public static void GuestCopy2_callback (bool createAccountIsOK, bool networkError) {
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		Debug.Log(createAccountIsOK);
		if (createAccountIsOK == true) {
			// Progress fields from the guest record loaded in FBAuthCallback3 go into the new
			// account. The ChangeUserData call below writes the changes and then continues in
			// Login_callback.
			DBuser.userData["gold"] = DBuser.targetUserData["gold"];
			DBuser.userData["freeCredits"] = DBuser.targetUserData["freeCredits"];
			DBuser.userData["paidCredits"] = DBuser.targetUserData["paidCredits"];
			DBuser.userData["following"] = DBuser.targetUserData["following"];
			DBuser.userData["followed"] = DBuser.targetUserData["followed"];
			DBuser.userData["exp"] = DBuser.targetUserData["exp"];
			DBuser.userData["level"] = DBuser.targetUserData["level"];
			DBuser.userData["loginType"] = (int)DBuser.LOGIN_TYPE.FACEBOOK;
			// Country comes from the lang preference, defaulting to unknown.
			DBuser.userData["country"] = PlayerPrefs.GetString("lang","unknown");
			// chipRecoverTime is copied only when chipRecoverNum exists in the guest record.
			if (DBuser.targetUserData.ContainsKey("chipRecoverNum")) {
				DBuser.userData["chipRecoverNum"] = DBuser.targetUserData["chipRecoverNum"];
				DBuser.userData["chipRecoverTime"] = DBuser.targetUserData["chipRecoverTime"];
			}

			DBuser.ChangeUserData (Login_callback, "isActive", false);
		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_CREATEUSER_FAILED")+":" + DBuser.errorMessage+"(code:111)");
			X_Loading.CloseThisDialog();
		}
	}
	
	/// <summary>
	/// Last step of every Facebook path. The loading dialog closes first, so every outcome below
	/// leaves it closed. On success, the mode becomes Facebook, the first-login bonus is checked
	/// and C_Lobby is loaded.
	/// </summary>
	static void Login_callback (bool loginOK, bool networkError) {
		X_Loading.CloseThisDialog();
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			return;
		}
		if (loginOK == true) {
			Config.loginMode = Config.CONFIG_LOGIN_MODE_FACEBOOK;

			Config.SaveConfig();
			FBFirstLoginBonus();

			Application.LoadLevel("C_Lobby");

			// LoadLevel does not end this method, so the profile picture request is still sent.
			// When it arrives, GetPicture fills the lobby's C_AvatarImage.
			FB.API("me/picture?width=180&height=180", Facebook.HttpMethod.GET, GetPicture);

		}else{
			Debug.Log("DBuser.ncmbError "+DBuser.ncmbError.ErrorCode+" "+NCMBException.INCORRECT_PASSWORD);
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RETRIEVING_USERDATA_FAILED")+"(code:112)");

		}
		
	}
	
	public void PushToScreenF () {
		//------------------------------------
		// Go to password login
		//------------------------------------
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.OpenPopup ("F_Login");
		F_Login.myPopupLevel = SystemControl.popupLevel;
	}


	//facebookの場合、初回利用時の200,000チップボーナスがある。
	public static void FBFirstLoginBonus(){
		Debug.Log("FBFirstLoginBonus "+DBuser.userData.ContainsKey("isFacebookBonus")+" -----------------------------------------------------------");
		// The bonus is granted when the user data has no isFacebookBonus key at all; the key is
		// then written so later logins skip it. ALREADY_FACEBOOK is set on every Facebook login
		// regardless.
		if (!DBuser.userData.ContainsKey("isFacebookBonus")) {
			DBuser.AddChips (null, LOGIN_CHIP, true);
			SystemControl.ShowMessageDialog(LanguageController.Read("fbBonusLongTxt")+"\n"+ LOGIN_CHIP.ToString("N0") +" " + LanguageController.Read("chipPresentTxt"));
			LogToJson.writeBonusLog(LanguageController.Read("fbBonusTxt"), LOGIN_CHIP);
			DBuser.ChangeUserData (null, "isFacebookBonus", true);
		}
		PlayerPrefs.SetInt("ALREADY_FACEBOOK",1);
		PlayerPrefs.Save();


	}


	/// <summary>
	/// Handles the 180x180 profile picture. The texture becomes the avatar sprite, is saved as
	/// myAvatar.png in persistent storage, reloaded through SystemControl.LoadAvatar and uploaded.
	/// CamRollSupport.FinishShooting_callback then refreshes the avatar images.
	/// </summary>
	public static void GetPicture(FBResult result)
	{
		Debug.Log("GetPictureメソッド開始");
		if (result.Error == null)
		{
			//画像の取得
			Image img;
			img = GameObject.Find("C_AvatarImage").GetComponent<Image>();
			
			if (img != null) {
				//WWWを使わずに、Texture2Dに変換
				img.sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0, 0));
				Debug.Log("Facebookから写真を正常に取得・設定しました。");

				System.IO.File.WriteAllBytes (Application.persistentDataPath+"/myAvatar.png", result.Texture.EncodeToPNG());
				SystemControl.LoadAvatar();
				SystemControl.SaveAvatarToServer (CamRollSupport.FinishShooting_callback, DBuser.user.ObjectId);
				
			}else{
				Debug.Log("GetPicture not img Variable");
				SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RETRIEVING_USERDATA_FAILED")+"(code:113)");
				X_Loading.CloseThisDialog();
			}
		}
		else
		{
			//エラー
			Debug.Log("GetPicture error:"+result.Error);
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RETRIEVING_USERDATA_FAILED")+"(code:114)");
			X_Loading.CloseThisDialog();
			
		}
	}

	
	
}
