/*
 * Pulls a player's save from the server through a chain of asynchronous LoginManager requests,
 * where each callback loads one section into local state and then issues the next request.
 * LoadServerData starts the chain, and only a failed actor login ends it early. After the NPC talk
 * section arrives, the loaded sections are written to local storage through CSaveLoadData, the
 * PlayerPrefs "Save" key is set to 1, and LoadServerFinish is raised. Most loaders write into
 * PlayerStatus.m_Instance; a few clear their target list first, while the rest append to whatever
 * is already there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.SharedLibrary;

public static class SSaveLoadData
{
    /// <summary>
    /// Raised once per chain: with the login failure code if actor login fails, or with the NPC
    /// talk result's code once every section has loaded and been saved locally. Subscribers must be
    /// attached before LoadServerData is called, because nothing is returned directly.
    /// </summary>
    public static Action<OBRERIX.CW.SharedLibrary.Result.ReaultCode> LoadServerFinish;

    /// <summary>
    /// Only sends the first request and returns at once. The rest of the loading happens in the
    /// callbacks below, each of which names the next request, so the order of sections is fixed by
    /// this chain.
    /// </summary>
    public static void LoadServerData()
    {
        DataSingleton<LoginManager>.Inst.ActorLogin(OnActorLoginResult);
    }

    private static void OnActorLoginResult(OBRERIX.CW.SharedLibrary.ActorLoginResult result)
    {
        // The chain stops here only if login fails. The later callbacks load whatever their result
        // carries without checking its result code.
        if (result.ResultValue != OBRERIX.CW.SharedLibrary.Result.ReaultCode.Success)
        {
            Debug.Log(string.Format("Server讀檔失敗(result={0})", result.GetType()));
            // On failure, LoadServerFinish is the only signal, and no local save is written, so
            // earlier local data stays as it was.
            if (LoadServerFinish != null) LoadServerFinish(result.ResultValue);
        }
        else
        {
            //Server讀檔成功就讀取資料到local端
            LoadPlayerData(result.PlayerData);      //Player資料讀取

            // The next request is issued from inside this callback, not in parallel. A section is
            // requested only after the previous section has been applied.
            DataSingleton<LoginManager>.Inst.LoadCharacter(OnLoadCharacterResult);
        }
    }

    private static void OnLoadCharacterResult(OBRERIX.CW.SharedLibrary.LoadCharacterResult result)
    {
        LoadCharacterData(result.CharacterDataList);      //角色資料讀取

        DataSingleton<LoginManager>.Inst.LoadBackpack(OnLoadBackpackResult);
    }

    private static void OnLoadBackpackResult(OBRERIX.CW.SharedLibrary.LoadBackpackResult result)
    {
        LoadBackpack(result.Backpack);      //背包資料讀取

        DataSingleton<LoginManager>.Inst.LoadEquipBackpack(OnLoadEquipBackpackResult);
    }

    private static void OnLoadEquipBackpackResult(OBRERIX.CW.SharedLibrary.LoadEquipBackpackResult result)
    {
        LoadEquipBackpack(result.EquipBackpack);      //背包資料讀取

        DataSingleton<LoginManager>.Inst.LoadInteractiveObject(OnLoadInteractiveObjectResult);
    }

    private static void OnLoadInteractiveObjectResult(OBRERIX.CW.SharedLibrary.LoadInteractiveObjectResult result)
    {
        // InteractiveManager keeps these objects, and its getAllSaverData output is what gets
        // written locally at the end of the chain.
        LoadInteractiveObjects(result.InteractiveObjects);      //可互動物件狀態資料讀取

        DataSingleton<LoginManager>.Inst.LoadLastChapter(OnLoadLastChapterResult);
    }

    private static void OnLoadLastChapterResult(OBRERIX.CW.SharedLibrary.LoadLastChapterResult result)
    {
        LoadLastChapter(result.LastChapterList);  //上次結束的章節ID

        DataSingleton<LoginManager>.Inst.LoadChapter(OnLoadChapterResult);
    }

    private static void OnLoadChapterResult(OBRERIX.CW.SharedLibrary.LoadChapterResult result)
    {
        LoadChapterSchedule(result.ChapterScheduleList);  //章節進度資料讀取

        DataSingleton<LoginManager>.Inst.LoadStageSchedule(OnLoadStageScheduleResult);
    }

    private static void OnLoadStageScheduleResult(OBRERIX.CW.SharedLibrary.LoadStageScheduleResult result)
    {
        LoadStageSchedule(result.StageScheduleList);  //關卡進度資料讀取

        DataSingleton<LoginManager>.Inst.LoadBuilding(OnLoadBuildingResult);
    }

    private static void OnLoadBuildingResult(OBRERIX.CW.SharedLibrary.LoadBuildingResult result)
    {
        LoadBuilding(result.BuildingList);  //建築狀態資料讀取

        DataSingleton<LoginManager>.Inst.LoadIllustration(OnLoadIllustrationResult);
    }

    private static void OnLoadIllustrationResult(OBRERIX.CW.SharedLibrary.LoadIllustrationResult result)
    {
        LoadIllustratiron(result.IllustrationList);  //圖鑑狀態資料讀取

        DataSingleton<LoginManager>.Inst.LoadTutorial(OnLoadTutorialResult);
    }

    private static void OnLoadTutorialResult(OBRERIX.CW.SharedLibrary.LoadTutorialResult result)
    {
        // Tutorial values go straight into PlayerPrefs here, which is why no CSaveLoadData call
        // for them follows below.
        LoadTutorial(result.TutorialList);  //新手引導資料讀取

        DataSingleton<LoginManager>.Inst.LoadMovieEvent(OnLoadMovieEventResult);
    }

    private static void OnLoadMovieEventResult(OBRERIX.CW.SharedLibrary.LoadMovieEventResult result)
    {
        LoadMovieEvent(result.MovieEventIDList);            //影片事件資料讀取

        DataSingleton<LoginManager>.Inst.LoadMapBuildCloud(OnLoadMapBuildCloudResult);
    }

    private static void OnLoadMapBuildCloudResult(OBRERIX.CW.SharedLibrary.LoadMapBuildCloudResult result)
    {
        LoadMapBuildCloudData(result.MapBuildCloud);        //地圖建築迷霧資料讀取

        DataSingleton<LoginManager>.Inst.LoadAchievement(OnLoadAchievementResult);
    }

    private static void OnLoadAchievementResult(OBRERIX.CW.SharedLibrary.LoadAchievementResult result)
    {
        LoadAchievementData(result.Achievement);           //成就資料讀取

        DataSingleton<LoginManager>.Inst.LoadCat(OnLoadCatResult);
    }

    private static void OnLoadCatResult(OBRERIX.CW.SharedLibrary.LoadCatResult result)
    {
        LoadCat(result.Cat);           //貓資料讀取

        DataSingleton<LoginManager>.Inst.LoadNpcTalk(OnLoadNpcTalkResult);
    }

    private static void OnLoadNpcTalkResult(OBRERIX.CW.SharedLibrary.LoadNpcTalkResult result)
    {
        LoadNpcTalk(result.NpcTalk);           //npc對話資料讀取

        // Local writes begin only after all sections have loaded, so a chain that stops at login
        // never overwrites the local save with partial data.
        CSaveLoadData.SaveBasisData();          //Player資料存取

        CSaveLoadData.SaveBackpackData();       //背包資料存取

        CSaveLoadData.SaveEquippackData();      //背包資料存取

        CSaveLoadData.SaveLeaveChapterIDData();           //離開章節ID資料存取

        CSaveLoadData.SaveChapterScheduleData();          //章節進度資料存取

        CSaveLoadData.SaveStageScheduleData();            //關卡進度資料存取

        CSaveLoadData.SaveBuildingData();                 //建築狀態資料存取

        CSaveLoadData.SaveCharacterData();                //角色狀態資料存取

        CSaveLoadData.SaveIllustrationsData();            //圖鑑狀態資料存取

        CSaveLoadData.SaveMovieEventData();               //影片事件資料存取

        CSaveLoadData.SaveMapBuildCloudData();            //地圖建築迷霧資料存取

        CSaveLoadData.SaveAchievementData();              //成就資料存取

        CSaveLoadData.SaveCatData();                      //貓資料存取

        CSaveLoadData.SaveNPCTalkData();                  //npc對話資料存取

        // Reads back from InteractiveManager the objects that LoadInteractiveObjects handed to it
        // earlier in the chain.
        CSaveLoadData.SaveInteractiveData(MonoSingletonA<InteractiveManager>.Inst.getAllSaverData());   //可互動物件狀態資料存取

        // Set only after all of the writes above. PlayerPrefs.Save then flushes the pending
        // PlayerPrefs changes to disk, including the tutorial keys and the "Newbie" key.
        PlayerPrefs.SetInt("Save", 1);

        PlayerPrefs.Save();

        // Reports the NPC talk result's code, which is the last response in the chain.
        if (LoadServerFinish != null) LoadServerFinish(result.ResultValue);
    }

    #region 讀取Player資料
    /// <summary>
    /// A null result leaves every PlayerStatus field unchanged. Otherwise the fields below are
    /// overwritten, except money.
    /// </summary>
    private static void LoadPlayerData(OBRERIX.CW.SharedLibrary.PlayerData data)
    {
        if (data == null)
            return;

        // Builds the character ID by prefixing "C00" to the number. For example, UseCharacterId 5
        // gives "C005", and 12 gives "C0012". This matches the prefix used for character nodes in
        // LoadCharacterData.
        PlayerStatus.m_Instance.m_strUseCharID = string.Format("C00{0}", data.UseCharacterId);
        // Money goes through AddMoney rather than being assigned, so the outcome depends on the
        // balance PlayerStatus already holds. The other fields are plain overwrites.
        PlayerStatus.m_Instance.AddMoney(data.Money);
        PlayerStatus.m_Instance.m_iTotalMoney = data.TotalMoney;
        PlayerStatus.m_Instance.m_iIceCicada = data.IceCicada;
        PlayerStatus.m_Instance.m_iUISkillType = data.UISkillType;
        PlayerStatus.m_Instance.m_iUIWeaponType = data.UIWeaponType;
        PlayerStatus.m_Instance.m_iNewIllustrations = data.NewIllustrations;
        PlayerStatus.m_Instance.m_iMaxCombo = data.MaxCombo;
        PlayerStatus.m_Instance.m_iTowerLv = data.TowerLv;
        PlayerStatus.m_Instance.m_iOpenZoneID = data.OpenZoneId;
        PlayerStatus.m_Instance.m_iMapBuildingID = data.MapBuildingID;
        PlayerStatus.m_Instance.m_iTowerStatus = data.TowerStatus;
        PlayerStatus.m_Instance.m_iNothingnessStatus = data.NothingnessStatus;
        PlayerStatus.m_Instance.m_iShuttle = data.Shuttle;
        PlayerStatus.m_Instance.m_iStagePassCount = data.StagePassCount;
        PlayerStatus.m_Instance.m_strGetCharTip = data.GetCharTip;

        // LoadTutorial can later overwrite this same PlayerPrefs key if the server sends a STRING
        // tutorial pair with the key "Newbie".
        PlayerPrefs.SetString("Newbie", data.Newbie);
    }
    #endregion

    #region 讀取角色資料
    /// <summary>
    /// Rebuilds the character list from the server. A null list returns before the Clear, so the
    /// old characters stay; an empty list clears them all.
    /// </summary>
    private static void LoadCharacterData(List<OBRERIX.CW.SharedLibrary.CharacterData> characterDataList)
    {
        if (characterDataList == null)
        {
            return;
        }
        PlayerStatus.m_Instance.m_CharList.Clear();

        foreach (CharacterData i in characterDataList)
        {
            CharacterBaseNode tmpData = new CharacterBaseNode();
            // Uses the same "C00" prefix as m_strUseCharID, so the selected character ID can match
            // an entry in m_CharList.
            tmpData.m_strCharID = "C00" + i.CharacterNumber;
            tmpData.m_iExp = i.Exp;

            // The level is not read from the server. It is computed from the character ID and
            // stored experience by Game.LevelData.CheckLevel, with 1 passed as the second
            // argument.
            tmpData.m_iLevel = Game.LevelData.CheckLevel(tmpData.m_strCharID, 1, tmpData.m_iExp);

            tmpData.m_iWeaponGrade = i.WeaponGrade;
            tmpData.m_iWeaponLevel = i.WeaponLevel;
            tmpData.m_iEquipSlot1 = i.EquipSlot1;
            tmpData.m_iEquipSlot2 = i.EquipSlot2;
            tmpData.m_iEquipSlot3 = i.EquipSlot3;
            tmpData.m_iEquipSlot4 = i.EquipSlot4;
            tmpData.m_iBattleItem1 = i.EquipItem1;
            tmpData.m_iBattleItem2 = i.EquipItem2;
            tmpData.m_iAddHp = i.AddHp;
            tmpData.m_iAddMp = i.AddMp;
            tmpData.m_iAddAtk = i.AddAtk;
            tmpData.m_iAddMAtk = i.AddMAtk;
            tmpData.m_iAddDef = i.AddDef;
            tmpData.m_iAddMDef = i.AddMDef;
            tmpData.m_fAddCritRate = i.AddCritRate;
            tmpData.m_bEquipOpen3 = i.EquipOpen3;
            tmpData.m_bEquipOpen4 = i.EquipOpen4;
            tmpData.m_bCanUnreal = i.CanUnreal;
            tmpData.m_bAllSkillMax = i.AllSkillMax;

            // When SkillList is null, m_SkillList keeps whatever a new CharacterBaseNode starts
            // with.
            if (i.SkillList != null)
            {
                List<PlayerSkillNode> skillData = new List<PlayerSkillNode>();

                foreach (SkillData j in i.SkillList)
                {
                    if (j == null)
                        continue;
                    PlayerSkillNode tmpSkill = new PlayerSkillNode();
                    tmpSkill.m_iSkillID = j.SkillId;
                    tmpSkill.m_iLevel = j.SkillLevel;
                    skillData.Add(tmpSkill);
                    // Called for each loaded skill while the node is still being filled in, before
                    // it is added to m_CharList.
                    PlayerStatus.m_Instance.UpdateCharacterActionFlag(tmpData, j.SkillId);
                }
                tmpData.m_SkillList = skillData;
            }

            PlayerStatus.m_Instance.m_CharList.Add(tmpData);
        }
    }
    #endregion

    #region 讀取背包資料
    /// <summary>
    /// Replaces the backpack list. Entries that are null, or whose ID has no match in
    /// Game.ItemData, are dropped, so the local list can be shorter than the server list.
    /// </summary>
    private static void LoadBackpack(List<OBRERIX.CW.SharedLibrary.ItemData> backpack)
    {
        if (backpack == null)
            return;

        PlayerStatus.m_Instance.m_BackpackList.Clear();

        foreach (ItemData item in backpack)
        {
            if (item == null)
                continue;
            var tmpData = new BackpackNode();
            tmpData.m_ItemDataNode = Game.ItemData.GetItemDataNode(item.Id);

            if (tmpData.m_ItemDataNode == null)
            {
                // The unknown item is logged and skipped instead of being added with a null
                // m_ItemDataNode.
                Debug.LogError(string.Format("找不道道具資料(ID={0})", item.Id));
                continue;
            }
            tmpData.m_iIncreaseHP = item.IncreaseHP;
            tmpData.m_iIncreaseMP = item.IncreaseMP;
            tmpData.m_iIncreaseDef = item.IncreaseDef;
            tmpData.m_iIncreaseMDef = item.IncreaseMDef;
            tmpData.m_iAmount = item.Count;
            PlayerStatus.m_Instance.m_BackpackList.Add(tmpData);
        }
    }
    #endregion

    #region 讀取背包資料
    /// <summary>
    /// Same rules as LoadBackpack, applied to m_EquippackList: clear on a non-null list, then skip
    /// null entries and IDs that are not in Game.ItemData.
    /// </summary>
    private static void LoadEquipBackpack(List<OBRERIX.CW.SharedLibrary.ItemData> backpack)
    {
        if (backpack == null)
            return;

        PlayerStatus.m_Instance.m_EquippackList.Clear();
        foreach (ItemData item in backpack)
        {
            if (item == null)
                continue;

            var tmpData = new BackpackNode();

            tmpData.m_ItemDataNode = Game.ItemData.GetItemDataNode(item.Id);

            if (tmpData.m_ItemDataNode == null)
            {
                Debug.LogError(string.Format("找不道道具資料(ID={0})", item.Id));
                continue;
            }

            tmpData.m_iIncreaseHP = item.IncreaseHP;
            tmpData.m_iIncreaseMP = item.IncreaseMP;
            tmpData.m_iIncreaseDef = item.IncreaseDef;
            tmpData.m_iIncreaseMDef = item.IncreaseMDef;
            tmpData.m_iAmount = item.Count;
            PlayerStatus.m_Instance.m_EquippackList.Add(tmpData);
        }
    }
    #endregion

    #region 讀取可互動物件狀態資料
    private static void LoadInteractiveObjects(List<OBRERIX.CW.SharedLibrary.InteractiveObject> interactiveObjects)
    {
        if (interactiveObjects == null)
            return;
        // The list is handed over as received; no filtering happens here.
        MonoSingletonA<InteractiveManager>.Inst.SetInteractiveDatas(interactiveObjects);

    }
    #endregion

    #region 讀取上次離開章節
    /// <summary>
    /// Only the dictionary values, the chapter IDs, are kept; the keys are discarded. The resulting
    /// order follows Dictionary enumeration, which does not promise any particular order.
    /// </summary>
    private static void LoadLastChapter(Dictionary<string,int> dataList)
    {
        if (dataList == null)
            return;

        PlayerStatus.m_Instance.m_LeaveChapterIDList.Clear();
        foreach (KeyValuePair<string,int> ChapterId in dataList)
        {
            PlayerStatus.m_Instance.m_LeaveChapterIDList.Add(ChapterId.Value);
        }
    }
    #endregion

    #region 讀取章節進度狀態
    /// <summary>
    /// Appends without clearing. Entries whose ChapterId has no node in Game.ChapterData are
    /// skipped without a log, and PlayerStatus.AddChapterScheduleNode builds the stored entry.
    /// </summary>
    private static void LoadChapterSchedule(List<OBRERIX.CW.SharedLibrary.ChapterSchedule> list)
    {
        if (list == null)
            return;

        foreach (ChapterSchedule j in list)
        {
            if (j == null)
                continue;

            // A linear search over the chapter table for each entry; the first node with a
            // matching m_iID is used.
            ChapterDataNode tmpData = Game.ChapterData.m_ChapterDataNodeList.Find(x => x.m_iID == j.ChapterId);

            if (tmpData == null)
                continue;
            PlayerStatus.m_Instance.AddChapterScheduleNode(tmpData, j.IsPass, j.ReceivedReward1, j.ReceivedReward2, j.ReceivedReward3);
        }
    }
    #endregion

    #region 讀取關卡進度狀態
    /// <summary>
    /// Appends a new StageScheduleNode for each server entry whose StageId exists in
    /// Game.StageData. Nothing is cleared first, so the list has to start empty to mirror the
    /// server.
    /// </summary>
    private static void LoadStageSchedule(List<OBRERIX.CW.SharedLibrary.StageSchedule> list)
    {
        if (list == null)
            return;

        foreach (StageSchedule j in list)
        {
            if (j == null)
                continue;

            // Checked inside the loop, so when the stage table is null, every entry is skipped one
            // by one and no stage progress loads.
            if (Game.StageData.m_StageDataNodeList == null)
                continue;

            StageDataNode tmpData = Game.StageData.m_StageDataNodeList.Find(x => x.m_iStageID == j.StageId);

            if (tmpData == null)
                continue;

            StageScheduleNode tmpStageSchedule = new StageScheduleNode();
            tmpStageSchedule.m_iStageID = j.StageId;
            tmpStageSchedule.m_iStageType = j.StageType;
            tmpStageSchedule.m_fSchedule = j.Schedule;

            if (j.ScheduleList != null)
            {
                // Checkpoint entries are copied in server order into the node's
                // m_ScheduleNodeList.
                foreach (Schedule _Schedule in j.ScheduleList)
                {
                    ScheduleNode tmpScheduleNode = new ScheduleNode();
                    tmpScheduleNode.m_iIndex = _Schedule.Index;
                    tmpScheduleNode.m_bCheckPoint = _Schedule.CheckPoint;
                    tmpStageSchedule.m_ScheduleNodeList.Add(tmpScheduleNode);
                }
            }

            tmpStageSchedule.m_bBoss = j.Boss;
            tmpStageSchedule.m_bPass = j.Pass;
            tmpStageSchedule.m_iBossID = j.BossID;
            tmpStageSchedule.m_iTreasureBoxID1 = j.TreasureBoxId1;
            tmpStageSchedule.m_iAmount1 = j.Amount1;
            tmpStageSchedule.m_iTreasureBoxID2 = j.TreasureBoxId2;
            tmpStageSchedule.m_iAmount2 = j.Amount2;
            tmpStageSchedule.m_iTreasureBoxID3 = j.TreasureBoxId3;
            tmpStageSchedule.m_iAmount3 = j.Amount3;
            PlayerStatus.m_Instance.m_StageScheduleNodeList.Add(tmpStageSchedule);
        }
    }
    #endregion

    #region 讀取建築狀態資料
    /// <summary>
    /// Appends without clearing. Type and name do not come from the server; they are copied from
    /// the building group table, so IDs missing from that table are skipped.
    /// </summary>
    private static void LoadBuilding(List<OBRERIX.CW.SharedLibrary.BuildingData> list)
    {
        if (list == null)
            return;

        foreach (OBRERIX.CW.SharedLibrary.BuildingData i in list)
        {
            if (i == null)
                continue;

            BuildingGroupNode tmpData = Game.BuildingData.GetBuildingGroupNode(i.Id);

            if (tmpData == null)
                continue;

            BuildingDataNode data = new BuildingDataNode();

            data.m_iID = i.Id;
            data.m_iLv = i.Level;
            data.m_bOpen = i.IsOpen;
            data.m_bBuild = i.Build;

            data.m_iType = tmpData.m_iType;
            data.m_strName = tmpData.m_strName;

            PlayerStatus.m_Instance.m_BuildingDataList.Add(data);
        }
    }
    #endregion

    #region 讀取圖鑑狀態資料
    /// <summary>
    /// With a null list, the player list is assigned the same List object as the illustration
    /// table, so later changes through either reference show in both. With a non-null list, entries
    /// are appended to the existing player list.
    /// </summary>
    private static void LoadIllustratiron(List<OBRERIX.CW.SharedLibrary.IllustrationData> list)
    {
        if (list == null)
        {
            PlayerStatus.m_Instance.m_IllustrationsList = Game.IllustrationsData.m_IllustrationsDataNodeList;
        }
        else
        {

            foreach (IllustrationData i in list)
            {
                if (i == null)
                    continue;

                IllustrationsDataNode data = new IllustrationsDataNode();
                data.m_iID = i.Id;
                data.m_strLevelName = i.LevelName;
                data.m_bEncounter = i.Encounter;
                data.m_bOpen = i.Open;
                PlayerStatus.m_Instance.m_IllustrationsList.Add(data);
            }
        }
    }
    #endregion

    #region 讀取新手引導資料
    /// <summary>
    /// Writes each tutorial pair into PlayerPrefs under its own key. Pairs whose ValueType is none
    /// of INT, Bool or STRING are ignored.
    /// </summary>
    private static void LoadTutorial(List<OBRERIX.CW.SharedLibrary.TutorialPair> list)
    {
        if (list == null)
            return;

        foreach (TutorialPair j in list)
        {
            if (j == null)
                continue;

            // INT and Bool values (a finished tutorial is uploaded as Bool "1") are stored as ints with
            // Convert.ToInt32, which throws on text that is not a number and stops the chain.
            if (j.ValueType == TutorialPair.DataType.INT || j.ValueType == TutorialPair.DataType.Bool)
            {
                PlayerPrefs.SetInt(j.Key, System.Convert.ToInt32(j.Value));
                continue;
            }
            if (j.ValueType == TutorialPair.DataType.STRING)
            {
                PlayerPrefs.SetString(j.Key, j.Value);

                // A "Newbie" pair is also copied to m_strPlayNewbie, in addition to the
                // PlayerPrefs key that LoadPlayerData set earlier.
                if (j.Key == "Newbie")
                    PlayerStatus.m_Instance.m_strPlayNewbie = j.Value;
            }

        }
    }
    #endregion

    #region 讀取影片事件資料
    private static void LoadMovieEvent(List<OBRERIX.CW.SharedLibrary.MovieEventData> data)
    {
        // An empty list is handled the same way as a null one; nothing is appended in either case.
        if (data == null || data.Count == 0)
            return;

        foreach (MovieEventData j in data)
        {
            if (j == null)
                continue;

            // Only the event IDs are kept, and they are appended in server order.
            PlayerStatus.m_Instance.m_MovieEventIDList.Add(j.MovieEventId);
        }
    }
    #endregion

    #region 迷霧地圖資料讀進來
    /// <summary>
    /// Each non-null entry becomes a MapBuildCloudNode holding its index and status, appended in
    /// server order.
    /// </summary>
    private static void LoadMapBuildCloudData(List<OBRERIX.CW.SharedLibrary.MapBuildCloudData> data)
    {
        if (data == null || data.Count == 0)
            return;
        foreach (MapBuildCloudData j in data)
        {
            if (j == null)
                continue;
            MapBuildCloudNode tmpCloudNode = new MapBuildCloudNode();
            tmpCloudNode.m_bStatus = j.Status;
            tmpCloudNode.m_iIndex = j.Index;
            PlayerStatus.m_Instance.m_MapBuildCloudList.Add(tmpCloudNode);
        }
    }

    #endregion

    #region 成就資料讀取
    /// <summary>
    /// Groups achievement items by page. Pages that are null or have no items are skipped.
    /// </summary>
    private static void LoadAchievementData(List<OBRERIX.CW.SharedLibrary.AchievementPage> data)
    {
        if (data == null || data.Count == 0)
            return;

        foreach (AchievementPage j in data)
        {
            if (j == null || j.DataList == null || j.DataList.Count == 0)
                continue;

            // Reuses a page node already in m_AchievementList when its page number matches, so
            // items from the server are added after that page's existing items.
            AchievementNode tmpAchievementNode = PlayerStatus.m_Instance.m_AchievementList.Find(x => x.m_iPage == j.Page);
            if (tmpAchievementNode == null)
            {
                tmpAchievementNode = new AchievementNode();
                tmpAchievementNode.m_iPage = j.Page;
            }

            // Guards against a page node whose item list was never created before items are added
            // to it.
            if (tmpAchievementNode.m_AchievementItemList == null)
                tmpAchievementNode.m_AchievementItemList = new List<AchievementItemNode>();
            foreach (AchievementData k in j.DataList)
            {
                AchievementItemNode tmpAchievementItemNode = new AchievementItemNode();
                tmpAchievementItemNode.m_iID = k.Id;
                tmpAchievementItemNode.m_strImageID = k.ImageId;
                tmpAchievementItemNode.m_strItemIcon = k.ItemIcon;
                tmpAchievementItemNode.m_bShow = k.Show;
                tmpAchievementItemNode.m_bReached = k.Reached;
                tmpAchievementItemNode.m_bReward = k.Reward;
                tmpAchievementNode.m_AchievementItemList.Add(tmpAchievementItemNode);
            }
            PlayerStatus.m_Instance.m_AchievementList.Add(tmpAchievementNode);
        }
    }
    #endregion

    #region 貓資料讀取
    /// <summary>
    /// Appends the cat IDs in server order; an empty list leaves m_CatList untouched.
    /// </summary>
    private static void LoadCat(List<int> data)
    {
        if (data == null || data.Count == 0)
            return;
        foreach (int s in data)
        {
            PlayerStatus.m_Instance.m_CatList.Add(s);
        }
    }
    #endregion

    #region NPC對話資料讀取
    /// <summary>
    /// The server's ID is stored as m_strIndex, together with the First flag, in one NPCTalkNode
    /// for each entry.
    /// </summary>
    private static void LoadNpcTalk(List<OBRERIX.CW.SharedLibrary.NpcTalkData> data)
    {
        if (data == null || data.Count == 0)
            return;
        foreach (NpcTalkData i in data)
        {
            NPCTalkNode npcTalkDate = new NPCTalkNode();
            
            npcTalkDate.m_strIndex = i.ID;
            npcTalkDate.m_bFirst = i.First;

            PlayerStatus.m_Instance.m_NPCTalkList.Add(npcTalkDate);
        }
    }
    #endregion

}
