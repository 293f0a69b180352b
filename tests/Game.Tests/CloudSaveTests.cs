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

            // A login the server does not answer fails and keeps all of that.
            m_Server.Dispose();
            PlayerPrefs.DeleteKey(LoginManager.Inst.BindAccountKey);
            Assert.Equal(Result.ReaultCode.Error, Login().ResultValue);
            Assert.Equal(result.Token, LoginManager.Inst.Token);
            Assert.Equal("http://localhost:12475", LoginManager.Inst.GameServerUrl);
            Assert.Equal(result.Puid, LoginManager.Inst.Puid);
            Assert.False(LoginManager.Inst.IsAccountBinded);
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
