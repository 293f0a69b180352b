/*
 * Keeps loaded AssetBundles in a dictionary under lowercase keys. Load turns a folder name into
 * the key "<folder>.pk". If that bundle is missing or lacks the asset, it tries "<folder>dps.pk".
 * PreLoadInUnityEditor reads the local patch list and loads each listed manifest bundle, then
 * every bundle that manifest names. It registers each of those with LoadAssetBundleMaterialShader
 * between that class's Init and StartLoad calls.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    public class AssetBundlesManager
    {
        public readonly string m_PatchUrl_Obrerix = "http://192.168.13.34/AssetBundleData/";
        public readonly string m_PatchUrl_Tw = "https://assets.example/AssetBundleData/";
        public readonly string m_PatchUrl_En = "https://assets.example/AssetBundleDataEn/";
        public readonly string m_PatchUrl_Local = Application.streamingAssetsPath + "/";

        /// <summary>
        /// Starts out empty. The patch URL fields above are only read-only choices.
        /// </summary>
        public string m_PatchUrl = string.Empty;

        private static readonly AssetBundlesManager instance = new AssetBundlesManager();

        public Dictionary<string, AssetBundle> m_AssetBundleDict = new Dictionary<string, AssetBundle>();

        public static AssetBundlesManager Singleton
        {
            get
            {
                return instance;
            }
        }

        public void AddAssetBundle(string key, AssetBundle ab)
        {
            // Keys are lowercased on insert and on lookup, so "Config.pk" and "config.pk" refer to
            // the same entry.
            key = key.ToLower();
            if (m_AssetBundleDict.ContainsKey(key))
            {
                // An existing bundle under this key is unloaded with false before it is replaced,
                // so objects already loaded from it are kept.
                ClearAndUnloadAssetBundle(key, false);
                m_AssetBundleDict.Remove(key);
            }
            m_AssetBundleDict.Add(key, ab);
        }

        public AssetBundle GetAssetBundle(string key)
        {
            key = key.ToLower();
            if (m_AssetBundleDict.ContainsKey(key))
            {
                return m_AssetBundleDict[key];
            }
            return null;
        }

        /// <summary>
        /// Returns null and logs when the name is empty or neither bundle holds the asset.
        /// </summary>
        public UnityEngine.Object Load(string bundleFolder, string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                Debug.LogError(bundleFolder + "沒有要抓的名稱");
                return null;
            }

            UnityEngine.Object obj = null;
            string key = GetKey(bundleFolder);
            if (m_AssetBundleDict.ContainsKey(key))
            {
                obj = m_AssetBundleDict[key].LoadAsset(assetName);
            }

            if (null == obj)
            {
                // For "Config" the first key tried is "config.pk" and the second is
                // "configdps.pk". The error log below reports the second key, because this line
                // overwrites key.
                key = GetKey(bundleFolder + "dps");
                if (m_AssetBundleDict.ContainsKey(key))
                {
                    obj = m_AssetBundleDict[key].LoadAsset(assetName);
                }
            }
            if (null == obj)
            {
                Debug.LogError("key:" + key + " bundleFolder :" + bundleFolder + " assetName :" + assetName + " null.");
            }
            return obj;
        }

        /// <summary>
        /// This does not lowercase the key, so callers must pass the stored lowercase form.
        /// </summary>
        public void ClearAndUnloadAssetBundle(string key, bool bUnloadType)
        {
            if (m_AssetBundleDict.ContainsKey(key))
            {
                m_AssetBundleDict[key].Unload(bUnloadType);
                m_AssetBundleDict.Remove(key);
            }
        }
		
		
		
		public void ClearAssetBundle()
		{
			foreach( KeyValuePair<string, AssetBundle> kvp in m_AssetBundleDict )
			{
				// 第二個參數
				// true:強制卸除不使用的素材資料
				// false:場景轉換不卸除素材
				kvp.Value.Unload( false );
			}
			m_AssetBundleDict.Clear();
		}

        public string GetKey(string bundleFolder)
        {
            return string.Format("{0}{1}", bundleFolder, ".pk").ToLower();
        }

        public void PreLoadInUnityEditor()
        {
            // The patch version read from the local file picks which patch list file in
            // StreamingAssets is read.
            string strVersion = PatchStage.GetPatchFilesVerFromLocalFile();
            string strFilePath = UnityEngine.Application.dataPath + "/StreamingAssets/" + PatchStage.GetPatchFilesNameByPatchVersion(strVersion);

            if (!File.Exists(strFilePath)) return;

            //讀取完整路徑檔案
            StreamReader sr = new StreamReader(strFilePath);
            string readString = sr.ReadToEnd();
            sr.Close();
            if (string.IsNullOrEmpty(readString)) return;

            string[] fileData = readString.Split(new string[] { "\n" }, System.StringSplitOptions.None);

            string buildPlatform = "Android";

            LoadAssetBundleMaterialShader.Init();

            foreach (var lineString in fileData)
            {
                // The empty check runs before Substring(0, 1), which would throw on an empty line.
                if (lineString == string.Empty || "#" == lineString.Substring(0, 1))
                {
                    continue;
                }

                string[] fileNameVer = lineString.Split(new string[] { "," }, System.StringSplitOptions.None);
                if (fileNameVer.Length >= 2)
                {
                    string fileName = fileNameVer[0];
                    // There is no try here, so a non-numeric version throws and stops the rest of
                    // the preload, including StartLoad.
                    int fileVer = int.Parse(fileNameVer[1]);

                    // For the entry "ui,3" the directory is StreamingAssets/Android/ui/3/Android/
                    // and the manifest bundle file is named "androidui".
                    string dirString = UnityEngine.Application.dataPath + "/StreamingAssets/" + buildPlatform + "/" + fileName + "/" + fileVer + "/" + buildPlatform + "/";
                    string keyString = string.Format("{0}{1}", buildPlatform, fileName).ToLower();

                    CreateAssetBundleInUnityEditor(dirString, keyString);
                }
            }

            LoadAssetBundleMaterialShader.StartLoad();
        }

        public void CreateAssetBundleInUnityEditor(string path, string fileName)
        {
            string FileString = path + fileName;

            if (!File.Exists(FileString)) return;

            AssetBundle bundles = AssetBundle.LoadFromFile(FileString);
            if (bundles != null)
            {
                AssetBundleManifest assetsBundle = bundles.LoadAsset("AssetBundleManifest") as AssetBundleManifest;

                // The manifest bundle is unloaded right after the manifest object is read. Passing
                // false keeps that object usable for the loop below.
                bundles.Unload(false);

                if (null != assetsBundle)
                {
                    foreach (var v in assetsBundle.GetAllAssetBundles())
                    {
                        // Each bundle is loaded from the same directory. It is then read back
                        // through GetAssetBundle so the lowercased entry is what gets queued.
                        AddAssetBundle(v, AssetBundle.LoadFromFile(path + v));
                        LoadAssetBundleMaterialShader.AddAssetBundleToLoad(GetAssetBundle(v));
                    }
                }
            }
            else
            {
                Debug.LogError("can not CreateFromFile:" + FileString);
            }
        }       
    }//end public class AssetBundlesManager
}
