/*
 * Works out the startup bonuses for the lobby and writes them to the user record in one save.
 * Start, CallFromC_Lobby and resuming from pause each request the server time; on success
 * UpdateServerTime runs TimeCheck, ExpCheck, ChipLessCheck and RankingCheck in that order, and on
 * failure it asks again. The checks share instance fields: getChip accumulates chips,
 * isChipDistributed lets ChipLessCheck skip its refill after a daily or level-up bonus, and the
 * save fields hold the values to store. RankingCheck is asynchronous, and its callback
 * ShowLeadersList ends by passing everything gathered to DBuser.SaveEnterLobby, with
 * ProfileRefresh as the callback.
 */
using UnityEngine;
using System;

public class StartControl : MonoBehaviour
{
	public GameObject usersMoneyText;

	[HideInInspector] public int TableSpeed;

    // Gold支給チェック
    private bool isChipDistributed = false;

    // Gold
    private long getChip  = 0;
    // 経験値
    private int getLevel = 0;
    /// <summary>
    /// Experience consumed by the level-ups in ExpCheck; it is sent to SaveEnterLobby together with
    /// getLevel.
    /// </summary>
    private long useExp = 0;
    
    // Boot日時アップデート用
    private DateTime saveLastBootTime;

    // Gold回復回数アップデート用
    private int saveChipRecovorNum;

    // Gold回復日時アップデートのタイミングチェック用
    private bool saveIsChipRecovorTimeUpdate;

    // Gold回復日時アップデート用
    private DateTime saveChipRecovorTime;

    // ランキング日時アップデート用
    private DateTime saveRankingRefleshTime;

    private DateTime serverTime;

    /// <summary>
    /// 60*60*23 = 82800 seconds, which is 23 hours. It is also passed to the local notification.
    /// </summary>
    public int tipTime = 60 * 60 * 23;  //TIP支給までの時間

    /// <summary>
    /// Set to true when any instance awakes and never cleared here.
    /// </summary>
    public static bool isAwaked = false;
    
    void Awake(){
        isAwaked = true;
    }
	
    /// <summary>
    /// Ignores both flags and always refreshes the lobby user info.
    /// </summary>
    private void ProfileRefresh(bool result, bool networkError) {
        C_Lobby.UpdateUserInfo();
    }

    //最終起動時間からのチェック
    private void TimeCheck() {

        //サーバ時間
        DateTime nowTime = serverTime;

        //データからの起動時間が存在しているかどうか
        if (DBuser.userData.ContainsKey("lastBootTime") && DBuser.userData["lastBootTime"].ToString() != string.Empty)
        {

            //データから最終起動時間を取得
            DateTime lastBootTime  = System.DateTime.Parse(DBuser.userData["lastBootTime"].ToString());

            //時間の差分
            TimeSpan timeDifference = nowTime - lastBootTime;

            //呼び出しの時間と今の時間の差、時間と秒の表記で
            
            Debug.Log("経過時間は" + timeDifference + "(" + timeDifference.TotalSeconds + "秒)");

            //時間が今と、最終起動時間から差がtipTime以上かどうか
            if (timeDifference.TotalSeconds >= tipTime)
            {
                // Example: a stored boot time of 10:00 and a server time of 09:30 the next day
                // give 84600 seconds, which is at least 82800, so the bonus is added. With no
                // stored boot time there is no bonus, but the current time is still saved as the
                // boot time below.
                Debug.Log("チップ支給を行います。");
                getChip += SystemControl.GetNowBonusMaster().bonus;
                // Set so that ChipLessCheck does not also grant a low-balance refill on the same
                // run.
                isChipDistributed = true;

                if(MenuUI.isSound)SoundControl.GetMoneySE.PlayOneShot(SoundControl.GetMoneySE.clip);
                SystemControl.ShowMessageDialog(SystemControl.GetNowBonusMaster().bonus.ToString("N0") + " " + LanguageController.Read("freeChipTxt"));

                //ログ
                LogToJson.writeBonusLog(LanguageController.Read("dailyBonusTxt"), SystemControl.GetNowBonusMaster().bonus);
            }
        }
        // 今の時間を最終起動時刻に代入
        saveLastBootTime = nowTime;

        //通知
        if (MenuUI.isAlarm)
        {
            // Scheduled on each run while alarms are on, with tipTime as the third argument.
            LocalNotificationController.Send(LanguageController.Read("dailyBonusTxt"),//デイリーボーナス
            										 LanguageController.Read("freeChipTxt"), //フリーチップが送られてきました
                                                     tipTime //あと23h
                                                     );
        }
    }

    // チップループチェック
    private void ExpCheck() {

        // playerDataからレベルと経験値を取得
        int nowLevel = DBuser.GetLevel();
        // nowLevel stays fixed; the loop looks up the bonus and the next threshold for nowLevel +
        // getLevel on each pass.
        long nowExp = DBuser.GetExp();

        // 次のレベルに必要な経験値
        long nextEXP = SystemControl.GetNowBonusMaster().exp;

        // Example: with nowExp 250, a first threshold of 100 and a second of 200, one pass gives
        // getLevel 1, useExp 100 and nowExp 150. Then 150 < 200 ends the loop.
        getLevel = 0;
        useExp = 0;
        // レベルアップが必要な時に+=する変数
        long getExpChip = 0;

        // 経験値が次のレベルに必要な経験値以上か、最大levelは50 nowExpに毎回減らしていれば使用済みの数値分を差し引いていることになり++は回避できる
        while (nowExp >= nextEXP && getLevel < 50) {
            // レベルアップしているので、レベル加算
            getLevel += 1;

            // レベルアップに必要な経験値を足していく
            useExp += nextEXP;

            // 現在の経験値から必要な数を引く
            nowExp -= nextEXP;

            // levelup
            getExpChip += SystemControl.GetNowBonusMaster(nowLevel + getLevel).bonus;

            // 表示用次に必要なexp
            nextEXP = SystemControl.GetNowBonusMaster(nowLevel + getLevel).exp;
        }

        // When the 50-level cap stops the loop, the leftover experience is counted as used as
        // well.
        if (getLevel == 50){
            useExp += nowExp;
        }
        


        // 結果計算
        if (getLevel > 0) {
            // Level-up chips are added to any daily bonus already in getChip.
            getChip += getExpChip;
            isChipDistributed = true;

            //ログ
            LogToJson.writeBonusLog(LanguageController.Read("levelupBonusTxt"), getExpChip);

            SystemControl.ShowMessageDialog(LanguageController.Read("levelupTxt")+"\n" + getExpChip.ToString("N0") +" " + LanguageController.Read("chipPresentTxt"));
        }
    }

    // チップ回復回数の1時間条件チェック
    private void ChipLessCheck() {
        //チップ回復回数はデフォで -1
        saveChipRecovorNum = -1;

        // チップ100未満且つチップ支給されていない場合
        if (DBuser.GetCreditsAll() >= 100 || isChipDistributed) return;

        //チップ回復回数を保存してるか確認、保存している場合は保存しているチップ回復回数もらう
        int chipRecoveryCount = DBuser.userData.ContainsKey("chipRecoverTime") ? Convert.ToInt32(DBuser.userData["chipRecoverNum"]) : 0;

        // チップ回復回数が3回未満の場合
        if (chipRecoveryCount < 3) {
            //チップ足して回復回数+1回実行
            getChip += SystemControl.GetNowBonusMaster(1).bonus;

            //ログ
            LogToJson.writeBonusLog(LanguageController.Read("freeChipBonusTxt"), SystemControl.GetNowBonusMaster(1).bonus);

            SystemControl.ShowMessageDialog(LanguageController.Read("freeChipBonusDialogTxt") 
                                + "\n" + SystemControl.GetNowBonusMaster(1).bonus.ToString("N0") +" " + LanguageController.Read("chipPresentTxt"));
            // Example: a stored count of 0 saves 1 and, being the first refill, flags the refill
            // time for update; a count of 2 saves 3 with the flag false. When no refill is given,
            // the -1 set at the start is sent.
            saveChipRecovorNum = chipRecoveryCount + 1;

            // 初回の場合は回復時刻もセットする
            saveIsChipRecovorTimeUpdate = (chipRecoveryCount == 0);

            // 現在時刻アップデート
            saveChipRecovorTime = serverTime;
            
        } else {
            //チップ回復回数が3回以上で経過時間が1hなら、回復回数1回でチップをあげる
            // 回復予定時刻
            DateTime chipRecorveTime = DateTime.Parse(DBuser.userData["chipRecoverTime"].ToString());

            // 回復予定時刻まで1hを超えている場合
            if ((serverTime - chipRecorveTime).TotalHours > 1) {
                // After three refills, a refill is given only when strictly more than one hour has
                // passed since the stored refill time. The count then restarts at 1 and the time
                // is rewritten.
                saveChipRecovorNum = 1;
                saveIsChipRecovorTimeUpdate = true;
                saveChipRecovorTime = serverTime;

                // getChip is still 0 here, because this method returns early whenever an earlier
                // check added chips, so assigning gives the same result as adding.
                getChip = SystemControl.GetNowBonusMaster(1).bonus;

                //ログ
                LogToJson.writeBonusLog(LanguageController.Read("freeChipBonusTxt"), SystemControl.GetNowBonusMaster(1).bonus);

                SystemControl.ShowMessageDialog(LanguageController.Read("freeChipBonusDialogTxt") + "\n"
                                                + SystemControl.GetNowBonusMaster(1).bonus.ToString("N0") + LanguageController.Read("chipPresentTxt"));
            }
        }
    }

    // ranking boost check and query
    private void RankingCheck()
    {
        //ランキング検索のためにget関数用に代入
        DBuserList.dailyDate = serverTime.Date.AddDays(-1);

        //ランキングの取得
        DBuserList.GetLeaders(new DBuserList.DBuserListCallBack(ShowLeadersList), DBuserList.LEADER_DAILY);

    }
    
    //送られてきたランキングの用意とボーナスチェック
    private void ShowLeadersList(bool statusOK, bool networkError)
    {

        //ランキング更新日時は保存しない状態で初期化
        saveRankingRefleshTime = DateTime.MinValue;

        // ネットワークエラーの場合
        if (networkError)
        {
            SystemControl.ShowNetworkErrorDialog();
            // Returning here skips SaveEnterLobby, so none of this run's bonuses or times are
            // stored.
            return;
        }

        // ランキング更新した日時取得
        DateTime rankingRefleshDate = (DBuser.userData.ContainsKey("rankingRefleshTime") && DBuser.userData["rankingRefleshTime"].ToString() != string.Empty) ?
                                       DateTime.Parse(DBuser.userData["rankingRefleshTime"].ToString()) :
                                       serverTime;

        // 今日
        var nowDate = serverTime.Date;

        // 前回リフレッシュした日付から1日以上経っているかチェック
        TimeSpan timeSpan = nowDate - rankingRefleshDate.Date;

        // 現在ランキング更新した日時が設定されて無いなら（初回起動）、現在日時を保存
        if (!DBuser.userData.ContainsKey("rankingRefleshTime") || DBuser.userData["rankingRefleshTime"].ToString() == string.Empty)
        {
            // On a first run the server time is stored, and with no stored date the day difference
            // is 0, so no rank bonus is paid on that run.
            saveRankingRefleshTime = serverTime;
        }

        // The list was requested with dailyDate set to the day before the server date, and only
        // its top ten entries are checked.
        if (statusOK)
        {

            //ランキングは10位まで
            int maxDailyList = (DBuserList.userObjectId.Length >= 10) ? 10 : DBuserList.userObjectId.Length;

            //チップ加算をチェック
            for (int i = 0; i < maxDailyList; i++)
            {
                // Dates are compared by calendar day, so 23:59 to 00:01 already counts as one day.
                // Example: the user at index 2 gets the rankBonus for rank 3.
                if (DBuserList.userObjectId[i].ToString() == DBuser.user.ObjectId && timeSpan.TotalDays >= 1)
                {
                    getChip += SystemControl.GetNowBonusMaster(i+1).rankBonus;

                    //ログ
                    LogToJson.writeBonusLog(LanguageController.Read("rankingBonusTxt"), SystemControl.GetNowBonusMaster(i+1).rankBonus);

                    SystemControl.ShowMessageDialog(LanguageController.Read("rankingBonusTxt") + "!\n"
                                                    + LanguageController.Read("rankingBonusDialogTxt") + "\n" + SystemControl.GetNowBonusMaster(i+1).rankBonus.ToString("N0") + LanguageController.Read("chipPresentTxt"));

                    // Recording the time marks today's rank bonus as given. Without it the value
                    // stays MinValue, unless it was set above for a first run.
                    saveRankingRefleshTime = serverTime;

                    // At most one rank bonus per run.
                    break;
                }
            }
        }
        else
        {
            // A failed fetch still reaches the save below with the other bonuses.
            SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RETRIEVING_LEADERS_FAILED"));
        }

        // One write holds the results of every check.
        DBuser.SaveEnterLobby(new DBuser.DBuserCallBack(ProfileRefresh), getChip, getLevel, useExp, saveLastBootTime, saveChipRecovorNum, saveIsChipRecovorTimeUpdate, saveChipRecovorTime, saveRankingRefleshTime);
    }

    // Use this for initialization
    void Start () {
		// The same request as CallFromC_Lobby and a resume from pause, so all three paths run the
		// full bonus sequence.
		SystemControl.GetServerTime(new SystemControl.SystemTimeCallBack(UpdateServerTime));
    }
    public void CallFromC_Lobby(){
      SystemControl.GetServerTime(new SystemControl.SystemTimeCallBack(UpdateServerTime));
    }
   
    /// <summary>
    /// On failure it requests the time again, repeating until a time arrives.
    /// </summary>
    private void UpdateServerTime(bool result,DateTime _serverTime){
       if(result){
          serverTime = _serverTime;
            UpdateUserInfo_callback(true, false);
        }else{
            //サーバ時間取得エラー時は再度サーバ時間を取得する
            SystemControl.GetServerTime(new SystemControl.SystemTimeCallBack(UpdateServerTime));
        }
      
    }

    private void UpdateUserInfo_callback(bool LoginIsOK, bool networkError) {

        // The order matters: ChipLessCheck reads the isChipDistributed flag that TimeCheck and
        // ExpCheck set, and RankingCheck must be last because its callback does the save.
        if (LoginIsOK)
        {
            // チップのクリア
            getChip = 0;
            // Both are cleared on each run so totals from an earlier run are not carried into this
            // one.
            isChipDistributed = false;

            //最終起動からの経過時間でデイリーボーナスを付与
            TimeCheck();

            // チップループ及び経験値チェック
            ExpCheck();
    
            // チップliteチェック
            ChipLessCheck();

            // ランキングチェック
            RankingCheck();
        }else{
            Debug.Log("StartControl UpdateUserInfo_callback NG");
            // Refreshes lobby info without granting any bonus.
            C_Lobby.UpdateUserInfo();
        }
    }

    // ポーズ後の復帰
    private void OnApplicationPause(bool isPause)
    {
        if (isPause == true) {

        } else {
            // Returning from pause fetches the time again, which runs every bonus check again.
            SystemControl.GetServerTime(new SystemControl.SystemTimeCallBack(UpdateServerTime));
        }
    }
}
