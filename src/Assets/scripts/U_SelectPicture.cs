using UnityEngine;

public class U_SelectPicture : MonoBehaviour {
	//	PopupLevel
	public static int	myPopupLevel	= 0;

	//	The device's image selector (its callback saves the avatar and closes this popup)
	public CamRollSupport	camRollSupport;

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
		// Escape closes the popup only when it is topmost and no dialog is showing.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			CloseThisDialog();
		}
	}

//	Press Select: open the device's image selector
	public void SelectPicture() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		camRollSupport.ShowImageSelector();
	}

// Press Cancel
	public void CloseThisDialog() {
		//	play sound effect
		if (MenuUI.isSound) {
			// Unlike T_ShootPicture, cancelling here plays the button sound.
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.ClosePopup("U_SelectPicture");
		myPopupLevel = 0;
	}
}
