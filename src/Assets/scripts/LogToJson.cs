/*
 * Keeps per-table game records and bonus records as static lists, mirrored to gamelog.json and
 * bonuslog.json under persistentDataPath/Database. Each write first reloads its list from the
 * file, changes it, then rewrites the whole file. The deletes skip the reload and act on whatever
 * is in memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.IO;

public struct GameLog
{
    public string time { get; set; }
    public string table { get; set; }
    public int totalBet { get; set; }
    public int winBet { get; set; }
    public long getChip { set; get; }
}

public struct BonusLog
{
    public string time { get; set; }
    public long getChip { get; set; }
    public string content { set; get; }
}



public class LogToJson
{
    /// <summary>
    /// Set by DataLoad to whether the requested file existed.
    /// </summary>
    public static bool isJson;

    public static List<GameLog> gameLogList = new List<GameLog>();
    public static List<BonusLog> bonusLogList = new List<BonusLog>();

    /// <summary>
    /// Consecutive calls for the same table add into the last entry instead of adding a new one.
    /// Example: if the last entry is table "A" with totalBet 3, calling with "A", true, false, 500
    /// gives totalBet 4 and adds 500 to getChip. A call with "B" starts a fresh entry with totalBet
    /// 1.
    /// </summary>
    public static void writeGameLog(string _table, bool isAddTotalBet, bool isWin, long chipNum)
    {

        DataLoad(true);

        GameLog log = new GameLog();


        if (gameLogList.Count > 0)
        {
            if (gameLogList[gameLogList.Count - 1].table == _table)
            {
                log = gameLogList[gameLogList.Count - 1];
            }
        }



        log.time = DateTimeExtensions.ToPattern(DateTime.Now);
        if(isAddTotalBet){  log.totalBet += 1; }//totalBetでは、このテーブルで、ホールド確定した賭けが、0が合った場合（つまりcancelは除く）
        if (isWin) { log.winBet += 1; }
        log.getChip += chipNum;

        if (log.table != _table)
        {
            log.table = _table;

            gameLogList.Add(log);
        }
        else
        {

            // GameLog is a struct, so log is a copy; writing it back into the list is what keeps
            // the update.
            gameLogList[gameLogList.Count - 1] = log;
        }







        saveJson(true);
    }

    public static void writeBonusLog(string _content, long _getChip)
    {
        DataLoad(false);

        BonusLog log = new BonusLog();

        log.time = DateTimeExtensions.ToPattern(DateTime.Now);
        log.content = _content;
        log.getChip = _getChip;

        bonusLogList.Add(log);

        saveJson(false);
    }

    /// <summary>
    /// Overwrites the whole file with the current list, creating the Database folder if needed.
    /// </summary>
    private static void saveJson(bool isGameLog)
    {
        string json = string.Empty;
        string _fileName = string.Empty;


        if (isGameLog)
        {
            json = JsonMapper.ToJson(gameLogList);
            _fileName = "gamelog";
        }
        else
        {
            json = JsonMapper.ToJson(bonusLogList);
            _fileName = "bonuslog";
        }





        string databasePath = Application.persistentDataPath + "/Database/";

        if (!Directory.Exists(databasePath))
        {
            Directory.CreateDirectory(databasePath);
        }



        File.WriteAllText(databasePath + _fileName + ".json", json);
    }

    public static void DataLoad(bool isGameLog)
    {
        string _fileName = string.Empty;
        if (isGameLog)
        {
            _fileName = "gamelog";
        }
        else
        {
            _fileName = "bonuslog";
        }

        string databasePath = Application.persistentDataPath + "/Database/";

        string _filePath = databasePath + _fileName + ".json";

        if (!File.Exists(_filePath))
        {
            isJson = false;
        }
        else
        {
            isJson = true;
        }

        // A missing or empty file leaves the in-memory list as it was. A file with content
        // replaces the list entirely.
        if (isJson)
        {
            string jsonString = File.ReadAllText(_filePath);
            if (string.IsNullOrEmpty(jsonString))
            {
                return;
            }
            else
            {
                if (isGameLog)
                {
                    GameLog[] tempData = JsonMapper.ToObject<GameLog[]>(jsonString);
                    gameLogList.Clear();
                    gameLogList.AddRange(tempData);
                }
                else
                {
                    BonusLog[] tempData = JsonMapper.ToObject<BonusLog[]>(jsonString);
                    bonusLogList.Clear();
                    bonusLogList.AddRange(tempData);
                }

            }


        }
    }

    /// <summary>
    /// Clears the in-memory list and writes it out, leaving an empty JSON array on disk.
    /// </summary>
    public static void DataDeleteAll(bool isGameLog)
    {
       

        if (isGameLog)
        {
            gameLogList.Clear();
        }else{
            bonusLogList.Clear();
        }


        saveJson(isGameLog);
      
    }

   /// <summary>
   /// The index refers to the in-memory list; List.RemoveAt throws ArgumentOutOfRangeException when
   /// it is outside the list.
   /// </summary>
   public static void DataDelete(bool isGameLog, int index)
    {
        if (isGameLog)
        {
            gameLogList.RemoveAt(index);
        }
        else
        {
            bonusLogList.RemoveAt(index);
        }


      
        saveJson(isGameLog);
    }
}
