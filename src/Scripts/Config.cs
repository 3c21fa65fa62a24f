/*
 * Keeps the login settings in static fields and stores them as a small XML file under the
 * application's persistent data path. LoadConfig and SaveConfig both create the file from the
 * current field values when it is missing, then load it into one shared XmlDocument. Loading
 * copies each element's text into its field; saving writes each field into its element and writes
 * the file back. CreateConfig writes a root element holding one child element per field.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;

public class Config {

	private const string CONFIG_PATH = "/BaccarattaQ.xml";

	// ログインモード管理
	public const int CONFIG_LOGIN_MODE_UNPLAYED = 0;									// 未プレイ状態（Facebookへの接続は行わない状態）
	public const int CONFIG_LOGIN_MODE_GUEST = 1;										// ゲスト（Facebookへの接続は行わない状態）
	public const int CONFIG_LOGIN_MODE_REGUSER = 5;										// 登録ユーザー（パスワードでログインした状態）
	public const int CONFIG_LOGIN_MODE_FACEBOOK = 19;									// Facebookへの接続を行う
	
	/// <summary>
	/// Shared by LoadConfig and SaveConfig. Each call reloads it from disk, so nothing from an
	/// earlier load carries over.
	/// </summary>
	private static XmlDocument XML = new XmlDocument ();								// コンフィグファイルのXMLデータ
	
	public static string configVersion = "1.0";											// コンフィグデータのバージョン（プログラムへの説明用）

	// Facebookへの接続処理を行うかどうか。一回だけ行いたいので、処理が終わっていなければ 「No」 を、終わっていれば 「Yes」 を入れておく。
	public static string handlingFacebookConnect = "No";

	// ログインモード。Config.CONFIG_LOGIN_MODE_xxx のいずれか。
	public static int loginMode = CONFIG_LOGIN_MODE_UNPLAYED;

	// ログインユーザー名
	public static string localUserName = string.Empty;

	// ログインパスワード
	public static string localPassword = string.Empty;

	// ログインEmil
	public static string localEmail = string.Empty;

	/**********************************************************
	 * ローカルファイルからコンフィグデータを読み込む
	 **********************************************************
	 */
	public static void LoadConfig(){
		string xmlPath = Application.persistentDataPath + CONFIG_PATH;

		// ファイルがまだ作成されていなければ作成する。
		if ( !File.Exists( xmlPath ) ) {
			// On first run the file is written from the field initializers, or from whatever was
			// set before this call, so the load below reads those same values back.
			CreateConfig ();
		}

		// ファイルを開く
		XML.XmlResolver = null;
		XML.Load (xmlPath);
		
		// データを要素から取り出す
		XmlNodeList nodeList;
		nodeList = XML.GetElementsByTagName("configVersion");
		// A missing element leaves the field at its current value instead of failing.
		if ( 0 < nodeList.Count ) {
			configVersion = nodeList [0].InnerText;
		}
		
		nodeList = XML.GetElementsByTagName("handlingFacebookConnect");
		if ( 0 < nodeList.Count ) {
			handlingFacebookConnect = nodeList[0].InnerText;
		}
		
		nodeList = XML.GetElementsByTagName("loginMode");
		if ( 0 < nodeList.Count ) {
			// int.Parse throws on text that is not an integer, which stops the load here and
			// leaves the later fields unchanged.
			loginMode = int.Parse(nodeList[0].InnerText);
		}
		
		nodeList = XML.GetElementsByTagName("localUserName");
		if ( 0 < nodeList.Count ) {
			localUserName = nodeList[0].InnerText;
		}
		
		nodeList = XML.GetElementsByTagName("localPassword");
		if ( 0 < nodeList.Count ) {
			localPassword = nodeList[0].InnerText;
		}
		
		nodeList = XML.GetElementsByTagName("localEmail");
		if ( 0 < nodeList.Count ) {
			localEmail = nodeList[0].InnerText;
		}

	}
	
	/**********************************************************
	 * コンフィグデータをローカルファイルに保存する
	 **********************************************************
	 */
	public static void SaveConfig(){
		string xmlPath = Application.persistentDataPath + CONFIG_PATH;
		
		// ファイルがまだ作成されていなければ作成する。
		if ( !File.Exists( xmlPath ) ) {
			CreateConfig ();
		}
		
		// ファイルを開く
		XML.XmlResolver = null;
		XML.Load (xmlPath);
		
		// データをセットする
		XmlNodeList nodeList;
		nodeList = XML.GetElementsByTagName("configVersion");
		// Each tag is indexed without a count check, so the file must already hold all six
		// elements, as one written by CreateConfig does.
		nodeList[0].InnerText = configVersion;
		
		nodeList = XML.GetElementsByTagName("handlingFacebookConnect");
		nodeList[0].InnerText = handlingFacebookConnect;
		
		nodeList = XML.GetElementsByTagName("loginMode");
		nodeList[0].InnerText = loginMode.ToString();
		
		nodeList = XML.GetElementsByTagName("localUserName");
		nodeList[0].InnerText = localUserName;
		
		nodeList = XML.GetElementsByTagName("localPassword");
		nodeList[0].InnerText = localPassword;
		
		nodeList = XML.GetElementsByTagName("localEmail");
		nodeList[0].InnerText = localEmail;
		
		// ファイルに書き込む
		XML.Save (xmlPath);
		
	}

	/**********************************************************
	 * コンフィグファイルを作成する
	 **********************************************************
	 */
	public static void CreateConfig(){

		string xmlPath = Application.persistentDataPath + CONFIG_PATH;

		// ファイルを生成する
		XmlWriter xmlWriter = XmlWriter.Create( xmlPath );
		// XmlWriter.Create replaces any existing file at this path, so calling this method
		// directly overwrites saved settings with the current field values.
		xmlWriter.WriteRaw ("<root>\n");
		xmlWriter.WriteRaw ("\t<configVersion>" + configVersion + "</configVersion>\n");
		xmlWriter.WriteRaw ("\t<handlingFacebookConnect>" + handlingFacebookConnect + "</handlingFacebookConnect>\n");
		xmlWriter.WriteRaw ("\t<loginMode>" + loginMode.ToString() + "</loginMode>\n");
		xmlWriter.WriteRaw ("\t<localUserName>" + localUserName + "</localUserName>\n");
		xmlWriter.WriteRaw ("\t<localPassword>" + localPassword + "</localPassword>\n");
		xmlWriter.WriteRaw ("\t<localEmail>" + localEmail + "</localEmail>\n");
		xmlWriter.WriteRaw ("</root>\n");
		
		// Flush and Close must finish before LoadConfig or SaveConfig loads the same path;
		// otherwise the file may still be incomplete.
		xmlWriter.Flush();
		xmlWriter.Close();

	}
}
