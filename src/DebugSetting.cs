/*
 * Draws a debug login screen where a tester edits the login server address, server name and
 * account, picks a patch source and chooses how to connect. Start seeds the fields, and OnGUI
 * redraws and reads the controls on every GUI event. Each login button writes its settings through
 * StartGame before loading the Logo scene.
 */
using UnityEngine;
using System.Text;

public class DebugSetting : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key under which the last non-empty account is kept between runs.
    /// </summary>
    public static string PreviousAccountKey = "DebugAccount";

    private string _ip;
    private string _serverName;
    private string _account;
    private bool _loadServerData = false;
    private bool _showLogMessage = false;
    private int _patchSelect = 0;

    void Start()
    {
        _account = PlayerPrefs.GetString(PreviousAccountKey, string.Empty);
        _ip = DataSingleton<LoginManager>.Inst.LoginServerIP;
        _serverName = DataSingleton<LoginManager>.Inst.LoginServerName;
    }

    void Update()
    {

    }

    void OnGUI()
    {
        GUI.skin.textField.fontSize = 32;
        GUI.skin.label.fontSize = 32;
        GUI.skin.button.fontSize = 32;

        GUILayout.BeginArea(new Rect(50, 50, 1050, 500));
        GUILayout.BeginHorizontal();
        GUILayout.Label("IP:", GUILayout.Width(200));
        _ip = GUILayout.TextField(_ip);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("ServerName:", GUILayout.Width(200));
        _serverName = GUILayout.TextField(_serverName);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Account:", GUILayout.Width(200));
        _account = GUILayout.TextField(_account);
        GUILayout.EndHorizontal();

        GUILayout.Space(30);

        // The small styles are copies made with new GUIStyle, so their 18 and 24 point sizes leave
        // the 32 point skin styles above unchanged.
        GUIStyle toggleStyle = new GUIStyle(GUI.skin.toggle);
        toggleStyle.fontSize = 24;
        _showLogMessage = GUILayout.Toggle(_showLogMessage, "顯示Log視窗", toggleStyle);

        GUILayout.Space(30);

        GUILayout.BeginHorizontal();
        GUIStyle buttonStyleSmall = new GUIStyle(GUI.skin.button);
        buttonStyleSmall.fontSize = 18;
        if(GUILayout.Button("切換PatchServer",buttonStyleSmall, GUILayout.Width(160), GUILayout.Height(30)))
        {
            // Cycles 0, 1, 2, 3 and back to 0: from 3, 3 + 1 = 4 exceeds 3, so it wraps to 0.
            _patchSelect = (_patchSelect + 1) > 3 ? 0: _patchSelect + 1;
        }

        GUIStyle textFieldStyleSmall = new GUIStyle(GUI.skin.textField);
        textFieldStyleSmall.fontSize = 18;
        // The returned text is discarded, so these fields only display the choice. For 1 to 3 they
        // show the URL that StartGame will copy into m_PatchUrl.
        if(_patchSelect == 0)
        {
            GUILayout.TextField("預設",textFieldStyleSmall,GUILayout.Width(800), GUILayout.Height(30));
        }
        else if (_patchSelect == 1)
        {
            GUILayout.TextField("內部伺服器:" + OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl_Obrerix,textFieldStyleSmall , GUILayout.Width(800), GUILayout.Height(30));
        }
        else if (_patchSelect == 2)
        {
            GUILayout.TextField("外部伺服器:" + OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl_En, textFieldStyleSmall ,GUILayout.Width(800), GUILayout.Height(30));
        }
        else if (_patchSelect == 3)
        {
            GUILayout.TextField("從本機:" + OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl_Local, textFieldStyleSmall,GUILayout.Width(800), GUILayout.Height(30));
        }
        GUILayout.EndHorizontal();

        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(200, 400, 600, 300));
        // The else-if chain means at most one of the three handlers runs per GUI pass.
        if (GUILayout.Button("登入", GUILayout.Width(500), GUILayout.Height(80)))
        {
            OnLoginClick();
        }
        else if (GUILayout.Button("連開發版Server", GUILayout.Width(500), GUILayout.Height(100)))
        {
            OnLoginNightlyBuildClick();
        }
        else if (GUILayout.Button("連本機Server", GUILayout.Width(500), GUILayout.Height(80)))
        {
            OnLocalServerClick();
        }
        GUILayout.EndArea();
    }
    
    private void OnLoginClick()
    {
        // Empty fields keep LoginManager's existing values rather than overwriting them with
        // blanks.
        if (!string.IsNullOrEmpty(_ip))
        {
            DataSingleton<LoginManager>.Inst.LoginServerIP = _ip;
        }

        if (!string.IsNullOrEmpty(_serverName))
        {
            DataSingleton<LoginManager>.Inst.LoginServerName = _serverName;
        }

        StartGame();
    }

    private void OnLoginNightlyBuildClick()
    {
        DataSingleton<LoginManager>.Inst.LoginServerIP = "192.168.13.34";
        DataSingleton<LoginManager>.Inst.LoginServerName = "LoginServer_NightlyBuild";
        StartGame();
    }

    private void OnLocalServerClick()
    {
        // Only sets the local-server flag; the IP and server name in LoginManager stay as they
        // are.
        DataSingleton<LoginManager>.Inst.LoginLocalServer = true;
        StartGame();
    }

    private void StartGame()
    {
        // Patch choice 0 leaves m_PatchUrl at whatever value it already holds.
        if (_patchSelect == 1)
        {
            OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl = OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl_Obrerix;
        }
        else if (_patchSelect == 2)
        {
            OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl = OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl_En;
        }
        else if (_patchSelect == 3)
        {
            OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl = OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl_Local;
        }

        if(_loadServerData)
        {
            // Preferences are wiped before the account is saved below, so the account entered here
            // survives the wipe.
            PlayerPrefs.DeleteAll();
        }

        // An empty account is neither applied nor saved, so the previously saved one stays for the
        // next run.
        if (!string.IsNullOrEmpty(_account))
        {
            DataSingleton<LoginManager>.Inst.Account = _account;
            PlayerPrefs.SetString(PreviousAccountKey, _account);
            PlayerPrefs.Save();
        }
        
        DataSingleton<LoginManager>.Inst.ForceLoadFromServer = _loadServerData;

        // All LoginManager settings are written before the scene load that follows, which is the
        // last step.
        DataSingleton<LoginManager>.Inst.ShowLogMessage = _showLogMessage;
        //launch game
        Application.LoadLevel("Logo");
    }
}
