/*
 * Holds the client's login state and sends the login-time commands to the server through
 * ServerService. LoginThirdPartyAccount signs in through Unity's Social API and keeps the platform
 * id in memory. BindAccount and AccountLogin read that id, so the platform login has to finish
 * first for them to use it. A successful AccountLogin stores the token, game server and first-time
 * flag in fields, and saves account ids to PlayerPrefs, where Account, Puid and IsAccountBinded
 * read them back. Every other method sends one command and calls back only when the reply has the
 * expected result type.
 */
using System;
using OBRERIX.CW.SharedLibrary;
using OBRERIX.CW.SharedLibrary.AccountData;
using UnityEngine;
using LoginType = OBRERIX.CW.SharedLibrary.AccountData.LoginType;

public class LoginManager : DataSingleton<LoginManager>
{
    /// <summary>
    /// 最新App版號的位址; under LoginLocalServer, the version file of the local patch source
    /// </summary>
    public string AppLatestVersionUrl
    {
        // With LoginLocalServer set, the version file name is appended to the local patch url of
        // AssetBundlesManager; otherwise a fixed remote address is returned.
        get { return LoginLocalServer ? OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl_Local + "AppVersion.txt" : @"https://cdn.example/AppVersion.txt"; }
    }
    public readonly string StoreUrl = @"https://play.google.com/store/apps/details?id=com.example.game";
    /// <summary>
    /// PlayerPrefs keys. A successful AccountLogin writes Puid on every success, the binding when a
    /// platform id is held, and UnityAccount on a Normal login. BindAccount writes the binding key.
    /// Account, Puid, IsAccountBinded and AccountLogin read them back.
    /// </summary>
    public readonly string UnityAccountKey = "UnityAccount";
    public readonly string PuidKey = "Puid";
    public readonly string BindAccountKey = "BindAccount";
    
    /// <summary>
    /// When true, LoginServerUrl returns a fixed local address and AppLatestVersionUrl points at
    /// the local patch source, so LoginServerIP, LoginServerName and ForceUseHttp have no effect on
    /// them.
    /// </summary>
    public bool LoginLocalServer;
    public string LatestAppVersion;
    public bool ForceLoadFromServer;
    public bool ShowLogMessage;
    /// <summary>
    /// 登入Server的Token
    /// </summary>
    private string _token;
    /// <summary>
    /// 登入帳號
    /// </summary>
    private string _account;
    /// <summary>
    /// 登入第三方平台的帳號(Facebook的Id或是GooglePlay的Id)
    /// </summary>
    private string _thirdPartyAccount;
    /// <summary>
    /// 遊戲伺服器資訊
    /// </summary>
    private ServerInformation _gameServer;
    /// <summary>
    /// 是否是第一次登入
    /// </summary>
    private bool _isFirstTime;
    /// <summary>
    /// 是否使用Http協議
    /// </summary>
    private bool _forceUseHttp;
    /// <summary>
    /// Host and path segment joined by LoginServerUrl; neither is read while LoginLocalServer is
    /// set.
    /// </summary>
    public string LoginServerIP = @"login.example";
    public string LoginServerName = @"LoginServerEN";

    /// <summary>
    /// 玩家在遊戲裡的Id
    /// </summary>
    public string Puid
    {
        // Read from PlayerPrefs on every access, so it is an empty string until a successful
        // AccountLogin has saved it.
        get { return PlayerPrefs.GetString(PuidKey); }
    }

    /// <summary>
    /// 登入Server的Token
    /// </summary>
    public string Token
    {
        get { return _token; }
    }

    /// <summary>
    /// 目前登入帳號
    /// </summary>
    public string Account
    {
        get
        {
            // An unset or empty in-memory account falls back to the saved UnityAccount value.
            // Setting this property also moves AccountLogin away from the platform and
            // saved-account paths to the SignIn path.
            if (string.IsNullOrEmpty(_account))
                return PlayerPrefs.GetString(UnityAccountKey);
            return _account; 
        }
        set { _account = value; }
    }

    /// <summary>
    /// 登入Url位址
    /// </summary>
    public string LoginServerUrl
    {
        get
        {
            if(LoginLocalServer)
                return "http://localhost:12475";
            return string.Format("{0}://{1}/{2}", _forceUseHttp ? "http" : "https", LoginServerIP, LoginServerName);
        }
    }

    /// <summary>
    /// 遊戲Server位址
    /// </summary>
    public string GameServerUrl
    {
        // Empty while no server information has been stored, which is until an AccountLogin
        // succeeds.
        get { return _gameServer == null ? string.Empty : _gameServer.Url; }
    }

    /// <summary>
    /// 是否首次加入遊戲
    /// </summary>
    public bool IsFirstTime
    {
        get { return _isFirstTime; }
    }

    /// <summary>
    /// 帳號是否已經綁定
    /// </summary>
    public bool IsAccountBinded
    {
        // Bound means a non-empty value under BindAccountKey. It is written by a successful
        // BindAccount, or by a successful AccountLogin made while a platform id was held.
        get { return !string.IsNullOrEmpty(PlayerPrefs.GetString(BindAccountKey)); }
    }

    /// <summary>
    /// 是否已登入第三方平台
    /// </summary>
    public bool IsLoginThirdPartyAccount
    {
        // Only the in-memory id set by LoginThirdPartyAccount counts here, not the saved binding.
        get { return !string.IsNullOrEmpty(_thirdPartyAccount); }
    }

    public bool IsForceUseHttp
    {
        get { return _forceUseHttp; }
    }

    #region Public

    /// <summary>
    /// Google Play平台初始化
    /// </summary>
    public void InitialPlayGamesPlatform()
    {
        GPGSManager.Instance.Initial();
    }

    /// <summary>
    /// 登入第三方平台(目前為Google Play)
    /// </summary>
    public void LoginThirdPartyAccount(Action<bool> callback)
    {
        // With no network the callback gets false at once and Authenticate is not called.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("ThirdPartyAccount login fail(Internet NotReachable.)");
            if (callback != null)
                callback(false);
            return;
        }
        Social.localUser.Authenticate(success =>
        {
            // Success also needs a user id other than "1000". A reported success with that id goes
            // to the failure branch and leaves _thirdPartyAccount unchanged.
            if (success && Social.localUser.id != "1000")
            {
                _thirdPartyAccount = Social.localUser.id;
                Debug.Log(String.Format("ThirdPartyAccount login success(ThirdPartyAccount={0})", _thirdPartyAccount));
                if (callback != null)
                    callback(true);
            }
            else
            {
                Debug.Log("ThirdPartyAccount login fail");
                if (callback != null)
                    callback(false);
            }
        });        
    }

    /// <summary>
    /// 綁訂帳號
    /// </summary>
    public void BindAccount(Action<BindAccountResult> callback)
    {
        // Without a platform id from LoginThirdPartyAccount, an Error result is built locally and
        // no command is sent.
        if (string.IsNullOrEmpty(_thirdPartyAccount))
        {
            if (callback != null)
                callback(new BindAccountResult{ResultValue = Result.ReaultCode.Error});
            return;
        }
        var command = new BindAccountCommand();
        // The bind request always uses the GooglePlay login type with the in-memory platform id.
        command.LoginType = LoginType.GooglePlay;
        command.Account = _thirdPartyAccount;
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var bindAccountResult = res as BindAccountResult;
            if (bindAccountResult == null) return;
            // Only a successful bind saves the platform id as the binding; the callback receives
            // the result either way.
            if (bindAccountResult.ResultValue == Result.ReaultCode.Success)
                PlayerPrefs.SetString(BindAccountKey, _thirdPartyAccount);
            if (callback != null)
                callback(bindAccountResult);
        });
    }

    /// <summary>
    /// 帳號登入
    /// </summary>
    public void AccountLogin(Action<AccountLoginResult> callback)
    {
        var command = new AccountLoginCommand();
        // The login type depends on what is known, checked in order. A manually set account uses
        // SignIn. Otherwise a saved binding, then an in-memory platform id, uses GooglePlay.
        // Otherwise the saved UnityAccount uses Normal. For example, with no account set, no
        // binding saved and platform id "abc" held, the command sends "abc" as GooglePlay.
        if (string.IsNullOrEmpty(_account))
        {
            string bindAccount = PlayerPrefs.GetString(BindAccountKey, string.Empty);
            if (!string.IsNullOrEmpty(bindAccount))  //帳號已綁定，用發布平台帳號登入
            {
                // A saved binding wins over an in-memory platform id, so after a bind the bound id
                // is sent even if a different platform user is now signed in.
                command.Account = bindAccount;
                command.LoginType = LoginType.GooglePlay;
            }
            else if (!string.IsNullOrEmpty(_thirdPartyAccount))  //如果已登入第三方平台，用發布平台帳號登入
            {
                command.Account = _thirdPartyAccount;
                command.LoginType = LoginType.GooglePlay;                
            }
            else //還未登入第三方平台，用已註冊帳號登入
            {
                // Because _account is empty here, Account yields the saved UnityAccount, which is
                // an empty string before any Normal login has saved one.
                command.Account = Account;
                command.LoginType = LoginType.Normal;
            }
        }
        else  // 手動輸入自己的帳號密碼
        {
            // With _account set, Account returns it directly, so the manually entered account is
            // sent.
            command.Account = Account;
            command.LoginType = LoginType.SignIn;
        }
        Debug.Log(String.Format("帳號登入(LoginType={0}, Account={1})", command.LoginType, command.Account));
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var accountLoginResult = res as AccountLoginResult;
            if (accountLoginResult == null) return;
            // Token, game server, first-time flag and the saved account keys are replaced only by
            // a successful login; a failed one keeps them and just reaches the callback.
            if (accountLoginResult.ResultValue == Result.ReaultCode.Success)
            {
                // Fields are set before PlayerPrefs are written and before the callback runs, so
                // the callback already sees the new Token, GameServerUrl and IsFirstTime.
                _token = accountLoginResult.Token;
                _gameServer = accountLoginResult.ServerInformation;
                _isFirstTime = accountLoginResult.IsFirstTime;
                //已登入第三方平台時，寫入綁定帳號值
                if (!string.IsNullOrEmpty(_thirdPartyAccount))
                    PlayerPrefs.SetString(BindAccountKey, _thirdPartyAccount);
                //更新PlayerPrefs裡的帳號
                if (command.LoginType == LoginType.Normal)
                    PlayerPrefs.SetString(UnityAccountKey, accountLoginResult.UnityAccount);
                // The Puid is saved on every successful login, whatever the login type.
                PlayerPrefs.SetString(PuidKey, accountLoginResult.Puid);
            }
            if (callback != null)
                callback(accountLoginResult);
        }); 
    }

    /// <summary>
    /// 角色建立結束Command
    /// </summary>
    public void AccountCreateFinish(Action<AccountCreateFinishResult> callback)
    {
        var command = new AccountCreateFinishCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var accountCreateFinishResult = res as AccountCreateFinishResult;
            if (accountCreateFinishResult == null) return;
            // Unlike AccountLogin, no local state changes here; the result is only forwarded.
            if (callback != null)
                callback(accountCreateFinishResult);
        });
    }

    /// <summary>
    /// 登入遊戲世界
    /// </summary>
    /// <param name="callback"></param>
    public void ActorLogin(Action<ActorLoginResult> callback)
    {
        var command = new ActorLoginCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var actorLoginResult = res as ActorLoginResult;
            if (actorLoginResult == null) return;
            // The global flag is set for any ActorLoginResult, including a failed one, and before
            // the callback runs.
            GameGlobal.m_bLogingGame = true;
            if (callback != null)
                callback(actorLoginResult);
        });
    }

    /// <summary>
    /// 載入角色
    /// </summary>
    /// <param name="callback"></param>
    public void LoadCharacter(Action<LoadCharacterResult> callback)
    {
        // This and the Load methods below share one shape. A parameterless command is sent and the
        // reply is cast to its result type. A reply of another type ends the handler without
        // calling back.
        var command = new LoadCharacterCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadAccountResult = res as LoadCharacterResult;
            if (loadAccountResult == null) return;
            if (callback != null)
                callback(loadAccountResult);
        });
    }

    /// <summary>
    /// 載入背包
    /// </summary>
    public void LoadBackpack(Action<LoadBackpackResult> callback)
    {
        var command = new LoadBackpackCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadBackpackResult = res as LoadBackpackResult;
            if (loadBackpackResult == null) return;
            if (callback != null)
                callback(loadBackpackResult);
        });
    }

    /// <summary>
    /// 載入裝備背包
    /// </summary>
    public void LoadEquipBackpack(Action<LoadEquipBackpackResult> callback)
    {
        var command = new LoadEquipBackpackCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadEquipBackpackResult = res as LoadEquipBackpackResult;
            if (loadEquipBackpackResult == null) return;
            if (callback != null)
                callback(loadEquipBackpackResult);
        });
    }

    /// <summary>
    /// 載入互動物件
    /// </summary>
    public void LoadInteractiveObject(Action<LoadInteractiveObjectResult> callback)
    {
        var command = new LoadInteractiveObjectCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadInteractiveObjectResult = res as LoadInteractiveObjectResult;
            if (loadInteractiveObjectResult == null) return;
            if (callback != null)
                callback(loadInteractiveObjectResult);
        });
    }
    
    /// <summary>
    /// 載入地圖進度
    /// </summary>
    public void LoadLastChapter (Action<LoadLastChapterResult> callback)
    {
        var command = new LoadLastChapterCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadLastChapterResult = res as LoadLastChapterResult;
            if (loadLastChapterResult == null) return;
            if (callback != null)
                callback(loadLastChapterResult);
        });
    }

    /// <summary>
    /// 載入章節
    /// </summary>
    public void LoadChapter (Action<LoadChapterResult> callback)
    {
        var command = new LoadChapterCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadChapterResult = res as LoadChapterResult;
            if (loadChapterResult == null) return;
            if (callback != null)
                callback(loadChapterResult);
        });
    }

    /// <summary>
    /// 載入開啟排程
    /// </summary>
    public void LoadStageSchedule (Action<LoadStageScheduleResult> callback)
    {
        var command = new LoadStageScheduleCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadStageScheduleResult = res as LoadStageScheduleResult;
            if (loadStageScheduleResult == null) return;
            if (callback != null)
                callback(loadStageScheduleResult);
    });
    }

    /// <summary>
    /// 載入地圖進度(各建築物開啟)
    /// </summary>
    public void LoadBuilding(Action<LoadBuildingResult> callback)
    {
        var command = new LoadBuildingCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadBuildingResult = res as LoadBuildingResult;
            if (loadBuildingResult == null) return;
            if (callback != null)
            {
                callback(loadBuildingResult);
            }
        });
    }
    /// <summary>
    /// 載入圖鑑
    /// </summary>
    public void LoadIllustration(Action<LoadIllustrationResult> callback)
    {
        var command = new LoadIllustrationCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadIllustrationResult = res as LoadIllustrationResult;
            if (loadIllustrationResult == null) return;
            if (callback != null)
                callback(loadIllustrationResult);
        });
    }

    /// <summary>
    /// 載入遊戲教學資料
    /// </summary>
    public void LoadTutorial(Action<LoadTutorialResult> callback)
    {
        var command = new LoadTutorialCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadTutorialResult = res as LoadTutorialResult;
            if (loadTutorialResult == null) return;
            if (callback != null)
                callback(loadTutorialResult);
        });
    }

    /// <summary>
    /// 載入動畫事件
    /// </summary>
    public void LoadMovieEvent(Action<LoadMovieEventResult> callback)
    {
        var command = new LoadMovieEventCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadMovieEventResult = res as LoadMovieEventResult;
            if (loadMovieEventResult == null) return;
            if (callback != null)
                callback(loadMovieEventResult);
        });
    }

    /// <summary>
    /// 載入地圖建築物
    /// </summary>
    public void LoadMapBuildCloud(Action<LoadMapBuildCloudResult> callback)
    {
        var command = new LoadMapBuildCloudCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadMapBuildCloudResult = res as LoadMapBuildCloudResult;
            if (loadMapBuildCloudResult == null) return;
            if (callback != null)
                callback(loadMapBuildCloudResult);
        });
    }


    /// <summary>
    /// 載入成就
    /// </summary>
    public void LoadAchievement(Action<LoadAchievementResult> callback)
    {
        var command = new LoadAchievementCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadAchievementResult = res as LoadAchievementResult;
            if (loadAchievementResult == null) return;
            if (callback != null)
                callback(loadAchievementResult);
        });
    }

    /// <summary>
    /// 載入沙發貓
    /// </summary>
    public void LoadCat(Action<LoadCatResult> callback)
    {
        var command = new LoadCatCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadCatResult = res as LoadCatResult;
            if (loadCatResult == null) return;
            if (callback != null)
                callback(loadCatResult);
        });

    }

    /// <summary>
    /// 載入npc對話
    /// </summary>
    public void LoadNpcTalk(Action<LoadNpcTalkResult> callback)
    {
        var command = new LoadNpcTalkCommand();
        MonoInstance<ServerService>.Instance.SendCommand(command, res =>
        {
            var loadNpcTalkResult = res as LoadNpcTalkResult;
            if (loadNpcTalkResult == null) return;
            if (callback != null)
                callback(loadNpcTalkResult);
        });
    }
    
    /// <summary>
    /// 記錄登入帳號(重登時使用)
    /// </summary>
    public void SavePreviousAccount()
    {
        // An account that was never set manually is not recorded, and whatever was saved under the
        // previous-account key before is left as it is.
        if (string.IsNullOrEmpty(_account))
            return;
        PlayerPrefs.SetString(DebugSetting.PreviousAccountKey, _account);
    }

    public void ForceUseHttp()
    {
        // No method here clears the flag, so every later LoginServerUrl uses http unless
        // LoginLocalServer is set.
        _forceUseHttp = true;
    }

    public string ConvertHttpsToHttp(string source)
    {
        // Every occurrence of "https" is replaced, not only the scheme. The caller's string is
        // unchanged, since strings are immutable.
        return source.Replace("https", "http");
    }
    #endregion
}
