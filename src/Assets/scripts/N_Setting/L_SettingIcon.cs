using UnityEngine;

/// <summary>
/// Avatar settings popup, opened from K_Mypage; it leads to camera or picture selection.
/// </summary>
public class L_SettingIcon : MonoBehaviour {
	//	PopupLevel
	public static int	myPopupLevel	= 0;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		//	InputWindow is displayed
		if (SystemControl.showingDialog) {
			return;
		}
		//	If on behind one, do nothing
		if (myPopupLevel < SystemControl.popupLevel) {
			return;
		}

	}

//	Screen-SwitchMeters
	public void PushToScreenT() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		SystemControl.OpenPopup("T_ShootPicture");
		// Set after OpenPopup so the new popup takes the top level.
		T_ShootPicture.myPopupLevel = SystemControl.popupLevel;
	}

	public void PushToScreenU() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}

		SystemControl.OpenPopup("U_SelectPicture");
		U_SelectPicture.myPopupLevel = SystemControl.popupLevel;
	}

// Press Cancel
	public void CloseThisDialogLocal() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		//	Update info that launcher dialog is K_Mypage
		GameObject tempObj = GameObject.Find("K_Mypage");
		// Reloads user info and avatar on K_Mypage, if it is open, so changes show on return.
		if (tempObj != null) {
			K_Mypage.UpdateUserInfo();
		}
		
		SystemControl.ClosePopup("L_SettingIcon");
		myPopupLevel = 0;
	}

	//	When back game screen
	public static void CloseThisDialog() {
		//	Update info that launcher dialog is K_Mypage
		GameObject tempObj = GameObject.Find("K_Mypage");
		if (tempObj != null) {
			K_Mypage.UpdateUserInfo();
		}

		SystemControl.ClosePopup("L_SettingIcon");
		myPopupLevel = 0;
	}
}
