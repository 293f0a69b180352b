/*
 * Uploads the local save, held mostly in PlayerStatus, to the server as a fixed chain of commands
 * sent one at a time and closed by a finish command. UploadSaveData is the entry point: it first
 * logs in when LoginManager has no token, then StartUpload marks the upload as in progress in
 * PlayerPrefs and starts the chain. Each Upload helper turns one part of the save into a command,
 * sends it through ServerService and hands the typed result to its On callback. That callback
 * starts the next helper on success and raises UploadFinish(false) otherwise. Steps whose source
 * list is null or empty skip the server and report success at once, and only a successful finish
 * command clears the in-progress flag, sets the first-time flag and raises UploadFinish(true).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBRERIX.CW;
using static OBRERIX.CW.Game;
using OBRERIX.CW.SharedLibrary;

/// <summary>
/// Apart from the UploadFinish subscribers, the only state this class declares is the two
/// PlayerPrefs key names below, so progress across app restarts lives entirely in PlayerPrefs.
/// </summary>
public class UploadSaveDataManager : DataSingleton<UploadSaveDataManager>
{
    /// <summary>
    /// PlayerPrefs key that holds 1 from the moment StartUpload runs until the finish command
    /// succeeds, and 0 after that. It stays at 1 when a step fails or a response has the wrong
    /// type, so an unfinished chain is still visible after a restart.
    /// </summary>
    readonly string UploadingKey = "Uploading";
    /// <summary>
    /// PlayerPrefs key set to 1 by the first successful finish command. Nothing here sets it back
    /// to 0, so it records that at least one full upload has succeeded on this device.
    /// </summary>
    public readonly string FirstTimeKey = "FirstTimeUpload";

    public UploadSaveDataManager() 
    {
    }

    /// <summary>
    /// Raised once per attempt when the chain ends: true after the finish command succeeds, false
    /// at the first failing step (false too when login yields no token). It is not raised when a
    /// response has the wrong type.
    /// </summary>
    public event Action<bool> UploadFinish;

    /// <summary>
    /// True when no upload is pending. An absent key reads as 0, so a device that never uploaded
    /// also reports true. It turns false while a chain runs and stays false after any chain that
    /// did not finish.
    /// </summary>
    public bool IsUploadFinish
    {
        get
        {
            return PlayerPrefs.GetInt(UploadingKey, 0) == 0;
        }
    }

    /// <summary>
    /// True only after a finish command has succeeded, because only that path writes 1 under
    /// FirstTimeKey.
    /// </summary>
    public bool IsAlreadyUpload
    {
        get
        {
            return PlayerPrefs.GetInt(FirstTimeKey, 0) == 1;
        }
    }

    /// <summary>
    /// Entry point. With a token it uploads at once; otherwise it asks LoginManager to log in and
    /// continues in OnAccountLoginResult, so callers only need to listen for UploadFinish.
    /// </summary>
    public void UploadSaveData()
    {
        // An empty string counts the same as a missing token.
        if (string.IsNullOrEmpty(LoginManager.Inst.Token))
        {//沒有Token,重新登入拿Token
            // The upload resumes asynchronously in OnAccountLoginResult once the login call
            // reports back.
            LoginManager.Inst.AccountLogin(this.OnAccountLoginResult);
        }
        else
        {
            this.StartUpload();
        }

    }

    /// <summary>
    /// If the login still leaves no token, this raises UploadFinish(false) and does not upload.
    /// </summary>
    void OnAccountLoginResult(AccountLoginResult result)
    {
        // The result object is not inspected; the token is the only test, so a login that leaves a
        // token behind proceeds whatever its result says.
        if (string.IsNullOrEmpty(LoginManager.Inst.Token))
        {
            if (this.UploadFinish != null) this.UploadFinish(false);
            return;
        }

        this.StartUpload();
    }

    void StartUpload()
    {
        Debug.Log("開始上傳進度");
        // The flag is written and saved to disk before the first command goes out, so if the app
        // stops mid-chain, IsUploadFinish reads false on the next launch.
        PlayerPrefs.SetInt(UploadingKey, 1);
        PlayerPrefs.Save();

        // First link of the chain. The remaining steps run in this order: character, backpack,
        // equip backpack, interactive objects, last chapter, chapter schedule, stage schedule,
        // building, illustration, tutorial, movie event, map build cloud, achievement, cat, NPC
        // talk, then the finish command.
        this.UploadPlayerData(OnUploadPlayerData);
    }


    /// <summary>
    /// Every On callback follows the same rule: a Success result starts the next upload with the
    /// next callback, and any other code ends the attempt with UploadFinish(false). Responses of
    /// the wrong type never reach these callbacks, because the senders return early on them.
    /// </summary>
    void OnUploadPlayerData(UpdatePlayerDataResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadCharacterData(OnUploadCharacterData);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }

    }

    void OnUploadCharacterData(UpdateCharacterDataResult result)
    {
        // A failure here stops before any backpack data is sent. Nothing on this side rolls back
        // the player data already accepted by the server.
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadBackpack(OnUploadBackpack);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadBackpack(UpdateBackpackResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadEquipBackpack(OnUploadEquipBackpack);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadEquipBackpack(UpdateEquipBackpackResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadInteractiveObjects(OnUploadInteractiveObject);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadInteractiveObject(UpdateInteractiveObjectResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadLeaveChapter(OnUploadLastChapter);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadLastChapter(UpdateLastChapterResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadChapterSchedule(OnUploadChapterSchedule);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadChapterSchedule(UpdateChapterScheduleResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadStageSchedule(OnUploadStageSchedule);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }


    void OnUploadStageSchedule(UpdateStageScheduleResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadBuilding(OnUploadBuilding);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }


    void OnUploadBuilding(UpdateBuildingResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadIllustration(OnUploadIllustration);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadIllustration(UpdateIllustrationResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadTutorial(OnUploadTutorial);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadTutorial(UpdateTutorialResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadMovieEvent(OnUploadMovieEvent);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadMovieEvent(UpdateMovieEventResult result)
    {

        if (result.ResultValue == Result.ReaultCode.Success)
        {
            // UploadMapBuildCloudData is static, so it is called without this; it touches no
            // instance state and only passes its result back to this callback.
            UploadMapBuildCloudData(OnUploadMapBuildCloud);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadMapBuildCloud(UpdateMapBuildCloudResult result)
    {

        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadAchievementData(OnUploadAchievement);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadAchievement(UpdateAchievementResult result)
    {

        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadCat(OnUploadCat);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadCat(UpdateCatResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            this.UploadNpcTalk(OnUploadNpcTalk);
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    void OnUploadNpcTalk(UpdateNpcTalkResult result)
    {
        if (result.ResultValue == Result.ReaultCode.Success)
        {
            // This runs only after all sixteen data steps have succeeded or were skipped as empty.
            // Only the finish command can now mark the upload complete.
            this.SendUploadFinishCommand();
        }
        else if (this.UploadFinish != null)
        {
            this.UploadFinish(false);
        }
    }

    /// <summary>
    /// Sends the closing command. On Success it clears UploadingKey, sets FirstTimeKey and saves
    /// before raising UploadFinish(true), so handlers already see IsUploadFinish and
    /// IsAlreadyUpload as true.
    /// </summary>
    void SendUploadFinishCommand()
    {
        UploadFinishCommand cmd = new UploadFinishCommand();
        // The token is read here, at the end of the chain, not when the attempt began.
        cmd.Token = LoginManager.Inst.Token;

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UploadFinishResult cmdRes = res as UploadFinishResult;
            // A response of another type ends the attempt silently and leaves UploadingKey at 1.
            if (cmdRes == null)
            {
                return;
            }

            // Any other result code ends the attempt with UploadFinish(false) and leaves both
            // PlayerPrefs keys unchanged.
            if (cmdRes.ResultValue == Result.ReaultCode.Success)
            {
                PlayerPrefs.SetInt(UploadingKey, 0);
                PlayerPrefs.SetInt(FirstTimeKey, 1);
                PlayerPrefs.Save();

                if (this.UploadFinish != null)
                {
                    this.UploadFinish(true);
                }
            }
            else  if (this.UploadFinish != null)
            {
                this.UploadFinish(false);
            }
        });
    }

    /// <summary>
    /// Copies scalar fields of PlayerStatus.m_Instance into one PlayerData and sends a single
    /// command. Like every sender below, it logs a failing result but still passes it on, leaving
    /// the decision to continue to the callback.
    /// </summary>
    void UploadPlayerData(Action<UpdatePlayerDataResult> callback)
    {
        UpdatePlayerDataCommand cmd = new UpdatePlayerDataCommand();
        cmd.PlayerData = new PlayerData();
        cmd.PlayerData.Money = PlayerStatus.m_Instance.Money;
        cmd.PlayerData.TotalMoney = PlayerStatus.m_Instance.m_iTotalMoney;
        cmd.PlayerData.IceCicada = PlayerStatus.m_Instance.m_iIceCicada;
        cmd.PlayerData.UISkillType = PlayerStatus.m_Instance.m_iUISkillType;
        cmd.PlayerData.UIWeaponType = PlayerStatus.m_Instance.m_iUIWeaponType;
        cmd.PlayerData.NewIllustrations = PlayerStatus.m_Instance.m_iNewIllustrations;
        cmd.PlayerData.MaxCombo = PlayerStatus.m_Instance.m_iMaxCombo;
        cmd.PlayerData.TowerLv = PlayerStatus.m_Instance.m_iTowerLv;
        cmd.PlayerData.OpenZoneId = PlayerStatus.m_Instance.m_iOpenZoneID;
        cmd.PlayerData.MapBuildingID = PlayerStatus.m_Instance.m_iMapBuildingID;
        cmd.PlayerData.TowerStatus = PlayerStatus.m_Instance.m_iTowerStatus;
        cmd.PlayerData.NothingnessStatus = PlayerStatus.m_Instance.m_iNothingnessStatus;
        cmd.PlayerData.Shuttle = PlayerStatus.m_Instance.m_iShuttle;
        cmd.PlayerData.UseCharacterId = PlayerStatus.m_Instance.UserCharID;
        cmd.PlayerData.StagePassCount = PlayerStatus.m_Instance.m_iStagePassCount;
        cmd.PlayerData.GetCharTip = PlayerStatus.m_Instance.m_strGetCharTip;
        cmd.PlayerData.Newbie = PlayerStatus.m_Instance.m_strPlayNewbie;
        cmd.PlayerData.SetFlag(262143);

        MonoInstance<ServerService>.Instance.SendCommand(cmd,(Result res) =>
        {
            UpdatePlayerDataResult cmdRes = res as UpdatePlayerDataResult;
            if (cmdRes == null)
            {
                return;
            }

            // A failure is only logged here; the callback still receives the result and is the one
            // that ends the chain.
            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("儲存玩家資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Builds one CharacterData, with its skills, for each non-null entry of m_CharList and sends
    /// them all in one command. There is no empty shortcut, and m_CharList is read without a null
    /// check, so it must exist here.
    /// </summary>
    void UploadCharacterData(Action<UpdateCharacterDataResult> callback)
    {
        UpdateCharacterDataCommand cmd = new UpdateCharacterDataCommand();

        foreach (CharacterBaseNode character in PlayerStatus.m_Instance.m_CharList)
        {
            if (character == null)
            {
                continue;
            }

            CharacterData data = new CharacterData();
            // CharacterNumber is the last character of m_strCharID read as a single digit: an ID
            // ending in "3" gives 3, and one ending in "12" gives 2. An ID that does not end in a
            // digit makes Convert.ToInt32 throw FormatException, and an empty ID throws
            // IndexOutOfRangeException.
            data.CharacterNumber = Convert.ToInt32(character.m_strCharID[character.m_strCharID.Length - 1].ToString());
            data.Exp = character.m_iExp;
            data.WeaponGrade = character.m_iWeaponGrade;
            data.WeaponLevel = character.m_iWeaponLevel;
            data.EquipSlot1 = character.m_iEquipSlot1;
            data.EquipSlot2 = character.m_iEquipSlot2;
            data.EquipSlot3 = character.m_iEquipSlot3;
            data.EquipSlot4 = character.m_iEquipSlot4;
            data.EquipItem1 = character.m_iBattleItem1;
            data.EquipItem2 = character.m_iBattleItem2;
            data.AddHp = character.m_iAddHp;
            data.AddMp = character.m_iAddMp;
            data.AddAtk = character.m_iAddAtk;
            data.AddMAtk = character.m_iAddMAtk;
            data.AddDef = character.m_iAddDef;
            data.AddMDef = character.m_iAddMDef;
            data.AddCritRate = character.m_fAddCritRate;
            data.EquipOpen3 = character.m_bEquipOpen3;
            data.EquipOpen4 = character.m_bEquipOpen4;
            data.CanUnreal = character.m_bCanUnreal;
            data.AllSkillMax = character.m_bAllSkillMax;
            data.SetFlag(2097151);

            // A null skill list adds no skills. Null skills inside the list are skipped, and each
            // kept skill is added as its ID and level through AddSkill.
            if (character.m_SkillList != null)
            {
                foreach (PlayerSkillNode skill in character.m_SkillList)
                {
                    if (skill == null)
                    {
                        continue;
                    }

                    data.AddSkill(skill.m_iSkillID, skill.m_iLevel);
                }
            }

            // The list is created on the first kept character, so it stays unassigned when the
            // list is empty or every entry is null.
            if (cmd.CharacterData == null)
            {
                cmd.CharacterData = new List<CharacterData>();
            }

            cmd.CharacterData.Add(data);
        }
                
        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateCharacterDataResult cmdRes = res as UpdateCharacterDataResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("儲存角色資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Sends the items of m_BackpackList keyed by their position in that list. A null or empty list
    /// skips the server and hands the callback a locally built Success result.
    /// </summary>
    void UploadBackpack(Action<UpdateBackpackResult> callback)
    {
        if (PlayerStatus.m_Instance.m_BackpackList == null || PlayerStatus.m_Instance.m_BackpackList.Count == 0)
        {
            if (callback != null)
            {
                // The built result sets only ResultValue, which is the only field the On callbacks
                // read.
                callback(new UpdateBackpackResult(){ResultValue = Result.ReaultCode.Success});
            }
            return;
        }

        UpdateBackpackCommand cmd = new UpdateBackpackCommand();

        cmd.ItemList = new Dictionary<string, ItemData>();

        // The index starts at -1 and is raised before the null check, so keys keep the original
        // positions even across skipped entries: for [A, null, B] the keys are "0" and "2".
        // Positions are unique, so Dictionary.Add cannot meet a duplicate key.
        int itemIndex = -1;
        foreach (BackpackNode item in PlayerStatus.m_Instance.m_BackpackList)
        {
            itemIndex ++;
            // Entries without an item definition are skipped as well, since the item ID is read
            // from m_ItemDataNode.
            if (item == null || item.m_ItemDataNode == null)
            {
                continue;
            }

            ItemData data = new ItemData();
            data.Id = item.m_ItemDataNode.m_iID;
            data.Count = item.m_iAmount;
            data.IncreaseHP = item.m_iIncreaseHP;
            data.IncreaseMP = item.m_iIncreaseMP;
            data.IncreaseDef = item.m_iIncreaseDef;
            data.IncreaseMDef = item.m_iIncreaseMDef;
            data.SetFlag(63);

            cmd.ItemList.Add(itemIndex.ToString(), data);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateBackpackResult cmdRes = res as UpdateBackpackResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("儲存背包資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Follows the same steps as UploadBackpack but for m_EquippackList, filling the command's
    /// backpacks dictionary with the same position keys and the same skip rules.
    /// </summary>
    void UploadEquipBackpack(Action<UpdateEquipBackpackResult> callback)
    {
        if (PlayerStatus.m_Instance.m_EquippackList == null || PlayerStatus.m_Instance.m_EquippackList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateEquipBackpackResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateEquipBackpackCommand cmd = new UpdateEquipBackpackCommand();

        cmd.backpacks = new Dictionary<string, ItemData>();

        int itemIndex = -1;
        foreach (BackpackNode item in PlayerStatus.m_Instance.m_EquippackList)
        {
            itemIndex++;
            if (item == null || item.m_ItemDataNode == null)
            {
                continue;
            }

            ItemData data = new ItemData();
            data.Id = item.m_ItemDataNode.m_iID;
            data.Count = item.m_iAmount;
            data.IncreaseHP = item.m_iIncreaseHP;
            data.IncreaseMP = item.m_iIncreaseMP;
            data.IncreaseDef = item.m_iIncreaseDef;
            data.IncreaseMDef = item.m_iIncreaseMDef;
            data.SetFlag(63);
            cmd.backpacks.Add(itemIndex.ToString(), data);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateEquipBackpackResult cmdRes = res as UpdateEquipBackpackResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("儲存裝備背包資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Takes its payload ready-made from InteractiveManager.getAllSaverData and builds nothing
    /// itself.
    /// </summary>
    void UploadInteractiveObjects(Action<UpdateInteractiveObjectResult> callback)
    {
        UpdateInteractiveObjectCommand cmd = new UpdateInteractiveObjectCommand();

        // The command is created before the empty check; when the check fires, it is simply not
        // sent.
        cmd.InteractiveObjects = InteractiveManager.Inst.getAllSaverData();
        if (cmd.InteractiveObjects == null || cmd.InteractiveObjects.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateInteractiveObjectResult(){ResultValue = Result.ReaultCode.Success});
            }
            return;
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateInteractiveObjectResult cmdRes = res as UpdateInteractiveObjectResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("儲存互動物件資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }


    /// <summary>
    /// Sends m_LeaveChapterIDList as a dictionary from position to chapter ID, so [5, 7] becomes
    /// {"0": 5, "1": 7}. This step has no empty shortcut: an empty list still sends an empty
    /// dictionary, and the list is read without a null check.
    /// </summary>
    void UploadLeaveChapter(Action<UpdateLastChapterResult> callback)
    {
        UpdateLastChapterCommand cmd = new UpdateLastChapterCommand();

        cmd.ChapterList = new Dictionary<string, int>();
        int index = -1;
        foreach (int chapter in PlayerStatus.m_Instance.m_LeaveChapterIDList)
        {
            index ++;
            cmd.ChapterList.Add(index.ToString(),chapter);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateLastChapterResult cmdRes = res as UpdateLastChapterResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("儲存最後進入章節資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });


    }

    /// <summary>
    /// Converts each non-null chapter schedule into a ChapterSchedule with its pass flag and three
    /// reward flags. A null or empty list reports Success without sending.
    /// </summary>
    void UploadChapterSchedule(Action<UpdateChapterScheduleResult> callback)
    {
        if (PlayerStatus.m_Instance.m_ChapterScheduleNodeList == null || PlayerStatus.m_Instance.m_ChapterScheduleNodeList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateChapterScheduleResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateChapterScheduleCommand cmd = new UpdateChapterScheduleCommand();

        cmd.ChapterScheduleList = new List<ChapterSchedule>();

        foreach (ChapterScheduleNode chapterSchedule in PlayerStatus.m_Instance.m_ChapterScheduleNodeList)
        {
            if (chapterSchedule == null)
            {
                continue;
            }

            ChapterSchedule data = new ChapterSchedule();
            data.ChapterId = chapterSchedule.m_iChapterID;
            data.IsPass = chapterSchedule.m_bPass;
            data.ReceivedReward1 = chapterSchedule.m_bReward1;
            data.ReceivedReward2 = chapterSchedule.m_bReward2;
            data.ReceivedReward3 = chapterSchedule.m_bReward3;

            cmd.ChapterScheduleList.Add(data);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateChapterScheduleResult cmdRes = res as UpdateChapterScheduleResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新章節資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Converts each non-null stage schedule together with its checkpoints. A null or empty list
    /// reports Success without sending.
    /// </summary>
    void UploadStageSchedule(Action<UpdateStageScheduleResult> callback)
    {
        if (PlayerStatus.m_Instance.m_StageScheduleNodeList == null || PlayerStatus.m_Instance.m_StageScheduleNodeList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateStageScheduleResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateStageScheduleCommand cmd = new UpdateStageScheduleCommand();

        cmd.Data = new List<StageSchedule>();

        foreach (StageScheduleNode stageSchedule in PlayerStatus.m_Instance.m_StageScheduleNodeList)
        {
            if (stageSchedule == null)
            {
                continue;
            }

            StageSchedule data = new StageSchedule();
            data.StageId = stageSchedule.m_iStageID;
            data.StageType = stageSchedule.m_iStageType;
            data.Schedule = stageSchedule.m_fSchedule;

            // A null m_ScheduleNodeList leaves ScheduleList unassigned, while an empty one sends
            // an empty list; null checkpoints are skipped.
            if (stageSchedule.m_ScheduleNodeList != null)
            {
                data.ScheduleList = new List<OBRERIX.CW.SharedLibrary.Schedule>();

                foreach (ScheduleNode schedule in stageSchedule.m_ScheduleNodeList)
                {
                    if (schedule == null)
                    {
                        continue;
                    }

                    OBRERIX.CW.SharedLibrary.Schedule item = new OBRERIX.CW.SharedLibrary.Schedule();
                    item.Index = schedule.m_iIndex;
                    item.CheckPoint = schedule.m_bCheckPoint;

                    data.ScheduleList.Add(item);
                }
            }

            data.Boss = stageSchedule.m_bBoss;
            data.Pass = stageSchedule.m_bPass;
            data.BossID = stageSchedule.m_iBossID;
            data.TreasureBoxId1 = stageSchedule.m_iTreasureBoxID1;
            data.Amount1 = stageSchedule.m_iAmount1;
            data.TreasureBoxId2 = stageSchedule.m_iTreasureBoxID2;
            data.Amount2 = stageSchedule.m_iAmount2;
            data.TreasureBoxId3 = stageSchedule.m_iTreasureBoxID3;
            data.Amount3 = stageSchedule.m_iAmount3;
            
            cmd.Data.Add(data);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateStageScheduleResult cmdRes = res as UpdateStageScheduleResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新關卡資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Converts each non-null building node into its ID, level, open flag and built flag. The send
    /// is skipped for a null or empty list.
    /// </summary>
    void UploadBuilding(Action<UpdateBuildingResult> callback)
    {
        if (PlayerStatus.m_Instance.m_BuildingDataList == null || PlayerStatus.m_Instance.m_BuildingDataList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateBuildingResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateBuildingCommand cmd = new UpdateBuildingCommand();

        cmd.Data = new List<OBRERIX.CW.SharedLibrary.BuildingData>();
        foreach (BuildingDataNode building in PlayerStatus.m_Instance.m_BuildingDataList)
        {
            if(building == null)
            {
                continue;
            }

            OBRERIX.CW.SharedLibrary.BuildingData data = new OBRERIX.CW.SharedLibrary.BuildingData();
            data.Id = building.m_iID;
            data.Level = building.m_iLv;
            data.IsOpen = building.m_bOpen;
            data.Build = building.m_bBuild;

            cmd.Data.Add(data);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateBuildingResult cmdRes = res as UpdateBuildingResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新建築物資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// ListIndex records each illustration's position in m_IllustrationsList. It is counted before
    /// null entries are skipped, so an illustration that follows a null at position 1 gets
    /// ListIndex 2.
    /// </summary>
    void UploadIllustration(Action<UpdateIllustrationResult> callback)
    {
        if (PlayerStatus.m_Instance.m_IllustrationsList == null || PlayerStatus.m_Instance.m_IllustrationsList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateIllustrationResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateIllustrationCommand cmd = new UpdateIllustrationCommand();
        int listIndex = -1;
        cmd.Data = new List<IllustrationData>();
        foreach (IllustrationsDataNode illustration in PlayerStatus.m_Instance.m_IllustrationsList)
        {
            listIndex ++;
            if(illustration == null)
            {
                continue;
            }

            IllustrationData data = new IllustrationData();
            data.Id = illustration.m_iID;
            data.ListIndex = listIndex;
            data.LevelName = illustration.m_strLevelName;
            data.Encounter = illustration.m_bEncounter;
            data.Open = illustration.m_bOpen;

            cmd.Data.Add(data);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateIllustrationResult cmdRes = res as UpdateIllustrationResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新圖鑑失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// The finished tutorial IDs come from NewbieCommand rather than PlayerStatus. Each non-empty
    /// ID becomes a pair with value "1" and type Bool built by UploadTool.CreateTutorialPair; null
    /// or empty IDs are dropped.
    /// </summary>
    void UploadTutorial(Action<UpdateTutorialResult> callback)
    {
        List<string> newbieList = NewbieCommand.GetFinishNewbieIDList();
        if (newbieList == null || newbieList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateTutorialResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateTutorialCommand cmd = new UpdateTutorialCommand();
        cmd.Data = new List<TutorialPair>();

        foreach (string newbieID in newbieList)
        {
            if (string.IsNullOrEmpty(newbieID))
            {
                continue;
            }

            cmd.Data.Add(UploadTool.CreateTutorialPair(newbieID, "1", TutorialPair.DataType.Bool));
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateTutorialResult cmdRes = res as UpdateTutorialResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新新手教學失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Sends each movie event ID with its position in m_MovieEventIDList, counted like the
    /// illustrations, so null IDs leave gaps in ListIndex. Only null is skipped; an empty string is
    /// still sent.
    /// </summary>
    void UploadMovieEvent(Action<UpdateMovieEventResult> callback)
    {

        if (PlayerStatus.m_Instance.m_MovieEventIDList == null || PlayerStatus.m_Instance.m_MovieEventIDList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateMovieEventResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateMovieEventCommand cmd = new UpdateMovieEventCommand();
        int listIndex = -1;
        cmd.MovieEventData = new List<MovieEventData>();

        foreach (string movieID in PlayerStatus.m_Instance.m_MovieEventIDList)
        {
            listIndex ++;
            if(movieID == null)
            {
                continue;
            }

            MovieEventData data = new MovieEventData();
            data.ListIndex = listIndex;
            data.MovieEventId = movieID;

            cmd.MovieEventData.Add(data);

        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateMovieEventResult cmdRes = res as UpdateMovieEventResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新劇情演出編號失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Public and static, so it can also be called on its own outside the chain. It reads only
    /// PlayerStatus and reports only through its callback, never through UploadFinish.
    /// </summary>
    public static void UploadMapBuildCloudData(Action<UpdateMapBuildCloudResult> callback)
    {
        if (PlayerStatus.m_Instance.m_MapBuildCloudList == null || PlayerStatus.m_Instance.m_MapBuildCloudList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateMapBuildCloudResult { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateMapBuildCloudCommand cmd = new UpdateMapBuildCloudCommand();

        cmd.data = new List<MapBuildCloudData>();

        foreach (MapBuildCloudNode mapBuildCloud in PlayerStatus.m_Instance.m_MapBuildCloudList)
        {
            if (mapBuildCloud == null)
            {
                continue;
            }

            MapBuildCloudData data = new MapBuildCloudData();
            data.Status = mapBuildCloud.m_bStatus;
            data.Index = mapBuildCloud.m_iIndex;
            
            cmd.data.Add(data);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateMapBuildCloudResult cmdRes = res as UpdateMapBuildCloudResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新雲霧狀態失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }
    
    /// <summary>
    /// Sends achievements grouped by page. A page that is null or has no items is dropped entirely,
    /// so the command can go out with an empty page list when every page is dropped; null items
    /// inside a kept page are skipped.
    /// </summary>
    void UploadAchievementData(Action<UpdateAchievementResult> callback)
    {
        if (PlayerStatus.m_Instance.m_AchievementList == null || PlayerStatus.m_Instance.m_AchievementList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateAchievementResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateAchievementCommand cmd = new UpdateAchievementCommand();

        cmd.data = new List<AchievementPage>();
        foreach (AchievementNode achievementPage in PlayerStatus.m_Instance.m_AchievementList)
        {
            if (achievementPage == null || achievementPage.m_AchievementItemList == null || achievementPage.m_AchievementItemList.Count == 0)
            {
                continue;
            }

            AchievementPage page = new AchievementPage();
            page.Page = achievementPage.m_iPage;
            page.DataList = new List<OBRERIX.CW.SharedLibrary.AchievementData>();

            foreach (AchievementItemNode item in achievementPage.m_AchievementItemList)
            {
                if (item == null)
                {
                    continue;
                }

                OBRERIX.CW.SharedLibrary.AchievementData data = new OBRERIX.CW.SharedLibrary.AchievementData();
                data.Id = item.m_iID;
                data.ImageId = item.m_strImageID;
                data.ItemIcon = item.m_strItemIcon;
                data.Show = item.m_bShow;
                data.Reached = item.m_bReached;
                data.Reward = item.m_bReward;


                page.DataList.Add(data);
            }

            cmd.data.Add(page);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateAchievementResult cmdRes = res as UpdateAchievementResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新成就失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });

    }

    /// <summary>
    /// Uses m_CatList itself as the command data instead of building new entries, so no entries are
    /// filtered or converted here.
    /// </summary>
    void UploadCat(Action<UpdateCatResult> callback)
    {
        if (PlayerStatus.m_Instance.m_CatList == null || PlayerStatus.m_Instance.m_CatList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateCatResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateCatCommand cmd = new UpdateCatCommand();
        cmd.Data = PlayerStatus.m_Instance.m_CatList;

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateCatResult cmdRes = res as UpdateCatResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新貓咪資料失敗");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

    /// <summary>
    /// Last data step: each non-null NPC talk entry is sent with its ID, its first-talk flag and
    /// its position index, which counts null entries the same way as the other indexed lists.
    /// </summary>
    void UploadNpcTalk(Action<UpdateNpcTalkResult> callback)
    {
        if (PlayerStatus.m_Instance.m_NPCTalkList == null || PlayerStatus.m_Instance.m_NPCTalkList.Count == 0)
        {
            if (callback != null)
            {
                callback(new UpdateNpcTalkResult() { ResultValue = Result.ReaultCode.Success });
            }
            return;
        }

        UpdateNpcTalkCommand cmd = new UpdateNpcTalkCommand();
        int listIndex = -1;
        cmd.Data = new List<NpcTalkData>();

        foreach (NPCTalkNode npcTalk in PlayerStatus.m_Instance.m_NPCTalkList)
        {
            listIndex ++;
            if(npcTalk == null)
            {
                continue;
            }

            NpcTalkData data = new NpcTalkData();
            data.ListIndex = listIndex;
            data.ID = npcTalk.m_strIndex;
            data.First = npcTalk.m_bFirst;

            cmd.Data.Add(data);
        }

        MonoInstance<ServerService>.Instance.SendCommand(cmd, (Result res) =>
        {
            UpdateNpcTalkResult cmdRes = res as UpdateNpcTalkResult;
            if (cmdRes == null)
            {
                return;
            }

            if (cmdRes.ResultValue != Result.ReaultCode.Success)
            {
                Debug.LogError("更新Npc第一次對話");
            }

            if (callback != null)
            {
                callback(cmdRes);
            }
        });
    }

}
