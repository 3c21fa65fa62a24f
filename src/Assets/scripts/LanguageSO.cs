/*
 * One language's localized assets: strings, sprites and voice clips kept as public fields. The
 * four Read methods find a field by its exact, case-sensitive name through reflection. So each
 * field name is itself the lookup key that LanguageController and langParamName pass in, and
 * renaming a field quietly turns its lookups into fallbacks (the code string for text, null for
 * assets).
 */
using UnityEngine;

public class LanguageSO : ScriptableObject
{
    public string objTitle;

    /// <summary>
    /// Matched by its ToString name against PlayerPrefs "lang" to pick the active asset.
    /// </summary>
    public LanguageCode langCode;

    //国旗画像
    public Sprite flagImg;

    //コイン画像
    public Sprite coin_100;

    public Sprite coin_500;

    public Sprite coin_1000;

    public Sprite coin_5000;

    public Sprite coin_1man;

    public Sprite coin_5man;

    public Sprite coin_10man;

    public Sprite coin_50man;

    public Sprite coin_100man;

    public Sprite coin_500man;

    public Sprite coin_1000man;

    public Sprite coin_5000man;

    public Sprite coin_1oku;

    public Sprite coin_5oku;

    public Sprite coin_10oku;

    public Sprite coin_100_btn;

    public Sprite coin_500_btn;

    public Sprite coin_1000_btn;

    public Sprite coin_5000_btn;

    public Sprite coin_1man_btn;

    public Sprite coin_5man_btn;

    public Sprite coin_10man_btn;

    public Sprite coin_50man_btn;

    public Sprite coin_100man_btn;

    public Sprite coin_500man_btn;

    public Sprite coin_1000man_btn;

    public Sprite coin_5000man_btn;

    public Sprite coin_1oku_btn;

    public Sprite coin_5oku_btn;

    public Sprite coin_10oku_btn;

    //Voice
    public AudioClip voice_bet;

    public AudioClip voice_playerCard;

    public AudioClip voice_bankerCard;

    public AudioClip voice_player;

    public AudioClip voice_banker;

    public AudioClip voice_playerWin;

    public AudioClip voice_bankerWin;

    public AudioClip voice_tie;

    public AudioClip voice_natural;

    public AudioClip voice_0;

    public AudioClip voice_1;

    public AudioClip voice_2;

    public AudioClip voice_3;

    public AudioClip voice_4;

    public AudioClip voice_5;

    public AudioClip voice_6;

    public AudioClip voice_7;

    public AudioClip voice_8;

    public AudioClip voice_9;

    public AudioClip voice_lastCard;

    public AudioClip voice_playerPair;

    public AudioClip voice_bankerPair;

    public AudioClip voice_cardcut;

    public AudioClip voice_burningcard;

    public AudioClip voice_demogame;


    /// <summary>
    /// Every string field from here on is a TextRead key, so a Text whose langParamName is "okBtn"
    /// shows this asset's okBtn value.
    /// </summary>
    public string guestLoginBtn;

    public string loginBtn;

    public string logoutBtn;

    public string facebookConnectBtn;

    public string emailPlaceholder;

    public string passwordPlaceholder;

    public string nicknamePlaceholder;

    public string signupBtn;

    public string passReminderBtn;

    public string agreeBtn;

    public string agreeTxt;

    public string okBtn;

    public string cancelBtn;

    public string lobbyBtn;

    public string rankingBtn;

    public string friendBtn;

    public string otherGameBtn;

    public string menuBtn;

    public string shopBtn;

    public string playNowBtn;

    public string settingBtn;

    public string newsBtn;

    public string noticeBtn;

    public string contactBtn;

    public string helpBtn;

    public string mailBtn;

    public string highRateBtn;

    public string lowRateBtn;

    public string highSpeedBtn;

    public string middleSpeedBtn;

    public string lowSpeedBtn;

    public string resetBtn;

    public string seatingBtn;

    public string dealBtn;

    public string clearBtn;

    public string betBtn;

    public string editBtn;

    public string completeBtn;

    public string allDeleteBtn;

    public string tableChangeBtn;

    public string gameRecordBtn;

    public string purchaseRecordBtn;

    public string freeChipBtn;

    public string firstPurchaseBonusTxt;

    public string dailyBonusTxt;

    public string levelTxt;

    public string rankTxt;

    public string bonusTxt;

    public string avatarTxt;

    public string takePhotoBtn;

    public string albumBtn;

    public string safeBtn;

    public string chipTxt;

    public string goldTxt;

    public string soundVibBtn;

    public string scoreboardBtn;

    public string squeezeBtn;

    public string freeChipAlarmBtn;

    public string writeReviewBtn;

    public string versionBtn;

    public string voiceBtn;

    public string seBtn;

    public string vibrationBtn;

    public string typeTxt;

    public string elementaryLevelBtn;

    public string intermediateLevelBnt;

    public string highClassBtn;

    public string commonClassBtn;

    public string colorTxt;

    public string playerTxt;

    public string bankerTxt;

    public string automaticTxt;

    public string onBtn;

    public string offBtn;

    public string tieDisplayTxt;

    public string pearDisplayTxt;

    public string numberDisplayTxt;

    public string squeezeGuidelinesTxt;

    public string squeezeEffectTxt;

    public string cardDirectionTxt;

    public string verticalBtn;

    public string horizontalBtn;

    public string squeezeMethodTxt;

    public string tapTxt;

    public string dragTxt;

    public string flickTxt;

    public string openTxt;

    public string allOpenTxt;

    public string currentVersionTxt;

    public string latestVersionTxt;

    public string playerWinTxt;

    public string bankerWinTxt;

    public string minimumTxt;

    public string maximumTxt;

    public string amTxt;

    public string pmTxt;

    public string speedTxt;

    public string cardTxt;

    public string passBtn;

    public string sameBetBtn;

    public string otherSideBtn;

    public string returnBtn;

    public string maxBtn;

    public string doubleBtn;

    public string noChangeTableTxt;

    public string notGoOutGameTxt;

    public string yesBtn;

    public string doYouOutTxt;

    public string changeToAnotherTableTxt;

    public string retryBtn;

    public string freeChipBonusTxt;

    public string freeChipTxt;

    public string levelupBonusTxt;

    public string levelupTxt;

    public string chipPresentTxt;

    public string freeChipBonusDialogTxt;

    public string rankingBonusTxt;

    public string rankingBonusDialogTxt;

    public string demoGameTxt;

    public string lastGameTxt;

    public string followBtn;

    public string unfollowBtn;

    public string logoutDialogTxt;

    //フォロー中リスト
    public string followTab;

    //フォロワーリスト
    public string followerTab;

    //最近会ったプレイヤータブ
    public string invateTab;

    public string tableTxt;

    public string gameLogTxt;

    public string bonusLogTxt;

    public string messageTxt1;

    public string messageTxt2;

    public string messageTxt3;

    public string messageTxt4;

    public string messageTxt5;

    public string fbBonusTxt;

    public string fbBonusLongTxt;

    public string fbBonusButtonTxt;

    //mail
    public string mailContent;

    public string mailContentSS;

    public string mailContentKeepTxt;

    public string mailContentFooter1;

    public string mailContentFooter2;

    public string mailContentFooter3;



    //SecretKey
    public string SecretKeyTxt1;

    public string SecretKeyTxt2;

    public string SecretKeyTxt3;

    public string SecretKeyTxt4;

    public string SecretKeyTxt5;

    public string SecretKeyTxt6;





    //Error
    public string ERROR_FB_NAME_NONE;

    public string ERROR_FB_EMAIL_NONE;

    public string ERROR_GUESTPLAY_FAILED;

    public string ERROR_CREATEUSER_FAILED;

    public string ERROR_CREATEUSER_FAILED_WITH_BADTEXT;

    public string ERROR_LOGIN_FAILED;

    public string ERROR_LOGIN_FAILED_USER_CHECK;

    public string ERROR_LOGOUT_FAILED;

    public string ERROR_ALL_REQUIRED_FIELDS_ARE_NOT_FILLED;

    public string ERROR_NOT_AGREEMENT;

    public string ERROR_ALREADY_USER_REGISTERED;

    public string ERROR_PASSWORD_REMINDER_NOT_SENT;

    public string ERROR_ITEM_PURCHASE_FAILED;

    public string ERROR_EXCHANGE_CHIPS_TO_GOLDS_FAILED;

    public string ERROR_EXCHANGE_GOLDS_TO_CHIPS_FAILED;

    public string ERROR_AVATAR_REGIST_FAILED;

    public string ERROR_RETRIEVING_LEADERS_FAILED;

    public string ERROR_NO_CAMERA_FOUND;

    public string ERROR_RETRIEVING_ROOMDATA_FAILED;

    public string ERROR_RELOADING_ROOMDATA_FAILED;

    public string ERROR_RETRIEVING_USERDATA_FAILED;

    public string ERROR_NETWORK_FAILED;

    public string ERROR_SAVING_TRANSACTION;

    public string ERROR_GAME_STOP;

    public string ERROR_ROOM_PLAYER_FULL;

    public string ERROR_NEW_VERSION;

    public string ERROR_MAINTENANCE;

    public string ERROR_LESS_CHIP;

    public string ERROR_LESS_CHIP2;

    public string ERROR_OVER_CHIP;

    public string ERROR_OVER_VAULT;

    public string ERROR_SAME_TIME_LOGIN;




    //Messege
    public string MESSAGE_GUESTPLAY_ADMITTED;

    public string MESSAGE_ACCOUNT_CREATED;

    public string MESSAGE_LOGIN_OK;

    public string MESSAGE_REMINDER_SENT;

    public string MESSAGE_ITEM_PURCHASED;

    public string MESSAGE_ADDCHIPS_OK;

    public string MESSAGE_ADDCHIPS_NG;

    public string MESSAGE_SUBCHIPS_OK;

    public string MESSAGE_SUBCHIPS_NG;

    public string MESSAGE_PASSWPRD_REMINDER_SENT;

    public string MESSAGE_EXCHANGE_CHIPS_TO_GOLDS_OK;

    public string MESSAGE_EXCHANGE_GOLDS_TO_CHIPS_OK;

    public string MESSAGE_FOLLOW_ADDED;

    public string MESSAGE_FOLLOW_REMOVE;



    /// <summary>
    /// Returns the named field's ToString, so a non-string field also yields text (langCode gives
    /// its enum name). An unknown name returns the code unchanged.
    /// </summary>
    public string TextRead(string code)
    {
        string res = code;

        var fieldInfo = GetType().GetField(code, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

        if (fieldInfo != null)
        {
            res = fieldInfo.GetValue(this).ToString();

        }

        return res;
    }

    /// <summary>
    /// The as-cast yields null when the named field is not a Sprite, for example a string or
    /// AudioClip field, as well as when no such field exists.
    /// </summary>
    public Sprite SpriteRead(string code)
    {
        Sprite res = null;

        var fieldInfo = GetType().GetField(code, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

        if (fieldInfo != null)
        {
            res = fieldInfo.GetValue(this) as Sprite;

        }

        return res;
    }

    /// <summary>
    /// Sprite does not derive from Texture, so this returns null for every Sprite field;
    /// LanguageController.ReadTexture goes through SpriteRead instead.
    /// </summary>
    public Texture TextureRead(string code)
    {
        Texture res = null;

        var fieldInfo = GetType().GetField(code, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

        if (fieldInfo != null)
        {
            res = fieldInfo.GetValue(this) as Texture;

        }

        return res;
    }

    /// <summary>
    /// Returns null for an unknown name or a field of another type.
    /// </summary>
    public AudioClip AudioClipRead(string code)
    {
        AudioClip res = null;

        var fieldInfo = GetType().GetField(code, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

        if (fieldInfo != null)
        {
            res = fieldInfo.GetValue(this) as AudioClip;

        }

        return res;
    }
}
