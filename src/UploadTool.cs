/*
 * Converts runtime game objects into SharedLibrary upload records and keeps the latest copy of
 * each category as JSON in Unity PlayerPrefs. Create methods build a full record from a game-side
 * node. For player, character and item records, a CreateDiffer method compares a current record
 * with an earlier one and copies only the changed fields into a fresh record. Stored player and
 * character records come back from Get as the same types that CreateDiffer accepts as its earlier
 * snapshot. For each category, Save overwrites one PlayerPrefs key with JsonFx output, Get reads
 * it back or returns null, and Clear deletes it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// All members are static and share only PlayerPrefs. Every category needs its own key, because a
/// Save in one category would silently replace another category's JSON if the two shared a key.
/// </summary>
public static class UploadTool
{
    #region Player

    /// <summary>
    /// Builds a full player snapshot in which every field is read straight from the given status,
    /// so data must not be null. IllustrationsType is not assigned here and keeps whatever value a
    /// new PlayerData has.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.PlayerData CreatePlayerData(OBRERIX.CW.PlayerStatus data)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.PlayerData()
        {
            UseCharacterId = data.UserCharID,
            Money = data.Money,
            TotalMoney = data.m_iTotalMoney,
            IceCicada = data.m_iIceCicada,
            UISkillType = data.m_iUISkillType,
            UIWeaponType = data.m_iUIWeaponType,
            NewIllustrations = data.m_iNewIllustrations,
            MaxCombo = data.m_iMaxCombo,
            TowerLv = data.m_iTowerLv,
            OpenZoneId = data.m_iOpenZoneID,
            MapBuildingID = data.m_iMapBuildingID,
            TowerStatus = data.m_iTowerStatus,
            NothingnessStatus = data.m_iNothingnessStatus,
            Shuttle = data.m_iShuttle,
            StagePassCount = data.m_iStagePassCount,
            GetCharTip = data.m_strGetCharTip,
            Newbie = data.m_strPlayNewbie
        };
        return uploadData;
    }

    /// <summary>
    /// Returns a record holding only the fields that differ under !=. Fields that match are left as
    /// a new PlayerData has them. When previousData is null, every field is copied, which gives a
    /// full upload. currentData is always dereferenced and must not be null. Example: if only Money
    /// went from 100 to 150, the result has Money 150 and every other field at its default.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.PlayerData CreateDifferPlayerData(OBRERIX.CW.SharedLibrary.PlayerData previousData, OBRERIX.CW.SharedLibrary.PlayerData currentData)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.PlayerData();
        
        if (previousData == null || previousData.UseCharacterId != currentData.UseCharacterId)
            uploadData.UseCharacterId = currentData.UseCharacterId;
        if (previousData == null || previousData.Money != currentData.Money)
            uploadData.Money = currentData.Money;
        if (previousData == null || previousData.TotalMoney != currentData.TotalMoney)
            uploadData.TotalMoney = currentData.TotalMoney;
        if (previousData == null || previousData.IceCicada != currentData.IceCicada)
            uploadData.IceCicada = currentData.IceCicada;
        if (previousData == null || previousData.IllustrationsType != currentData.IllustrationsType)
            uploadData.IllustrationsType = currentData.IllustrationsType;
        if (previousData == null || previousData.UISkillType != currentData.UISkillType)
            uploadData.UISkillType = currentData.UISkillType;
        if (previousData == null || previousData.UIWeaponType != currentData.UIWeaponType)
            uploadData.UIWeaponType = currentData.UIWeaponType;
        if (previousData == null || previousData.NewIllustrations != currentData.NewIllustrations)
            uploadData.NewIllustrations = currentData.NewIllustrations;
        if (previousData == null || previousData.MaxCombo != currentData.MaxCombo)
            uploadData.MaxCombo = currentData.MaxCombo;
        if (previousData == null || previousData.TowerLv != currentData.TowerLv)
            uploadData.TowerLv = currentData.TowerLv;
        if (previousData == null || previousData.OpenZoneId != currentData.OpenZoneId)
            uploadData.OpenZoneId = currentData.OpenZoneId;
        if (previousData == null || previousData.MapBuildingID != currentData.MapBuildingID)
            uploadData.MapBuildingID = currentData.MapBuildingID;
        if (previousData == null || previousData.TowerStatus != currentData.TowerStatus)
            uploadData.TowerStatus = currentData.TowerStatus;
        if (previousData == null || previousData.NothingnessStatus != currentData.NothingnessStatus)
            uploadData.NothingnessStatus = currentData.NothingnessStatus;
        if (previousData == null || previousData.Shuttle != currentData.Shuttle)
            uploadData.Shuttle = currentData.Shuttle;
        if (previousData == null || previousData.StagePassCount != currentData.StagePassCount)
            uploadData.StagePassCount = currentData.StagePassCount;
        if (previousData == null || previousData.GetCharTip != currentData.GetCharTip)
            uploadData.GetCharTip = currentData.GetCharTip;
        if (previousData == null || previousData.Newbie != currentData.Newbie)
            uploadData.Newbie = currentData.Newbie;

        return uploadData;
    }

    /// <summary>
    /// Overwrites the single stored player snapshot. PlayerPrefs.Save is not called here, so the
    /// value reaches disk only when Unity next writes PlayerPrefs.
    /// </summary>
    public static void SaveUploadPlayerData(OBRERIX.CW.SharedLibrary.PlayerData data)
    {
        // typeof(...).Name is the simple class name without its namespace, so the key is
        // PlayerData. Renaming the class would leave earlier saved JSON under a key that nothing
        // reads any more.
        PlayerPrefs.SetString(typeof(OBRERIX.CW.SharedLibrary.PlayerData).Name, JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static OBRERIX.CW.SharedLibrary.PlayerData GetUploadPlayerData()
    {
        // Passing string.Empty as the default turns a missing key into an empty string, which the
        // next check treats the same as an empty stored value.
        string json = PlayerPrefs.GetString(typeof(OBRERIX.CW.SharedLibrary.PlayerData).Name, string.Empty);
        // Returning null here means a caller that passes the result to CreateDifferPlayerData gets
        // a full upload of every field.
        if (string.IsNullOrEmpty(json))
            return null;
        return JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.PlayerData>(json);
    }

    #endregion

    #region Character

    /// <summary>
    /// Builds a full character snapshot. data, its m_strCharID and its m_SkillList are all
    /// dereferenced without checks, so each must be non-null; a null skill list would make the
    /// foreach throw.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.CharacterData CreateCharacterData(OBRERIX.CW.CharacterBaseNode data)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.CharacterData();

        // CharacterNumber is only the last character of the id, parsed as a number. An id ending
        // in '3' gives 3, and one ending in '12' gives 2. A non-digit final character makes
        // Convert.ToInt32 throw FormatException, and an empty id throws IndexOutOfRangeException
        // on the indexer.
        uploadData.CharacterNumber = Convert.ToInt32(data.m_strCharID[data.m_strCharID.Length - 1].ToString());
        uploadData.Exp = data.m_iExp;
        uploadData.WeaponGrade = data.m_iWeaponGrade;
        uploadData.WeaponLevel = data.m_iWeaponLevel;
        uploadData.EquipSlot1 = data.m_iEquipSlot1;
        uploadData.EquipSlot2 = data.m_iEquipSlot2;
        uploadData.EquipSlot3 = data.m_iEquipSlot3;
        uploadData.EquipSlot4 = data.m_iEquipSlot4;
        uploadData.EquipItem1 = data.m_iBattleItem1;
        uploadData.EquipItem2 = data.m_iBattleItem2;
        uploadData.AddHp = data.m_iAddHp;
        uploadData.AddMp = data.m_iAddMp;
        uploadData.AddAtk = data.m_iAddAtk;
        uploadData.AddMAtk = data.m_iAddMAtk;
        uploadData.AddDef = data.m_iAddDef;
        uploadData.AddMDef = data.m_iAddMDef;
        uploadData.AddCritRate = data.m_fAddCritRate;
        uploadData.EquipOpen3 = data.m_bEquipOpen3;
        uploadData.EquipOpen4 = data.m_bEquipOpen4;
        uploadData.CanUnreal = data.m_bCanUnreal;
        uploadData.AllSkillMax = data.m_bAllSkillMax;

        // Null entries in the skill list are skipped. Every other skill is appended by id and
        // level through AddSkill, in list order.
        foreach (var skill in data.m_SkillList)
        {
            if (skill == null)
                continue;

            uploadData.AddSkill(skill.m_iSkillID, skill.m_iLevel);
        }

        return uploadData;
    }

    /// <summary>
    /// CharacterNumber is copied unconditionally, unlike the other fields, so every diff names its
    /// character even when nothing else changed. With previousData null, every field and every
    /// non-null skill is copied.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.CharacterData CreateDifferCharacterData(OBRERIX.CW.SharedLibrary.CharacterData previousData, OBRERIX.CW.SharedLibrary.CharacterData currentData)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.CharacterData();
        uploadData.CharacterNumber = currentData.CharacterNumber;

        #region different value filter

        // Each scalar below is copied only when previousData is null or the value differs.
        // Unchanged fields keep the values a new CharacterData has.
        if (previousData == null || previousData.Exp != currentData.Exp)
            uploadData.Exp = currentData.Exp;
        if (previousData == null || previousData.WeaponGrade != currentData.WeaponGrade)
            uploadData.WeaponGrade = currentData.WeaponGrade;
        if (previousData == null || previousData.WeaponLevel != currentData.WeaponLevel)
            uploadData.WeaponLevel = currentData.WeaponLevel;
        if (previousData == null || previousData.EquipSlot1 != currentData.EquipSlot1)
            uploadData.EquipSlot1 = currentData.EquipSlot1;
        if (previousData == null || previousData.EquipSlot2 != currentData.EquipSlot2)
            uploadData.EquipSlot2 = currentData.EquipSlot2;
        if (previousData == null || previousData.EquipSlot3 != currentData.EquipSlot3)
            uploadData.EquipSlot3 = currentData.EquipSlot3;
        if (previousData == null || previousData.EquipSlot4 != currentData.EquipSlot4)
            uploadData.EquipSlot4 = currentData.EquipSlot4;
        if (previousData == null || previousData.EquipItem1 != currentData.EquipItem1)
            uploadData.EquipItem1 = currentData.EquipItem1;
        if (previousData == null || previousData.EquipItem2 != currentData.EquipItem2)
            uploadData.EquipItem2 = currentData.EquipItem2;
        if (previousData == null || previousData.AddHp != currentData.AddHp)
            uploadData.AddHp = currentData.AddHp;
        if (previousData == null || previousData.AddMp != currentData.AddMp)
            uploadData.AddMp = currentData.AddMp;
        if (previousData == null || previousData.AddAtk != currentData.AddAtk)
            uploadData.AddAtk = currentData.AddAtk;
        if (previousData == null || previousData.AddMAtk != currentData.AddMAtk)
            uploadData.AddMAtk = currentData.AddMAtk;
        if (previousData == null || previousData.AddDef != currentData.AddDef)
            uploadData.AddDef = currentData.AddDef;
        if (previousData == null || previousData.AddMDef != currentData.AddMDef)
            uploadData.AddMDef = currentData.AddMDef;
        if (previousData == null || previousData.AddCritRate != currentData.AddCritRate)
            uploadData.AddCritRate = currentData.AddCritRate;
        if (previousData == null || previousData.EquipOpen3 != currentData.EquipOpen3)
            uploadData.EquipOpen3 = currentData.EquipOpen3;
        if (previousData == null || previousData.EquipOpen4 != currentData.EquipOpen4)
            uploadData.EquipOpen4 = currentData.EquipOpen4;
        if (previousData == null || previousData.CanUnreal != currentData.CanUnreal)
            uploadData.CanUnreal = currentData.CanUnreal;
        if (previousData == null || previousData.AllSkillMax != currentData.AllSkillMax)
            uploadData.AllSkillMax = currentData.AllSkillMax;

        #endregion

        // Only skills present in the current list are examined. A skill that existed before and is
        // missing now produces nothing in the diff, and a null current list yields a diff with no
        // skills.
        if (currentData.SkillList != null)
        {
            foreach (var skill in currentData.SkillList)
            {
                if (skill == null)
                    continue;
                
                // Without a previous list to compare against, every non-null current skill is
                // treated as new and added.
                if (previousData == null || previousData.SkillList == null)
                    uploadData.AddSkill(skill.SkillId, skill.SkillLevel);
                else
                {
                    // Matches skills by SkillId only. List.Find returns null when no previous
                    // skill has that id, and that case is added as a new skill. Example: previous
                    // {5 at level 2}, current {5 at level 3, 7 at level 1} adds both skills;
                    // current {5 at level 2} adds none.
                    var previousSkill = previousData.SkillList.Find(x => x.SkillId == skill.SkillId);

                    if (previousSkill == null || previousSkill.SkillLevel != skill.SkillLevel)
                        uploadData.AddSkill(skill.SkillId, skill.SkillLevel);
                }
            }
        }
        
        return uploadData;
    }

    /// <summary>
    /// Deletes the keys CharacterData0 through CharacterData3, then calls PlayerPrefs.Save so the
    /// removal is written at once. Slots saved with an index outside 0 to 3 are not touched.
    /// </summary>
    public static void ClearUploadCharacterData()
    {
        for (int i=0; i<4; ++i)
        {
            PlayerPrefs.DeleteKey(typeof(OBRERIX.CW.SharedLibrary.CharacterData).Name + i.ToString());
        }
        PlayerPrefs.Save();
    }

    public static void SaveUploadCharacterData(int index, OBRERIX.CW.SharedLibrary.CharacterData data)
    {
        // The key is the type name followed by the index, so index 2 writes CharacterData2. Any
        // int is accepted, and a negative index gives a key such as CharacterData-1.
        PlayerPrefs.SetString(typeof(OBRERIX.CW.SharedLibrary.CharacterData).Name + index.ToString(), JsonFx.Json.JsonWriter.Serialize(data));
    }

    /// <summary>
    /// Returns null for a slot that was never saved or has been cleared, so diffing against that
    /// slot copies every field.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.CharacterData GetUploadCharacterData(int index)
    {
        string json = PlayerPrefs.GetString(typeof(OBRERIX.CW.SharedLibrary.CharacterData).Name + index.ToString(), string.Empty);
        if (string.IsNullOrEmpty(json))
            return null;
        return JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.CharacterData>(json);
    }

    #endregion

    #region Item

    /// <summary>
    /// Maps one backpack entry into an item record. Id comes from the nested m_ItemDataNode, so
    /// both data and that node must be non-null.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.ItemData CreateItemData(OBRERIX.CW.BackpackNode data)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.ItemData()
        {
            Id = data.m_ItemDataNode.m_iID,
            Count = data.m_iAmount,
            IncreaseHP = data.m_iIncreaseHP,
            IncreaseMP = data.m_iIncreaseMP,
            IncreaseDef = data.m_iIncreaseDef,
            IncreaseMDef = data.m_iIncreaseMDef
        };

        return uploadData;
    }

    /// <summary>
    /// Follows the same per-field rule as the other diffs, but Id is itself diffed. A diff between
    /// two records with the same Id and a new Count therefore holds Count but leaves Id at its
    /// default.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.ItemData CreateDifferItemData(OBRERIX.CW.SharedLibrary.ItemData previousData, OBRERIX.CW.SharedLibrary.ItemData currentData)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.ItemData();

        if (previousData == null || previousData.Id != currentData.Id)
            uploadData.Id = currentData.Id;
        if (previousData == null || previousData.Count != currentData.Count)
            uploadData.Count = currentData.Count;
        if (previousData == null || previousData.IncreaseHP != currentData.IncreaseHP)
            uploadData.IncreaseHP = currentData.IncreaseHP;
        if (previousData == null || previousData.IncreaseMP!= currentData.IncreaseMP)
            uploadData.IncreaseMP = currentData.IncreaseMP;
        if (previousData == null || previousData.IncreaseDef != currentData.IncreaseDef)
            uploadData.IncreaseDef = currentData.IncreaseDef;
        if (previousData == null || previousData.IncreaseMDef != currentData.IncreaseMDef)
            uploadData.IncreaseMDef = currentData.IncreaseMDef;

        return uploadData;
    }

    /// <summary>
    /// Stores the whole backpack as one JSON value under the fixed key Backpack, replacing any
    /// earlier backpack in full.
    /// </summary>
    public static void SaveUploadBackpack(Dictionary<string, OBRERIX.CW.SharedLibrary.ItemData> data)
    {
        PlayerPrefs.SetString("Backpack", JsonFx.Json.JsonWriter.Serialize(data));
    }

    /// <summary>
    /// Deserializes straight into the dictionary type, so the string keys come back as they were
    /// saved. Returns null when nothing is stored.
    /// </summary>
    public static Dictionary<string, OBRERIX.CW.SharedLibrary.ItemData> GetUploadBackpack()
    {
        string json = PlayerPrefs.GetString("Backpack", string.Empty);
        if (string.IsNullOrEmpty(json))
            return null;
        return JsonFx.Json.JsonReader.Deserialize<Dictionary<string, OBRERIX.CW.SharedLibrary.ItemData>>(json);
    }

    /// <summary>
    /// The equipment list is stored under its own key, separate from the Backpack dictionary. The
    /// two are saved and read independently.
    /// </summary>
    public static void SaveUploadEquipBackpack(List<OBRERIX.CW.SharedLibrary.ItemData> data)
    {
        var json = JsonFx.Json.JsonWriter.Serialize(data);
        PlayerPrefs.SetString("EquipBackpack", json);
    }

    public static List<OBRERIX.CW.SharedLibrary.ItemData> GetUploadEquipBackpack()
    {
        string json = PlayerPrefs.GetString("EquipBackpack", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        // JsonFx reads the JSON array into an ItemData array, which is copied into a new List so
        // the caller gets a resizable collection. The list getters below use the same
        // array-then-List step.
        return new List<OBRERIX.CW.SharedLibrary.ItemData>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.ItemData[]>(json));
    }

    #endregion

    #region InteractiveObject

    /// <summary>
    /// Replaces the whole stored list in one write. Individual entries cannot be updated.
    /// </summary>
    public static void SaveUploadInteractiveObject(List<OBRERIX.CW.SharedLibrary.InteractiveObject> data)
    {
        PlayerPrefs.SetString("InteractiveObject", JsonFx.Json.JsonWriter.Serialize(data));
    }

    /// <summary>
    /// Removes the key without calling PlayerPrefs.Save, so the deletion is written only when Unity
    /// next saves PlayerPrefs. The other Clear methods below behave the same way.
    /// </summary>
    public static void ClearUploadInteractiveObject()
    {
        PlayerPrefs.DeleteKey("InteractiveObject");
    }

    public static List<OBRERIX.CW.SharedLibrary.InteractiveObject> GetUploadInteractiveObject()
    {
        string json = PlayerPrefs.GetString("InteractiveObject", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.InteractiveObject>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.InteractiveObject[]>(json));
    }

    #endregion

    #region LastChapter

    /// <summary>
    /// Stores a string-to-int map under the key LastChapter. The whole map is replaced on each
    /// call.
    /// </summary>
    public static void SaveUploadLastChapter(Dictionary<string, int> data)
    {
        PlayerPrefs.SetString("LastChapter", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadLastChapter()
    {
        PlayerPrefs.DeleteKey("LastChapter");
    }

    public static Dictionary<string, int> GetUploadLastChapter()
    {
        string json = PlayerPrefs.GetString("LastChapter", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        // The map is deserialized directly rather than through an array, matching how it was
        // saved.
        return JsonFx.Json.JsonReader.Deserialize<Dictionary<string, int>>(json);
    }

    #endregion

    #region ChapterSchedule

    /// <summary>
    /// Copies the chapter id, the pass flag and the three reward flags one-to-one into a new
    /// record. Nothing is computed.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.ChapterSchedule CreateChapterSchedule(OBRERIX.CW.ChapterScheduleNode data)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.ChapterSchedule()
        {
            ChapterId = data.m_iChapterID,
            IsPass = data.m_bPass,
            ReceivedReward1 = data.m_bReward1,
            ReceivedReward2 = data.m_bReward2,
            ReceivedReward3 = data.m_bReward3
        };

        return uploadData;
    }

    /// <summary>
    /// The list is saved in the order given, and GetUploadChapterSchedule returns it in that same
    /// order.
    /// </summary>
    public static void SaveUploadChapterSchedule(List<OBRERIX.CW.SharedLibrary.ChapterSchedule> data)
    {
        PlayerPrefs.SetString("ChapterSchedule", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadChapterSchedule()
    {
        PlayerPrefs.DeleteKey("ChapterSchedule");
    }

    public static List<OBRERIX.CW.SharedLibrary.ChapterSchedule> GetUploadChapterSchedule()
    {
        string json = PlayerPrefs.GetString("ChapterSchedule", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.ChapterSchedule>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.ChapterSchedule[]>(json));
    }

    #endregion

    #region StageSchedule

    /// <summary>
    /// Builds the stage record in three steps: identity and progress values first, then the
    /// checkpoint list, then the boss and treasure fields. data must be non-null.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.StageSchedule CreateStageSchedule(OBRERIX.CW.StageScheduleNode data)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.StageSchedule();

        uploadData.StageId = data.m_iStageID;
        uploadData.StageType = data.m_iStageType;
        uploadData.Schedule = data.m_fSchedule;

        // When the source list is null, ScheduleList is never assigned and stays as a new
        // StageSchedule has it. A non-null source always produces a new list, which is empty if
        // every node is null.
        if (data.m_ScheduleNodeList != null)
        {
            uploadData.ScheduleList = new List<OBRERIX.CW.SharedLibrary.Schedule>();
            
            foreach (var node in data.m_ScheduleNodeList)
            {
                // Null nodes are skipped, so the uploaded list can be shorter than the source
                // list. Each entry keeps its own Index value, not its position.
                if (node == null)
                    continue;

                var schedule = new OBRERIX.CW.SharedLibrary.Schedule();
                schedule.Index = node.m_iIndex;
                schedule.CheckPoint = node.m_bCheckPoint;

                uploadData.ScheduleList.Add(schedule);
            }
        }

        uploadData.Boss = data.m_bBoss;
        uploadData.Pass = data.m_bPass;
        uploadData.BossID = data.m_iBossID;
        // Each of the three treasure box ids is paired with the amount that carries the same
        // number, for example TreasureBoxId2 with Amount2.
        uploadData.TreasureBoxId1 = data.m_iTreasureBoxID1;
        uploadData.Amount1 = data.m_iAmount1;
        uploadData.TreasureBoxId2 = data.m_iTreasureBoxID2;
        uploadData.Amount2 = data.m_iAmount2;
        uploadData.TreasureBoxId3 = data.m_iTreasureBoxID3;
        uploadData.Amount3 = data.m_iAmount3;

        return uploadData;
    }

    public static void SaveUploadStageSchedule(List<OBRERIX.CW.SharedLibrary.StageSchedule> data)
    {
        PlayerPrefs.SetString("StageSchedule", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadStageSchedule()
    {
        PlayerPrefs.DeleteKey("StageSchedule");
    }

    public static List<OBRERIX.CW.SharedLibrary.StageSchedule> GetUploadStageSchedule()
    {
        string json = PlayerPrefs.GetString("StageSchedule", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.StageSchedule>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.StageSchedule[]>(json));
    }

    #endregion

    #region Building

    /// <summary>
    /// Copies building id, level and the two flags one-to-one. data must be non-null.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.BuildingData CreateBuildingData(OBRERIX.CW.BuildingDataNode data)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.BuildingData()
        {
            Id = data.m_iID,
            Level = data.m_iLv,
            IsOpen = data.m_bOpen,
            Build = data.m_bBuild
        };

        return uploadData;
    }

    public static void SaveUploadBuildingData(List<OBRERIX.CW.SharedLibrary.BuildingData> data)
    {
        PlayerPrefs.SetString("BuildingData", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadBuildingData()
    {
        PlayerPrefs.DeleteKey("BuildingData");
    }

    public static List<OBRERIX.CW.SharedLibrary.BuildingData> GetUploadBuildingData()
    {
        string json = PlayerPrefs.GetString("BuildingData", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.BuildingData>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.BuildingData[]>(json));
    }

    #endregion

    #region Illustration

    /// <summary>
    /// ListIndex comes from the caller rather than the node. It records where the entry sat in the
    /// caller's list next to the illustration's own Id.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.IllustrationData CreateIllustrationData(int listIndex, OBRERIX.CW.IllustrationsDataNode data)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.IllustrationData()
        {
            Id = data.m_iID,
            ListIndex = listIndex,
            LevelName = data.m_strLevelName,
            Encounter = data.m_bEncounter,
            Open = data.m_bOpen
        };

        return uploadData;
    }

    /// <summary>
    /// The list is stored and replaced as a whole under IllustrationData.
    /// </summary>
    public static void SaveUploadIllustrationData(List<OBRERIX.CW.SharedLibrary.IllustrationData> data)
    {
        PlayerPrefs.SetString("IllustrationData", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadIllustrationData()
    {
        PlayerPrefs.DeleteKey("IllustrationData");
    }

    public static List<OBRERIX.CW.SharedLibrary.IllustrationData> GetUploadIllustrationData()
    {
        string json = PlayerPrefs.GetString("IllustrationData", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.IllustrationData>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.IllustrationData[]>(json));
    }

    #endregion

    #region TutoriaId

    /// <summary>
    /// Value is always carried as a string. ValueType travels with it as a TutorialPair.DataType
    /// tag describing the original value's type.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.TutorialPair CreateTutorialPair(string key, string value, OBRERIX.CW.SharedLibrary.TutorialPair.DataType valueType)
    {
        var pair = new OBRERIX.CW.SharedLibrary.TutorialPair()
        {
            Key = key,
            Value = value,
            ValueType = valueType
        };

        return pair;
    }

    /// <summary>
    /// Stored under the key UploadTutorial, which differs from the pattern of naming keys after the
    /// record type.
    /// </summary>
    public static void SaveUploadTutorialData(List<OBRERIX.CW.SharedLibrary.TutorialPair> data)
    {
        PlayerPrefs.SetString("UploadTutorial", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadTutorialData()
    {
        PlayerPrefs.DeleteKey("UploadTutorial");
    }

    public static List<OBRERIX.CW.SharedLibrary.TutorialPair> GetUploadTutorialData()
    {
        string json = PlayerPrefs.GetString("UploadTutorial", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.TutorialPair>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.TutorialPair[]>(json));
    }

    #endregion

    #region MovieEvent

    /// <summary>
    /// Pairs a caller-supplied list position with a movie event id string. No other data is
    /// carried.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.MovieEventData CreateMovieEventData(int index, string data)
    {
        var uploadData = new OBRERIX.CW.SharedLibrary.MovieEventData()
        {
            ListIndex = index,
            MovieEventId = data
        };

        return uploadData;
    }

    public static void SaveUploadMovieEvent(List<OBRERIX.CW.SharedLibrary.MovieEventData> data)
    {
        PlayerPrefs.SetString("UploadMovieEvent", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadMovieEvent()
    {
        PlayerPrefs.DeleteKey("UploadMovieEvent");
    }

    public static List<OBRERIX.CW.SharedLibrary.MovieEventData> GetUploadMovieEvent()
    {
        string json = PlayerPrefs.GetString("UploadMovieEvent", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.MovieEventData>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.MovieEventData[]>(json));
    }

    #endregion

    #region MapBuildCloud

    /// <summary>
    /// Returns null for a null node instead of throwing. A caller that adds results to a list must
    /// therefore expect null entries in it.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.MapBuildCloudData CreateMapCloudBuildData(OBRERIX.CW.MapBuildCloudNode data)
    {
        if (data == null)
            return null;

        var uploadData = new OBRERIX.CW.SharedLibrary.MapBuildCloudData()
        {
            Status = data.m_bStatus,
            Index = data.m_iIndex
        };

        return uploadData;
    }

    public static void SaveUploadMapBuildCloudData(List<OBRERIX.CW.SharedLibrary.MapBuildCloudData> data)
    {
        PlayerPrefs.SetString("MapBuildCloudData", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadMapBuildCloudData()
    {
        PlayerPrefs.DeleteKey("MapBuildCloudData");
    }

    public static List<OBRERIX.CW.SharedLibrary.MapBuildCloudData> GetUploadMapBuildCloudData()
    {
        string json = PlayerPrefs.GetString("MapBuildCloudData", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.MapBuildCloudData>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.MapBuildCloudData[]>(json));
    }

    #endregion

    #region Achievement

    /// <summary>
    /// Returns null when the node is null, its item list is null, or that list is empty. Otherwise
    /// it returns one page whose DataList holds every non-null item converted, and that list can
    /// still end up empty if all items are null.
    /// </summary>
    public static OBRERIX.CW.SharedLibrary.AchievementPage CreateAchievementData(OBRERIX.CW.AchievementNode data)
    {
        if (data == null || data.m_AchievementItemList == null || data.m_AchievementItemList.Count == 0)
            return null;

        var uploadData = new OBRERIX.CW.SharedLibrary.AchievementPage();
        uploadData.Page = data.m_iPage;
        uploadData.DataList = new List<OBRERIX.CW.SharedLibrary.AchievementData>();

        // Items are converted in list order with null items dropped. Example: a page of three
        // items, one of them null, yields a DataList of two AchievementData.
        foreach (var itemData in data.m_AchievementItemList)
        {
            if (itemData == null)
                continue;

            var achievement = new OBRERIX.CW.SharedLibrary.AchievementData();

            achievement.Id = itemData.m_iID;
            achievement.ImageId = itemData.m_strImageID;
            achievement.ItemIcon = itemData.m_strItemIcon;
            achievement.Show = itemData.m_bShow;
            achievement.Reached = itemData.m_bReached;
            achievement.Reward = itemData.m_bReward;

            uploadData.DataList.Add(achievement);
        }

        return uploadData;
    }

    /// <summary>
    /// All pages are stored together as one list. Saving one page alone would replace every other
    /// stored page.
    /// </summary>
    public static void SaveUploadAchievementData(List<OBRERIX.CW.SharedLibrary.AchievementPage> data)
    {
        PlayerPrefs.SetString("AchievementData", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadAchievementData()
    {
        PlayerPrefs.DeleteKey("AchievementData");
    }

    public static List<OBRERIX.CW.SharedLibrary.AchievementPage> GetUploadAchievementData()
    {
        string json = PlayerPrefs.GetString("AchievementData", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.AchievementPage>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.AchievementPage[]>(json));
    }

    #endregion

    #region Cat

    /// <summary>
    /// Stores a plain list of ints under the key CatData, with no Create helper.
    /// </summary>
    public static void SaveUploadCat(List<int> data)
    {
        PlayerPrefs.SetString("CatData", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadCat()
    {
        PlayerPrefs.DeleteKey("CatData");
    }

    public static List<int> GetUploadCat()
    {
        string json = PlayerPrefs.GetString("CatData", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        // Deserializes to int[] and copies it into a new List<int>. Returns null when nothing is
        // stored.
        return new List<int>(JsonFx.Json.JsonReader.Deserialize<int[]>(json));
    }

    #endregion

    #region NpcTalk

    /// <summary>
    /// Uses the same save, clear and get trio under NpcTalkData. Records are stored exactly as the
    /// caller built them.
    /// </summary>
    public static void SaveUploadNpcTalk(List<OBRERIX.CW.SharedLibrary.NpcTalkData> data)
    {
        PlayerPrefs.SetString("NpcTalkData", JsonFx.Json.JsonWriter.Serialize(data));
    }

    public static void ClearUploadNpcTalk()
    {
        PlayerPrefs.DeleteKey("NpcTalkData");
    }

    public static List<OBRERIX.CW.SharedLibrary.NpcTalkData> GetUploadNpcTalk()
    {
        string json = PlayerPrefs.GetString("NpcTalkData", string.Empty);

        if (string.IsNullOrEmpty(json))
            return null;

        return new List<OBRERIX.CW.SharedLibrary.NpcTalkData>(JsonFx.Json.JsonReader.Deserialize<OBRERIX.CW.SharedLibrary.NpcTalkData[]>(json));
    }
    #endregion
}
