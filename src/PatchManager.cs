/*
 * Switches the active scene bundle during play. LoadOrPatchSceneBeforeStage maps a stage ID or
 * scene name to a folder word. LoadOrPatchBundleInGame requires the lowercased "scene_" name to
 * have been registered with a version through AddBundleFolderName, then unloads the current scene
 * bundle and hands the new one to a PatchScene component on a fresh GameObject. CanStartPatch
 * limits which scene bundles may load before such a patch exists, and all state is static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBRERIX.CW;

/// <summary>
/// 負責模型與貼圖更新的管理器
/// </summary>
public class PatchManager : DataSingleton<PatchManager>
{
	static string m_strNowSceneBundle = "Scene_City";
	/// <summary>
	/// Built once from the initial "Scene_City" value, so later changes to m_strNowSceneBundle do
	/// not alter this list.
	/// </summary>
	static readonly string[] m_arrPatchSceneAtStart = new string[] { m_strNowSceneBundle, m_strNowSceneBundle + ".pk", m_strNowSceneBundle + "dps.pk" };
	static readonly string m_strSceneWord = "Scene_";
	static Dictionary<string, int> m_SceneVerDict = new Dictionary<string, int>();
	public static PatchScene m_PatchScene = null;

	/// <summary>
	/// 設定 Bundle 檔名與版號
	/// </summary>
	/// <param name="strBundleFolderName"></param>
	/// <param name="iVer"></param>
	public static void AddBundleFolderName(string strBundleFolderName, int iVer)
	{
		// Keys are stored lowercased and the first version registered for a name wins; later calls
		// with the same name are ignored.
		if( !m_SceneVerDict.ContainsKey(strBundleFolderName.ToLower()) )
			m_SceneVerDict.Add(strBundleFolderName.ToLower(), iVer);
	}

	/// <summary>
	/// 判斷 strBundleFolderName 是否可以被 Patch 啟動 
	/// </summary>
	public static bool CanStartPatch(string strBundleFolderName) 
	{
		if (m_PatchScene != null)
			return true;

		strBundleFolderName = strBundleFolderName.ToLower();

		// Only names starting with "scene_" are restricted; any other bundle, including any name
		// shorter than six characters, is allowed.
		if( strBundleFolderName.Length < 6 || strBundleFolderName.Substring(0, 6) != m_strSceneWord.ToLower() ) return true;

		// Before the first patch, only scene_city, scene_city.pk and scene_citydps.pk pass among
		// scene bundles.
		for(int i = 0; i < m_arrPatchSceneAtStart.Length; ++i)
			if(strBundleFolderName == m_arrPatchSceneAtStart[i].ToLower() ) return true;

		return false; 
	}

	/// <summary>
	/// 修補關卡中使用到的Bundle
	/// </summary>
	/// <param name="iStageID"></param>
	/// <returns></returns>
	public static bool LoadOrPatchSceneBeforeStage (int iStageID)
	{
		string strStageBundleFolder = GetBundleFolderNameByStageID(iStageID);
		return LoadOrPatchBundleInGame(strStageBundleFolder);
	}
		
	public static bool LoadOrPatchSceneBeforeStage(string strSceneName)
	{
		string strStageBundleFolder = GetBundleFolderNameByStageID(strSceneName);	
		return LoadOrPatchBundleInGame(strStageBundleFolder);
	}

		/// <summary>
		/// 进行补丁操作
		/// </summary>
		public static bool LoadOrPatchBundleInGame(string strBundleWord)
		{
		string strBundleFolder = m_strSceneWord + strBundleWord;
		string strBundleName = strBundleFolder.ToLower();

		// Unregistered names leave the current scene untouched and return false.
		if (!m_SceneVerDict.ContainsKey(strBundleName))
		{
			Debug.LogError(strBundleName + " 不在 PatchFiles.txt 列表中");
			return false;
		}

		string key = Game.AssetBundle.GetKey(strBundleName);
			
		// False here means no patch was started because a bundle is already held under this key.
		if (Game.AssetBundle.GetAssetBundle(key) != null )
			return false;

		// The previous scene bundle is unloaded before the name is replaced; after the first
		// switch the stored name is lowercase.
		ClearSceneBundle(m_strNowSceneBundle);
			
		m_strNowSceneBundle = strBundleName;

		// 構告
		PatchFilesInfo patchFilesInfo = new PatchFilesInfo(
				1, // iPatchPriority
				strBundleName, // strBundleName
				m_SceneVerDict[strBundleName],
				new List<AssetBundleDownloadNode>() // arrBundleNodeList
		);

		// 啟動
		{
			GameObject temp = new GameObject("PatchSceneSetting");

			// Once this is set, CanStartPatch returns true for every name.
			m_PatchScene = temp.AddComponent<PatchScene>();
			m_PatchScene.Init(temp, patchFilesInfo);
		}

		return true;
	}

	/// <summary>
	/// 清除與卸載場景 Bundle 的剩餘物
	/// </summary>
	/// <param name="strBundleName">Bundle 檔名</param>
	public static void ClearSceneBundle(string strBundleName)
	{
		// destroy objects which has tag="cForm", except cFormLoading
		GameObject[] gos = (GameObject[])GameObject.FindGameObjectsWithTag("cForm");
		// Tagged objects are deactivated, not destroyed, and the one named cFormLoading stays
		// active.
		for (int i = 0; i < gos.Length; ++i)
		{
			if (gos[i].name.Equals("cFormLoading"))		continue;
			
			gos[i].gameObject.SetActive(false);
		}

		// 清除所有場景上物件所佔用的 AssetBundle 資源
		string key = Game.AssetBundle.GetKey(strBundleName);
		Game.AssetBundle.ClearAndUnloadAssetBundle(key, false);
			
		key = Game.AssetBundle.GetKey(strBundleName + "dps");
		Game.AssetBundle.ClearAndUnloadAssetBundle(key, false);
			
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// 根據 StageID 取得場景 Bundle 資料夾名稱
	/// </summary>
	/// <param name="iStageID">StageID</param>
	/// <returns>資料夾名稱</returns>
	public static string GetBundleFolderNameByStageID(int iStageID)
	{
		string strReturn = string.Empty;

		// Example: 30105 / 100 gives 301, so mission 3 and chapter 1, which maps to stage 2 and
		// "Chapter3_2"; 21000 gives mission 2, chapter 10, stage 3; any chapter other than 0, 1 or
		// 10 maps to 4.
		if( iStageID >= 10000 )
		{
			int iRestnum = iStageID / 100;
			
			int iMission = iRestnum / 100;
			int iChapter = iRestnum % 100;
			
			int iStage;
			if (iChapter == 0)		iStage = 1;
			else if (iChapter == 1)	iStage = 2;
			else if (iChapter == 10)	iStage = 3;
			else	iStage = 4;
			
			strReturn = string.Format("Chapter{0}_{1}", iMission, iStage);
		}
		else if( iStageID == 8888 ) // 知道是小遊戲
		{
			strReturn = "Chapter_7_1";
		}
		else if (iStageID >= 1000)	// 知道是 Tower
		{
			strReturn = "Tower";
		}
		else if (iStageID >= 500 && iStageID <= 599 ) // 知道是 Newbie
		{
			strReturn = "Newbie";
		}
		else
		{
			strReturn = "City";
		}
		
		return strReturn;
	}

	/// <summary>
	/// 根據場景名稱取得場景 Bundle 資料夾名稱
	/// </summary>
	/// <param name="strSceneName">場景名稱</param>
	/// <returns>資料夾名稱</returns>
	public static string GetBundleFolderNameByStageID(string strSceneName)
	{
		string strReturn = string.Empty;
		
		// Any other name yields an empty word, which LoadOrPatchBundleInGame turns into "scene_"
		// and rejects unless that key was registered.
		if( strSceneName == "ST000" )
		{
			strReturn = "City";
		}
		
		return strReturn;
	}
}
