/*
 * Drives the patch download screen: it picks the patch URL, runs a PatchStage each frame, and
 * shows progress, the current file name and any error. Start builds the PatchStage, and Update
 * does nothing until Show activates the group. Each frame, UpdatePatchUI_2 refreshes the labels
 * and a timer-driven progress bar, and its return value decides whether patchStage.Update runs, so
 * the download can wait for the bar to catch up. Once bPatchDone is set, the device sleep setting
 * is restored, cache usage is logged and PatchDone hands control to UIStart. An error panel sets
 * m_bError, which stops Update until its button resets the stage.
 */
using System;
using UnityEngine;
using OBRERIX.CW;
using static OBRERIX.CW.Game;
using OBRERIX.CW.UI;
using OBRERIX.CW.SharedLibrary;
using static OBRERIX.CW.SharedLibrary.Result;

public class UIPatch : UILayer
{
    /// <summary>
    /// Decides what OnErrorMessageClick does; None makes the button do nothing.
    /// </summary>
    public enum ErrorType
    {
        None,
        Message,
        NoInternet,
    }

    /// <summary>
    /// Set by ShowErrorMessage, then read and cleared to None by the click handlers.
    /// </summary>
    ErrorType m_ErrorType;
    /// <summary>
    /// Root of the whole screen; Update only advances the patch while this is active.
    /// </summary>
    Control m_Group;
    Control m_LabelCount;
    Control m_LabelPatchFile;
    Control m_LabelPatchVer;
    Control m_PatchBar;
    Control m_LabelProgress;
    Control m_SpritePatching;
    Control m_SpriteLoading;
    Control m_LabelPath;
    Control m_LabelPatchTip;
    Control m_ErrorMessageGroup;
    Control m_LabelErrorMessage;
    Control m_BtnErrorMessage;
    Control m_BtnErrorMessage2;

    /// <summary>
    /// Created in Start and used by every per-frame and error-reset path.
    /// </summary>
    PatchStage patchStage;
    /// <summary>
    /// Weight of the current file, as returned by GetPatchProportion.
    /// </summary>
    float m_fPatchProportion;
    /// <summary>
    /// Sum of all file weights, fetched once, the first time it is still 0.
    /// </summary>
    float m_fPatchProportionTotal;
    /// <summary>
    /// Used only by UpdatePatchUI: the summed weights of the files that have already finished.
    /// </summary>
    float m_fTotalRate;

    /// <summary>
    /// 顯示下載畫面的Timer
    /// </summary>
    public float m_fTimeCount;
    /// <summary>
    /// 顯示下載畫面的進度
    /// </summary>
    public float m_fProgress;
    /// <summary>
    /// 顯示下載畫面的進度上限
    /// </summary>
    public float m_fProgressLimit;
    /// <summary>
    /// Timer間隔
    /// </summary>
    public float m_fTick = 1;
    /// <summary>
    /// Last file name seen by UpdatePatchUI, used to detect a switch to the next file.
    /// </summary>
    string m_strChkPkName = string.Empty;
    /// <summary>
    /// Starts at -1 so that the first SwitchPatchUIStatus call is never skipped as a repeat.
    /// </summary>
    int iPatchStatus = -1;
    /// <summary>
    /// Last patched-file count seen; starting at -1 makes a count of 0 register as new.
    /// </summary>
    int m_iPatchNum = -1;
    /// <summary>
    /// While true, Update returns at once; only the NoInternet button clears it.
    /// </summary>
    bool m_bError;

    public UIPatch()
    {

    }

    protected override void Awake()
    {
        base.Awake();

        
    }

    void Start()
    {
        // An empty patch URL falls back to the English URL.
        if (AssetBundlesManager.Singleton.m_PatchUrl == string.Empty)
            AssetBundlesManager.Singleton.m_PatchUrl = AssetBundlesManager.Singleton.m_PatchUrl_En;

        string patchUrl;


        // Only the English URL is converted to http, and only when LoginManager forces http.
        if (AssetBundlesManager.Singleton.m_PatchUrl == AssetBundlesManager.Singleton.m_PatchUrl_En
            && DataSingleton<LoginManager>.Inst.IsForceUseHttp)
            patchUrl = DataSingleton<LoginManager>.Inst.ConvertHttpsToHttp(AssetBundlesManager.Singleton.m_PatchUrl);
        else
            patchUrl = AssetBundlesManager.Singleton.m_PatchUrl;

        patchStage = new PatchStage(gameObject, patchUrl);
    }

    void Release()
    {
        patchStage.Release();
    }

    public void Show()
    {
        m_Group.GameObject.SetActive(true);
    }

    void Update()
    {
        if (m_bError)
            return;

        if (patchStage.bPatchDone == false
            && m_Group.GameObject.activeSelf)
        {
            // A false result means all files are counted but the displayed bar is still below its
            // limit, so patchStage.Update is held back and completion waits for the animation.
            if (UpdatePatchUI_2())
                patchStage.Update();

            if (patchStage.bPatchDone)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                CheckCaching();
                PatchDone();
            }
        }        
    }

    /// <summary>
    /// Weighted progress: bar = (weights of finished files + current progress × current weight) /
    /// total weight. With weights 2 and 3 (total 5), 50% of the second file gives (2 + 0.5×3)/5 =
    /// 0.7.
    /// </summary>
    void UpdatePatchUI()
    {
        string fileName = patchStage.GetDownloadFileName();
        int current = patchStage.GetPatchedFilesCount();
        int total = patchStage.GetTotalPatchFilesCount();

        if (total > 0)
        {
            m_LabelPatchVer.Text = String.Format("v{0}", PatchStage.patchVer);
            m_LabelCount.Text = String.Format("{0}/{1}", current, total);
            float rate;

            if (m_strChkPkName != fileName)
            {
                m_strChkPkName = fileName;
                // On a file change, the previous file's weight is added in and rate restarts at 0.
                m_fTotalRate += m_fPatchProportion;

                if (m_fPatchProportionTotal == 0f)
                    m_fPatchProportionTotal = patchStage.GetPatchProportionTotal();

                m_fPatchProportion = patchStage.GetPatchProportion(m_strChkPkName);

                rate = 0f;
                m_LabelPatchFile.Text = fileName;
                m_LabelPath.Text = fileName;

                if (patchStage.GetNeedShowUIList().Contains(fileName) == true)
                    SwitchPatchUIStatus((int)UISwitch.Happen);
                else
                    SwitchPatchUIStatus((int)UISwitch.UnHappen);

            }
            else
            {
                rate = patchStage.GetPatchedProgress();
            }

            float value = m_fTotalRate + rate * m_fPatchProportion;
            SetPatchBarValue(value / m_fPatchProportionTotal);
        }
        else
        {
            SetPatchBarValue(0f);
            m_SpritePatching.GameObject.SetActive(true);
            m_SpriteLoading.GameObject.SetActive(false);

            if (AssetBundlesManager.Singleton.m_PatchUrl == AssetBundlesManager.Singleton.m_PatchUrl_Local)
                m_LabelPatchFile.Text = "local";
        }

        // On the second-to-last count, this switches to the loading sprite and tip.
        if (current == total - 1)
            SwitchPatchUIStatus((int)UISwitch.UnHappen);

    }

    /// <summary>
    /// Progress here is paced by time, not by bytes: each newly counted file raises
    /// m_fProgressLimit by its share, and m_fProgress climbs 0.01 per tick until it reaches that
    /// limit.
    /// </summary>
    bool UpdatePatchUI_2()
    {
        string fileName = patchStage.GetDownloadFileName();
        int current = patchStage.GetPatchedFilesCount();
        int total = patchStage.GetTotalPatchFilesCount();
		bool skipWaitTimer = false;

        if (total > 0)
        {
            m_LabelPatchVer.Text = String.Format("v{0}", PatchStage.patchVer);
            m_LabelCount.Text = String.Format("{0}/{1}", current, total);

            // Runs once each time the patched count increases.
            if (m_iPatchNum < current)
            {
                m_iPatchNum = current;

                if (m_fPatchProportionTotal == 0f)
                    m_fPatchProportionTotal = patchStage.GetPatchProportionTotal();
                
                m_fPatchProportion = patchStage.GetPatchProportion(fileName);

                float limit;
                if (m_fPatchProportion > 0f)
                    limit = 100 / m_fPatchProportionTotal / 100 * m_fPatchProportion;
                else
                    limit = m_fProgressLimit - m_fProgress;

                m_fProgressLimit += limit;

                // Clamped because shares, or gap additions, can push the sum past 1.
                if (m_fProgressLimit > 1)
                    m_fProgressLimit = 1;
                
                m_LabelPatchFile.Text = fileName;
                m_LabelPath.Text = fileName;
        
                // Files in the show list use the patching sprite; others use the loading sprite
                // and skip the tick wait.
                if (patchStage.GetNeedShowUIList().Contains(fileName) == true)
                    SwitchPatchUIStatus((int) UISwitch.Happen);
                else
                {
                    SwitchPatchUIStatus((int) UISwitch.UnHappen);
                    skipWaitTimer = true;
                }
            }

            //Timer更新進度
            m_fTimeCount += Time.deltaTime;

            // Adds 1% every m_fTick seconds; with m_fTick at 0 it adds 1% every frame.
            if (m_fTimeCount >= m_fTick)
            {
                m_fTimeCount = 0f;
                m_fProgress += 0.01f;

                if (m_fProgress > m_fProgressLimit)
                    m_fProgress = m_fProgressLimit;
            }
            
            SetPatchBarValue(m_fProgress);
        }
        else
        {
            // No file total yet while the stage reports an error: the NoInternet panel is shown,
            // and m_bError stops later frames.
            if (patchStage.patchStage == PatchStage.patchStageError)
            {
                ShowErrorMessage(StringData.GetPreString(1, 31), ErrorType.NoInternet);
                m_bError = true;
            }

            SetPatchBarValue(0f);
            SwitchPatchUIStatus((int) UISwitch.UnHappen);

            if (AssetBundlesManager.Singleton.m_PatchUrl == AssetBundlesManager.Singleton.m_PatchUrl_Local)
                m_LabelPatchFile.Text = "local " + fileName;
            else
                m_LabelPatchFile.Text = fileName;

            return true;
        }

        // Distance the shown bar still has to climb to reach the current limit.
        var remain = m_fProgressLimit - m_fProgress;

        //last file
        if (current == total)
        {
            m_fTick = 0f;

            if (remain > 0f)
                return false;
            
            SwitchPatchUIStatus((int) UISwitch.UnHappen);

            var tweenAlpha = m_SpriteLoading.GetComponent<TweenAlpha>();

            if (tweenAlpha != null)
                tweenAlpha.enabled = false;

            var sprite = m_SpriteLoading.GetComponent<UISprite>();

            if (sprite != null)
                sprite.alpha = 1f;
        }
		else if(skipWaitTimer) // 如果整個prefab或圖片才6byte...不會感受到動畫正在播放到一半要準備換字就不等時間
		{ 
			SwitchPatchUIStatus((int) UISwitch.UnHappen);
			m_fTick = 0f;
		}
        else
            if (remain > 0.6f)
                m_fTick = 0.1f;
            else if (remain > 0.4f)
                m_fTick = 0.5f;
            else if (remain > 0.2f)
                m_fTick = 2f;
            else if (remain > 0.1f)
                m_fTick = 3.5f;
            else
                m_fTick = 7f;

        return true;
        
    }

    /// <summary>
    /// Repeated calls with the same status are ignored. UnHappen shows the loading sprite with
    /// string (1,28); any other value shows the patching sprite with string (1,1).
    /// </summary>
    void SwitchPatchUIStatus(int iStatus)
    {
        if (iPatchStatus == iStatus)
            return;

        iPatchStatus = iStatus;
        
        m_LabelPatchTip.GameObject.SetActive(true);

        if (iPatchStatus == (int) UISwitch.UnHappen)
        {
            m_SpriteLoading.GameObject.SetActive(true);
            m_SpritePatching.GameObject.SetActive(false);
            m_LabelPatchTip.GetComponent<UILabel>().text = StringData.GetPreString(1, 28);
        }
        else
        {
            m_SpritePatching.GameObject.SetActive(true);
            m_SpriteLoading.GameObject.SetActive(false);
            m_LabelPatchTip.GetComponent<UILabel>().text = StringData.GetPreString(1, 1);
        }
    }

    /// <summary>
    /// Stores each child by its exact object name; names not listed are ignored. The error buttons
    /// get their click handlers attached here.
    /// </summary>
    protected override void AssignControl(Transform sender)
    {

        switch (sender.name)
        {
            case "Group":
                m_Group = (Control)sender;
                break;

            case "LabelCount":
                m_LabelCount = (Control)sender;
                break;

            case "LabelPatchFile":
                m_LabelPatchFile = (Control)sender;
                break;

            case "LabelPatchVer":
                m_LabelPatchVer = (Control)sender;
                break;

            case "PatchBar":
                m_PatchBar = (Control)sender;
                break;

            case "LabelProgress":
                m_LabelProgress = (Control)sender;
                break;

            case "LabelPath":
                m_LabelPath = (Control)sender;
                break;

            case "SpritePatching":
                m_SpritePatching = (Control)sender;
                break;

            case "SpriteLoading":
                m_SpriteLoading = (Control)sender;
                break;

            case "LabelPatchTip":
                m_LabelPatchTip = (Control)sender;
                break;

            case "Group-ErrorMessage":
                m_ErrorMessageGroup = (Control)sender;
                break;

            case "Label-ErrorMessage":
                m_LabelErrorMessage = (Control)sender;
                break;

            case "Button-ErrorMessage":
                m_BtnErrorMessage = (Control)sender;
                m_BtnErrorMessage.OnClick += OnErrorMessageClick;
                break;

            case "Button-ErrorMessage2":
                m_BtnErrorMessage2 = (Control)sender;
                m_BtnErrorMessage2.OnClick += OnErrorMessage2Click;
                break;
        }
    }

    /// <summary>
    /// With two buttons, the first moves to x = 156 beside the second; with one button, it is
    /// centred at x = 0.
    /// </summary>
    void ShowErrorMessage(string message, ErrorType errorType, bool withTwoButton = false)
    {
        m_ErrorMessageGroup.GameObject.SetActive(true);

        if (withTwoButton)
        {
            m_BtnErrorMessage2.GameObject.SetActive(true);
            m_BtnErrorMessage.GameObject.transform.localPosition = new Vector3(156, -90, 0);
        }
        else
        {
            m_BtnErrorMessage2.GameObject.SetActive(false);
            m_BtnErrorMessage.GameObject.transform.localPosition = new Vector3(0, -90, 0);
        }

        m_ErrorType = errorType;

        m_LabelErrorMessage.Text = message;
    }

    void OnErrorMessageClick(GameObject go)
    {
        // The type is copied and cleared before acting, so a second click does nothing.
        var errorType = m_ErrorType;
        m_ErrorType = ErrorType.None;

        switch (errorType)
        {
            case ErrorType.Message:
                
                m_ErrorMessageGroup.GameObject.SetActive(false);
                break;

            case ErrorType.NoInternet:
                m_ErrorMessageGroup.GameObject.SetActive(false);
                // Resetting the stage to config and clearing both error flags lets Update retry
                // the patch from configuration.
                patchStage.patchStage = PatchStage.patchStageConfig;
                patchStage.patchFiles.m_PatchError = false;
                m_bError = false;
                break;
        }
    }

    /// <summary>
    /// Clears the error type only; the panel stays visible.
    /// </summary>
    void OnErrorMessage2Click(GameObject go)
    {
        m_ErrorType = ErrorType.None;
        
    }

    /// <summary>
    /// Expects a value from 0 to 1; the label truncates it, e.g. 0.456 shows "45%".
    /// </summary>
    void SetPatchBarValue(float value)
    {
        m_PatchBar.GetComponent<UISprite>().fillAmount = value;
        m_LabelProgress.Text = String.Format("{0}%", (int)(value * 100));
    }

    /// <summary>
    /// Reloads strings and materializes the manager before hiding the screen and calling
    /// UIStart.PatchEnd.
    /// </summary>
    void PatchDone()
    {
        StringData.LoadStringData();
        Game.MaterializateManager();
        m_Group.GameObject.SetActive(false);
        Game.UI.Get<UIStart>().PatchEnd();
    }

    /// <summary>
    /// A new account gets first-play data and the screen is hidden; otherwise server data is
    /// requested.
    /// </summary>
    void OnAccountLoginResult(AccountLoginResult res)
    {
        if (res.NewAccount)
        {
            PlayerStatus.m_Instance.SetFirstPlayData();
            m_Group.GameObject.SetActive(false);
        }
        else
        {
            Debug.LogWarning("<color=Green>讀取Server資料</color>");
            SSaveLoadData.LoadServerData();
        }
    }

    /// <summary>
    /// A player-data error falls back to creating first-play data. Any other result runs the
    /// post-processing, and PaidAdd is added on the first login.
    /// </summary>
    void OnLoadServerDataFinish(ReaultCode resultCode)
    {
        if (resultCode == ReaultCode.Error_PlayerData)
        {
            Debug.LogWarning("<color=Green>重新創帳號</color>");
            PlayerStatus.m_Instance.SetFirstPlayData();
            m_Group.GameObject.SetActive(false);
        }
        else
        {
            LoadSaveDataPostProcess();

            if (DataSingleton<LoginManager>.Inst.IsFirstTime)
                PlayerStatus.m_Instance.PaidAdd();
        }
    }

    /// <summary>
    /// 讀取存檔資料的後處理
    /// </summary>
    void LoadSaveDataPostProcess()
    {
        // ParamList[0] gives the stage that opens the skill UI, and ParamList[1] the one for the
        // weapon UI. Each flag is set to 1 once that front stage passes and is never lowered.
        var formulaDataNode = Game.FormulaData.GetFormulaDataNode((int)eFormula.UIOpenStage);

        //判斷角色技能介面和武器介面的開放狀態
        if (PlayerStatus.m_Instance.m_iUISkillType != 1
            && PlayerStatus.m_Instance.CheckFrontStage((int)formulaDataNode.m_ParamList[0]))
        {
            PlayerStatus.m_Instance.m_iUISkillType = 1;
        }

        if (PlayerStatus.m_Instance.m_iUIWeaponType != 1
            && PlayerStatus.m_Instance.CheckFrontStage((int)formulaDataNode.m_ParamList[1]))
        {
            PlayerStatus.m_Instance.m_iUIWeaponType = 1;
        }

        PlayerStatus.m_Instance.AddStageCharacterData();

        m_Group.GameObject.SetActive(false);
    }

    void CheckCaching()
    {
        PatchConfigInfo patchConfigInfo = patchStage.GetPatchConfigInfo();

        if (patchConfigInfo == null)
        {
            Debug.LogError("讀取PatchConfig失敗");
            return;
        }

        // 1048576 bytes is 1 MiB. The occupied size uses integer division and is truncated, while
        // the limit keeps its fraction.
        var spaceOccupied = Caching.spaceOccupied/1048576;
        var maximumAvailableDiskSpace = patchConfigInfo.MaximumAvailableDiskSpace/1048576f;

        string SoccupiedStr = spaceOccupied + "M";
        string MDiskSpaceStr = maximumAvailableDiskSpace + "M";

        // At or over the configured limit, an error is logged; otherwise usage is logged as a
        // warning.
        if (Caching.spaceOccupied >= patchConfigInfo.MaximumAvailableDiskSpace)
        {
            Debug.LogError("AssetBundle警告，已使用的緩存 " + SoccupiedStr + "已大於設定的上限值 " + MDiskSpaceStr + " 需立即處理！請調整PatchConfig.txt");
            return;
        }

        Debug.LogWarning("AssetBundle提示，已使用的緩存 " + SoccupiedStr + " 上限為 " + MDiskSpaceStr);
    }

    /// <summary>
    /// Loads a prefab, a material and a text asset from bundles and writes test log lines. The
    /// material is applied to this object's SpriteRenderer.
    /// </summary>
    void Test_LoadAsset()
    {
        var mrTest = Game.AssetBundle.Load("Fx", "C001_Hit01.prefab");
        var goInstance = Instantiate(mrTest) as GameObject;

        var x = new WatchVar<GameObject>("sam");
        x.Value = goInstance;

        DebugConsole.Log("sam test log");
        DebugConsole.LogWarning("sam test logWarning");
        DebugConsole.LogError("sam test logError");

        var matTest = Game.AssetBundle.Load("Fxdps", "tm_c01b.mat");
        gameObject.GetComponent<SpriteRenderer>().material = matTest as Material;

        TextAsset TextBuildData = Game.AssetBundle.Load("Config", "BuildData.txt") as TextAsset;

        if (TextBuildData != null)
            Debug.Log("BuildData.text:" + TextBuildData.text);
    }

    /// <summary>
    /// Drops the control references and removes OnLoadServerDataFinish from LoadServerFinish, so
    /// the event does not call into a destroyed layer.
    /// </summary>
    void OnDestroy()
    {
        m_PatchBar = null;
        m_SpritePatching = null;
        m_SpriteLoading = null;
        m_BtnErrorMessage = null;
        m_BtnErrorMessage2 = null;
        m_Group = null;

        SSaveLoadData.LoadServerFinish -= OnLoadServerDataFinish;
    }
}
