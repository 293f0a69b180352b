/*
 * Save records serialized as JSON with JsonFx, each field bound by JsonName to a short key that
 * runs "ba", "bb", ... in declaration order and starts over in every class. PlayerData,
 * CharacterData and ItemData derive from BaseServerData and so also carry Flag under "aa"; the
 * other records have no flag. Some records nest others: CharacterData holds a SkillData list,
 * StageSchedule a Schedule list and AchievementPage an AchievementData list, so a key only means
 * something within its own class. Renaming a field keeps its key, but changing a key or a field's
 * type changes what is written and read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;

namespace OBRERIX.CW.SharedLibrary
{
	#region BaseServerData
	/// <summary>
	/// Base of the save records that can be sent as a change-only copy. Key "aa" carries the flag,
	/// so subclasses start their own fields at "ba".
	/// </summary>
	public class BaseServerData
	{
		#region Variables
		//欄位旗標
		[JsonName("aa"), DefaultValue(0)]
		public int Flag;
		#endregion

		/// <summary>
		/// Bit n marks the n-th field of the record (declaration order, from bit 0) as carried;
		/// a full record sets one bit per field, e.g. 63 for the six fields of ItemData.
		/// </summary>
		public void SetFlag(int flag)
		{
			// Replaces the whole mask rather than OR-ing into it: after SetFlag(1) and then
			// SetFlag(4), Flag is 4, not 5.
			Flag = flag;
		}
	}
	#endregion

	#region PlayerData
	/// <summary>
	/// Under SetFlag's bit rule, the eighteen fields run from UseCharacterId (bit 0, key "ba") to
	/// Newbie (bit 17, key "br"), so a full record takes 262143 (2^18 - 1).
	/// </summary>
	public class PlayerData : BaseServerData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int UseCharacterId;
		[JsonName("bb"), DefaultValue(0)]
		public int Money;
		[JsonName("bc"), DefaultValue(0)]
		public int TotalMoney;
		[JsonName("bd"), DefaultValue(0)]
		public int IceCicada;
		[JsonName("be"), DefaultValue(0)]
		public int IllustrationsType;
		[JsonName("bf"), DefaultValue(0)]
		public int UISkillType;
		[JsonName("bg"), DefaultValue(0)]
		public int UIWeaponType;
		[JsonName("bh"), DefaultValue(0)]
		public int NewIllustrations;
		[JsonName("bi"), DefaultValue(0)]
		public int MaxCombo;
		[JsonName("bj"), DefaultValue(0)]
		public int TowerLv;
		[JsonName("bk"), DefaultValue(0)]
		public int OpenZoneId;
		[JsonName("bl"), DefaultValue(0)]
		public int MapBuildingID;
		[JsonName("bm"), DefaultValue(0)]
		public int TowerStatus;
		[JsonName("bn"), DefaultValue(0)]
		public int NothingnessStatus;
		[JsonName("bo"), DefaultValue(0)]
		public int Shuttle;
		[JsonName("bp"), DefaultValue(0)]
		public int StagePassCount;
		[JsonName("bq"), DefaultValue(null)]
		public string GetCharTip;
		[JsonName("br"), DefaultValue(null)]
		public string Newbie;
		#endregion
	}
	#endregion

	#region CharacterData
	/// <summary>
	/// Under SetFlag's bit rule, the flagged fields run from CharacterNumber (bit 0) to AllSkillMax
	/// (bit 20), 21 in all, so a full record takes 2097151 (2^21 - 1).
	/// </summary>
	public class CharacterData : BaseServerData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int CharacterNumber;
		[JsonName("bb"), DefaultValue(0)]
		public int Exp;
		[JsonName("bc"), DefaultValue(0)]
		public int WeaponGrade;
		[JsonName("bd"), DefaultValue(0)]
		public int WeaponLevel;
		[JsonName("be"), DefaultValue(0)]
		public int EquipSlot1;
		[JsonName("bf"), DefaultValue(0)]
		public int EquipSlot2;
		[JsonName("bg"), DefaultValue(0)]
		public int EquipSlot3;
		[JsonName("bh"), DefaultValue(0)]
		public int EquipSlot4;
		[JsonName("bi"), DefaultValue(0)]
		public int EquipItem1;
		[JsonName("bj"), DefaultValue(0)]
		public int EquipItem2;
		[JsonName("bk"), DefaultValue(0)]
		public int AddHp;
		[JsonName("bl"), DefaultValue(0)]
		public int AddMp;
		[JsonName("bm"), DefaultValue(0)]
		public int AddAtk;
		[JsonName("bn"), DefaultValue(0)]
		public int AddMAtk;
		[JsonName("bo"), DefaultValue(0)]
		public int AddDef;
		[JsonName("bp"), DefaultValue(0)]
		public int AddMDef;
		/// <summary>
		/// The default literal is 0f, not 0, because the attribute holds a boxed value and a boxed
		/// int 0 never Equals a boxed float 0; the same holds for 0L on long fields.
		/// </summary>
		[JsonName("bq"), DefaultValue(0f)]
		public float AddCritRate;
		[JsonName("br"), DefaultValue(false)]
		public bool EquipOpen3;
		[JsonName("bs"), DefaultValue(false)]
		public bool EquipOpen4;
		[JsonName("bt"), DefaultValue(false)]
		public bool CanUnreal;
		[JsonName("bu"), DefaultValue(false)]
		public bool AllSkillMax;
		//技能 (no bit in Flag)
		[JsonName("bv"), DefaultValue(null)]
		public List<SkillData> SkillList;
		#endregion

		/// <summary>
		/// Appends without looking for an existing entry, so adding the same skillId twice leaves
		/// two SkillData entries.
		/// </summary>
		public void AddSkill(int skillId, int skillLevel)
		{
			// The list is created on the first call, since the field starts null and stays null
			// when a record is read without key "bv".
			if (SkillList == null)
				SkillList = new List<SkillData>();
			SkillList.Add(new SkillData() { SkillId = skillId, SkillLevel = skillLevel });
		}
	}

	/// <summary>
	/// One skill of a character (CharacterData.SkillList).
	/// </summary>
	public class SkillData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int SkillId;
		[JsonName("bb"), DefaultValue(0)]
		public int SkillLevel;
		#endregion
	}

	/// <summary>
	/// A skill as UpdateSkillCommand carries it.
	/// </summary>
	public class CharacterSkillData : SkillData
	{
	}
	#endregion

	#region ItemData
	/// <summary>
	/// Under SetFlag's rule, Id is bit 0 and Count is bit 1, so SetFlag(3) carries only those two
	/// fields.
	/// </summary>
	public class ItemData : BaseServerData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int Id;
		[JsonName("bb"), DefaultValue(0)]
		public int Count;
		[JsonName("bc"), DefaultValue(0)]
		public int IncreaseHP;
		[JsonName("bd"), DefaultValue(0)]
		public int IncreaseMP;
		[JsonName("be"), DefaultValue(0)]
		public int IncreaseDef;
		[JsonName("bf"), DefaultValue(0)]
		public int IncreaseMDef;
		#endregion
	}
	#endregion

	#region InteractiveObject
	public class InteractiveObject
	{
		#region Variables
		/// <summary>
		/// Id is the one long field among these records; its default stays written as 0L so that it
		/// keeps the field's type.
		/// </summary>
		[JsonName("ba"), DefaultValue(0L)]
		public long Id;
		[JsonName("bb"), DefaultValue(false)]
		public bool IsTriggered;
		#endregion
	}
	#endregion

	#region ChapterSchedule
	public class ChapterSchedule
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int ChapterId;
		[JsonName("bb"), DefaultValue(false)]
		public bool IsPass;
		[JsonName("bc"), DefaultValue(false)]
		public bool ReceivedReward1;
		[JsonName("bd"), DefaultValue(false)]
		public bool ReceivedReward2;
		[JsonName("be"), DefaultValue(false)]
		public bool ReceivedReward3;
		#endregion
	}
	#endregion

	#region StageSchedule
	public class StageSchedule
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int StageId;
		[JsonName("bb"), DefaultValue(0)]
		public int StageType;
		[JsonName("bc"), DefaultValue(0f)]
		public float Schedule;
		/// <summary>
		/// The type is written in full because inside StageSchedule the simple name Schedule binds
		/// to the float field above, not to the Schedule class.
		/// </summary>
		[JsonName("bd"), DefaultValue(null)]
		public List<OBRERIX.CW.SharedLibrary.Schedule> ScheduleList;
		[JsonName("be"), DefaultValue(false)]
		public bool Boss;
		[JsonName("bf"), DefaultValue(false)]
		public bool Pass;
		[JsonName("bg"), DefaultValue(0)]
		public int BossID;
		[JsonName("bh"), DefaultValue(0)]
		public int TreasureBoxId1;
		[JsonName("bi"), DefaultValue(0)]
		public int Amount1;
		[JsonName("bj"), DefaultValue(0)]
		public int TreasureBoxId2;
		[JsonName("bk"), DefaultValue(0)]
		public int Amount2;
		[JsonName("bl"), DefaultValue(0)]
		public int TreasureBoxId3;
		[JsonName("bm"), DefaultValue(0)]
		public int Amount3;
		#endregion
	}

	/// <summary>
	/// One checkpoint of a stage (StageSchedule.ScheduleList).
	/// </summary>
	public class Schedule
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int Index;
		[JsonName("bb"), DefaultValue(false)]
		public bool CheckPoint;
		#endregion
	}
	#endregion

	#region BuildingData
	public class BuildingData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int Id;
		[JsonName("bb"), DefaultValue(0)]
		public int Level;
		[JsonName("bc"), DefaultValue(false)]
		public bool IsOpen;
		[JsonName("bd"), DefaultValue(false)]
		public bool Build;
		#endregion
	}
	#endregion

	#region IllustrationData
	public class IllustrationData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int Id;
		[JsonName("bb"), DefaultValue(0)]
		public int ListIndex;
		[JsonName("bc"), DefaultValue(null)]
		public string LevelName;
		[JsonName("bd"), DefaultValue(false)]
		public bool Encounter;
		[JsonName("be"), DefaultValue(false)]
		public bool Open;
		#endregion
	}
	#endregion

	#region TutorialPair
	/// <summary>
	/// One tutorial PlayerPrefs entry: the value travels as text, ValueType says how to read it.
	/// </summary>
	public class TutorialPair
	{
		/// <summary>
		/// INT is the zero value, so it is also what a new TutorialPair holds before ValueType is
		/// set; reordering or inserting members changes the numbers the later ones stand for.
		/// </summary>
		public enum DataType
		{
			INT,
			STRING,
			Bool,
		}

		#region Variables
		[JsonName("ba"), DefaultValue(null)]
		public string Key;
		[JsonName("bb"), DefaultValue(null)]
		public string Value;
		[JsonName("bc"), DefaultValue(DataType.INT)]
		public DataType ValueType;
		#endregion
	}
	#endregion

	#region MovieEventData
	public class MovieEventData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int ListIndex;
		[JsonName("bb"), DefaultValue(null)]
		public string MovieEventId;
		#endregion
	}
	#endregion

	#region MapBuildCloudData
	public class MapBuildCloudData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int Index;
		[JsonName("bb"), DefaultValue(false)]
		public bool Status;
		#endregion
	}
	#endregion

	#region AchievementPage
	/// <summary>
	/// DataList starts null, not empty, so code that reads a page has to check it before iterating.
	/// </summary>
	public class AchievementPage
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int Page;
		[JsonName("bb"), DefaultValue(null)]
		public List<AchievementData> DataList;
		#endregion
	}

	public class AchievementData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int Id;
		[JsonName("bb"), DefaultValue(null)]
		public string ImageId;
		[JsonName("bc"), DefaultValue(null)]
		public string ItemIcon;
		[JsonName("bd"), DefaultValue(false)]
		public bool Show;
		[JsonName("be"), DefaultValue(false)]
		public bool Reached;
		[JsonName("bf"), DefaultValue(false)]
		public bool Reward;
		#endregion
	}
	#endregion

	#region NpcTalkData
	public class NpcTalkData
	{
		#region Variables
		[JsonName("ba"), DefaultValue(0)]
		public int ListIndex;
		[JsonName("bb"), DefaultValue(null)]
		public string ID;
		[JsonName("bc"), DefaultValue(false)]
		public bool First;
		#endregion
	}
	#endregion
}
