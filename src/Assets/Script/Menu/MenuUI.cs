/*
 * Runs the menu and settings screens. The navigation methods show and hide canvases by setting
 * Canvas.enabled, each after a button sound gated by isSound. Start looks up canvases and toggles
 * by object name and loads each saved setting from PlayerPrefs into both the UI toggle and a
 * static flag, held here or on Board. ChangeToggle and the Select methods write user changes back
 * to those flags and PlayerPrefs, and rebuild the board through GameControler's Board when a board
 * setting changes and that object exists. OpenMailer opens a prefilled support mail.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour
{
	/// <summary>
	/// Recipient of the mailto link built in OpenMailer.
	/// </summary>
	private const string MAIL_ADRESS						= "support@mail.example";			// メールの宛先
	private const string NEW_LINE_STRING					= "\n";								// 改行
	/// <summary>
	/// Opens each notice block in the mail body; the matching closing marker is written as a
	/// literal "---".
	/// </summary>
	private const string CAUTION_STATEMENT_CUT				= "---";							// 注意書きを挿入する際の文字

	/// <summary>
	/// Public but hidden in the Inspector; Start fills it by name, like the private canvases.
	/// </summary>
	[HideInInspector] public GameObject ScoreBoardCanvas;	// ScoreBoardCanvas

	private GameObject MenuCanvas;							// MenuCanvas
	private GameObject SettingCanvas;						// SettingCanvas
	private GameObject SoundCanvas;							// SoundCanvas
	private GameObject SqueezeCanvas;						// SqueezeCanvas

	private GameObject squeezeToggle;						// SqueezeToggle
	private GameObject soundToggle;							// SoundToggle
	private GameObject voiceToggle;							// VoiceToggle
	private GameObject vibToggle;							// VibToggle
	private GameObject tieToggle;							// TieToggle
	private GameObject sideTieToggle;						// SideTieToggle
	private GameObject autoToggle;							// AutoToggle
	private GameObject pairToggle;							// PairToggle					
	private GameObject numToggle;							// NumToggle
	private Text       colorToggleText;						// ColorToggle
	private GameObject alarmToggle;							// AlarmToggle
	
	/// <summary>
	/// These flags are static, so they are shared across instances and read without a reference.
	/// ChangeToggle and InitToggle write them by ref.
	/// </summary>
	[HideInInspector]
	public static bool isAlarm                              = true;	// 時間アラームを鳴らすかどうか
	/// <summary>
	/// Gates the button sound in every handler here; InitToggle clears it briefly.
	/// </summary>
	public static bool isSound                              = true;	// SEを鳴らすかどうか
	public static bool isVoice                              = true;	// 声を出すかどうか
	public static bool isVib                                = true;	// 振動するかどうか
	public static bool isSqueeze                            = true;	// 換牌演出を行うかどうか

	/// <summary>
	/// Disabling a Canvas only stops it drawing. Its GameObject stays active, so it can still be
	/// found by name in Start.
	/// </summary>
	public void MenuAppear()			// メニュー出現　遷移
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)MenuCanvas.GetComponent(typeof(Canvas))).enabled = true;
	}
	public void MenuDisappear()			// メニュー退去　遷移
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)MenuCanvas.GetComponent(typeof(Canvas))).enabled = false;
	}
	/// <summary>
	/// Settings replaces the menu, and each settings sub-panel below swaps places with the settings
	/// canvas.
	/// </summary>
	public void SettingAppear()			// 設定出現　遷移
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)SettingCanvas.GetComponent(typeof(Canvas))).enabled = true;
			((Canvas)MenuCanvas.GetComponent(typeof(Canvas))).enabled = false;
	}
	/// <summary>
	/// Leaving settings also hides the sound panel. PlayerPrefs.Save then writes the SetInt changes
	/// made by the toggle handlers to disk.
	/// </summary>
	public void SettingDisappear()		// 設定退去　遷移
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)SettingCanvas.GetComponent(typeof(Canvas))).enabled = false;
			((Canvas)SoundCanvas.GetComponent(typeof(Canvas))).enabled = false;
		
			// セーブ
			PlayerPrefs.Save();
	}
	public void SoundAppear()			// サウンド出現
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)SettingCanvas.GetComponent(typeof(Canvas))).enabled = false;
			((Canvas)SoundCanvas.GetComponent(typeof(Canvas))).enabled = true;	
	}
	public void SoundDisappear()		// サウンド退去
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)SettingCanvas.GetComponent(typeof(Canvas))).enabled = true;
			((Canvas)SoundCanvas.GetComponent(typeof(Canvas))).enabled = false;
	}
	public void ScoreAppear()			// スコア出現
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)SettingCanvas.GetComponent(typeof(Canvas))).enabled = false;
			((Canvas)ScoreBoardCanvas.GetComponent(typeof(Canvas))).enabled = true;
	}
	public void ScoreDisappear()		// スコア退去
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)SettingCanvas.GetComponent(typeof(Canvas))).enabled = true;
			((Canvas)ScoreBoardCanvas.GetComponent(typeof(Canvas))).enabled = false;
	}	
	public void SqueezeAppear()			// 換牌設定出現
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)SettingCanvas.GetComponent(typeof(Canvas))).enabled = false;
			((Canvas)SqueezeCanvas.GetComponent(typeof(Canvas))).enabled = true;
	}
	public void SqueezeDisappear()		// 換牌設定退去
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			((Canvas)SettingCanvas.GetComponent(typeof(Canvas))).enabled = true;
			((Canvas)SqueezeCanvas.GetComponent(typeof(Canvas))).enabled = false;
	}


	/// <summary>
	/// The log mode is set before LoadLevelAdditive, which adds the scene on top of the current one
	/// instead of replacing it. The bonus log uses false.
	/// </summary>
	public void GameLogAppear()			// ゲームログ出現
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			X_Log.isGameLog = true;
			Application.LoadLevelAdditive("X_Log");
	}
	public void BonusLogAppear()		// ボーナスログ出現
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			X_Log.isGameLog = false;
			Application.LoadLevelAdditive("X_Log");
	}
	/// <summary>
	/// Help sets fileType 1 and FAQ sets 2 before the same scene is added.
	/// </summary>
	public void HelpAppear()			// ヘルプ出現
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			Y_Agreement.fileType = 1;
			Application.LoadLevelAdditive("Y_Agreement");
	}
	public void FaqAppear()				// FAQ出現
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			Y_Agreement.fileType = 2;
			Application.LoadLevelAdditive("Y_Agreement");
	}

	public void MailAppear()			// メール出現
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			OpenMailer();				// メール出現
	}
	
	public void ShopAppear()
	{
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			// The popup level is read after OpenPopup returns, so it holds whatever value that
			// call left.
			SystemControl.OpenPopup("J_ItemPurchase");
			J_ItemPurchase.myPopupLevel = SystemControl.popupLevel;
	}
	
	public void SelectBoardType(int type)// ボードタイプ選択
	{
		// すでに選択されている場合は無効
		if(PlayerPrefs.GetInt("BOARDTYPE", 3) == type){
			// An unset BOARDTYPE counts as 3, so choosing 3 on first run returns here with no
			// sound and no rebuild.
			return; 
		}
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
			PlayerPrefs.SetInt("BOARDTYPE", type);
		
			// GameControlが存在するときは　動的にボードを張り替える処理を行う
			Board boardScript = GameObject.Find("GameControler") != null ? GameObject.Find("GameControler").GetComponent<Board>() : null;
			// Board is only taken from an object named GameControler. When present, the new type
			// is applied first, then the old boards are cleared and new ones created.
			if(boardScript != null){
				boardScript.SelectBoardType(type);
				boardScript.ClearBoards();
				boardScript.CreateBoards();
			}
	}
	public void SelectCardDirection(int type)// カードの向き選択
	{
		if(isSound && SoundControl.ButtonSE != null){
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); 
		}
		// The sound plays on every call, but CARDDIRECTION (default 1) is written only when it
		// changes.
		if(PlayerPrefs.GetInt("CARDDIRECTION", 1) != type){
			PlayerPrefs.SetInt("CARDDIRECTION", type);
		}
	} 

	public void ChangeToggle(string pkey){ // トグルチェンジ
		if(isSound){ SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip); }
		// Keys not listed change nothing; only COLOR and NUMSHOW rebuild the board.
		switch (pkey) {
		case "COLOR":
			// COLOR reads no toggle: ChangeColor inverts the current Board.isColorChange, so each
			// call flips the colours.
			ChangeColor(Board.isColorChange);
			// GameControlが存在するときは　動的にボードを張り替える処理を行う
			Board colorBoard = GameObject.Find("GameControler") != null ? GameObject.Find("GameControler").GetComponent<Board>() : null;
			if(colorBoard != null){
				colorBoard.ClearBoards();
				colorBoard.CreateBoards();
			}
			break;
		case "NUMSHOW":
			ToggleRef("NUMSHOW", numToggle, ref Board.isNumShow);
			// GameControlが存在するときは　動的にボードを張り替える処理を行う
			Board suujiBoard = GameObject.Find("GameControler") != null ? GameObject.Find("GameControler").GetComponent<Board>() : null;
			if(suujiBoard != null){
				suujiBoard.ClearBoards();
				suujiBoard.CreateBoards();
			}
			break;
		case "PAIR":
			ToggleRef("PAIR",   pairToggle, ref Board.isPairShow);
			break;
		case "AUTO":
			ToggleRef("AUTO",   autoToggle, ref Board.isAutoBoardShow);
			break;
		case "SQUEEZE":
			ToggleRef("SQUEEZE",   squeezeToggle, ref isSqueeze);
			break;
		case "SOUND":
			ToggleRef("SOUND",   soundToggle, ref isSound);
			break;
		case "VOICE":
			ToggleRef("VOICE",   voiceToggle, ref isVoice);
			break;
		case "VIB":
			ToggleRef("VIB",   vibToggle, ref isVib);
			break;
		case "TIE":
			// The two tie toggles mirror each other. This one pushes its state to the side toggle
			// except in the scene named start, and both branches store TIE as 1 or 0 and set
			// Board.isTieView.
			if(tieToggle != null && tieToggle.GetComponent<Toggle>().isOn){
				if(Application.loadedLevelName != "start"){
					sideTieToggle.GetComponent<Toggle>().isOn = true;
				}
				Board.isTieView = true;
				PlayerPrefs.SetInt("TIE",   1);
				Debug.Log("TIE有効になった");
			}else{
				if(Application.loadedLevelName != "start" && sideTieToggle != null){
					sideTieToggle.GetComponent<Toggle>().isOn = false;
				}
				Board.isTieView = false;
				PlayerPrefs.SetInt("TIE",   0);
				Debug.Log("TIE無効になった");
			}
			break;
		case "TIE2":
			// Handler for the side toggle; it copies that toggle's state back to the main tie
			// toggle.
			if(sideTieToggle != null && sideTieToggle.GetComponent<Toggle>().isOn){
				tieToggle.GetComponent<Toggle>().isOn = true;
				Board.isTieView = true;
				PlayerPrefs.SetInt("TIE",   1);
				Debug.Log("TIE有効になった");
			}else{
				if(tieToggle != null){
					tieToggle.GetComponent<Toggle>().isOn = false;
				}
				Board.isTieView = false;
				PlayerPrefs.SetInt("TIE",   0);
				Debug.Log("TIE無効になった");
			}
			break;
		case "ALARM":
			ToggleRef("ALARM",   alarmToggle, ref isAlarm);
			break;
		}
	}
	
	/// <summary>
	/// A missing toggle leaves the flag and the saved value untouched. Otherwise the flag follows
	/// isOn, and pkey stores 1 or 0 until PlayerPrefs.Save writes it.
	/// </summary>
	private void ToggleRef(string pkey, GameObject toggleObj, ref bool changeVar){
		if(toggleObj == null){
			return;
		}
		if(toggleObj.GetComponent<Toggle>().isOn){
			changeVar = true;
			PlayerPrefs.SetInt(pkey, 1);
		}else{
			changeVar = false;
			PlayerPrefs.SetInt(pkey, 0);
		}
	}
	
	/// <summary>
	/// Loads the saved 1 or 0 for pkey into the toggle, or startBool when the key is absent, then
	/// copies isOn into changeVar.
	/// </summary>
	private void InitToggle(string pkey, GameObject toggleObj, ref bool changeVar, bool startBool){
		// SEを一時的に止める
		bool SE_BACK = isSound; 
		// Assigning isOn runs the Toggle's value-changed listeners, so isSound is cleared
		// meanwhile to silence any button sound they play.
		isSound = false;
		// 初期化
		if(PlayerPrefs.HasKey(pkey)){
			if(PlayerPrefs.GetInt(pkey) == 1){
				toggleObj.GetComponent<Toggle>().isOn = true;
			}else{
				toggleObj.GetComponent<Toggle>().isOn = false;
			}
		}else{
			toggleObj.GetComponent<Toggle>().isOn = startBool;
		}
		// SEを再開する
		isSound = SE_BACK;
		// For SOUND, changeVar is isSound itself. It is restored from SE_BACK above and
		// overwritten here, so a saved 0 ends with isSound false.
		if(toggleObj.GetComponent<Toggle>().isOn){
			changeVar = true;
		}else{
			changeVar = false;
		}
	}

	private void InitColor(){
		// When COLOR was never saved it counts as 0, meaning the unswapped colours.
		if(PlayerPrefs.GetInt("COLOR", 0) == 1){
			Board.isColorChange = true;
		}else{
			Board.isColorChange = false;
		}
		SetColor();
	}

	private void ChangeColor(bool isColorChange){
		// Inverts the argument rather than reading a toggle; for example, false becomes true and
		// COLOR is stored as 1.
		Board.isColorChange = !isColorChange;
		int pInt = 0;
		if(Board.isColorChange){
			pInt = 1;
		}
		PlayerPrefs.SetInt("COLOR", pInt);
		SetColor();
	}

	private void SetColor(){
		// 色表示
		string pStr = string.Empty;
		// Builds a rich-text label with two spaces between the names: player red and banker blue
		// by default, swapped when isColorChange is set.
		if(Board.isColorChange){
			pStr = "<color=blue>" + LanguageController.Read("playerTxt") + "</color>  ";
			pStr = pStr + "<color=red>"  + LanguageController.Read("bankerTxt") + "</color>";
		}else{
			pStr = "<color=red>"  + LanguageController.Read("playerTxt") + "</color>  ";
			pStr = pStr + "<color=blue>" + LanguageController.Read("bankerTxt") + "</color>";
		}
		colorToggleText.text = pStr;
	}

	void Start()						// 実行時処理
	{
		// GameObject.Find returns only active objects, so every name here must be active in the
		// scene when Start runs.
		MenuCanvas               = GameObject.Find("MenuCanvas");
		SettingCanvas            = GameObject.Find("SettingCanvas");
		SoundCanvas              = GameObject.Find("SoundCanvas");
		ScoreBoardCanvas         = GameObject.Find("ScoreBoardCanvas");
		SqueezeCanvas            = GameObject.Find("SqueezeCanvas");

		squeezeToggle            = GameObject.Find("Kouka_Toggle");
		soundToggle              = GameObject.Find("SE_Toggle");
		voiceToggle              = GameObject.Find("Voice_Toggle");
		vibToggle              	 = GameObject.Find("Vib_Toggle");
		tieToggle                = GameObject.Find("Tie_Toggle");
		sideTieToggle            = GameObject.Find("T_Toggle");
		autoToggle               = GameObject.Find("Auto_Toggle");
		pairToggle               = GameObject.Find("Pair_Toggle");				
		numToggle                = GameObject.Find("Suuji_Toggle");
		colorToggleText          = GameObject.Find("SettingPanelsColorText").GetComponent<Text>();
		alarmToggle              = GameObject.Find("Alarm_Toggle");
		
		// 初期化
		InitToggle("SQUEEZE",   squeezeToggle, ref isSqueeze, true);
		// Each setting defaults to true when its key was never saved. Colour is loaded separately
		// through InitColor because it has no Toggle of its own.
		InitToggle("SOUND",   soundToggle, ref isSound, true);
		InitToggle("VOICE",   voiceToggle, ref isVoice, true);
		InitToggle("VIB",   vibToggle, ref isVib, true);
		InitToggle("AUTO",  autoToggle, ref Board.isAutoBoardShow, true);
		InitToggle("PAIR",  pairToggle, ref Board.isPairShow, true);
		InitToggle("NUMSHOW", numToggle,ref Board.isNumShow, true);
		InitColor();
		InitToggle("ALARM",  alarmToggle, ref isAlarm, true);

		// ボードタイプ選択
		GameObject.Find("Syokyu").GetComponent<Toggle>().isOn		= PlayerPrefs.GetInt("BOARDTYPE", 3) == 1;	// 初級
		// One level toggle is turned on when BOARDTYPE is 1, 2 or 3, and the third when nothing is
		// saved.
		GameObject.Find("Chukyu").GetComponent<Toggle>().isOn		= PlayerPrefs.GetInt("BOARDTYPE", 3) == 2;	// 中級
		GameObject.Find("Kokyu").GetComponent<Toggle>().isOn		= PlayerPrefs.GetInt("BOARDTYPE", 3) == 3;	// 高級

		// カードの向き決定
		GameObject.Find("Suityoku").GetComponent<Toggle>().isOn		= PlayerPrefs.GetInt("CARDDIRECTION", 1) == 1;	// 垂直
		// CARDDIRECTION 1 selects the first toggle and 2 the second; the default is 1.
		GameObject.Find("Suihei").GetComponent<Toggle>().isOn		= PlayerPrefs.GetInt("CARDDIRECTION", 1) == 2;	// 水平

		// タイ形状選択
		if(PlayerPrefs.HasKey("TIE"))
		{
			// A saved 1 turns both tie toggles and Board.isTieView on, and any other saved value
			// turns them off. With no saved key, tie view starts on.
			if(PlayerPrefs.GetInt("TIE") == 1)
			{
				tieToggle.GetComponent<Toggle>().isOn	= true;
				// The side tie toggle may be absent from the scene, so it is null-checked.
				if(sideTieToggle != null){
					sideTieToggle.GetComponent<Toggle>().isOn	= true;
				}
				Board.isTieView  			= true;
			}else{
				tieToggle.GetComponent<Toggle>().isOn	= false;
				if(sideTieToggle != null){
					sideTieToggle.GetComponent<Toggle>().isOn	= false;
				}
				Board.isTieView  			= false;
			}
		}else{
			tieToggle.GetComponent<Toggle>().isOn	= true;
			if(sideTieToggle != null){
				sideTieToggle.GetComponent<Toggle>().isOn	= true;
			}
			Board.isTieView  			= true;
		}
	}

//-------------------ここからメール一式

	public void OpenMailer() 		// メールクライアントを起動して、メールを送ります
	{
		// Builds the subject and a body made of localized notices plus the device model, OS, saved
		// language and user name.
		string pSubject   = "Baccarat3D";

		var model = SystemInfo.deviceModel;

		string pBody	  = CAUTION_STATEMENT_CUT + LanguageController.Read("mailContent") + "---" + NEW_LINE_STRING + NEW_LINE_STRING + NEW_LINE_STRING +
							LanguageController.Read("mailContentSS") + NEW_LINE_STRING + NEW_LINE_STRING +
						  	CAUTION_STATEMENT_CUT + LanguageController.Read("mailContentKeepTxt") + "---" + NEW_LINE_STRING + NEW_LINE_STRING +
							"Device   : " + model + NEW_LINE_STRING +
							"OS       : " + SystemInfo.operatingSystem + NEW_LINE_STRING +
							"Ver      : " + "1.0.7" + NEW_LINE_STRING +
							"Language : " + PlayerPrefs.GetString("lang") + NEW_LINE_STRING +
							"UserName : " + DBuser.user.UserName + 
							NEW_LINE_STRING + NEW_LINE_STRING + NEW_LINE_STRING +
							"---------------" + NEW_LINE_STRING +
							LanguageController.Read("mailContentFooter1") + NEW_LINE_STRING +
							LanguageController.Read("mailContentFooter2") + NEW_LINE_STRING +
							LanguageController.Read("mailContentFooter3") + NEW_LINE_STRING;
		
		// ※ URIスキームとして特殊な役割を持つ文字列を含む可能性があるので、必ずエンコーディングを通すこと
		pBody = EncodeURIComponent(pBody);
		// Both parts are percent-encoded before being joined into the mailto URI, so line breaks,
		// & and ? stay inside their query values.
		pSubject = EncodeURIComponent(pSubject);

		// 起動
		Application.OpenURL("mailto:" + MAIL_ADRESS + "?subject=" + pSubject + "&body=" + pBody);
	}
	
	// C#で encodeURIComponent(); がないので代わりのメソッド
	private static string EncodeURIComponent( string pUTF8Input )
	{
		// Uri.EscapeDataString percent-encodes characters outside the unreserved set as UTF-8
		// bytes; for example, a newline becomes %0A and & becomes %26.
		return System.Uri.EscapeDataString( pUTF8Input );
	}
}
