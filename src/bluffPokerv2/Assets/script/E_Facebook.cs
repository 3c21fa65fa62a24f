/*
 * Facebook login popup: calls FB.Login with an empty permission string and saves the Facebook
 * login mode only when the result is logged in.
 */
using UnityEngine;
using UnityEngine.UI;
using NCMB;

public class E_Facebook : MonoBehaviour
{
	public static int myPopupLevel = 0;
	
	
	
	
	void Start () {
	}
	
	void Update () {
		
		if ( SystemControl.showingDialog == true )
			return;
		
		if ( myPopupLevel < SystemControl.popupLevel )
			return;
		
		
	}
	
	
	public void ConnectToFacebook ()
	{
		FB.Login ("", FBAuthCallback);
	}
	
	void FBAuthCallback (FBResult result)
	{
		if (FB.IsLoggedIn) {
			Config.loginMode = Config.CONFIG_LOGIN_MODE_FACEBOOK;
			Config.SaveConfig();
		}
		
		
	}
	
	public void CloseThisDialog()
	{
		SystemControl.ClosePopup("E_Facebook");
		myPopupLevel = 0;
	}
}
