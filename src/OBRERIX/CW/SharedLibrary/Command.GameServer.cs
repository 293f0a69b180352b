/*
 * Declares the request and reply messages exchanged with the game server, serialized through
 * JsonFx. JsonName maps each field to a short wire key, and DefaultValue records its default. Each
 * request class ending in Command is paired with a reply deriving from Result. Command gives every
 * request a SequenceID under key aa and a CommandName derived from its type name.
 * GameServerCommand adds a Token under ba, so its subclasses number their own fields from ca,
 * while AccountLoginCommand derives from Command directly, carries no Token and uses ba onward.
 * Replies place their fields from ba.
 */
using System;
using System.Collections.Generic;
using OBRERIX.CW.SharedLibrary;

using JsonFx.Json;
using System.ComponentModel;

namespace OBRERIX.CW.SharedLibrary
{
		#region GameServer

		public abstract class Command
		{
				#region Static Methods and Properties
				/// <summary>
				/// This is the suffix that CommandName strips from a type name.
				/// </summary>
				public static string CommandSuffixString {
						get { return "Command"; }
				}
				#endregion

				#region Properties
				/// <summary>
				/// Left out of serialization because it is computed from the runtime type on every
				/// read.
				/// </summary>
				[JsonIgnore]
				public string CommandName {
						get {
								string name = this.GetType ().Name;
								if (name.EndsWith (Command.CommandSuffixString)) {
										// Removes the last 7 characters, so AccountLoginCommand
										// (19 characters) becomes AccountLogin; a type name
										// without the suffix is returned unchanged.
										return name.Remove (name.Length - Command.CommandSuffixString.Length, Command.CommandSuffixString.Length);
								} else {
										return name;
								}
						}
				}
				#endregion

				#region Variables
				/// <summary>
				/// Serialized under aa with a default of 0; it is the only field that the base adds
				/// to every request.
				/// </summary>
				[DefaultValue (0),JsonName ("aa")]
				public int SequenceID;
				#endregion
		}

		/// <summary>
		/// Its Token occupies key ba, which is why every request derived from it here starts its
		/// own keys at ca.
		/// </summary>
		public class GameServerCommand : Command
		{
				#region Variables
				//御守
				[JsonName ("ba"), DefaultValue (null)]
				public string Token;
				#endregion
		}

		#region AccountCreateFinishCommand
		public class AccountCreateFinishCommand : GameServerCommand
		{
		}
		
		public class AccountCreateFinishResult : Result
		{
		}
		#endregion

		#region AccountLoginCommand
		/// <summary>
		/// Derives from Command rather than GameServerCommand, so it is sent without a Token;
		/// AccountLoginResult returns one under bb.
		/// </summary>
		public class AccountLoginCommand : Command
		{
				#region Variables
				//登入類型
				[JsonName ("ba"), DefaultValue (AccountData.LoginType.Normal)]
				public AccountData.LoginType LoginType;
				//平台帳號
				[JsonName ("bb"), DefaultValue ("")]
				public string Account = string.Empty;
				[JsonName ("bc"), DefaultValue ("")]
				public string DeviceUid = string.Empty;
				[JsonName ("bd"), DefaultValue(false)]
				public bool IsFreeVersion;
				#endregion
		}
		
		/// <summary>
		/// Wire keys do not follow field order: ServerInformation uses bc although it is declared
		/// last. It starts as a new instance even though its declared default is null.
		/// </summary>
		public class AccountLoginResult : Result
		{
				#region Variables
				//PUID
				[JsonName ("ba"), DefaultValue (null)]
				public string Puid;
				//御守
				[JsonName ("bb"), DefaultValue (null)]
				public string Token;
				//新帳號(本次登入時建立)
				[JsonName ("bd"), DefaultValue (false)]
				public bool NewAccount;
				//有繼承帳號
				[JsonName ("be"), DefaultValue (false)]
				public bool InheritanceAccount;
				//是否為首次遊玩
				[JsonName ("bf"), DefaultValue (false)]
				public bool IsFirstTime;
				//是否有舊存檔
				[JsonName ("bg"), DefaultValue (false)]
				public bool HaveSaveData;
				//Unity帳號
				[JsonName ("bh"), DefaultValue ("")]
				public string UnityAccount;
				//伺服器資訊
				[JsonName ("bc"), DefaultValue (null)]
				public ServerInformation ServerInformation = new ServerInformation ();
				#endregion
		}
		#endregion

		#region ActorLoginCommand
		public class ActorLoginCommand : GameServerCommand
		{
		}
		
		public class ActorLoginResult : Result
		{
				#region Variables
				//玩家基本資料 
				[JsonName ("ba"), DefaultValue (null)]
            	public PlayerData PlayerData = null;
				#endregion
		}
		#endregion

		#region BattleEndCommand
		/// <summary>
		/// Sends interactive object states in the same list type that LoadInteractiveObjectResult
		/// returns.
		/// </summary>
		public class BattleEndCommand : GameServerCommand
		{
				#region Variables
				//交互點狀態
				[JsonName ("ca"), DefaultValue (null)]
				public List<InteractiveObject> InteractiveObjects;
				#endregion
		}
		
		public class BattleEndResult : Result
		{
		}
		#endregion

		#region BindAccountCommand
		/// <summary>
		/// Carries the same login type and account pair as AccountLoginCommand, but under ca and cb
		/// because ba is taken by the inherited Token.
		/// </summary>
		public class BindAccountCommand : GameServerCommand
		{
				#region Variables
				//登入類型
				[JsonName ("ca"), DefaultValue (AccountData.LoginType.Normal)]
				public AccountData.LoginType LoginType;
				//平台帳號
				[JsonName ("cb"), DefaultValue ("")]
				public string Account = string.Empty;
				#endregion
		}

		public class BindAccountResult : Result
		{
		}
		#endregion

		#region LoadAchievementCommand
		/// <summary>
		/// This and every Load request below carry only the inherited SequenceID and Token; each
		/// matching result returns its data in one field under ba.
		/// </summary>
		public class LoadAchievementCommand : GameServerCommand
		{
		}
		
		public class LoadAchievementResult : Result
		{
				#region Variables
				//成就紀錄
				[JsonName ("ba"), DefaultValue (null)]
            	public List<AchievementPage> Achievement;
				#endregion
		}
		#endregion

		#region LoadBackpackCommand
		public class LoadBackpackCommand : GameServerCommand
		{
		}
		
		public class LoadBackpackResult : Result
		{
				#region Variables
				//背包
				[JsonName ("ba"), DefaultValue (null)]
				public List<ItemData> Backpack;
				#endregion
		}
		#endregion

		#region LoadBuildingCommand
		public class LoadBuildingCommand : GameServerCommand
		{
		}
		
		public class LoadBuildingResult : Result
		{
				#region Variables
				//玩家擁有的街道建物ID
				[JsonName ("ba"), DefaultValue (null)]
				public List<BuildingData> BuildingList;
				#endregion
		}
		#endregion

		#region LoadCatCommand
		public class LoadCatCommand : GameServerCommand
		{
		}
		
		public class LoadCatResult : Result
		{
				#region Variables
				//七喵石紀錄
				[JsonName ("ba"), DefaultValue (null)]
				public List<int> Cat;
				#endregion
		}
		#endregion

		#region LoadChapterCommand
		public class LoadChapterCommand : GameServerCommand
		{
		}
		
		public class LoadChapterResult : Result
		{
				#region Variables
				//章節進度紀錄
				[JsonName ("ba"), DefaultValue (null)]
	        	public List<ChapterSchedule> ChapterScheduleList = null;
				#endregion
		}
		#endregion

		#region LoadCharacterCommand
		public class LoadCharacterCommand : GameServerCommand
		{
		}
		
		public class LoadCharacterResult : Result
		{
				#region Variables
				//角色資料
				[JsonName ("ba"), DefaultValue (null)]
                public List<CharacterData> CharacterDataList = null;
				#endregion
		}
		#endregion

		#region LoadEquipBackpackCommand
		public class LoadEquipBackpackCommand : GameServerCommand
		{
		}
		
		public class LoadEquipBackpackResult : Result
		{
				#region Variables
				//裝備背包
				[JsonName ("ba"), DefaultValue (null)]
				public List<ItemData> EquipBackpack;
				#endregion
		}
		#endregion

		#region LoadIllustrationCommand
		public class LoadIllustrationCommand : GameServerCommand
		{
		}
		
		public class LoadIllustrationResult : Result
		{
				#region Variables
				//圖鑑資料
				[JsonName ("ba"), DefaultValue (null)]
				public List<IllustrationData> IllustrationList;
				#endregion
		}
		#endregion

		#region LoadInteractiveObjectCommand
		public class LoadInteractiveObjectCommand : GameServerCommand
		{
		}
		
		public class LoadInteractiveObjectResult : Result
		{
				#region Variables
				//交互點狀態
				[JsonName ("ba"), DefaultValue (null)]
				public List<InteractiveObject> InteractiveObjects;
				#endregion
		}
		#endregion

		#region LoadLastChapterCommand
		public class LoadLastChapterCommand : GameServerCommand
		{
		}
		
		/// <summary>
		/// Returned as a map from string keys to int values rather than as a list.
		/// </summary>
		public class LoadLastChapterResult : Result
		{
				#region Variables
				//末章關卡序號
				[JsonName ("ba"), DefaultValue (null)]
				public Dictionary<string, int> LastChapterList;
				#endregion
		}
		#endregion

		#region LoadMapBuildCloudCommand
		public class LoadMapBuildCloudCommand : GameServerCommand
		{
		}
		
		public class LoadMapBuildCloudResult : Result
		{
				#region Variables
				//玩家雲解狀態
				[JsonName ("ba"), DefaultValue (null)]
				public List<MapBuildCloudData> MapBuildCloud;
				#endregion
		}
		#endregion

		#region LoadMovieEventCommand
		public class LoadMovieEventCommand : GameServerCommand
		{
		}
		
		public class LoadMovieEventResult : Result
		{
				#region Variables
				//已觀看劇情選項
				[JsonName ("ba"), DefaultValue (null)]
				public List<MovieEventData> MovieEventIDList;
				#endregion
		}
		#endregion

		#region LoadNpcTalkCommand
		public class LoadNpcTalkCommand : GameServerCommand
		{
		}
		
		public class LoadNpcTalkResult : Result
		{
				#region Variables
				//NPC劇情進度
				[JsonName ("ba"), DefaultValue (null)]
				public List<NpcTalkData> NpcTalk;
				#endregion
		}
		#endregion

		#region LoadStageScheduleCommand
		public class LoadStageScheduleCommand : GameServerCommand
		{
		}
		
		public class LoadStageScheduleResult : Result
		{
				#region Variables
				//關卡進度紀錄
				[JsonName ("ba"), DefaultValue (null)]
		        public List<StageSchedule> StageScheduleList = null;
				#endregion
		}
		#endregion

		#region LoadTutorialCommand
		public class LoadTutorialCommand : GameServerCommand
		{
		}
		
		public class LoadTutorialResult : Result
		{
				#region Variables
				//新手教學
				[JsonName ("ba"), DefaultValue (null)]
				public List<TutorialPair> TutorialList;
				#endregion
		}
		#endregion

		#region UpdateAchievementCommand
		/// <summary>
		/// The field name is lowercase, but on the wire it uses key ca like the other update
		/// request.
		/// </summary>
		public class UpdateAchievementCommand : GameServerCommand
        {
				#region Variables
				//成就紀錄
				[JsonName ("ca"), DefaultValue (null)]
            	public List<AchievementPage> data;
				#endregion
        }
		
		public class UpdateAchievementResult : Result
		{
		}
		#endregion

		#region UpdateBackpackCommand
		/// <summary>
		/// Sends items as a dictionary keyed by string, whereas LoadBackpackResult returns a plain
		/// list of ItemData.
		/// </summary>
		public class UpdateBackpackCommand : GameServerCommand
		{
				#region Variables
				//道具列表
				[JsonName ("ca"), DefaultValue (null)]
				public Dictionary<string, ItemData> ItemList;
				#endregion
		}
		
		public class UpdateBackpackResult : Result
		{
		}
		#endregion
		#endregion
}
