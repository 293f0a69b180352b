/*
 * Turns game milestones into Tapjoy analytics events. Each public method builds names from
 * TapjoyEventNames templates and lookup tables and calls Tapjoy.TrackEvent with a count of 1.
 * StageEnteringTime is the only state the class holds. The stage clear and stage progress methods
 * measure elapsed time from it, so callers set it when a stage starts. Character, weapon and skill
 * events are sent only for IDs found in m_dicCharacterNames, while building events fall back to a
 * generated name.
 */
using System;
using UnityEngine;
using TapjoyUnity;

namespace OBRERIX.CW
{
    public class TapjoyTrackManager
    {
        /// <summary>
        /// Compared against Time.timeSinceLevelLoad, so it has to be a value from that same clock.
        /// Left at 0, it measures from level load.
        /// </summary>
        public float StageEnteringTime { get; set; }

        public TapjoyTrackManager() 
        {
        }

        /// <summary>
        /// Created during type initialization and shared by every caller through Singleton.
        /// </summary>
        private static readonly TapjoyTrackManager instance = new TapjoyTrackManager();
        public static TapjoyTrackManager Singleton
        {
            get
            {
                return instance;
            }
        }

        // 設置PlayerUID (只能設置Login 帳號UID)
        public void SetPlayerUID()
        {
            // 用Login的PUID
            Tapjoy.SetUserID(DataSingleton<LoginManager>.Inst.Puid);
        }

        // 新手教學進度紀錄 Teaching1~9 & Teaching10(完成教學)
        public void UpdateNewbieEvent(string teachID)
        {
            // The ID is mapped to its display name before sending. Unmapped IDs are sent
            // unchanged.
            string TeachStepName = GetTeachStepName(teachID);

            Tapjoy.TrackEvent(TapjoyEventNames.NewbieStep, TeachStepName, 1);
        }

        /// <summary>
        /// Teaching1 to Teaching9 map to indices 0 to 8 of m_arrNewbieTypeName, and Teaching1000 to
        /// Teaching1007 map to indices 0 to 7 of m_arrNewbieTypeNameAlone. Teaching10 and any other
        /// ID come back as given, so "Teaching42" is tracked as "Teaching42".
        /// </summary>
        private string GetTeachStepName(string teachID)
        {
            switch (teachID)
            {
                case "Teaching1":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[0];
                    }
                case "Teaching2":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[1];
                    }
                case "Teaching3":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[2];
                    }
                case "Teaching4":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[3];
                    }
                case "Teaching5":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[4];
                    }
                case "Teaching6":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[5];
                    }
                case "Teaching7":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[6];
                    }
                case "Teaching8":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[7];
                    }
                case "Teaching9":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeName[8];
                    }
                case "Teaching10":
                    {
                        return teachID;
                    }
                case "Teaching1000":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeNameAlone[0];
                    }
                case "Teaching1001":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeNameAlone[1];
                    }
                case "Teaching1002":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeNameAlone[2];
                    }
                case "Teaching1003":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeNameAlone[3];
                    }
                case "Teaching1004":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeNameAlone[4];
                    }
                case "Teaching1005":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeNameAlone[5];
                    }
                case "Teaching1006":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeNameAlone[6];
                    }
                case "Teaching1007":
                    {
                        return TapjoyEventNames.m_arrNewbieTypeNameAlone[7];
                    }
                default:
                    {
                        break;
                    }
            }

            // Reached only from the default case, so unknown IDs pass through unchanged.
            return teachID;
        }

        // 城內建築升級 各單建築達成某級數時觸發 BuildingXX(NameLv40)
        public void UpdateBuildingLevel(int buildingID, int buildingLevel)
        {
            string strBuildingName = string.Empty;
            // The level label is formatted before the lookup, so both branches send the same level
            // text.
            string strBuildingLevel = string.Format(TapjoyEventNames.BuildingLevel, buildingLevel);

            if (TapjoyEventNames.m_dicBuildingNames.TryGetValue(buildingID, out strBuildingName) == true)
            {
                Tapjoy.TrackEvent(TapjoyEventNames.Building, strBuildingName, strBuildingLevel, null, 1);
            }
            else
            {
                Debug.LogWarning("Can't Find Building Name");
                // An unknown ID still sends an event under a generated name: building 7 becomes
                // "Building7".
                strBuildingName = string.Format("Building{0}", buildingID);

                Tapjoy.TrackEvent(TapjoyEventNames.Building, strBuildingName, strBuildingLevel, null, 1);
            }
        }

        // 城內建築總升級 BuildingTotalXX(TotalLv50) : Add(\10)
        public void UpdateBuildingTotalLevel(int iTotalLv)
        {
            // Only multiples of ten are tracked: 50 sends an event and 51 does not. 0 also passes
            // this test.
            if (iTotalLv % 10 == 0)
            {
                // TotalLv50
                string strTotalLevel = string.Format(TapjoyEventNames.TotalLevel, iTotalLv);
                Tapjoy.TrackEvent(TapjoyEventNames.BuildingTotal, strTotalLevel, 1);
            }
        }

        // 圖關首次過關 Stage01-01.~50 ; difficult, 通關時間
        public void UpdateStageFirstClear(int stageID, int stageType)
        {
            string strStageID = string.Format(TapjoyEventNames.StageNameClear, stageID);
            // Any stage type other than Normal is reported as difficult.
            string strStageType = (stageType == (int)StageType.Normal) ? TapjoyEventNames.StageNormal : TapjoyEventNames.StageDifficult;
            // Depends on StageEnteringTime having been set when the stage was entered.
            string strStageTime = GetStringPassStageTime();

            Tapjoy.TrackEvent(TapjoyEventNames.StageClear, strStageID, strStageType, strStageTime, 1);
        }

        // 圖關攻略進度 Stage01-01.~50 ; difficult, 攻略進度
        public void UpdateStageSchedule(int stageID, int stageType, float stageSchedule)
        {
            // Uses the StageName template, while first clears use StageNameClear.
            string strStageID = string.Format(TapjoyEventNames.StageName, stageID);
            // The progress value is rounded to the nearest integer. Mathf.RoundToInt sends exact
            // halves to the even neighbour, so 42.5 becomes 42 and 43.5 becomes 44.
            string strSchedule = string.Format(TapjoyEventNames.StageSchedule, (int)Mathf.RoundToInt(stageSchedule));
            string strStageTime = GetStringPassStageTime();

            Tapjoy.TrackEvent(TapjoyEventNames.StageCompleteSchedule, strStageID, strSchedule, strStageTime, 1);
        }

        // 圖關破關次數,里程碑觸發 Stage Pass Count Update 101,201, 301, 401, 501, 601, 701, 801, 901,1001
        public void CheckAndUpdatePlayerStagePassCount(int totalPassCount)
        {
            // Only counts listed in m_arrPassCountNames fire. Every other total is ignored without
            // a message.
            if (TapjoyEventNames.m_arrPassCountNames.Contains(totalPassCount))
            {
                string strPassCount = string.Empty;
                // The count equal to PassCountType.Over1000 is labelled "1000+" instead of its
                // number.
                if (totalPassCount == (int)PassCountType.Over1000)
                {
                    strPassCount = string.Format(TapjoyEventNames.StagePassCount, "1000+");
                }
                else
                {
                    strPassCount = string.Format(TapjoyEventNames.StagePassCount, totalPassCount);
                }
                Tapjoy.TrackEvent(TapjoyEventNames.StageTotalPassCount, strPassCount, 1);
            }
        }

        /// <summary>
        /// Buckets the time since StageEnteringTime into half-minute steps, rounding up. Elapsed
        /// seconds are truncated and split into minutes and seconds. Then 0 to 30 seconds becomes
        /// 30 and 31 to 59 carries to the next whole minute. For example, 70 s gives 1:30 and 95 s
        /// gives 2:00.
        /// </summary>
        private string GetStringPassStageTime()
        {
            // 計算花費時間
            int iTotalSecond = (int)(Time.timeSinceLevelLoad - this.StageEnteringTime);
            int iMinute = iTotalSecond / 60;
            int iSecond = iTotalSecond % 60;

            // 00000 : stage01-01 00 分 00 秒
            if (iSecond <= 30)
            {
                iSecond = 30;
            }
            else
            {
                iSecond = 60;
            }

            // Carries the rounded-up minute, so the result is either m:30 or (m+1):00.
            if (iSecond == 60)
            {
                iMinute += 1;
                iSecond = 0;
            }

            string strTime = string.Empty;

            // 1199 s rounds to 20:00 and is still formatted, but 1200 s rounds to 20:30 and
            // returns the timeout label. So every time from 1200 s up reports a timeout.
            if (iMinute > 20 || (iMinute == 20 && iSecond == 30))
            {
                return TapjoyEventNames.StagePassTimeOut;
            }
            else
            {
                strTime = string.Format(TapjoyEventNames.StagePassTime, iMinute, iSecond);
                return strTime;
            }
        }

        // 角色升級 角色等級
        public void UpdateCharacterLevel(string characterID, int currentLevel)
        {
            string strCharacterName = string.Empty;
            // Unknown character IDs send nothing.
            if (TapjoyEventNames.m_dicCharacterNames.TryGetValue(characterID, out strCharacterName) == true)
            {
                string strEvent = string.Format(TapjoyEventNames.CharacterName, strCharacterName);
                string strCharacterLevel = string.Format(TapjoyEventNames.CharacterLevel, currentLevel);
                // Two events per level-up: one labelled by level alone, and one grouped under
                // CharacterLevelAll with the level as a sub-value.
                Tapjoy.TrackEvent(strEvent, strCharacterLevel, 1);

                string strLevel = string.Format(TapjoyEventNames.CharacterLv, currentLevel);
                Tapjoy.TrackEvent(strEvent, TapjoyEventNames.CharacterLevelAll, strLevel, null, 1);
            }
        }

        // 角色武器升級 角色武器升級 WeaponXXX(Character01Weapon_Grade1 ~ Character01Weapon_Grade4) : *Add no*
        public void UpdateWeaponLevelUp(string characterID, int weaponGrade, int weaponLevel)
        {
            string strCharacterName = string.Empty;
            if (TapjoyEventNames.m_dicCharacterNames.TryGetValue(characterID, out strCharacterName) == true)
            {
                string strEvent = string.Format(TapjoyEventNames.CharacterWeapon, strCharacterName);
                string strWeaponGrade = string.Format(TapjoyEventNames.WeaponGrade, weaponGrade);
                // Joins the Weapon label and the formatted grade with a space.
                string strWeaponName = string.Format("{0} {1}", TapjoyEventNames.Weapon, strWeaponGrade);
                string strWeaponLevel = string.Format(TapjoyEventNames.WeaponLevel, weaponLevel);

                // Weapon Grade X 達到 Current Lv. XXX 次數
                Tapjoy.TrackEvent(strEvent, strWeaponName, strWeaponLevel, null, 1);

                // Weapon Grade? 次數
                Tapjoy.TrackEvent(strEvent, TapjoyEventNames.WeaponGradeAll, strWeaponGrade, null, 1);
            }

            return;
        }

        // 角色技能升級 角色技能 SkillXXX(Tali_Skill_01 ~ Tali_Skill_20)
        public void UpdateSkillLevelUp(string characterID, int skillID, int skillLevel)
        {
            string strCharacterName = string.Empty;
            if (TapjoyEventNames.m_dicCharacterNames.TryGetValue(characterID, out strCharacterName) == true)
            {
                string strEvent = string.Format(TapjoyEventNames.CharacterSkill, strCharacterName);
                string strSkillID = string.Empty;
                // Only C001 to C004 have skill tables. Any other known character keeps an empty
                // skill label, but both events are still sent.
                if (characterID.Equals("C001"))
                {
                    if (TapjoyEventNames.m_dicSkillID1.TryGetValue(skillID, out strSkillID) == false)
                    {
                        // A skill missing from the table is named by its number: skill 12 becomes
                        // "SkillID12".
                        strSkillID = string.Format("SkillID{0}", skillID);
                    }
                }
                else if (characterID.Equals("C002"))
                {
                    if (TapjoyEventNames.m_dicSkillID2.TryGetValue(skillID, out strSkillID) == false)
                    {
                        strSkillID = string.Format("SkillID{0}", skillID);
                    }
                }
                else if (characterID.Equals("C003"))
                {
                    if (TapjoyEventNames.m_dicSkillID3.TryGetValue(skillID, out strSkillID) == false)
                    {
                        strSkillID = string.Format("SkillID{0}", skillID);
                    }
                }
                else if (characterID.Equals("C004"))
                {
                    if (TapjoyEventNames.m_dicSkillID4.TryGetValue(skillID, out strSkillID) == false)
                    {
                        strSkillID = string.Format("SkillID{0}", skillID);
                    }
                }

                // Skill levels reuse the CharacterLv template used for character levels.
                string strSkillLevel = string.Format(TapjoyEventNames.CharacterLv, skillLevel);

                // SkillXXX 達到 Current Lv. XXX 次數
                Tapjoy.TrackEvent(strEvent, strSkillID, strSkillLevel, null, 1);

                // Skill Level ? 次數
                Tapjoy.TrackEvent(strEvent, TapjoyEventNames.CharacterSkillAll, strSkillID, strSkillLevel, 1);
            }

            return;
        }

        // 角色技能總升級 角色技能總級數 SkillTotalXX(TotalSkill_lv 100)
        public void UpdateSkillTotalLevel(string characterID, int skillTotal)
        {
            // Only totals that are multiples of ten are tracked, and this is checked before the
            // character lookup.
            if (skillTotal % 10 != 0)
            {
                return;
            }

            string strCharacterName = string.Empty;
            if (TapjoyEventNames.m_dicCharacterNames.TryGetValue(characterID, out strCharacterName) == true)
            {
                // SkillXXX (Char Name)
                string strEvent = string.Format(TapjoyEventNames.CharacterSkill, strCharacterName);

                // TotalSkill_lv XXX
                string strTotalLevel = string.Format(TapjoyEventNames.CharacterSkillTotal, skillTotal);
                // One event for the exact total.
                Tapjoy.TrackEvent(strEvent, strTotalLevel, 1);

                // Total Skill Level ?
                string strAchieveLevel = string.Format(TapjoyEventNames.CharacterSkillTotalLevel, skillTotal);
                // The same total is also tracked under CharacterSkillTotalAll as a sub-value.
                Tapjoy.TrackEvent(strEvent, TapjoyEventNames.CharacterSkillTotalAll, strAchieveLevel, null, 1);
            }
        }
    }
}
