/*
 * Runs the lobby. It caches the player's name, chips, level, experience bar, flag and avatar
 * widgets, routes menu buttons to panes and popups, handles logout, and picks a room for the
 * room-in button. Room entry chains PushRoomIn, RoomIn_callback, ChoiseRoom and
 * PushRoomIn_callback; the pressed button stays disabled until a failure re-enables it or the room
 * is entered. UpdateUserInfo is static so other screens can refresh the widgets. Its callback uses
 * the widgets found in Start, so Start must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using NCMB;

public class C_Lobby : MonoBehaviour {
	public LobbyController lobbyCont;
	static StartControl startControl;
	/// <summary>
	/// Set by the StartControl overload of UpdateUserInfo, so its callback notifies that
	/// StartControl once.
	/// </summary>
	static bool isCallbackStartControl;

	public static int myPopupLevel;
	/// <summary>
	/// Shared with CamRollSupport; replaced along with its texture on each user info refresh.
	/// </summary>
	public static Sprite myAvatarSprite;

	/// <summary>
	/// Set to 1 while the logout confirmation opened by PushToTitle is pending, so only that
	/// dialog's input triggers DoLogout.
	/// </summary>
	int dialogStatus;
		
	static Text userNameTxt;
	static Text scoreTxt;
	static Text levelTxt;
	static RectTransform expRect;
	static Image flagImg;
	static Image avaterImg;

	/// <summary>
	/// Room-in button that was pressed; disabled during the room search and re-enabled on failure.
	/// </summary>
	Button btn;

	void Start () {
		userNameTxt = GameObject.Find ("C_MyName").GetComponent<Text>();
		scoreTxt    = GameObject.Find ("C_MyScore").GetComponent<Text>();
		levelTxt    = GameObject.Find ("C_MyLevel").GetComponent<Text>();
		expRect     = GameObject.Find ("C_MyExp").GetComponent<RectTransform>();
		flagImg     = GameObject.Find ("C_Flag").GetComponent<Image>();
		avaterImg   = GameObject.Find ("C_AvatarImage").GetComponent<Image>();

		// select the first one for you
		SystemControl.SwitchPane("Q_RoomSelect");

		// Shows the message prepared before the scene change, such as the guest-play notice set in
		// B_Registration.
		SystemControl.ShowPreparedMessageDialog ();
	}
	
	void Update () {
		// DoLogout resets both flags, so it runs once per confirmation.
		if (SystemControl.dialogInputStatus == 1 && dialogStatus == 1) {
			DoLogout();
		}

		if (SystemControl.showingDialog == true) {
			return;
		}
		
		if (myPopupLevel < SystemControl.popupLevel) {
			return;
		}

	}

	//------------------------------------
	// Tap "Q_RoomSelect" button
	//------------------------------------
	public void PushToScreenQ () {
		SystemControl.ShowLoading ();

		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		// GameObject.Find sees only active objects. When the room pane is absent, it is opened at
		// lobby panel 1; otherwise an open PreTableCanvas is hidden. Either way the room list is
		// refreshed.
		if (GameObject.Find ("Q_RoomSelect") == null) {
			LobbyTableBtnController.nowLobbyPanel = 1;
			SystemControl.SwitchPane("Q_RoomSelect");
		}else if (GameObject.Find ("PreTableCanvas") != null) {
			GameObject.Find ("PreTableCanvas").SetActive (false);
		}
		lobbyCont.UpdateRoomList();
	}
	
	//------------------------------------
	// Tap "G_Ranking" button
	//------------------------------------
	public void PushToScreenG () {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		if (GameObject.Find ("G_Ranking") == null) {
			SystemControl.SwitchPane("G_Ranking");
		}
	}

	//------------------------------------
	// Tap "H_Friends" button
	//------------------------------------
	public void PushToScreenH () {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		if (GameObject.Find ("H_Friends") == null ) {
			SystemControl.SwitchPane("H_Friends");
		}
	}
	
	//------------------------------------
	// Tap "J_Shop" button
	//------------------------------------
	public void PushToScreenJ () {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.OpenPopup ("J_ItemPurchase");
		J_ItemPurchase.myPopupLevel = SystemControl.popupLevel;
	}

	//------------------------------------
	// Tap "K_Mypage" button
	//------------------------------------
	public void PushToScreenK () {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		K_Mypage.isMyData = true;
		K_Mypage.targetName = DBuser.user.UserName;
		SystemControl.OpenPopup ("K_Mypage");
		K_Mypage.myPopupLevel = SystemControl.popupLevel;
	}

	//------------------------------------
	// Tap "L_Setting" button
	//------------------------------------
	public void PushToScreenL () {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.OpenPopup ("L_SettingIcon");
		L_SettingIcon.myPopupLevel = SystemControl.popupLevel;
	}

	//------------------------------------
	// Tap "To Title" button
	//------------------------------------
	public void PushToTitle () {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		dialogStatus = 1;
		W_InputDialog.OpenDialog (LanguageController.Read("logoutDialogTxt"), true, false);
	}
	
	public void DoLogout () {
		dialogStatus = 0;
		SystemControl.dialogInputStatus = 0;
		
		SystemControl.ShowLoading ();
		
		//initialize the DeviceId
		if (DBuser.userData.ContainsKey("activeDevice") && DBuser.userData["activeDevice"].ToString() == PlayerPrefs.GetString("ACTIVE_DEVICE",string.Empty)) {
			DBuser.ChangeActive (ChangeActive_callback, false);
		}else{
			ChangeActive_callback (false, false);
		}
	}
	
	/// <summary>
	/// The result of ChangeActive is ignored; the NCMB logout runs either way.
	/// </summary>
	void ChangeActive_callback (bool result, bool networkError) {
		// Logout
		NCMBUser.LogOutAsync(Logout_callback);
	}

	IEnumerator CheckForSuccussfulLogout() {
		// Poll FB.IsLoggedIn to see if the logout was successful
		if(FB.IsLoggedIn)
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine("CheckForSuccussfulLogout");
		}else{
			// Log the user out of NCMB
			NCMBUser.LogOutAsync(Logout_callback);
		}
	}

	/// <summary>
	/// A successful logout returns to A_Splash with auto login off, so the title screen does not
	/// sign back in.
	/// </summary>
	private void Logout_callback(NCMBException exception)
	{
		if(exception == null)
		{
			A_Splash.autoLogin = false;
			A_Splash.isTitleSound = true;
			Application.LoadLevel("A_Splash");
		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_LOGOUT_FAILED"));
			X_Loading.CloseThisDialog();
		}
	}

	//------------------------------------
	// Tap "RoomIn" button
	//------------------------------------
	public void PushRoomIn (Button _btn) {
		// Play the click sound
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		// Refuse entry when the chips exceed the maximum
		if (DBuser.GetCreditsAll () >= SystemControl.MAX_CHIP) {
			SystemControl.ShowMessageDialog (LanguageController.Read ("ERROR_OVER_CHIP"));
			return;
		}
		btn = _btn;
		// Disabled to block repeated taps while room data loads; every failure path below
		// re-enables it.
		btn.interactable = false;

		DBgameRoom.RetrieveGameDataAll(RoomIn_callback);
	}
	
	void RoomIn_callback (bool retrievingDataOK, bool networkError) {
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			btn.interactable = true;
			X_Loading.CloseThisDialog();
			return;
		}
		if (retrievingDataOK == true) {
			ChoiseRoom ();
		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RETRIEVING_ROOMDATA_FAILED"));
			btn.interactable = true;
			X_Loading.CloseThisDialog();
		}
	}

	void ChoiseRoom () {
		// The chip total picks the highest tier whose minimum is reached, from 100 (panel 1, tens
		// 1) up to 10,000,000 (panel 6, tens 100000). For example, 250,000 chips gives panel 4 and
		// tens 1000. Fewer than 100 chips ends with an error.
		if (DBuser.GetCreditsAll () >= 10000000) {
			LobbyTableBtnController.nowLobbyPanel = 6;
			TableControl.tens = 100000;
		}else if (DBuser.GetCreditsAll () >= 1000000) {
			LobbyTableBtnController.nowLobbyPanel = 5;
			TableControl.tens = 10000;
		}else if (DBuser.GetCreditsAll () >= 100000) {
			LobbyTableBtnController.nowLobbyPanel = 4;
			TableControl.tens = 1000;
		}else if (DBuser.GetCreditsAll () >= 10000) {
			LobbyTableBtnController.nowLobbyPanel = 3;
			TableControl.tens = 100;
		}else if (DBuser.GetCreditsAll () >= 1000) {
			LobbyTableBtnController.nowLobbyPanel = 2;
			TableControl.tens = 10;
		}else if (DBuser.GetCreditsAll () >= 100) {
			LobbyTableBtnController.nowLobbyPanel = 1;
			TableControl.tens = 1;
		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_LESS_CHIP"));
			btn.interactable = true;
			return;
		}
		SystemControl.ShowLoading ();

		string nowRoomNo = string.Empty;

		// Searches from the chosen panel down to panel 1 for the first room that can be entered.
		// Room numbers join the panel number and a two-digit index, e.g. panel 4, index 1 gives
		// 401. Indexes run from 1 to roomNumbers[i-1] minus one. nowRoomNo is cleared after each
		// miss, so it is non-empty only when a room was found.
		for (int i = LobbyTableBtnController.nowLobbyPanel; i > 0; i--) {
			for (int j = 1; j < LobbyTableBtnController.roomNumbers[i-1]; j++) {
				nowRoomNo = i.ToString () + j.ToString ("D2");
				if (DBgameRoom.CanInRoom(nowRoomNo)) {
					LobbyTableBtnController.nowLobbyPanel = i;
					break;
				}
				nowRoomNo = string.Empty;
			}
			if (nowRoomNo != string.Empty) {
				break;
			}
		}

		// No free room: the button is re-enabled and loading closes without a message.
		if (nowRoomNo == string.Empty) {
			btn.interactable = true;
			X_Loading.CloseThisDialog();
			return;
		}

		DBgameRoom.roomNo = int.Parse (nowRoomNo);
		SystemControl.networkJob = SystemControl.NETWORK_JOB_ROOM_READ;
		// The chosen room's data is read before entering; on failure the button is re-enabled.
		DBgameRoom.RetrieveGameData(PushRoomIn_callback);
	}

	void PushRoomIn_callback (bool retrievingDataOK, bool networkError) {
		if (networkError == true) {
			SystemControl.ShowNetworkErrorDialog ();
			btn.interactable = true;
			X_Loading.CloseThisDialog();
			return;
		}
		if (retrievingDataOK == true) {
			LobbyController.EnterRoom(DBgameRoom.roomNo.ToString(),DBgameRoom.gameSpeed);
		}else{
			// nothing to do, dialog shows
			btn.interactable = true;
			X_Loading.CloseThisDialog();
		}
		
	}

	
	public static void UpdateUserInfo () {
		DBuser.RefreshUserInfo (UpdateUserInfo_callback);
	}
	/// <summary>
	/// Stores the StartControl to be notified after the refresh.
	/// </summary>
	public static void UpdateUserInfo (StartControl _start) {
		startControl = _start;
		isCallbackStartControl = true;
		DBuser.RefreshUserInfo (UpdateUserInfo_callback);
	}
	static void UpdateUserInfo_callback (bool LoginIsOK, bool networkError) {
		// StartControl.isAwaked is cleared whatever the refresh outcome.
		StartControl.isAwaked = false;
		if (LoginIsOK == true) {
			userNameTxt.text = DBuser.user.UserName;
			scoreTxt.text    = DBuser.GetCreditsAll().ToString("N0");
			levelTxt.text    = "Lv." + DBuser.GetLevel();
			// The experience bar width is the fraction of the current level's requirement, e.g. 30
			// exp of 120 gives a scale of 0.25.
			float scaleX     = (float)DBuser.GetExp() / (float)SystemControl.GetNowBonusMaster().exp;
			expRect.localScale = new Vector3 (scaleX,1f,1f);
			// The flag sprite is loaded from Resources under Textures/flag using the flag
			// preference, or _UNKNOWN when that is unset.
			flagImg.sprite   = Resources.Load("Textures/flag/" + PlayerPrefs.GetString("flag","_UNKNOWN"), typeof(Sprite)) as Sprite;

			// The previous sprite and its texture are destroyed before a new one is built, so
			// repeated refreshes do not leave textures behind.
			if (myAvatarSprite != null) {
				Destroy (myAvatarSprite.texture);
				Destroy (myAvatarSprite);
			}
			Texture2D tex = new Texture2D (2048, 2048);
			tex.LoadImage (SystemControl.myAvatar);
			// Apply(true, true) updates mipmaps and makes the texture unreadable from scripts,
			// freeing its CPU-side copy.
			tex.Apply(true, true);
			myAvatarSprite = Sprite.Create(tex, new Rect (0, 0, tex.width, tex.height), Vector2.zero);
			avaterImg.sprite = myAvatarSprite;

		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_RETRIEVING_USERDATA_FAILED"));
		}

		// The StartControl callback runs once per registration, and the flag is cleared before the
		// call.
		if (isCallbackStartControl == true) {
			isCallbackStartControl = false;
			startControl.CallFromC_Lobby ();
		}
	}
	
}
