/*
 * Runs the e-mail login popup. TryLogin checks both fields, shows the loading overlay and looks
 * the user up by e-mail. Only a found user whose loginType is "1" or "3" goes on to DBuser.Login;
 * any other result shows a login error. On success the credentials and registered-user mode are
 * saved and the lobby loads. It can also open the password-reset and create-account popups,
 * handing them their depth.
 */
using UnityEngine;
using UnityEngine.UI;
using NCMB;

public class F_Login : MonoBehaviour
{
	/// <summary>
	/// Set by the opener; Update responds only while no deeper popup is open.
	/// </summary>
	public static int myPopupLevel = 0;
	
	private string email    = string.Empty;
	private string password = string.Empty;
	
	
	
	
	void Start () {
	}
	
	void Update () {
		
		if ( SystemControl.showingDialog == true )
			return;
		
		if ( myPopupLevel < SystemControl.popupLevel )
			return;
		
		
		if ( SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES )
			return;
			
		if ( SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES )
		{
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
		}
		
		if ( SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO )
		{
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			
			// Only the login step sets networkJob 10, so this reruns DBuser.Login with the stored
			// e-mail and password, not the lookup.
			if ( SystemControl.networkJob == 10 )
			{
				SystemControl.ShowLoading("データを読み込み中です");
				DBuser.Login(TryLogin_callback, email, password);
			}
			return;
		}
		
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			CloseThisDialog();
		}
		
	}

	public void TryLogin () 
	{

		if ( MenuUI.isSound ) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		email 	 = GameObject.Find("F_InputEmail").GetComponent<InputField>().text;
		password = GameObject.Find("F_InputPassword").GetComponent<InputField>().text;
		
		if ( email == string.Empty || password == string.Empty )
		{
			SystemControl.ShowErrorDialog( LanguageController.Read("ERROR_ALL_REQUIRED_FIELDS_ARE_NOT_FILLED") );
			return ;
		}
		
		
		// ログイン中の表示
		SystemControl.ShowLoading();
		
		Debug.Log("TryLogin " + email);
		DBuser.GetTargetUserData(TargetUserData_callback, "mailAddress", email);
		
	}
	
	private void TargetUserData_callback (bool resultOK, bool networkError)
	{
		if (networkError == true)
		{
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
			return ;
		}
		
		if (resultOK == true) // 目標のメールアドレスのユーザーが見つかった
		{
			Debug.Log( DBuser.targetUserData["loginType"] );
			
			// Compared as strings, so numeric and string values both match; any other type is
			// refused before the password is tried.
			if ( DBuser.targetUserData["loginType"].ToString() == "1" || DBuser.targetUserData["loginType"].ToString() == "3" )
			{
				SystemControl.networkJob = 10;
				DBuser.Login (TryLogin_callback, email, password);
			}
			else
			{
				SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGIN_FAILED"));
				X_Loading.CloseThisDialog();
			}
		}
		else
		{
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGIN_FAILED"));
			X_Loading.CloseThisDialog();
		}
	}
	
	private void TryLogin_callback (bool LoginIsOK, bool networkError)
	{
		Debug.Log("TryLogin_callback " + LoginIsOK);
		
		// Closes the overlay and shows the network-error dialog, whose outcome Update later
		// handles.
		if (networkError == true) {
			X_Loading.CloseThisDialog();
			SystemControl.ShowNetworkErrorDialog();
			return ;
		}
		
		if (LoginIsOK == true) {
			Config.localUserName = DBuser.user.UserName;
			Config.localPassword = DBuser.userPassword;
			Config.localEmail    = DBuser.user.Email;
			Config.loginMode = Config.CONFIG_LOGIN_MODE_REGUSER;
			Config.SaveConfig();
			
			// Queues the login-OK message before the lobby scene loads.
			SystemControl.PrepareMessageDialog(SystemControl.MESSAGE_LOGIN_OK);
			Application.LoadLevel("C_Lobby");
			
		} else {
			Debug.Log(DBuser.ncmbError);
			SystemControl.ShowErrorDialog( LanguageController.Read("ERROR_LOGIN_FAILED") );
			X_Loading.CloseThisDialog();
		}
	}
	
	public void PushToScreenR ()
	{
		if ( MenuUI.isSound ) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		SystemControl.OpenPopup("R_PasswordReset");
		// The opened popup takes the current popupLevel as its own, which its Update compares
		// against.
		R_PasswordReset.myPopupLevel = SystemControl.popupLevel;
	}
	public void PushToScreenD ()
	{
		if ( MenuUI.isSound ) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		SystemControl.OpenPopup("D_CreateAccount");
		D_CreateAccount.myPopupLevel = SystemControl.popupLevel;
	}
	
	
	public void CloseThisDialog()
	{
		if ( MenuUI.isSound ) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		SystemControl.ClosePopup("F_Login");
		myPopupLevel = 0;
	}
}
