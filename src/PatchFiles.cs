/*
 * Fetches the patch text files and each folder's bundle manifest over WWW for PatchStage, and
 * turns them into shared state: config values, the patch version, the folders to patch, the files
 * whose progress the UI shows, and a progress weight per file. Each Download* call clears
 * m_PatchDone and starts a coroutine. Its callback sets m_PatchDone, and m_PatchError on failure,
 * so a caller issues one request and then polls IsDone and IsError. Text downloads fall back to
 * the copy under persistentDataPath/PatchData when the request times out or fails. The fetched
 * folder list is held in memory and written to disk only by PatchDoneAndSaveFiles.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;


/// <summary>
/// Added as a component by PatchStage, which issues one request at a time and reads the public
/// fields between stages.
/// </summary>
public class PatchFiles : MonoBehaviour {

    public string SavePatchFilesKey = "PatchFilesKey";

    public string       m_UrlPath       = string.Empty;
    public string       m_FileName      = string.Empty;
    /// <summary>
    /// Cleared at the start of each Download* call, then set by its callback or by an early return;
    /// IsDone reports it.
    /// </summary>
    bool                m_PatchDone     = false;
    /// <summary>
    /// Set on a rejected file name, on a missing folder list, or on a failed manifest request; no
    /// method in this class sets it back to false.
    /// </summary>
    public bool         m_PatchError    = false;
    /// <summary>
    /// Version picked from the PatchVersion file for the running app version; it stays "0", or
    /// keeps its last value, when no line matches.
    /// </summary>
    public string m_PatchVer            = "0";
    public PatchConfigInfo m_PatchConfigInfo = new PatchConfigInfo();

    /// <summary>
    /// Folders to patch, in the order of the folder list; MakeFilesInfoList rebuilds it and
    /// DownloadBundleList fills each entry's DownloadList.
    /// </summary>
    public List<PatchFilesInfo> m_FilesInfoList = new List<PatchFilesInfo>();
    /// <summary>
    /// Lower-case bundle file names ("folder.pk" and "folderdps.pk") of folders whose server
    /// version differs from the local copy. MakeFilesInfoList and DownloadBundleList both read it,
    /// so it must be built before them.
    /// </summary>
    public List<string> m_NeedShowUIList = new List<string>();

    /// <summary>
    /// Progress weight per bundle file name; the first value recorded for a name is kept, and 200
    /// marks files not tied to a tracked UI folder.
    /// </summary>
    public Dictionary<string, int> m_PatchProportionDict = new Dictionary<string, int>();

    /// <summary>
    /// Path and bytes of the downloaded folder list, held here until PatchDoneAndSaveFiles writes
    /// them.
    /// </summary>
    private string      m_strTempFileSavePath = string.Empty;                   
    byte[]      m_arrByte;

    /// <summary>
    /// Seconds DownloadFileProcess waits before giving up; m_TimeOut is the time spent so far on
    /// the current request, and m_bTimeOut records that the limit was passed.
    /// </summary>
    public float m_CheckVerTimeOut = 15f;
    public float m_TimeOut;
    private bool m_bTimeOut;

    public bool IsDone()
    {
        return m_PatchDone;
    }

    public bool IsError()
    {
        return m_PatchError;
    }

    // 下載並檢查遊戲設定
    public void DownloadAndCheckConfig(string url, string fileName)
    {
        PauseDownload();

        m_PatchDone     = false;
        m_UrlPath       = url;
        m_FileName      = fileName;

        //目標存放路徑
        string fileSavePath = Application.persistentDataPath + "/PatchData/" + m_FileName;

        Debug.LogWarning("fileSavePath:" + fileSavePath);

        // A rejected name ends the stage at once with both flags set, before any request is made.
        if (!IsInPatchDataFolder(fileSavePath))
        {
            Debug.LogWarning("PatchConfig.cs ERROR invalid file name:" + m_FileName);
            m_PatchError = true;
            m_PatchDone = true;
            return;
        }

        string localContent = LoadFileContentText(fileSavePath);

        // The callback runs once, when the request ends or times out. In every branch it leaves
        // content as the server text, the saved local text, or null when there is no local file.
        StartCoroutine(DownloadFileProcess(m_UrlPath + m_FileName, (www) => 
        {
            string content = string.Empty;

            // A null WWW means DownloadFileProcess timed out.
            if (null == www)
            {
                Debug.LogWarning("PatchConfig.cs ERROR www is null");
                content = LoadFileContentText(fileSavePath);
            }
            else
            {
                if (null == www.error)
                {
                    content = www.text;

                    if (null == content)
                    {
                        Debug.LogWarning("PatchConfig.cs ERROR www.text content is null");
                        content = LoadFileContentText(fileSavePath);
                    }
                    else
                    {
                        // Only the PatchData folder is created; CreateDirectory drops the part
                        // after the last '/'.
                        CreateDirectory("PatchData/" + m_FileName);
                        // The config is saved as soon as it arrives, so a later failed request can
                        // fall back to it.
                        SaveBytesAsFile(fileSavePath, www.bytes);
                    }

                    www.Dispose();
                }
                else
                {
                    Debug.LogWarning("PatchConfig.cs ERROR WWW download:" + www.error);
                    content = LoadFileContentText(fileSavePath);

                    www.Dispose();
                }
            }

            // SetConfig ignores null or empty content, so the stage still completes, without
            // config values, when neither source has text.
            SetConfig(content);
            m_PatchDone = true;
        }));
    }

    // 下載並檢查版本
    public void DownloadAndCheckFileVer(string url, string fileName)
    {
        PauseDownload();

        m_PatchDone = false;
        m_UrlPath = url;
        m_FileName = fileName;

        //目標存放路徑
        string fileSavePath = Application.persistentDataPath + "/PatchData/" + m_FileName;

        Debug.LogWarning("fileSavePath:" + fileSavePath);

        if (!IsInPatchDataFolder(fileSavePath))
        {
            Debug.LogWarning("PatchFiles.cs ERROR invalid file name:" + m_FileName);
            m_PatchError = true;
            m_PatchDone = true;
            return;
        }

        string localContent = LoadFileContentText(fileSavePath);

        StartCoroutine(DownloadFileProcess(m_UrlPath + m_FileName, (www) => {
            string content = string.Empty;

            if (null == www)
            {
                Debug.LogWarning("PatchFiles.cs ERROR www is null");
                content = LoadFileContentText(fileSavePath);
            }
            else
            {
                if (null == www.error)
                {
                    content = www.text;

                    if (null == content)
                    {
                        Debug.LogWarning("PatchFiles.cs ERROR www.text content is null");
                        content = LoadFileContentText(fileSavePath);
                    }
                    else
                    {
                        CreateDirectory("PatchData/" + m_FileName);
                        // Saved right away like the config, so it is the fallback for the next
                        // failed request.
                        SaveBytesAsFile(fileSavePath, www.bytes);
                    }

                    www.Dispose();
                }
                else
                {
                    Debug.LogWarning("PatchFile.cs ERROR WWW download:" + www.error);
                    content = LoadFileContentText(fileSavePath);

                    www.Dispose();
                }
            }
            // The returned string is not used here; callers read m_PatchVer, which keeps its prior
            // value when content is null or no line matches the app version.
            GetPatchFilesVer(content);
            m_PatchDone = true;
        }));
    }

    /// <summary>
    /// Fetches the folder list named from the patch version, works out which folders changed
    /// compared with the locally stored list, and rebuilds m_FilesInfoList.
    /// </summary>
    public void DownloadAndCheckVer(string url, string fileName)
    {
        PauseDownload();
        
        m_PatchDone = false;
        m_UrlPath = url;
        m_FileName = fileName;

        //目標存放路徑
        string fileSavePath = Application.persistentDataPath + "/PatchData/" + m_FileName;

        Debug.LogWarning("fileSavePath:" + fileSavePath);

        if (!IsInPatchDataFolder(fileSavePath))
        {
            Debug.LogWarning("PatchFiles.cs ERROR invalid file name:" + m_FileName);
            m_PatchError = true;
            m_PatchDone = true;
            return;
        }

        //取出本機舊檔的內容
        string localContent = LoadFileContentText(fileSavePath);

        StartCoroutine(DownloadFileProcess(m_UrlPath + m_FileName, (www) => {
            string content = string.Empty;

            if(null == www)
            {
                Debug.LogWarning("PatchFiles.cs ERROR www is null");
                content = LoadFileContentText(fileSavePath);
            }
            else
            {
                if (null == www.error)
                {
                    content = www.text;

                    if (null == content)
                    {
                        Debug.LogWarning("PatchFiles.cs ERROR www.text content is null");
                        content = LoadFileContentText(fileSavePath);
                    }
                    else
                    {
                        CreateDirectory("PatchData/" + m_FileName);
                        
                        // Unlike the other two text files, the list is not written here. The path
                        // and bytes wait for PatchDoneAndSaveFiles at the done stage, so a run
                        // that stops earlier leaves the previous list on disk for the next
                        // comparison.
                        m_strTempFileSavePath = fileSavePath;
                        m_arrByte = www.bytes;

                        // Built before MakeFilesInfoList below, which consults m_NeedShowUIList
                        // for folders not patched at start. On a failed or timed-out request this
                        // call is skipped and the list keeps its previous contents.
                        MakeNeedShowUIList(localContent, www.text);
                    }

                    www.Dispose();
                }
                else
                {
                    Debug.LogWarning("PatchFile.cs ERROR WWW download:" + www.error);
                    content = LoadFileContentText(fileSavePath);

                    www.Dispose();
                }
            }

            // With no server list and no cached copy there is nothing to patch from, so the error
            // flag is set and the stage ends.
            if (null == content)
            {
                m_PatchError = true;
                m_PatchDone = true;
                return;
            }

            // When the server request failed, the folder entries come from the stored local list
            // instead.
            MakeFilesInfoList(content);
            m_PatchDone = true;
        }));
    }

    /// <summary>
    /// Downloads the folder's manifest bundle and expands info.DownloadList so dependencies sit
    /// before the bundles that need them; a failed request sets m_PatchError along with
    /// m_PatchDone.
    /// </summary>
    public void DownloadBundleList(string url, string fileName, PatchFilesInfo info)
    {
        PauseDownload();
        m_PatchDone = false;
        m_UrlPath = url;
        m_FileName = fileName;

        Debug.LogWarning("url:" + m_UrlPath + m_FileName);

        // LoadFromCacheOrDownload uses Unity's cache keyed on the URL and info.Ver, so a manifest
        // whose version is unchanged can be read from the cache instead of downloaded.
        StartCoroutine(LoadFromCacheOrDownloadFileProcess(m_UrlPath + m_FileName, info.Ver, (www) => {
            // The WWW here is never null, because LoadFromCacheOrDownloadFileProcess calls back
            // only with a finished request.
            if(null == www.error)
            {
                AssetBundle newBundle = www.assetBundle;
                AssetBundleManifest manifest = newBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
                // Unload(false) frees the bundle but leaves the loaded manifest object usable for
                // the lookups below.
                newBundle.Unload(false);

                if (null != manifest)
                {
                    if(null == info.DownloadList)
                    {
                        info.DownloadList = new List<AssetBundleDownloadNode>();
                    }

                    // Each bundle in the manifest becomes a node carrying its hash, and its
                    // dependencies are added ahead of it.
                    string[] bundles = manifest.GetAllAssetBundles();
                    foreach (string findName in bundles)
                    {
                        AssetBundleDownloadNode node = new AssetBundleDownloadNode(findName, manifest.GetAssetBundleHash(findName), 0);
                        string[] dependencies = manifest.GetAllDependencies(findName);
                        if (dependencies.Length > 0)
                        {
                            for (int i = 0; i < dependencies.Length; ++i)
                            {
                                AssetBundleDownloadNode dependenceNode = new AssetBundleDownloadNode(dependencies[i], manifest.GetAssetBundleHash(dependencies[i]), 0);
                                // A dependency shared by several bundles is listed once.
                                if (!info.DownloadList.Contains(dependenceNode))
                                {
                                    info.DownloadList.Add(dependenceNode);
                                }

                                //Add 相依性檔案進度條百分比
                                if( m_NeedShowUIList.Contains(dependencies[i]) ) // 是否為需要顯示更新進度的UI的相依檔
                                {                                                // 是的話給父檔的進度條百分比                                    
                                    // A name already recorded keeps its value, for example a
                                    // dependency shared by two bundles.
                                    if (!m_PatchProportionDict.ContainsKey(dependencies[i]))
                                        m_PatchProportionDict.Add(dependencies[i], info.PatchProportion);
                                }
                                else
                                {                                                // 否的話則將相依檔給0進度條百分比
                                    // Dependencies of folders the UI does not track are recorded
                                    // with 200, the same weight as other untracked files.
                                    if (!m_PatchProportionDict.ContainsKey(dependencies[i]))
                                        m_PatchProportionDict.Add(dependencies[i], 200);
                                }
                            }

                            // Example: a.pk depending on b.pk and c.pk gives the order b.pk, c.pk,
                            // a.pk. If a.pk was already listed as an earlier bundle's dependency,
                            // it is removed and appended so it still follows its own dependencies.
                            if (info.DownloadList.Contains(node))
                            {
                                info.DownloadList.Remove(node);
                            }

                            info.DownloadList.Add(node);

                            //Add 父級檔進度條百分比
                            /* 反正這個值目前只拿來給後面做比例分配
                             * 所以我使用超過主Bundle算的進度條百分比總和的數值避免數值衝突 */
                            if (!m_PatchProportionDict.ContainsKey(findName))
                                m_PatchProportionDict.Add(findName, 200);
                        }
                        else
                        {
                            // A bundle without dependencies that was already added as another
                            // bundle's dependency keeps its place and the weight recorded then.
                            if (!info.DownloadList.Contains(node))
                            {
                                info.DownloadList.Add(node);

                                // 檢查是否為需要顯示更新進度的UI檔
                                if (m_NeedShowUIList.Contains(findName))
                                {
                                    //Add 顯示進度條的更新UI檔，增加進度條百分比
                                    if (!m_PatchProportionDict.ContainsKey(findName))
                                        m_PatchProportionDict.Add(findName, info.PatchProportion);
                                }
                                else
                                {
                                    //Add 單一檔案，增加進度條百分比
                                    if (!m_PatchProportionDict.ContainsKey(findName))
                                        m_PatchProportionDict.Add(findName, 200);   //同上理由
                                }
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("manifest is null.");
                }

                // Done is set even when the manifest is missing; DownloadList is then left
                // unchanged and the stage moves on.
                m_PatchDone = true;
            }
            else
            {
                Debug.LogWarning("PatchFile.cs ERROR WWW download:" + www.error);
                m_PatchError = true;
                m_PatchDone = true;
            }

            www.Dispose();
        }));
    }

    // 設定遊戲設定
    void SetConfig(string content)
    {
        // Lines are split on '\n' and a line starting with '#' is skipped. A line must split into
        // exactly two parts on '=': "Key = Value\r" sets Key to Value once Trim removes the spaces
        // and the '\r', and a line with a second '=' is ignored.
        if (!string.IsNullOrEmpty(content))
        {
            string[] contentList = content.Split(new string[] { "\n" }, StringSplitOptions.None);
            foreach (var item in contentList)
            {
                if (string.IsNullOrEmpty(item) || ("#") == item.Substring(0, 1))
                {
                    // 註解內容
                    continue;
                }

                string[] nowcontentList = item.Split(new string[] { "=" }, StringSplitOptions.None);
                if (nowcontentList.Length == 2)
                {
                    string key = nowcontentList[0].Trim();
                    string data = nowcontentList[1].Trim();
                    m_PatchConfigInfo.SetValue(key, data);
                }
            }
        }
    }

    /// <summary>
    /// Picks the second comma field of the first line whose first field equals Application.version.
    /// For example, app version 1.2.0 and the line "1.2.0,7\r" give "7" once the '\r' is removed.
    /// Empty content, or no matching line, returns m_PatchVer unchanged.
    /// </summary>
    string GetPatchFilesVer(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return m_PatchVer;
        }

        string appVer = Application.version;

        //寫在底下表示資料需要用，給UI顯示等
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
                if (nowcontentList[0] == appVer)//資料欄位有新增或刪減需要改順序
                {
                    m_PatchVer = nowcontentList[1].Replace("\r", string.Empty);
                    return m_PatchVer;
                }
            }
        }

        return m_PatchVer;
    }

    //製作檔案清單
    void MakeFilesInfoList(string content)
    {
        // Empty content returns before Clear, so the previous list survives.
        if (string.IsNullOrEmpty(content)) { return; }

        m_FilesInfoList.Clear();

        //寫在底下表示資料需要用，給UI顯示等
        string[] contentList = content.Split(new string[] { "\n" }, StringSplitOptions.None);
        foreach (var item in contentList)
        {
            if (string.Empty == item || ("#") == item.Substring(0, 1))
            {
                continue;
            }

            // Each line is "folder,version,proportion", and lines with fewer than three fields are
            // skipped. A non-numeric version or proportion makes Convert.ToInt32 throw. A trailing
            // '\r' on the last field still parses, since integer parsing allows trailing white
            // space.
            string[] nowcontentList = item.Split(new string[] { "," }, StringSplitOptions.None);
            if (nowcontentList.Length >= 3)
            {
                string bundleFolder = nowcontentList[0];
                int ver = Convert.ToInt32(nowcontentList[1]);
                int proportion = Convert.ToInt32(nowcontentList[2]);

                // Every listed folder is registered with PatchManager, including the ones skipped
                // below.
                PatchManager.AddBundleFolderName(bundleFolder, ver);

                // A folder that PatchManager does not patch at start is still included when it
                // changed, that is, when its lower-case "folder.pk" is in m_NeedShowUIList.
                if ( !PatchManager.CanStartPatch(bundleFolder) ) //此bundle的scene不在boot做更新(ex:shopping.pk,ep_lobby_basic.pk)
                {
                    string checkStr = (bundleFolder + ".pk").ToLower();
                    if( !m_NeedShowUIList.Contains(checkStr))
                    {
                        Debug.LogWarning(bundleFolder + " 場景不在Start時載入");
                        continue;
                    }
                }

                // Each entry starts with an empty DownloadList, which DownloadBundleList fills
                // later.
                PatchFilesInfo info = new PatchFilesInfo(proportion, bundleFolder, ver, new List<AssetBundleDownloadNode>());

                m_FilesInfoList.Add(info);
            }
        }
    }

    /// <summary>
    /// Compares the server lines with the local copy by folder name and version. For example, local
    /// "Lobby,3,10" and server "Lobby,4,10" add "lobby.pk" and "lobbydps.pk", while a folder at the
    /// same version adds nothing. With no local file, every server folder counts as changed.
    /// </summary>
    void MakeNeedShowUIList(string LocalContent, string ServerContent)
    {
        if (string.IsNullOrEmpty(ServerContent)) { return; }

        // The list is cleared only when there is server text to rebuild it from.
        m_NeedShowUIList.Clear();

        Dictionary<string, int> localDict = new Dictionary<string, int>();

        if (!string.IsNullOrEmpty(LocalContent))
        {
            string[] localContentList = LocalContent.Split(new string[] { "\n" }, StringSplitOptions.None);
            foreach (var item in localContentList)
            {
                if (string.Empty == item || ("#") == item.Substring(0, 1))
                {
                    continue;
                }

                string[] nowcontentList = item.Split(new string[] { "," }, StringSplitOptions.None);
                if (nowcontentList.Length >= 3)
                {
                    string bundleFolder = nowcontentList[0];
                    int ver = Convert.ToInt32(nowcontentList[1]);

                    // Dictionary.Add throws on a repeated key, so each folder may appear only once
                    // in the local list.
                    localDict.Add(bundleFolder, ver);
                }
            }
        }

        string[] serverContentList = ServerContent.Split(new string[] { "\n" }, StringSplitOptions.None);
        foreach (var item in serverContentList)
        {
            if (string.Empty == item || ("#") == item.Substring(0, 1))
            {
                continue;
            }

            string[] nowcontentList = item.Split(new string[] { "," }, StringSplitOptions.None);
            if (nowcontentList.Length >= 3)
            {
                string bundleFolder = nowcontentList[0];
                int ver = Convert.ToInt32(nowcontentList[1]);

                if (localDict.Count > 0 && localDict.ContainsKey(bundleFolder))
                {
                    if (ver == localDict[bundleFolder])
                    {
                        continue;
                    }
                }
                                                           //給這邊的UI名字為小寫即可
                m_NeedShowUIList.Add((bundleFolder + ".pk").ToLower());          //UI本身的要顯示進度條
                m_NeedShowUIList.Add((bundleFolder + "dps.pk").ToLower());       //UI的相依檔要顯示進度條
            }
        }
    }

    /// <summary>
    /// 取得此時還未載入資源的擁有資源數量
    /// </summary>
    /// <returns></returns>
    public int GetResMax()
    {        
        // Meant to be called after every folder's DownloadList is built; the sum is the number of
        // bundle files to download, for example lists of 3 and 5 give 8.
        int max = 0;

        foreach (var info in m_FilesInfoList)
        {
            max += info.DownloadList.Count;
        }

        return max;
    }

    /// <summary>
    /// 暫停下載
    /// </summary>
    public void PauseDownload()
    {
        StopCoroutine("DownloadFileProcess");
    }

    IEnumerator DownloadFileProcess(string url, System.Action<WWW> callback)
    {
        WWW www = new WWW(url);
        
        m_bTimeOut = false;
        m_TimeOut = 0f;
        while (!www.isDone)
        {
            m_TimeOut += Time.deltaTime;
            if (m_TimeOut > m_CheckVerTimeOut)
            {
                m_bTimeOut = true;
                break;
            }
            yield return null;
        }

        if (m_bTimeOut)
        {
            callback(null);
        }
        else
        {
            if (www.isDone)
            {
                callback(www);
            }
        }
    }

    /// <summary>
    /// Yielding the WWW resumes the coroutine once Unity finishes the request; the version number
    /// selects which cached copy is valid.
    /// </summary>
    IEnumerator LoadFromCacheOrDownloadFileProcess(string url, int ver, System.Action<WWW> callback)
    {
        WWW www = WWW.LoadFromCacheOrDownload(url, ver);
        yield return www;

        if (www.isDone)
        {
            callback(www);
        }
    }

    /// <summary>
    /// Writes the folder list held by DownloadAndCheckVer; nothing is written if that method never
    /// received server text.
    /// </summary>
    public void PatchDoneAndSaveFiles()
    {
        if (m_strTempFileSavePath != string.Empty)
        {
            SaveBytesAsFile(m_strTempFileSavePath, m_arrByte);
        }
    }

    private bool IsInPatchDataFolder(string path)
    {
        string baseDir = Path.GetFullPath(Application.persistentDataPath + "/PatchData/");
        string fullPath = Path.GetFullPath(path);
        // This is an ordinal prefix check against the full PatchData path. For example,
        // "PatchData/../x.txt" resolves to persistentDataPath/x.txt and fails.
        return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
    }

    void CreateDirectory(string fullpath)
    {
        // The argument is relative to persistentDataPath. For example, "PatchData/PatchConfig.txt"
        // creates persistentDataPath/PatchData, and a name with no '/' creates nothing.
        int slash = fullpath.LastIndexOf('/');
        if (slash == -1) { return; }

        string dir = Application.persistentDataPath + "/" + fullpath.Substring(0, slash);
        if (Directory.Exists(dir)) { return; }

        Directory.CreateDirectory(dir);
    }

    void SaveBytesAsFile(string path, byte[] arr)
    {
        try
        {            
            // FileMode.Create replaces any existing file. Errors are logged and not rethrown, so
            // callers carry on with the text already in memory.
            FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
            stream.Write(arr, 0, arr.Length);
            stream.Close();
        }
        catch (Exception)
        {            
            Debug.LogWarning("Fail to write :  " + path);
        }
    }

    string LoadFileContentText(string fileName)
    {
        // A missing file returns null, which the download callbacks read as having no local copy;
        // otherwise the whole file is returned, read as UTF-8.
        if (!File.Exists(fileName))
        {
            Debug.Log(fileName + " does not exists.");            
            return null;
        }

        FileStream stream = File.OpenRead(fileName);
        StreamReader streamReader;
        try
        {
            streamReader = new StreamReader(stream, Encoding.UTF8);
        }
        catch (Exception e)
        {
            Debug.LogError(fileName + "Exception : " + e.Message);
            return null;
        }

        string buffer = string.Empty;
        buffer = streamReader.ReadToEnd();
        stream.Close();
        return buffer;
    }
    
}
