using System.ComponentModel;
using JsonFx.Json;

// AccountData is a namespace, not a class: LoginManager.cs imports it with a using directive and
// names LoginType through it, and Command.GameServer.cs writes AccountData.LoginType.
namespace OBRERIX.CW.SharedLibrary.AccountData
{
	/// <summary>
	/// How an account logs in. Normal (0) is the default of every command field of this type.
	/// </summary>
	public enum LoginType
	{
		//已註冊帳號
		Normal,
		//發布平台帳號
		GooglePlay,
		//手動輸入帳號
		SignIn,
	}
}

namespace OBRERIX.CW.SharedLibrary
{
	/// <summary>
	/// Game server address given by AccountLogin; every GameServerCommand is sent to Url/CommandName.
	/// </summary>
	public class ServerInformation
	{
		#region Variables
		[JsonName("ba"), DefaultValue(null)]
		public string Url;
		#endregion
	}
}
