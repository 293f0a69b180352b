/*
 * Runs the patch as a state machine that Update advances one step per call: config file, version
 * file, folder list, each folder's bundle manifest, then each bundle download, ending at done.
 * Each step issues one request through PatchFiles or DownloadAssetBundle and sets bDownloading.
 * Later calls poll until that request reports done or error. Clearing bDownloading on each
 * transition lets the next step issue its own request. dirCount walks m_FilesInfoList twice, first
 * for manifests and then for downloads, and the public getters expose the counts and progress.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;


public class PatchStage
{
    /// <summary>
    /// Stage ids: the step order comes from the transitions in the stage methods, not from these
    /// numbers, and config is 0.
    /// </summary>
    public static int patchStageError = -1;
    public static int patchStageFileVer = 1;
    public static int patchStageCheckVer = 2;
    public static int patchStageFileList = 3;
    public static int patchStageConfig = 0;
    public static int patchStageData = 4;
    public static int patchStageDone = 5;
    /// <summary>
    /// Shared by all instances: FileVer stores the picked version here,
    /// GetPatchFilesNameByPatchVersion reads it, and GetPatchFilesVerFromLocalFile may overwrite
    /// it.
    /// </summary>
    public static string patchVer = "0"; // 版本

    // 更新进度
    public int patchStage = patchStageConfig;

    public bool bPatchDone { get; private set; }
    private string patchURL = string.Empty;
    public PatchFiles patchFiles;
    private DownloadAssetBundle downloadAssetBundle;
    /// <summary>
    /// True from issuing a request until its result is used; every stage shares it.
    /// </summary>
    private bool bDownloading = false;

    // 目前载入数量
    private int resCount = 0;
    // 全部资料数量
    private int resMax = 0;
    // 目前更新等级
    private int dirCount = 0;
    // 更新资源等级数量
    private int dirMax = 0;

    /// <summary>
    /// Set when the last folder's downloads finish; PatchData acts on it at the next call.
    /// </summary>
    private bool m_bFinishPatchData = false;    //PatchData完成

    public PatchStage(GameObject rootGameObject, string newPatchURL)
    {
        bPatchDone = false;        
        resCount = 0;
        resMax = 0;
        dirCount = 0;
        dirMax = 0;
        patchURL = newPatchURL;        

        // Both components are added to the given object, and Release destroys them.
        patchFiles = rootGameObject.AddComponent<PatchFiles>();
        downloadAssetBundle = rootGameObject.AddComponent<DownloadAssetBundle>();
    }

    private TimerManager.MyTimer m_MyTimer;

    public void Release()
    {
        if (null != patchFiles)
        {
            GameObject.Destroy(patchFiles);
            patchFiles = null;
        }

        if (null != downloadAssetBundle)
        {
            GameObject.Destroy(downloadAssetBundle);
            downloadAssetBundle = null;
        }
    }

    public PatchConfigInfo GetPatchConfigInfo()
    {
        return patchFiles.m_PatchConfigInfo;
    }    

    /// <summary>
    /// 取得目前进度
    /// </summary>
    /// <returns></returns>
    public float GetPatchedProgress()
    {
        return downloadAssetBundle.DownloadProgress();
    }

    /// <summary>
    /// 取得目前已经更新的档案数量
    /// </summary>
    /// <returns></returns>
    public int GetPatchedFilesCount()
    {
        return resCount;
    }

    /// <summary>
    /// 取得目前需要查询的档案 总数
    /// </summary>
    /// <returns></returns>
    public int GetTotalPatchFilesCount()
    {
        return resMax;
    }

    /// <summary>
    /// 取得目前已经更新的资料夹数量
    /// </summary>
    /// <returns></returns>
    public int GetPatchedDirCount()
    {
        return dirCount;
    }

    /// <summary>
    /// 取得 需要查询的资料夹总数
    /// </summary>
    /// <returns></returns>
    public int GetTotalPatchDirCount()
    {
        return dirMax;
    }

    /// <summary>
    /// 取得目前下载档名
    /// </summary>
    /// <returns></returns>
    public string GetDownloadFileName()
    {
        if (bPatchDone) { return "PatchDone."; }

        if (patchStage == PatchStage.patchStageError)
        {
            return "PatchError.";
        }
        else if (patchStage == PatchStage.patchStageFileVer)
        {
            return patchFiles.m_FileName;
        }
        else if (patchStage == PatchStage.patchStageCheckVer)
        {
            return patchFiles.m_FileName;
        }
        else if (patchStage == PatchStage.patchStageFileList)
        {
            return patchFiles.m_FileName;
        }
        else if (patchStage == PatchStage.patchStageConfig)
        {
            return patchFiles.m_FileName;
        }
        else if (patchStage == PatchStage.patchStageData)
        {
            // During downloads the name comes from DownloadAssetBundle; the text stages report the
            // file PatchFiles last requested.
            return downloadAssetBundle.assetName;
        }
        else if (patchStage == PatchStage.patchStageDone)
        {
            return "PatchDone.";
        }

        return string.Empty;
    }

    /// <summary>
    /// 檢查config是否通過
    /// </summary>
    /// <returns></returns>
    public bool GetPatchFilesIsDone()
    {
        return patchFiles.IsDone();
    }

    /// <summary>
    /// 取得檢查Patch檔案逾時的時間
    /// </summary>
    /// <returns></returns>
    public float GetPatchFilesTimeOut()
    {
        return patchFiles.m_TimeOut;
    }

    /// <summary>
    /// 取得此版需要顯示更新進度條的UI檔
    /// </summary>
    /// <returns></returns>
    public List<string> GetNeedShowUIList()
    {
        return patchFiles.m_NeedShowUIList;
    }

    /// <summary>
    ///  取得此時正在載入的檔案清單
    /// </summary>
    /// <returns></returns>
    public PatchFilesInfo GetPatchFilesInfo()
    {
        // Returns null once every folder has been handled.
        if (dirCount < patchFiles.m_FilesInfoList.Count)
        {
            return patchFiles.m_FilesInfoList[dirCount];
        }

        return null;
    }

    /// <summary>
    /// 取得全部進度條需要扣除的總數
    /// </summary>
    /// <returns></returns>
    public int GetPatchProportionTotal()
    {
        int nTotal = 0;

        // Sums every weight; for example, two tracked files at 10 and three others at 200 give
        // 620.
        List<string> tempFileInfoList = new List<string>(patchFiles.m_PatchProportionDict.Keys);
        for (int i = 0; i < tempFileInfoList.Count; i++)
        {
            nTotal += patchFiles.m_PatchProportionDict[tempFileInfoList[i]];
        }

        return nTotal;
    }

    /// <summary>
    /// 取得此時Server端對應的本機端檔案有無更新的檔案清單
    /// </summary>
    /// <param name="strPkName"></param>
    /// <returns></returns>
    public int GetPatchProportion(string strPkName)
    {
        // Empty or unknown names count as 0.
        if (!string.IsNullOrEmpty(strPkName))
        {
            if (patchFiles.m_PatchProportionDict.ContainsKey(strPkName))
            {
                return patchFiles.m_PatchProportionDict[strPkName];
            }
        }

        return 0;
    }

    /// <summary>
    /// 更新步驟
    /// </summary> 
    public void Update()
    {
        // Once done, Update does nothing. The error stage never sets done, so PatchError keeps
        // being called.
        if (bPatchDone) { return; }

        if (patchStage == PatchStage.patchStageConfig)
        {
            CheckConfig();
        }
        else if (patchStage == PatchStage.patchStageFileVer)
        {
            FileVer();
        }
        else if (patchStage == PatchStage.patchStageCheckVer)
        {
            CheckVer();
        }
        else if (patchStage == PatchStage.patchStageFileList)
        {
            CheckFileList();
        }
        else if (patchStage == PatchStage.patchStageData)
        {
            PatchData();
        }
        else if (patchStage == PatchStage.patchStageDone)
        {
            PatchDone();
        }
        else if (patchStage == PatchStage.patchStageError)
        {
            PatchError();
        }
    }
    
    /// <summary>
    /// 設置更新完成
    /// </summary>
    private void SetPatchDone()
    {
        bPatchDone = true;
    }

    /// <summary>
    /// 更新完成
    /// </summary>
    private void PatchDone()
    {
        SetPatchDone();
        // The fetched folder list is written only here, so the stored copy changes only when a run
        // reaches the done stage.
        patchFiles.PatchDoneAndSaveFiles();
    }

    /// <summary>
    /// 更新錯誤
    /// </summary>
    private void PatchError()
    {
    }

    /// <summary>
    /// 檢查所需更新資源
    /// </summary>
    private void PatchData()
    {
        // The finish flag takes effect one call after it is set, and the downloader is stopped
        // before moving to done.
        if (m_bFinishPatchData)
        {
            downloadAssetBundle.StopDownload();

            patchStage = patchStageDone;
            Debug.LogWarning("downloaded patchStageDone");

            return;
        }

        bool bNextFrame = false;

        if (!bDownloading)
        {                                                       // 擴充檔案清單       //一層層更新上去會先跑完相依性檔案變成最母體檔名
            // The first node is taken each time: PatchFiles put dependencies ahead of the bundles
            // that use them, and nodes leave from the front as they finish.
            PatchFilesInfo info = patchFiles.m_FilesInfoList[dirCount];
            if (info.DownloadList.Count > 0)
            {
                downloadAssetBundle.StartDownload(GetResUrlPath(patchURL, info.BundleFolder, info.Ver), info.DownloadList[0], info.Ver);
                bDownloading = true;
                lastProgress = 0;

                // A timer with OnCheckTimeOutTimer_Sec (15) watches for a stalled download;
                // lastProgress is reset so the first check compares against 0.
                m_MyTimer = MonoInstance<TimerManager>.Instance.AddTimer(OnCheckTimeOutTimer_Sec, new Action<TimerManager.MyTimer>(OnCheckTimeOutTimer));
            }
            else
            {
                bNextFrame = true;
                // An empty list cancels the increment below, so resCount counts only real
                // downloads.
                resCount--; //入列和出列數要一樣
            }
        }
        else
        {
            if (downloadAssetBundle.IsDone())
            {
                // 下载完要记得存
                // 将下载好的File用AssetBundle记住，记忆体够大就长期驻留
                //添加到List，有缓存相同bundle的资格
                if (downloadAssetBundle.bAddToMgr && null != downloadAssetBundle.GetWWWAssetBundle())
                {
                    OBRERIX.CW.Game.AssetBundle.AddAssetBundle(patchFiles.m_FilesInfoList[dirCount].DownloadList[0].PkName, downloadAssetBundle.GetWWWAssetBundle());
                }

                bDownloading = false;

                // The stall timer belongs to this download, so it is stopped when the download
                // completes.
                if (null != m_MyTimer)
                {
                    m_MyTimer.Stop();
                }

                m_MyTimer = null;

                bNextFrame = true;
            }
        }

        if (bNextFrame)
        {
            PatchFilesInfo info = patchFiles.m_FilesInfoList[dirCount];
            if (info.DownloadList.Count > 0)
            {
                info.DownloadList.RemoveAt(0);
            }

            // Example: a folder with 3 nodes takes 3 passes, resCount rises by 3 and dirCount
            // moves to the next folder; once dirCount reaches dirMax the finish flag is set.
            resCount++;

            if (info.DownloadList.Count == 0)
            {
                dirCount++;
                if (dirCount >= dirMax)
                {
                    m_bFinishPatchData = true;
                }
            }

            // Unused assets and managed memory are released after each file.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }

    /// <summary>
    /// Download progress read at the previous timer check.
    /// </summary>
    float lastProgress;

    const int OnCheckTimeOutTimer_Sec = 15;

    private void OnCheckTimeOutTimer(TimerManager.MyTimer timer)
    {
        Debug.Log("OnCheckTimeOutTimer");

        float newProgress = downloadAssetBundle.DownloadProgress();

        // No change in progress since the last check counts as a stall, so the current node is
        // started again from the same folder URL.
        if (CSMath.FloatEqual(lastProgress, newProgress))
        {
            downloadAssetBundle.StopDownload();

            PatchFilesInfo info = patchFiles.m_FilesInfoList[dirCount];

            downloadAssetBundle.StartDownload(GetResUrlPath(patchURL, info.BundleFolder, info.Ver), info.DownloadList[0], info.Ver);
            bDownloading = true;

            lastProgress = 0;
        }

        lastProgress = newProgress;        
    }

    //檢查伺服器上補丁檔案的setting檔
    private void CheckConfig()
    {
        if (!bDownloading)
        {
            // 更新文字档
            string fileName = "PatchConfig.txt";
            patchFiles.DownloadAndCheckConfig(patchURL, fileName);
            bDownloading = true;
        }
        else
        {            
            // Error is tested before done, because a failing PatchFiles request sets both flags.
            if (patchFiles.IsError())
            {
                bDownloading = false;
                patchStage = PatchStage.patchStageError;
            }
            else if (patchFiles.IsDone())
            {
                bDownloading = false;
                patchStage = PatchStage.patchStageFileVer;
            }            
        }
    }

    //檢查伺服器上補丁檔案的patchversion檔
    private void FileVer()
    {
        if (!bDownloading)
        {
            string abName = GetRuntimeMainBundle();
            // 更新文字档
            string PatchVersionName = string.Format("PatchVersion_{0}.txt",abName);
            patchFiles.DownloadAndCheckFileVer(patchURL, PatchVersionName);      
            bDownloading = true;
        }
        else
        {
            if (patchFiles.IsError())
            {
                bDownloading = false;
                patchStage = PatchStage.patchStageError;
            }
            else if (patchFiles.IsDone())
            {
                // Copied to the static patchVer so that CheckVer can name the folder list from it.
                patchVer = patchFiles.m_PatchVer;

                bDownloading = false;
                patchStage = PatchStage.patchStageCheckVer;
            }
        }
    }

    /// <summary>
    /// 檢查遠端伺服器檔案
    /// </summary>
    private void CheckVer()
    {
        if (!bDownloading)
        {
            // An empty argument makes the name use the static patchVer, for example
            // "PatchFiles_Android_1.2.0_7.txt" for app version 1.2.0 and patch version 7.
            string PatchFileName = GetPatchFilesNameByPatchVersion(string.Empty);
            patchFiles.DownloadAndCheckVer(patchURL, PatchFileName);
            bDownloading = true;
        }
        else
        {
            if (patchFiles.IsError())
            {
                patchStage = PatchStage.patchStageError;
                bDownloading = false;
            }
            else if (patchFiles.IsDone())
            {
                dirMax = patchFiles.m_FilesInfoList.Count;
                // A retry after an error lists the folders again from the first one.
                dirCount = 0;
                bDownloading = false;

                // An empty folder list goes straight to done, which still saves the fetched list.
                if (dirMax > 0)
                {
                    patchStage = PatchStage.patchStageFileList;
                }
                else
                {
                    patchStage = PatchStage.patchStageDone;
                }
            }
        }
    }

    /// <summary>
    /// 檢查檔案
    /// </summary>
    private void CheckFileList()
    {
        bool bNextFrame = false;

            if (!bDownloading)
            {
                PatchFilesInfo info = patchFiles.m_FilesInfoList[dirCount];

                string url = GetResUrlPath(patchURL, info.BundleFolder, info.Ver);
                // For example, folder "UI" gives the manifest name "androidui", fetched from the
                // folder URL built by GetResUrlPath.
                string fileName = (GetRuntimeMainBundle() + info.BundleFolder).ToLower();
                patchFiles.DownloadBundleList(url, fileName, info);
                bDownloading = true;
            }
            else
            {
                if (patchFiles.IsError())
                {
                    bDownloading = false;
                    patchStage = PatchStage.patchStageError;
                }
                else if (patchFiles.IsDone())
                {
                    bDownloading = false;
                    bNextFrame = true;
                }
            }

            if (bNextFrame)
            {                
                dirCount++;
                if (dirCount >= dirMax)
                {                    
                    // Once every manifest is in, resMax totals the bundles to fetch and dirCount
                    // restarts at 0 for the download pass.
                    resMax = patchFiles.GetResMax();

                    if (resMax > 0)
                    {
                        dirCount = 0;
                        patchStage = PatchStage.patchStageData;
                    }
                    else
                    {
                        patchStage = PatchStage.patchStageDone;
                        Debug.LogWarning("downloaded patchStageDone");
                    }
                }
            }
    }

    //取得http資料夾格式
    /*
     * http://patch.example/Android/assetbundles/1/Android/Android.xxx.pk
         */
    //1.android資料夾
    //2.platform assetbundle資料夾
    //3.ver
    //4.file bundle資料夾名
    //5.android server檔案必須要有此格式Android/Android.pk(前兩個Android目前標準格式，固定的)
    public static string GetResUrlPath(string url, string bundleFolder, int ver)
    {        
        // The platform is fixed; for example, url "U/", folder "UI" and ver 3 give
        // "U/Android/UI/3/Android/".
        string platform = "Android";

        string strPath = url + platform + "/" + bundleFolder + "/" + ver.ToString() + "/" + platform + "/";

        return strPath;
    }

    /// <summary>
    /// 取得對應平台的assetbundles資料夾中的主檔案 名稱
    /// </summary>
    /// <returns></returns>
    public static string GetRuntimeMainBundle()
    {
        string platform = "Android";
        return platform;
    }

    public static string GetPatchFilesNameByAppVersion(string ver)
    {
        string abName = GetRuntimeMainBundle();
        // For example, "PatchFiles_Android_1.2.0.txt" for version 1.2.0.
        return string.Format("PatchFiles_{0}_{1}.txt", abName, ver);
    }

    public static string GetPatchFilesNameByPatchVersion(string ver)
    {
        string abName = GetRuntimeMainBundle();
        if (ver == string.Empty)
            ver = patchVer;
        return string.Format("PatchFiles_{0}_{1}_{2}.txt", abName, Application.version, ver);
    }

    public static string GetPatchFilesVerFromLocalFile()
    {
        // Reads the StreamingAssets copy using the same line format as PatchFiles.GetPatchFilesVer
        // and updates the static patchVer on a match. A missing or empty file, or no matching
        // line, returns the current value.
        string fileName = Application.streamingAssetsPath + "/" + string.Format("PatchVersion_{0}.txt", GetRuntimeMainBundle());

        if (!File.Exists(fileName))
        {
            Debug.Log(fileName + " does not exists.");
            return patchVer;
        }

        StreamReader sr = new StreamReader(fileName);
        string content = sr.ReadToEnd();
        sr.Close();

        if (string.IsNullOrEmpty(content))
        {
            Debug.Log(fileName + " content IsNullOrEmpty.");
            return patchVer;
        }

        string appVer = Application.version;

        string[] contentList = content.Split(new string[] { "\n" }, StringSplitOptions.None);

        foreach (var item in contentList)
        {
            if (string.Empty == item
                || string.IsNullOrEmpty(item)
                || "#" == item.Substring(0, 1))
            {
                continue;
            }

            string[] nowcontentList = item.Split(new string[] { "," }, StringSplitOptions.None);

            if (nowcontentList.Length >= 2)
            {
                if (nowcontentList[0] == appVer)
                {
                    patchVer = nowcontentList[1].Replace("\r", string.Empty);
                    return patchVer;
                }
            }
        }

        return patchVer;
    }
}
