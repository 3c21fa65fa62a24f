/*
 * Runs the account-registration popup. It checks the agreement toggle and three input fields, logs
 * out any current user, then looks up the e-mail and registers only if no user already has it.
 * Each server step passes the next as its callback. For a guest login, the guest record is
 * fetched, a user created, the guest's progress copied, isActive changed and the avatar swapped;
 * other modes create the user directly. Each path ends in PushToScreenC_callback or an error
 * dialog that closes the loading overlay, and networkJob 12 lets Update rerun the lookup after a
 * network error.
 */
using UnityEngine;
using UnityEngine.UI;
using NCMB;

public class D_CreateAccount : MonoBehaviour
{
	/// <summary>
	/// The opener sets this to its popup depth. Update ignores input while a deeper popup is open,
	/// and closing resets it to 0.
	/// </summary>
	public static int myPopupLevel = 0;
	
	private string userName = string.Empty;
	private string password = string.Empty;
	private string email    = string.Empty;
	
	
	
	
	void Start () {
	}
	
	void Update () {
		
		if ( SystemControl.showingDialog == true )
			return;
		
		if ( myPopupLevel < SystemControl.popupLevel )
			return;
		
		
		if ( SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES )
			return;
			
		// PAC_YES_DLG_YES is only reset, while PAC_YES_DLG_NO is reset and, for job 12, reruns the
		// e-mail lookup with the stored address.
		if ( SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES )
		{
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
		}
		
		if ( SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO )
		{
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			
			if ( SystemControl.networkJob == 12 )
				DBuser.GetTargetUserData(Exist_callback, "mailAddress", email);
			return;
		}
		
		
		
		// Escape closes the popup only when none of the checks above returned early.
		if(Input.GetKeyDown(KeyCode.Escape)){
			CloseThisDialog();
		}
		
		
	}
	
	public void PushAgreement ()
	{
		if ( MenuUI.isSound ) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		Y_Agreement.fileType = 0;
		Application.LoadLevelAdditive("Y_Agreement");
	}
	
	
	public void PushToScreenC ()
	{
		if ( SystemControl.showingDialog == true )
			return;
		
		if ( MenuUI.isSound ) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		// Requires the toggle to be on and all three fields non-empty; each failure shows an error
		// before any loading overlay appears.
		if ( GameObject.Find("AgreementToggle").GetComponent<Toggle>().isOn == false )
		{
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_NOT_AGREEMENT"));
			return;
		}
		
		userName = GameObject.Find("D_InputUserID").GetComponent<InputField>().text;
		password = GameObject.Find("D_InputPassword").GetComponent<InputField>().text;
		email    = GameObject.Find("D_InputEmail").GetComponent<InputField>().text;
		
		if (userName == string.Empty || password == string.Empty || email == string.Empty)
		{
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_ALL_REQUIRED_FIELDS_ARE_NOT_FILLED"));
			return;
		}
		
		
		SystemControl.ShowLoading();
		
		// An existing session is logged out first; the lookup runs only after a successful logout.
		if (NCMBUser.CurrentUser != null)
		{
			NCMBUser.LogOutAsync(Logout_callback);
		}
		else
		{
			SystemControl.networkJob = 12;
			DBuser.GetTargetUserData(Exist_callback, "mailAddress", email);
		}
		
	}
	
	
	private void Logout_callback(NCMBException error)
	{
		if (error == null)
		{
			SystemControl.networkJob = 12;
			DBuser.GetTargetUserData(Exist_callback, "mailAddress", email);
		}
		else
		{
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGOUT_FAILED"));
			X_Loading.CloseThisDialog();
		}
	}
	
	
	private void Exist_callback (bool resultOK, bool networkError)
	{
		if (networkError == true)
		{
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
			return ;
		}
		
		// No user with this e-mail is the case that proceeds; a found user ends with an
		// already-registered message.
		if ( resultOK == false) // 既存ユーザーが見つからなかった
		{
			SystemControl.networkJob = 12;
			
			// A guest's record is looked up by the stored local user name so its progress can
			// carry over; other modes clear that name and create the user at once.
			if ( Config.loginMode == Config.CONFIG_LOGIN_MODE_GUEST ) 
			{ // ゲストユーザーなら引き継ぎ
				DBuser.GetTargetUserData(GuestCopy_callback, "userName", Config.localUserName);
			}
			else
			{ // 通常ログインorFacebookログインならゲストユーザー名はリセット
				Config.localUserName = string.Empty;
				DBuser.CreateUser(PushToScreenC_callback, userName, password, email, false);
			}
		} 
		else
		{
			SystemControl.ShowMessageDialog(LanguageController.Read("ERROR_ALREADY_USER_REGISTERED"));
			X_Loading.CloseThisDialog();
		}
	}

	public void GuestCopy_callback (bool createAccountIsOK, bool networkError)
	{
		if (networkError == true)
		{
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
			return ;
		}
		
		if (createAccountIsOK == true)
		{
			// The user is created only after the guest record was found.
			DBuser.CreateUser(GuestCopy2_callback, userName, password, email, false);
		}
		else
		{
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_CREATEUSER_FAILED") + ":" + DBuser.errorMessage);
			X_Loading.CloseThisDialog();
		}
	}
	
	public void GuestCopy2_callback (bool createAccountIsOK, bool networkError)
	{
		if (networkError == true)
		{
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
			return ;
		}
		
		Debug.Log(createAccountIsOK);
		if (createAccountIsOK == true)
		{
			// Copies progress from the guest record in DBuser.targetUserData, marks loginType USER
			// and takes country from the saved "lang" preference, or "unknown".
			DBuser.userData["gold"]        		= DBuser.targetUserData["gold"];
			DBuser.userData["freeCredits"] 		= DBuser.targetUserData["freeCredits"];
			DBuser.userData["paidCredits"] 		= DBuser.targetUserData["paidCredits"];
			DBuser.userData["following"]  		= DBuser.targetUserData["following"];
			DBuser.userData["followed"]   		= DBuser.targetUserData["followed"];
			DBuser.userData["exp"]         		= DBuser.targetUserData["exp"];
			DBuser.userData["level"]       		= DBuser.targetUserData["level"];
			DBuser.userData["loginType"]        = (int)DBuser.LOGIN_TYPE.USER;
			DBuser.userData["country"] = PlayerPrefs.GetString("lang", "unknown");
			
			// chipRecoverTime is copied under the same check as chipRecoverNum.
			if ( DBuser.targetUserData.ContainsKey("chipRecoverNum") )
			{
				DBuser.userData["chipRecoverNum"] = DBuser.targetUserData["chipRecoverNum"];
				DBuser.userData["chipRecoverTime"] = DBuser.targetUserData["chipRecoverTime"];
			}
			DBuser.ChangeUserData(GuestCopy3_callback, "isActive", false);
		}
		else
		{
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_CREATEUSER_FAILED") + ":" + DBuser.errorMessage);
			X_Loading.CloseThisDialog();
		}
	}
	
	private void GuestCopy3_callback (bool createAccountIsOK, bool networkError)
	{
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
			return ;
		}
		
		Debug.Log(createAccountIsOK);
		if (createAccountIsOK == true)
		{
			// Swaps the avatar using the guest record's ObjectId, then registration finishes in
			// PushToScreenC_callback.
			SystemControl.SwapAvatar(PushToScreenC_callback, DBuser.targetUserData.ObjectId);
		}
		else
		{
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_CREATEUSER_FAILED") + ":" + DBuser.errorMessage);
			X_Loading.CloseThisDialog();
		}
	}	
	
	public void PushToScreenC_callback (bool createAccountIsOK, bool networkError)
	{
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
			return ;
		}
		
		if (createAccountIsOK == true) {
			// Saves the new credentials and registered-user mode to Config, then calls
			// LogToJson.DataDeleteAll with both flag values.
			Config.localUserName = DBuser.user.UserName;
			Config.localPassword = DBuser.userPassword;
			Config.localEmail    = DBuser.user.Email;
			Config.loginMode = Config.CONFIG_LOGIN_MODE_REGUSER;
			Config.SaveConfig();
			LogToJson.DataDeleteAll(true); 
			LogToJson.DataDeleteAll(false);
			
			X_Loading.CloseThisDialog();
			
			// Outside the lobby, the account-created message is queued and the lobby loaded;
			// inside it, lobby and my-page info are refreshed in place.
			if ( GameObject.Find ("C_Lobby") == null ) 
			{
				SystemControl.PrepareMessageDialog(SystemControl.MESSAGE_ACCOUNT_CREATED);
				Application.LoadLevel ("C_Lobby");
			}
			else
			{
				C_Lobby.UpdateUserInfo();
				K_Mypage.UpdateUserInfo();
				
			}
			
			CloseThisDialog();
			
		} else {
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_CREATEUSER_FAILED") + ":" + DBuser.errorMessage);
			X_Loading.CloseThisDialog();
		}
		
	}
	
	/// <summary>
	/// Does nothing while SystemControl.showingDialog is true; otherwise plays the button sound,
	/// closes the popup and resets its level.
	/// </summary>
	public void CloseThisDialog()
	{
		if ( SystemControl.showingDialog == true )
			return;
		
		if ( MenuUI.isSound ) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		SystemControl.ClosePopup("D_CreateAccount");
		myPopupLevel = 0;
	}
}
