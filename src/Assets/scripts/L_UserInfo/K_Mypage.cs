using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using NCMB;
using Facebook;

/// <summary>
/// My page popup. It shows the player's own data, or another user's data found by userName when
/// isMyData is false.
/// </summary>
public class K_Mypage : MonoBehaviour {
	//	PopupLevel
	public static int				myPopupLevel = 0;

	//	My avatar image for social
	public static Sprite			myAvatarSprite;

//	Assets
	public GameObject				vaultObj;
	public GameObject				registObj;
	public GameObject				facebookObj;
	public GameObject				followObj;
	public GameObject				unfollowObj;
	public GameObject				logoutObj;
	/// <summary>
	/// Static copies set in Start so the static callbacks can reach the buttons; each use is
	/// null-checked.
	/// </summary>
	private static GameObject		vaultObjStatic;
	private static GameObject		registObjStatic;
	private static GameObject		facebookObjStatic;
	private static GameObject		followObjStatic;
	private static GameObject		unfollowObjStatic;
	private static GameObject		logoutObjStatic;
	private int						dialogStatus;
	public GameObject				FBGuideObj;

	//	My data when twitter friends match. If need, this script extend the ranking game class
	//	somewhere is work around this valiable
	public static bool 		isMyData = true;
	/// <summary>
	/// Used as the userName lookup key only when isMyData is false.
	/// </summary>
	public static string 	targetName = string.Empty;

	void Awake() {
		
	}
	
	// Use this for initialization
	void Start () {
		//	Button visible
		
		vaultObjStatic			= vaultObj;
		registObjStatic			= registObj;
		facebookObjStatic		= facebookObj;
		followObjStatic			= followObj;
		unfollowObjStatic		= unfollowObj;
		logoutObjStatic			= logoutObj;

		//	ユーザーデータの取得・更新
		UpdateUserInfo();
		//	If already Facebook connection, turn off the guide sign
		if (PlayerPrefs.GetInt("ALREADY_FACEBOOK", 0) == 1) {
			FBGuideObj.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {

		
		//	入力ダイアログ開いたあとの処理
		if (SystemControl.dialogInputStatus == 1 && dialogStatus == 1) {
			// Checked before the showingDialog return so the logout confirmation is acted on.
			// PushLogout sets dialogStatus 1.
			DoLogout();
		}		
		//	InputWindow is displayed
		if (SystemControl.showingDialog) {
			return;
		}
		//	If on behind one, do nothing
		if (myPopupLevel < SystemControl.popupLevel) {
			return;
		}

		
		//	Normal condition to continue
		if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES) {
			// When on next status, do not anything
			
		} else if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES) {
			// Retry on network same action
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			
		} else if (SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO) {
			// Cancel of network error
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
			return;
		}
	}

//	Screen-SwitchMeters
	public void PushToScreenL() {
		// Icon settings are offered only on the player's own page.
		if (isMyData == false)	return;
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.OpenPopup("L_SettingIcon");
		// The new popup takes the current top level; this page is now behind it and ignores input.
		L_SettingIcon.myPopupLevel = SystemControl.popupLevel;
	}

	public void PushToScreenM() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.OpenPopup("M_Vault");
		M_Vault.myPopupLevel = SystemControl.popupLevel;
	}
	
	public void PushToScreenD() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		SystemControl.OpenPopup("D_CreateAccount");
		D_CreateAccount.myPopupLevel = SystemControl.popupLevel;
	}
	
	public void PushToScreenE() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		Debug.Log("PushToScreenE: Facebookログイン");
		SystemControl.ShowLoading();
		B_Registration.isFacebookCallback = false;
		// The flag is reset before login; the result arrives in B_Registration.FBAuthCallback.
		FB.Login("public_profile,email,user_friends", B_Registration.FBAuthCallback);
	}

	private void PushToScreenN() {
		SystemControl.OpenPopup("N_ManagingChips");
	}
	
//	Exit from this dialog
	public void CloseThisDialog() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		
		SystemControl.ClosePopup("K_Mypage");
		myPopupLevel = 0;
	}

	
//	Access from Lobby and Leaders and this class
//	User info update
	public static void UpdateUserInfo() {
		//	Don't exec from other scene updating user data
		if (GameObject.Find("K_Mypage") == null) {
			return;
		}
		//	Read info.
		SystemControl.networkJob = 1;
		if (isMyData) {
			DBuser.RefreshUserInfo(UpdateUserInfo_callback);
		} else {
			DBuser.GetTargetUserData(UpdateUserInfo_callback, "userName", targetName);
		}
	}
	
	//	Update the data
	static void UpdateUserInfo_callback(bool resultOK, bool networkError) {
		GameObject tempObj;
		NCMBObject tempObject = (isMyData)? DBuser.userData : DBuser.targetUserData;
		
		// Missing user data is handled the same as a network error.
		if (networkError || tempObject == null) {
			//	Network error! Suspend the screen
			SystemControl.ShowNetworkErrorDialog();
			return;
		}
		if (resultOK) {
			// Update and show the data
			tempObj = GameObject.Find("K_NameText");
			tempObj.GetComponent<Text>().text = tempObject["userName"].ToString();
			tempObj = GameObject.Find("K_ChipText");
			// "N0" adds group separators, e.g. 1234567 -> "1,234,567" under an English culture.
			tempObj.GetComponent<Text>().text = DBuser.GetCreditsAll(tempObject).ToString("N0");
			tempObj = GameObject.Find("K_GoldText");
			tempObj.GetComponent<Text>().text = Convert.ToInt64(tempObject["gold"]).ToString("N0");
			
			long nextLevelExp = SystemControl.GetNowBonusMaster(Convert.ToInt32(tempObject["level"])).exp;
			tempObj = GameObject.Find("K_LevelText");
			tempObj.GetComponent<Text>().text = "Lv. " + tempObject["level"];
			tempObj = GameObject.Find("K_ExpText");
			tempObj.GetComponent<Text>().text = "EXP " +  Convert.ToInt64(tempObject["exp"]).ToString("N0") + "\n/ " + nextLevelExp.ToString("N0");

			tempObj = GameObject.Find("K_MyExp");
			// Fill ratio of the exp bar, e.g. 250 exp of 1000 -> scale 0.25.
			float scaleX = Convert.ToInt64(tempObject["exp"]) * 1f / nextLevelExp;
			tempObj.GetComponent<RectTransform>().localScale = new Vector3(scaleX, 1, 1);

			//	PushButtons as my page
			if (isMyData) {
				// Buttons are only switched on here, never off. Logout appears in Facebook mode,
				// for registered users, or when logged in to Facebook.
				if (Config.loginMode != Config.CONFIG_LOGIN_MODE_FACEBOOK) {
					if (facebookObjStatic != null) {
						facebookObjStatic.SetActive(true);
					}
				} else {
					if (logoutObjStatic != null) {
						logoutObjStatic.SetActive(true);
					}
				}
				if (Config.loginMode != Config.CONFIG_LOGIN_MODE_REGUSER && FB.IsLoggedIn == false) {
					if (registObjStatic != null) {
						registObjStatic.SetActive(true);
					}
				} else {
					if (logoutObjStatic != null) {
						logoutObjStatic.SetActive(true);	
					}
				}
				if (vaultObjStatic != null) {
					vaultObjStatic.SetActive(true);	
				}
				
			} else {
				//	When not my page, need jugement button as follow
				ArrayList followList = (ArrayList)DBuser.userData["following"];
				if (followList.Contains(DBuser.targetUserData.ObjectId)) {
					//	In following this user, only offer "Unfollow" button
					if (unfollowObjStatic != null) {
						unfollowObjStatic.SetActive(true);
					}
				} else {
					//	Out of following this user, only offer "Follow" button
					if (followObjStatic != null) {
						followObjStatic.SetActive(true);
					}
				}
			}

			//	Avatar images
			ShowAvatarImage();

		} else {
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RETRIEVING_USERDATA_FAILED"));
		}
	}	

	//	Save all image temporarily
	static void ShowAvatarImage(){
		NCMBObject tempObject = (isMyData)? DBuser.userData : DBuser.targetUserData;
		
		if (isMyData) {
			//	Set my image sprite
			Texture2D tempTexture = new Texture2D(2048, 2048);
			tempTexture.LoadImage(SystemControl.myAvatar);
			tempTexture.Apply(true, true);
			// The previous sprite and its texture are destroyed so repeated refreshes do not pile
			// up textures.
			if (myAvatarSprite != null) {
				Destroy(myAvatarSprite.texture);
				Destroy(myAvatarSprite);
			}
			myAvatarSprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), Vector2.zero);
			GameObject tempObj = GameObject.Find("K_myImage");
			tempObj.GetComponent<Image>().sprite = myAvatarSprite;
		} else {
			//	Look for avatar images
			NCMBQuery<NCMBObject> picQuery = new NCMBQuery<NCMBObject>("avatarImages");
			picQuery.WhereEqualTo("userObjectId", tempObject.ObjectId);
			
			// This runs asynchronously and may finish after the player has paged on, hence the
			// Find check below.
			picQuery.FindAsync((List<NCMBObject> objList ,NCMBException e) => {
				byte[] avatarData;
				if(e != null) {
					//	Error
					avatarData = SystemControl.GetBinDataOfTheFile("defaultAvatar");
				} else {
					// Uses the first matching record, whose "imageData" holds base64 image bytes.
					if (1 <= objList.Count) {
						string imageText = Convert.ToString(objList[0]["imageData"]);
						avatarData = Convert.FromBase64String(imageText);
					} else {
						avatarData = SystemControl.GetBinDataOfTheFile("defaultAvatar");
					}
				}
				
				Texture2D tempTexture = new Texture2D(2048, 2048);
				tempTexture.LoadImage(avatarData);
				tempTexture.Apply(true, true);
				if (myAvatarSprite != null) {
					Destroy(myAvatarSprite.texture);
					Destroy(myAvatarSprite);
				}
				myAvatarSprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), Vector2.zero);
				GameObject tempObj = GameObject.Find("K_myImage");	//for check no crush, because many to go to next and past page on the same time
				if (tempObj != null) {
					tempObj.GetComponent<Image>().sprite = myAvatarSprite;
				}
			});      
		}
	}

	//	Access followbutton
	public void AddFollowing() {
		// The last argument is false here and true in UnFollowing.
		DBuser.AddFollow(AddFollowing_callback, DBuser.targetUserData.ObjectId, false);
	}
	
	//	Follow callback
	void AddFollowing_callback(bool resultOK, bool networkError) {
		// Any failure, network or not, shows the network error dialog.
		if (!resultOK) {
			SystemControl.ShowNetworkErrorDialog();
			return;
		}
		SystemControl.ShowMessageDialogWithValue(SystemControl.MESSAGE_FOLLOW_ADDED, 0, 0, 0, "Following");
	}
	
	//	Access Unfollow button
	public void UnFollowing() {
		DBuser.AddFollow(UnFollowing_callback, DBuser.targetUserData.ObjectId, true);
	}
	
	void UnFollowing_callback(bool resultOK, bool networkError) {
		if (!resultOK) {
			SystemControl.ShowNetworkErrorDialog();
			return;
		}
		SystemControl.ShowMessageDialogWithValue(SystemControl.MESSAGE_FOLLOW_REMOVED, 0, 0, 0, "Following");
	}


	
	
// Logout Procedure
	// click Logout button
	public void PushLogout() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}

		//W_InputDialog set
		dialogStatus = 1;
		W_InputDialog.OpenDialog(LanguageController.Read("logoutDialogTxt"), true, false);
		//	Next step execute from Update() method
	}
	
	//	After dialog next step
	private void DoLogout() {
		//	Value reset
		dialogStatus = 0;
		SystemControl.dialogInputStatus = 0;
		SystemControl.ShowLoading();
		NCMBUser.LogOutAsync(Logout_callback);
	}
	
	
	//	Logout process
	private IEnumerator CheckForSuccussfulLogout() {	//Facebook logout is a little late
		// Polls every 0.1 s by restarting itself until Facebook reports logged out.
		if (FB.IsLoggedIn) {
			yield return new WaitForSeconds(0.1f);
			StartCoroutine("CheckForSuccussfulLogout");
		} else {
			NCMBUser.LogOutAsync(Logout_callback);
		}
	}
	
	
	//	Logout callback
	private void Logout_callback(NCMBException exception) {
		// On success the scene change replaces the loading overlay, so it is closed only on
		// failure.
		if(exception == null) {
			//	Logout success
			//	Scene change need to another sound(title sound)
			A_Splash.autoLogin = false;
			A_Splash.isTitleSound = true;
			Application.LoadLevel("A_Splash");
		} else {
			//	Logout failed
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LOGOUT_FAILED"));
			X_Loading.CloseThisDialog();
		}
	}

}
