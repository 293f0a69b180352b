/*
 * Persists the singleton PlayerStatus between sessions. Scalar progress and settings go through
 * Unity PlayerPrefs, and each list goes as a JSON array to its own .SD file under
 * persistentDataPath/SaveData. Each area has a Save/Load pair that reads or writes one
 * PlayerStatus field directly, so PlayerStatus.m_Instance must exist before any call. Load methods
 * append to the existing lists rather than replacing them, and leave a list unchanged when its
 * file is absent. Interactive objects work differently: they are handed to the InteractiveManager
 * on load, and merged by Id before saving.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using OBRERIX.CW;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;


/// <summary>
/// Keeps no state of its own. Each path is rebuilt per call from Application.persistentDataPath,
/// and all data lives on PlayerStatus.m_Instance or the InteractiveManager. Methods may run in any
/// order, but a load appends to whatever the list already holds.
/// </summary>
public static class CSaveLoadData
{
    #region 基本資料
    /// <summary>
    /// Writes each scalar field under a fixed PlayerPrefs key, and LoadBasisData reads back the
    /// same keys. If a key is renamed here but not there, the old value reads back as 0 or an empty
    /// string.
    /// </summary>
    public static void SaveBasisData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            // In test mode nothing is written, so test sessions leave stored progress untouched.
            // Every Save method below except SaveInteractiveData repeats this guard.
            return;
        }
		
		// 角色
        PlayerPrefs.SetString("UseCharID" , PlayerStatus.m_Instance.m_strUseCharID);
        PlayerPrefs.SetString("GetCharTip", PlayerStatus.m_Instance.m_strGetCharTip);

        // 獲得物品
        PlayerPrefs.SetInt("Money"       , PlayerStatus.m_Instance.Money);
        PlayerPrefs.SetInt("TotalMoney"  , PlayerStatus.m_Instance.m_iTotalMoney);
        PlayerPrefs.SetInt("IceCicada"   , PlayerStatus.m_Instance.m_iIceCicada);
        PlayerPrefs.SetInt("UISkillType"  , PlayerStatus.m_Instance.m_iUISkillType);  // 存儲首頁技能介面
        PlayerPrefs.SetInt("UIWeaponType" , PlayerStatus.m_Instance.m_iUIWeaponType);  // 存儲首頁武裝介面
        PlayerPrefs.SetInt("NewIllustrations"   , PlayerStatus.m_Instance.m_iNewIllustrations); //新cg
        PlayerPrefs.SetInt("MaxCombo"   , PlayerStatus.m_Instance.m_iMaxCombo); //連擊
		
        // 角色與塔防相關
        PlayerPrefs.SetInt("TowerLv"    , PlayerStatus.m_Instance.m_iTowerLv);  
        PlayerPrefs.SetString("Newbie"  , PlayerStatus.m_Instance.m_strPlayNewbie); 

        // 世界1: 無垠 (塔防)
        PlayerPrefs.SetInt("TowerStatus", PlayerStatus.m_Instance.m_iTowerStatus);      

        // 世界2: 虛無 (地城)
        PlayerPrefs.SetInt("NothingnessStatus" , PlayerStatus.m_Instance.m_iNothingnessStatus); 
        
        // 相簿
        PlayerPrefs.SetInt("Shuttle", PlayerStatus.m_Instance.m_iShuttle);          // 穿梭塔解鎖

        // 地圖與建築        
        PlayerPrefs.SetInt("MapBuildingID", PlayerStatus.m_Instance.m_iMapBuildingID);      // 建築設施解鎖
        PlayerPrefs.SetInt("OpenCloud"    , PlayerStatus.m_Instance.m_iOpenCloud);          // 雲朵
        
        // 設定
        PlayerPrefs.SetInt("MusicStatus"  , PlayerStatus.m_Instance.m_iMusicStatus);        // 音樂開關
        PlayerPrefs.SetInt("SoundStatus"  , PlayerStatus.m_Instance.m_iSoundStatus);        // 音效開關
        PlayerPrefs.SetInt("QualityStatus", PlayerStatus.m_Instance.m_iQualityStatus);        // 畫質設定
        PlayerPrefs.SetInt("OpenZone"     , PlayerStatus.m_Instance.m_iOpenZoneID);         // 地區參數

        // 其他
        PlayerPrefs.SetInt("StagePassCount", PlayerStatus.m_Instance.m_iStagePassCount);    // 關卡通過數量


        // The uploaded achievement list is stored as a JSON array string, such as [3,7], inside a
        // single PlayerPrefs entry, and LoadBasisData parses it back as int[].
        PlayerPrefs.SetString("GoogleAchievement", JsonWriter.Serialize(PlayerStatus.m_Instance.m_UploadedGoogleAchievement));
    }

    /// <summary>
    /// Restores the fields written by SaveBasisData. PlayerPrefs returns 0 or an empty string for
    /// keys never saved, so a first launch yields zeroed progress rather than an error. Unlike the
    /// save, it also runs in test mode.
    /// </summary>
    public static void LoadBasisData()
    {
        // 角色
        PlayerStatus.m_Instance.m_strUseCharID  = PlayerPrefs.GetString("UseCharID");

        // 獲得物品
        PlayerStatus.m_Instance.m_strGetCharTip   = PlayerPrefs.GetString("GetCharTip");
        PlayerStatus.m_Instance.SetMoney          (PlayerPrefs.GetInt("Money"));
        PlayerStatus.m_Instance.m_iTotalMoney     = PlayerPrefs.GetInt("TotalMoney");
        PlayerStatus.m_Instance.m_iIceCicada      = PlayerPrefs.GetInt("IceCicada");
        PlayerStatus.m_Instance.m_iUISkillType    = PlayerPrefs.GetInt("UISkillType");  // 存儲首頁技能介面
        PlayerStatus.m_Instance.m_iUIWeaponType   = PlayerPrefs.GetInt("UIWeaponType"); // 存儲首頁武裝介面

        PlayerStatus.m_Instance.m_iNewIllustrations   = PlayerPrefs.GetInt("NewIllustrations"); //新cg
        PlayerStatus.m_Instance.m_iMaxCombo   = PlayerPrefs.GetInt("MaxCombo"); //連擊

        // 角色與塔防相關
        PlayerStatus.m_Instance.m_iTowerLv        = PlayerPrefs.GetInt("TowerLv");       
        PlayerStatus.m_Instance.m_strPlayNewbie   = PlayerPrefs.GetString("Newbie");

        // 世界1: 無垠 (塔防)
        PlayerStatus.m_Instance.m_iTowerStatus    = PlayerPrefs.GetInt("TowerStatus"); 

        // 世界2: 虛無 (地城)
        PlayerStatus.m_Instance.m_iNothingnessStatus  = PlayerPrefs.GetInt("NothingnessStatus"); 
       
        // 相簿
        PlayerStatus.m_Instance.m_iShuttle        = PlayerPrefs.GetInt("Shuttle");    // 穿梭塔解鎖
        // The key order differs from SaveBasisData, which does no harm because each value is
        // looked up by its key.
        PlayerStatus.m_Instance.m_iOpenCloud      = PlayerPrefs.GetInt("OpenCloud");  // 雲朵
        PlayerStatus.m_Instance.m_iMapBuildingID  = PlayerPrefs.GetInt("MapBuildingID");        // 建築設施解鎖

        // 設定
        PlayerStatus.m_Instance.m_iMusicStatus    = PlayerPrefs.GetInt("MusicStatus");    // 音樂開關
        PlayerStatus.m_Instance.m_iSoundStatus    = PlayerPrefs.GetInt("SoundStatus");    // 音效開關
        // Sound counts as on when the status is 0: a status of 0 gives NGUI volume 1, and any
        // other value gives 0. Music status is only stored here and is not applied.
        NGUITools.soundVolume = PlayerStatus.m_Instance.m_iSoundStatus == 0 ? 1f : 0f;
        
        PlayerStatus.m_Instance.m_iQualityStatus  = PlayerPrefs.GetInt("QualityStatus");  // 畫質開關
        PlayerStatus.m_Instance.m_iOpenZoneID     = PlayerPrefs.GetInt("OpenZone");       // 地區參數

        // 其他
        PlayerStatus.m_Instance.m_iStagePassCount = PlayerPrefs.GetInt("StagePassCount"); // 關卡通過數量

        // Defaults to an empty string, so a missing key skips parsing entirely.
        var textStr = PlayerPrefs.GetString("GoogleAchievement", string.Empty);
        if (!string.IsNullOrEmpty(textStr))
        {
            // Appended, not assigned, so entries already in the list are kept; loading twice
            // without clearing doubles them.
            PlayerStatus.m_Instance.m_UploadedGoogleAchievement.AddRange(JsonReader.Deserialize<int[]>(textStr));
        }
    }
    #endregion

    #region 背包資料
    /// <summary>
    /// Serializes the backpack list to BackpackData.SD as JSON. Each list save below follows the
    /// same steps: build the path, make sure the SaveData folder exists, write, then close.
    /// </summary>
    public static void SaveBackpackData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        string savePath = Application.persistentDataPath + "/SaveData/BackpackData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        // Writing a file into a missing folder would throw, so the folder is created on the first
        // save and later saves skip this step.
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        // JsonFx writes the whole list as one JSON array, which the matching load reads back as an
        // array of the element type.
        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_BackpackList);
        // Closing the underlying TextWriter flushes the JSON to disk and releases the file, so the
        // matching load can open it.
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取背包資料
    /// </summary>
    public static void LoadBackpackData()
    {
        // Reads the file written by SaveBackpackData. When there is no file, such as before the
        // first save, the backpack list is left as it is.
        string savePath = Application.persistentDataPath + "/SaveData/BackpackData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            // The JSON array is read whole into an array before the reader is closed, and only
            // then appended to the live list.
            BackpackNode[] bNodeTmp = jsonReader.Deserialize<BackpackNode[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_BackpackList.AddRange(bNodeTmp);
        }
    }
    #endregion

    #region [新增]裝備資料
    /// <summary>
    /// 存儲裝備數據
    /// </summary>
    public static void SaveEquippackData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        // EquippackData.SD sits in the same SaveData folder, so the folder check is repeated here
        // in case this save runs before any other.
        string savePath = Application.persistentDataPath + "/SaveData/EquippackData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_EquippackList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取裝備資料
    /// </summary>
    public static void LoadEquippackData()
    {
        // Loading equipment does not depend on the backpack having loaded, and either file may be
        // absent.
        string savePath = Application.persistentDataPath + "/SaveData/EquippackData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            // Equipment entries share the BackpackNode type with the backpack and differ only in
            // their file and target list.
            BackpackNode[] bNodeTmp = jsonReader.Deserialize<BackpackNode[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_EquippackList.AddRange(bNodeTmp);
        }
    }

    #endregion

    #region 離開的章節資料

    /// <summary>
    /// Stores the IDs of the chapters the player left as a JSON int array in LeaveChapterID.SD.
    /// </summary>
    public static void SaveLeaveChapterIDData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        string savePath = Application.persistentDataPath + "/SaveData/LeaveChapterID.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_LeaveChapterIDList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取離開的章節資料
    /// </summary>
    public static void LoadLeaveChapterIDData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/LeaveChapterID.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            // The file holds plain integers, for example [2,5], which are appended in file order
            // to m_LeaveChapterIDList.
            int[] leaveChapterIDTmp = jsonReader.Deserialize<int[]>();
            sr.Close();

            //賦值給NodeList
            PlayerStatus.m_Instance.m_LeaveChapterIDList.AddRange(leaveChapterIDTmp);
        }
    }
    #endregion

    #region 試煉資料
    #region 章節
    /// <summary>
    /// 存儲章節試煉作數進度資料
    /// </summary>
    public static void SaveChapterScheduleData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        // Chapter trial progress and the stage trial progress below are saved to separate files
        // with their own node types, so either can be loaded without the other.
        string savePath = Application.persistentDataPath + "/SaveData/ChapterSchedule.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_ChapterScheduleNodeList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取存檔進度試煉次數資料
    /// </summary>
    public static void LoadChapterScheduleData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/ChapterSchedule.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            // Nodes are appended as stored, in file order, with no merge against entries the list
            // already holds.
            ChapterScheduleNode[] chapterScheduleNodeTmp = jsonReader.Deserialize<ChapterScheduleNode[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_ChapterScheduleNodeList.AddRange(chapterScheduleNodeTmp);
        }
    }
    #endregion

    #region 關卡
    /// <summary>
    /// 存儲關卡試煉作數進度資料
    /// </summary>
    public static void SaveStageScheduleData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        string savePath = Application.persistentDataPath + "/SaveData/StageSchedule.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_StageScheduleNodeList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取存檔進度試煉次數資料
    /// </summary>
    public static void LoadStageScheduleData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/StageSchedule.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            // Stage progress loads into m_StageScheduleNodeList independently of chapter progress,
            // so either file may be missing.
            StageScheduleNode[] stageScheduleNodeTmp = jsonReader.Deserialize<StageScheduleNode[]>();
            sr.Close();

            //賦值給NodeList
            PlayerStatus.m_Instance.m_StageScheduleNodeList.AddRange(stageScheduleNodeTmp);
        }
    }
    #endregion
    #endregion

    #region 地圖與建築資料
    /// <summary>
    /// 存存地圖與建築物資料
    /// </summary>
    public static void SaveBuildingData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        // BuildingDataNode entries go to BuildingData.SD. The load below expects the same element
        // type, so files written before any change to that node's fields must still parse as that
        // type.
        string savePath = Application.persistentDataPath + "/SaveData/BuildingData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_BuildingDataList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取地圖物件資料(建築物或npc)
    /// </summary>
    public static void LoadBuildingData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/BuildingData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            BuildingDataNode[] buildNodeTmp = jsonReader.Deserialize<BuildingDataNode[]>();
            sr.Close();

            //賦值給NodeList
            PlayerStatus.m_Instance.m_BuildingDataList.AddRange(buildNodeTmp);
        }
    }
    #endregion

    #region 角色資料
    /// <summary>
    /// 存儲角色資料
    /// </summary>
    public static void SaveCharacterData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        // Character records go to CharacterData.SD, separate from the selected character ID, which
        // SaveBasisData keeps in PlayerPrefs.
        string savePath = Application.persistentDataPath + "/SaveData/CharacterData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_CharList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取角色資料
    /// </summary>
    public static void LoadCharacterData()
    {
        // Before the first SaveCharacterData there is no file, and m_CharList keeps whatever it
        // already held.
        string savePath = Application.persistentDataPath + "/SaveData/CharacterData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            CharacterBaseNode[] charNodeTmp = jsonReader.Deserialize<CharacterBaseNode[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_CharList.AddRange(charNodeTmp);
        }
    }

    /// <summary>
    /// 存儲角色圖鑑資料
    /// </summary>
    public static void SaveIllustrationsData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        // Illustration records are saved apart from the NewIllustrations counter, which is kept in
        // PlayerPrefs.
        string savePath = Application.persistentDataPath + "/SaveData/IllustrationsData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_IllustrationsList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取角色圖鑑資料
    /// </summary>
    public static void LoadIllustrationsData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/IllustrationsData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            IllustrationsDataNode[] charNodeTmp = jsonReader.Deserialize<IllustrationsDataNode[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_IllustrationsList.AddRange(charNodeTmp);
        }
    }
    #endregion

    #region 劇情事件資料
    /// <summary>
    /// 存儲劇情事件紀錄資料
    /// </summary>
    public static void SaveMovieEventData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        // Story event IDs are strings, so this file holds a JSON string array.
        string savePath = Application.persistentDataPath + "/SaveData/MovieEventData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_MovieEventIDList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取劇情事件紀錄資料
    /// </summary>
    public static void LoadMovieEventData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/MovieEventData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            // Read as string[] to match the string IDs written by SaveMovieEventData.
            string[] eventIDTmp = jsonReader.Deserialize<string[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_MovieEventIDList.AddRange(eventIDTmp);
        }
    }
    #endregion

    #region 成就資料
    /// <summary>
    /// 存儲成就紀錄資料
    /// </summary>
    public static void SaveAchievementData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        // Achievement records in this file are separate from the uploaded achievement IDs, which
        // live in PlayerPrefs under GoogleAchievement.
        string savePath = Application.persistentDataPath + "/SaveData/AchievementData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_AchievementList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取成就紀錄資料
    /// </summary>
    public static void LoadAchievementData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/AchievementData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            AchievementNode[] achieveTmp = jsonReader.Deserialize<AchievementNode[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_AchievementList.AddRange(achieveTmp);
        }
    }
    #endregion

    #region 雲建資料
    /// <summary>
    /// 存儲雲建資料
    /// </summary>
    public static void SaveMapBuildCloudData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        // The MapBuildCloudNode list is stored apart from the OpenCloud integer kept in
        // PlayerPrefs.
        string savePath = Application.persistentDataPath + "/SaveData/MapBuildCloudData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_MapBuildCloudList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取雲建資料
    /// </summary>
    public static void LoadMapBuildCloudData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/MapBuildCloudData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            MapBuildCloudNode[] mapBuildCloudTmp = jsonReader.Deserialize<MapBuildCloudNode[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_MapBuildCloudList.AddRange(mapBuildCloudTmp);
        }
    }
    #endregion

    #region 貓之眠
    /// <summary>
    /// 保存貓之眠資料
    /// </summary>
    public static void SaveCatData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        string savePath = Application.persistentDataPath + "/SaveData/CatData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_CatList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取貓之眠資料
    /// </summary>
    public static void LoadCatData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/CatData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            // The cat file holds a plain int array.
            int[] achieveTmp = jsonReader.Deserialize<int[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_CatList.AddRange(achieveTmp);
        }
    }
    #endregion
    #region NPC對話資料
    /// <summary>
    /// 存儲對話紀錄資料
    /// </summary>
    public static void SaveNPCTalkData()
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        string savePath = Application.persistentDataPath + "/SaveData/NPCTalkData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        jw.Write(PlayerStatus.m_Instance.m_NPCTalkList);
        jw.TextWriter.Close();
    }

    /// <summary>
    /// 讀取對話紀錄資料
    /// </summary>
    public static void LoadNPCTalkData()
    {
        string savePath = Application.persistentDataPath + "/SaveData/NPCTalkData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            NPCTalkNode[] talksTmp = jsonReader.Deserialize<NPCTalkNode[]>();
            sr.Close();

            PlayerStatus.m_Instance.m_NPCTalkList.AddRange(talksTmp);
        }
    }
    #endregion

    #region 可互動物件
    #region 強制清除

    /// <summary>
    /// Deletes the stored interactive-object file, so the next load passes null to the
    /// InteractiveManager. It ignores test mode and does nothing when the file is already gone.
    /// </summary>
    public static void ClearInteractiveData()
    {
        var savePath = Application.persistentDataPath + "/SaveData/InteractiveData.SD";
        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    #endregion

    #region 讀取
    /// <summary>
    /// 讀取可互動物件的資料
    /// </summary>
    public static void LoadInteractiveData()
    {
        // GetInteractiveData returns null when no file exists, so on a fresh save
        // SetInteractiveDatas receives null rather than an empty array.
        MonoSingletonA<InteractiveManager>.Inst.SetInteractiveDatas(GetInteractiveData());
    }

    /// <summary>
    /// 獲取儲存的可互動物件資料
    /// </summary>
    /// <returns></returns>
    private static InteractiveObject[] GetInteractiveData()
    {
        // Shared by loading and by the merge in SaveInteractiveDataByDifferentData, which needs
        // the stored objects without pushing them to the manager.
        var savePath = Application.persistentDataPath + "/SaveData/InteractiveData.SD";
        if (File.Exists(savePath))
        {
            StreamReader sr = new StreamReader(savePath);
            JsonReader jsonReader = new JsonReader(sr);

            // Returns the parsed array as is, which is empty when the file holds an empty JSON
            // array.
            var result = jsonReader.Deserialize<InteractiveObject[]>();
            sr.Close();
            return result;
        }
        // Null, not an empty array, signals that nothing has been saved yet.
        return null;
    }
    #endregion

    #region 儲存
    /// <summary>
    /// Merges newly triggered objects into the stored set by Id and rewrites the file. A null or
    /// empty list writes nothing.
    /// </summary>
    public static void SaveInteractiveDataByDifferentData(List<InteractiveObject> changedTriggeredObjs)
    {
        //測試
        if (PlayerStatus.m_Instance.m_bTest)
        {
            return;
        }

        if (changedTriggeredObjs == null || changedTriggeredObjs.Count <= 0)
        {
            return;
        }

        // The stored file is reread on each call rather than cached, so the merge starts from what
        // is currently on disk.
        var all_ints_obj = GetInteractiveData();


        // Copied into a list so new objects can be appended before saving.
        var allInteractiveObjs = new List<InteractiveObject>();
        if (all_ints_obj != null && all_ints_obj.Length > 0)
        {
            for (int i = 0; i < all_ints_obj.Length; i++)
            {
                allInteractiveObjs.Add(all_ints_obj[i]);
            }
        }

        // 找出差異
        for (int i = 0; i < changedTriggeredObjs.Count; i++)
        {
            var changedItem = changedTriggeredObjs[i];

            // An object counts as new only when no stored or already-added entry has its Id.
            var isDifferent = true;

            for (int j = 0; j < allInteractiveObjs.Count; j++)
            {
                var item = allInteractiveObjs[j];
                // A match keeps the stored entry and drops the changed one, so the saved state for
                // a known Id is not updated here. Example: with stored Ids 1 and 2 and changed Ids
                // 2 and 3, the result is stored 1, stored 2 and changed 3.
                if (item.Id == changedItem.Id)
                {
                    isDifferent = false;
                    break;
                }
            }
            if (isDifferent)
            {
                // Adding inside the loop means a later changed object with the same Id is matched
                // against this one and skipped, so the first occurrence wins.
                allInteractiveObjs.Add(changedItem);
            }
        }

        // The test-mode guard above also covers this write, since SaveInteractiveData has no guard
        // of its own.
        SaveInteractiveData(allInteractiveObjs);
    }

    /// <summary>
    /// Writes the given list as the whole stored interactive-object set. Unlike the other saves it
    /// has no test-mode check, so direct callers write even in test mode.
    /// </summary>
    public static void SaveInteractiveData(List<InteractiveObject> allInteractiveObjs)
    {
        string savePath = Application.persistentDataPath + "/SaveData/InteractiveData.SD";

        // 檢查是否有資料夾, 沒有就自己建一個
        string directoryStr = Application.persistentDataPath + "/SaveData";
        if (!Directory.Exists(directoryStr))
        {
            Directory.CreateDirectory(directoryStr);
            Debug.LogWarning("建立資料夾 : " + directoryStr);
        }

        JsonWriter jw = new JsonWriter(savePath);
        // When called from the merge, stored entries come first in the file, followed by the newly
        // added ones.
        jw.Write(allInteractiveObjs);
        jw.TextWriter.Close();
    }

    #endregion

    #endregion
}
