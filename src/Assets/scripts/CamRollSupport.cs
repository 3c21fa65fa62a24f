/*
 * Lets the player pick an avatar image on Android. ShowImageSelector hands the current Unity
 * activity to a Java plugin class, and the plugin reports the chosen file path through OnCallback.
 * That image is then saved as myAvatar.png, reloaded and uploaded. FinishShooting_callback puts
 * the new avatar on the lobby and my-page images and closes the picture popup; B_Registration's
 * GetPicture uses it too.
 */
using UnityEngine;
using UnityEngine.UI;

public class CamRollSupport : MonoBehaviour {
	
	/// <summary>
	/// プラグインのアクティビティパス
	/// </summary>
	private const string PLUGIN_CLASS_PATH = "com.bramedex.camrollsupport.CamRollSupportActivity";
	
	private Texture2D photo;
	
	/// <summary>
	/// プラグインからのコールバックメソッド
	/// </summary>
	/// <param name='strPath'>画像の出力パス</param>
	public void OnCallback(string strPath) {
		// Only an existing file is processed; a missing path is ignored without a message.
		if (System.IO.File.Exists(strPath))
		{
			SystemControl.ShowLoading ("データを読み込み中です");
			// LoadImage replaces the 2048x2048 size with the image's own dimensions, so these
			// values only set the initial texture.
			photo = ReadTexture(strPath, 2048, 2048);
			System.IO.File.WriteAllBytes (Application.persistentDataPath+"/myAvatar.png", photo.EncodeToPNG());
			SystemControl.LoadAvatar();
			SystemControl.SaveAvatarToServer (FinishShooting_callback, DBuser.user.ObjectId);
		}
	}
	
	//Texture2Dの読み出し
	private Texture2D ReadTexture(string strPath, int intWidth, int intHeight) {
		byte[] bytes = System.IO.File.ReadAllBytes(strPath);
		Texture2D objTexture2d = new Texture2D(intWidth, intHeight);
		objTexture2d.LoadImage(bytes);
		objTexture2d.Apply();
		return objTexture2d;
	}
	
	/// <summary>
	/// 画像アプリ一覧表示メソッド
	/// </summary>
	public void ShowImageSelector() {
		//カレントアクティビティの取得
		AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
		
		//プラグイン呼び出し部分
		using (AndroidJavaClass camrollsupport_cls = new AndroidJavaClass(PLUGIN_CLASS_PATH)) {
			camrollsupport_cls.CallStatic("ShowImageSelector", activity);
		}
	}
	
	public void ShowToast() {
		//プラグイン呼び出し部分
		using (AndroidJavaClass camrollsupport_cls = new AndroidJavaClass(PLUGIN_CLASS_PATH)) {
			camrollsupport_cls.CallStatic("ShowToast");
		}
	}
	
	/// <summary>
	/// アバターの保存を行います
	/// </summary>
	public static void FinishShooting_callback (bool saveAvatarIsOK, bool networkError) {
		// On success, the uploaded bytes in SystemControl.myAvatar become one sprite shared by
		// C_AvatarImage and, when present, K_myImage. U_SelectPicture is closed in either case.
		if (saveAvatarIsOK == true) {
			Texture2D tex = new Texture2D (2048, 2048);
			tex.LoadImage (SystemControl.myAvatar);
			tex.Apply();
			C_Lobby.myAvatarSprite = Sprite.Create(tex, new Rect (0, 0, tex.width, tex.height), Vector2.zero);
			GameObject tempObj = GameObject.Find("C_AvatarImage");
			tempObj.GetComponent<Image>().sprite = C_Lobby.myAvatarSprite;
			
			tempObj = GameObject.Find("K_myImage");
			if (tempObj != null) {
				tempObj.GetComponent<Image>().sprite = C_Lobby.myAvatarSprite;
			}

			//アバターの同期タイミングのため、ここでもDBから最新情報を取る
			C_Lobby.UpdateUserInfo();
			K_Mypage.UpdateUserInfo();

			X_Loading.CloseThisDialog();
		}else{
			SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_AVATAR_REGIST_FAILED"));
			X_Loading.CloseThisDialog();
		}
		SystemControl.ClosePopup ("U_SelectPicture");
	}
}
