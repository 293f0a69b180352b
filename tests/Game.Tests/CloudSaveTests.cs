using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using OBRERIX.CW;
using OBRERIX.CW.SharedLibrary;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Login and cloud save against the server stand-in on loopback; the game reaches it only
    /// through its own LoginLocalServer setting.
    /// </summary>
    [Collection("Engine")]
    public class CloudSaveTests : IDisposable
    {
        private readonly GameServer m_Server = new GameServer("http://localhost:12475/");

        public CloudSaveTests()
        {
            m_Server.Start();
            LoginManager.Inst.LoginLocalServer = true;
        }

        public void Dispose()
        {
            m_Server.Dispose();
        }

        [Fact]
        public void LoginSignsInAndKeepsTokenAndGameServer()
        {
            NewDevice();
            bool? signedIn = null;
            LoginManager.Inst.LoginThirdPartyAccount(ok => signedIn = ok);
            Assert.True(signedIn);
            Assert.True(LoginManager.Inst.IsLoginThirdPartyAccount);

            AccountLoginResult result = Login();

            Assert.Equal(Result.ReaultCode.Success, result.ResultValue);
            Assert.False(string.IsNullOrEmpty(result.Token));
            Assert.Equal(result.Token, LoginManager.Inst.Token);
            Assert.Equal("http://localhost:12475", LoginManager.Inst.GameServerUrl);
            Assert.Equal(result.Puid, LoginManager.Inst.Puid);
            // Signed in to the platform, so the account is now bound to that player.
            Assert.Equal(Social.localUser.id, PlayerPrefs.GetString(LoginManager.Inst.BindAccountKey));
        }

        [Fact]
        public void UploadedSaveComesBackOnAWipedDevice()
        {
            NewDevice();
            PlayerStatus player = PlayerStatus.m_Instance;
            player.SetFirstPlayData();
            player.AddMoney(1234);
            player.AddExp(player.GetChar("C001"), 150);
            player.AddCharacterData("C002");
            player.AddItem(101, 60, false);
            player.AddItem(402, 5, false);
            player.AddEquip(1, 612, false);
            new NBCommandAddNewbieSchedule("Teaching3").Execute();
            new NBCommandAddNewbieSchedule("Teaching1004").Execute();

            string[] equips = Equips(player);
            Assert.Equal(2, equips.Length);

            // The title screen has logged in before the system menu uploads.
            Login();
            Upload();
            Assert.True(UploadSaveDataManager.Inst.IsUploadFinish);

            // A wiped device keeps only the account, as the title screen's Load does.
            string account = LoginManager.Inst.Account;
            NewDevice();
            if (!string.IsNullOrEmpty(account))
            {
                PlayerPrefs.SetString(LoginManager.Inst.UnityAccountKey, account);
            }
            Assert.False(Login().NewAccount);
            Result.ReaultCode? loaded = null;
            Action<Result.ReaultCode> onLoad = code => loaded = code;
            SSaveLoadData.LoadServerFinish += onLoad;
            try
            {
                SSaveLoadData.LoadServerData();
                RunUntil(() => loaded.HasValue);
            }
            finally
            {
                SSaveLoadData.LoadServerFinish -= onLoad;
            }

            Assert.Equal(Result.ReaultCode.Success, loaded);
            player = PlayerStatus.m_Instance;
            Assert.Equal(1234, player.Money);
            Assert.Equal(new[] { "C001", "C002" }, player.m_CharList.Select(c => c.m_strCharID));
            Assert.Equal(150, player.GetChar("C001").m_iExp);
            Assert.Equal(2, player.GetChar("C001").m_iLevel);
            Assert.Equal(new[] { "101x60", "402x5" }, player.m_BackpackList.Select(b => b.m_ItemDataNode.m_iID + "x" + b.m_iAmount));
            Assert.Equal(equips, Equips(player));
            Assert.Equal(new[] { "Teaching3", "Teaching1004" }, OBRERIX.CW.Game.NewbieCommand.GetFinishNewbieIDList());
            Assert.Equal(1, PlayerPrefs.GetInt("Save"));
        }

        /// <summary>
        /// A new empty device with the first scene's MonoInstanceManager and the title screen's
        /// GameSetting (its PlayerStatus).
        /// </summary>
        internal static void NewDevice()
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
            new GameObject("MonoInstanceManager").AddComponent<MonoInstanceManager>();
            GameObject setting = new GameObject("GameSetting");
            setting.AddComponent<PlayerStatus>();
        }

        // Equipment with its rolled bonuses (612 is rolled by AddEquip's type 1).
        private static string[] Equips(PlayerStatus player)
        {
            return player.m_EquippackList.Select(b => string.Join(",", b.m_ItemDataNode.m_iID, b.m_iIncreaseHP,
                b.m_iIncreaseMP, b.m_iIncreaseDef, b.m_iIncreaseMDef)).ToArray();
        }

        /// <summary>
        /// The system menu's upload of the current game, awaited to its UploadFinish.
        /// </summary>
        internal static void Upload()
        {
            bool? uploaded = null;
            Action<bool> onUpload = ok => uploaded = ok;
            UploadSaveDataManager.Inst.UploadFinish += onUpload;
            try
            {
                UploadSaveDataManager.Inst.UploadSaveData();
                RunUntil(() => uploaded.HasValue);
            }
            finally
            {
                UploadSaveDataManager.Inst.UploadFinish -= onUpload;
            }
            Assert.True(uploaded);
        }

        internal static AccountLoginResult Login()
        {
            AccountLoginResult result = null;
            LoginManager.Inst.AccountLogin(res => result = res);
            RunUntil(() => result != null);
            return result;
        }

        /// <summary>
        /// Runs engine frames (the transport is a coroutine) until done, for at most 20 s.
        /// </summary>
        internal static void RunUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "no answer from the game server");
                EngineLoop.RunFrame();
                Thread.Sleep(1);
            }
        }
    }
}
