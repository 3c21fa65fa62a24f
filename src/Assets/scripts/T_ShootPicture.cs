using UnityEngine;

public class T_ShootPicture : MonoBehaviour {
	//	PopupLevel
	public static int	myPopupLevel	= 0;

	//	The camera image is shown on this
	public Renderer		cameraPreview;

	private WebCamTexture	webcamTexture;

	// Use this for initialization
	void Start () {
		// Without a camera the popup closes at once. webcamTexture stays null, which is why
		// CloseThisDialog checks it.
		if (WebCamTexture.devices.Length == 0) {
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_NO_CAMERA_FOUND"));
			CloseThisDialog();
			return;
		}
		webcamTexture = new WebCamTexture(WebCamTexture.devices[0].name);
		cameraPreview.material.mainTexture = webcamTexture;
		webcamTexture.Play();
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
		if (Input.GetKeyDown(KeyCode.Escape)) {
			CloseThisDialog();
		}
	}

//	Press Shoot: the camera image becomes my avatar
	public void ShootPicture() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		// Copies the current camera frame at the camera's own size.
		Texture2D photo = new Texture2D(webcamTexture.width, webcamTexture.height);
		photo.SetPixels(webcamTexture.GetPixels());
		photo.Apply();

		SystemControl.ShowLoading ("データを読み込み中です");
		// The PNG is written before LoadAvatar and the server save run.
		System.IO.File.WriteAllBytes (Application.persistentDataPath+"/myAvatar.png", photo.EncodeToPNG());
		SystemControl.LoadAvatar();
		CloseThisDialog();
		SystemControl.SaveAvatarToServer (CamRollSupport.FinishShooting_callback, DBuser.user.ObjectId);
	}

// Press Cancel
	public void CloseThisDialog() {
		// Stops the camera so it does not keep running after the popup closes.
		if (webcamTexture != null) {
			webcamTexture.Stop();
		}
		SystemControl.ClosePopup("T_ShootPicture");
		myPopupLevel = 0;
	}
}
