// The account popups (opened over B_Registration and K_Mypage): each root is named as its scene, with the input fields the scripts find by name.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	static void RegisterAccountScenes() {
		EngineHost.RegisterScene("D_CreateAccount", D_CreateAccountScene);
		EngineHost.RegisterScene("E_Facebook", E_FacebookScene);
		EngineHost.RegisterScene("F_Login", F_LoginScene);
		EngineHost.RegisterScene("R_PasswordReset", R_PasswordResetScene);
	}

	public static void D_CreateAccountScene() {
		GameObject root = new GameObject("D_CreateAccount");
		root.AddComponent<D_CreateAccount>();
		Child("AgreementToggle", root).AddComponent<Toggle>();
		Child("D_InputUserID", root).AddComponent<InputField>();
		Child("D_InputPassword", root).AddComponent<InputField>();
		Child("D_InputEmail", root).AddComponent<InputField>();
	}

	public static void E_FacebookScene() {
		new GameObject("E_Facebook").AddComponent<E_Facebook>();
	}

	public static void F_LoginScene() {
		GameObject root = new GameObject("F_Login");
		root.AddComponent<F_Login>();
		Child("F_InputEmail", root).AddComponent<InputField>();
		Child("F_InputPassword", root).AddComponent<InputField>();
	}

	// R_PasswordReset reads the address from the input field's text child.
	public static void R_PasswordResetScene() {
		GameObject root = new GameObject("R_PasswordReset");
		root.AddComponent<R_PasswordReset>();
		Child("Text", Child("R_InputEmail", root)).AddComponent<Text>();
	}
}
