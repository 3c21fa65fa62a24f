// The scene builders the host registers with the engine stand-in (Unity's scene files are not part of the scripts):
// each creates the objects its scene's scripts look up by name and wires the inspector fields they read, nothing for show.
// Dialogs and popups are scenes too, loaded additively; their root object is named as the scene.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	public static void RegisterAll() {
		EngineHost.RegisterScene("A_Splash", A_SplashScene);
		EngineHost.RegisterScene("B_Registration", B_RegistrationScene);
		EngineHost.RegisterScene("C_Lobby", C_LobbyScene);
		EngineHost.RegisterScene("Y_Dialog", Y_DialogScene);
		EngineHost.RegisterScene("W_InputDialog", W_InputDialogScene);
		EngineHost.RegisterScene("X_Loading", X_LoadingScene);
		EngineHost.RegisterScene("Y_Agreement", Y_AgreementScene);
		EngineHost.RegisterScene("X_Log", X_LogScene);
		EngineHost.RegisterScene("T_ShootPicture", T_ShootPictureScene);
		EngineHost.RegisterScene("U_SelectPicture", U_SelectPictureScene);
		RegisterAccountScenes();
		RegisterLobbyScenes();
		RegisterTableScenes();
		RegisterSocialScenes();
		RegisterShopScenes();
	}

	// The title: the splash script, the language data and the sound effects (SoundControl takes its 13 AudioSources in order).
	public static void A_SplashScene() {
		new GameObject("A_Splash").AddComponent<A_Splash>();
		new GameObject("LanguageStarter").AddComponent<LanguageStarter>();
		GameObject sound = new GameObject("SoundControl");
		for (int i = 0; i < 13; i++) {
			sound.AddComponent<AudioSource>().clip = new AudioClip();
		}
		sound.AddComponent<SoundControl>();
	}

	public static void B_RegistrationScene() {
		GameObject root = new GameObject("B_Registration");
		B_Registration script = root.AddComponent<B_Registration>();
		GameObject guest = Child("B_buttonGuest", root);
		script.guestBtn = guest.AddComponent<Button>();
		script.guestBtnOutline = guest.AddComponent<Outline>();
		script.FBGuideObj = Child("B_FBGuide", root);
	}

	// The lobby: the user panel, the area the panes (SystemControl.SwitchPane) load into, the quick seat button,
	// the board type toggles of the settings menu (read by the table preview's board) and the scripts' object
	// ("C_Script", looked up by LobbyController) with the lobby entry (StartControl) and the Photon lobby (LobbyController).
	public static void C_LobbyScene() {
		GameObject root = new GameObject("C_Lobby");
		Child("C_MyName", root).AddComponent<Text>();
		Child("C_MyScore", root).AddComponent<Text>();
		Child("C_MyLevel", root).AddComponent<Text>();
		new GameObject("C_MyExp", typeof(RectTransform)).transform.SetParent(root.transform, false);
		Child("C_Flag", root).AddComponent<Image>();
		Child("C_AvatarImage", root).AddComponent<Image>();
		Child("C_Pane", root);
		Child("C_buttonRoomIn", root).AddComponent<Button>();
		GameObject setting = Child("Setting", root);
		foreach (string boardType in new string[] { "Syokyu", "Chukyu", "Kokyu" }) {
			Child(boardType, setting).AddComponent<Toggle>();
		}
		GameObject script = new GameObject("C_Script");
		script.AddComponent<C_Lobby>().lobbyCont = script.AddComponent<LobbyController>();
		script.AddComponent<StartControl>();
	}

	public static void Y_DialogScene() {
		GameObject root = new GameObject("Y_Dialog");
		Y_Dialog script = root.AddComponent<Y_Dialog>();
		script.messageText = Child("Y_Message", root).AddComponent<Text>();
		script.retryButton = Child("Y_buttonRetry", root);
		script.retryButton.AddComponent<Button>();
	}

	public static void W_InputDialogScene() {
		GameObject root = new GameObject("W_InputDialog");
		W_InputDialog script = root.AddComponent<W_InputDialog>();
		script.messageText = Child("W_Message", root).AddComponent<Text>();
		script.noButton = Child("W_buttonNo", root);
		script.noButton.AddComponent<Button>();
		script.inputField = Child("W_InputField", root);
		script.inputField.AddComponent<InputField>();
	}

	public static void X_LoadingScene() {
		GameObject root = new GameObject("X_Loading");
		root.AddComponent<X_Loading>().messageText = Child("X_Message", root).AddComponent<Text>();
	}

	public static void Y_AgreementScene() {
		GameObject root = new GameObject("Y_Agreement");
		root.AddComponent<Y_Agreement>().agreementText = Child("Y_AgreementText", root).AddComponent<Text>();
	}

	public static void X_LogScene() {
		GameObject root = new GameObject("X_Log");
		X_Log script = root.AddComponent<X_Log>();
		script.titleText = Child("X_Title", root).AddComponent<Text>();
		script.logText = Child("X_LogText", root).AddComponent<Text>();
	}

	public static void T_ShootPictureScene() {
		GameObject root = new GameObject("T_ShootPicture");
		root.AddComponent<T_ShootPicture>().cameraPreview = Child("T_CameraImage", root).AddComponent<MeshRenderer>();
	}

	public static void U_SelectPictureScene() {
		GameObject root = new GameObject("U_SelectPicture");
		root.AddComponent<U_SelectPicture>().camRollSupport = root.AddComponent<CamRollSupport>();
	}

	internal static GameObject Child(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
