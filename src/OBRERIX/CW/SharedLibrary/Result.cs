/*
 * Base response for server commands, holding one result code that JsonFx serializes under the
 * short key "aa", with 0 declared as its default. Error codes are negative and grouped by
 * hundreds; 0 is Default and 1 is Success.
 */
using System.ComponentModel;
using JsonFx.Json;

namespace OBRERIX.CW.SharedLibrary
{
    public class Result
    {
        public enum ReaultCode
        {
            Error = -100,
            Error_InvalidCommand = -101,
            Error_InvalidParameter = -102,
            Error_InvalidToken = -103,
            Error_ServerBusy = -104,
            Error_PlayerData = -105,
            Error_CharacterData = -106,
            Error_CreateAccount = -200,
            Error_AccountBinded = -201,
            Error_UpdatePlayerData = -300,

            Default = 0,
            Success = 1,
        }

        [JsonName("aa")]
        [DefaultValue(0)]
        public ReaultCode ResultValue;

        public static string ResultSuffixString { get { return "Result"; } }
    }
}
