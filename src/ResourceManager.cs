/*
 * Static helpers that load assets by folder and file name through the game's asset-bundle loader:
 * config text tables, item icons, effect prefabs and monster prefabs. Id-based overloads first
 * resolve the id through the item or monster data managers, then delegate to the name-based
 * overloads. Effect and monster prefabs are instantiated as new GameObjects that the caller then
 * owns. Failures are logged and return null rather than throwing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 資源管理，將資源快取起來，用到才載入
/// </summary>
public class ResourceManager
{
	/// <summary>固定格式的資料表 longKey</summary>
    static Dictionary<string, string> _FxFileMap_Name_Path;


    ///--------------------------------------------------------
    /// <summary>
    /// 載入固定格式會用到的資料表
    /// </summary>
    /// <param name="tableName">名稱，會加上副檔名 .txt</param>
    public static TextAsset LoadConstData(string tableName)
    {
        // ".txt" is appended to the name, and the result is null if the loaded asset is not a
        // TextAsset.
        return OBRERIX.CW.Game.AssetBundle.Load("Config", tableName + ".txt") as TextAsset;
    }
    
    
    ///--------------------------------------------------------
    /// <summary>
    /// 抓道具的Icon
    /// </summary>
    /// <param name="itemID">道具 Id</param>
	public static Texture2D LoadItemIcon(int itemID)
	{
        // The id is turned into an icon name through item data; an unknown id logs and returns
        // null before any load is attempted.
        OBRERIX.CW.ItemDataNode itemData = OBRERIX.CW.ItemDataManager.Singleton.GetItemDataNode(itemID);
        if (itemData == null) {
            Debug.LogError("無法取得指定道具ID Icon圖：" + itemID);
            return null;
        }
        return LoadItemIcon(itemData.m_strIConID);
	}

    ///--------------------------------------------------------
    /// <summary>
    /// 抓道具的Icon
    /// </summary>
    /// <param name="iconName">道具 Icon 名稱</param>
    public static Texture2D LoadItemIcon(string iconName)
    {
        // A null or empty icon name returns null without logging.
        if (string.IsNullOrEmpty(iconName)) {
            return null;
        }

        Texture2D t2D_Icon = OBRERIX.CW.Game.AssetBundle.Load("Item", iconName) as Texture2D;
        if (t2D_Icon == null) {
            Debug.LogError("無法載入指定道具 Icon：Resources_GUI/2DTexture/GameUI/Item/" + iconName);
            return null;
        }
        return t2D_Icon;
    }

    ///--------------------------------------------------------
    /// <summary>
    /// 建立特效
    /// </summary>
    /// <param name="fxName">FxTable 配置檔名稱</param>
    /// <returns>特效</returns>
    public static GameObject CreateEffectFxGo(string fxName)
    {
        GameObject prefab = null;
        prefab = OBRERIX.CW.Game.AssetBundle.Load("Fx", fxName + ".prefab") as GameObject;
        if (prefab == null) {
            Debug.LogError("無法載入特效 Prefab：" + fxName);
            return null;
        }

        // Every call instantiates a fresh copy, so the caller is responsible for destroying it.
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        return go;
    }
    
    ///--------------------------------------------------------
    /// <summary>
    /// 建立特效
    /// </summary>
    /// <param name="fxName">FxTable 配置檔名稱</param>
    /// <returns>特效</returns>
    public static EffectData CreateEffectFx(string fxName)
    {
        GameObject go = CreateEffectFxGo(fxName);
        if(go == null){ 
            return null;
        }
        
        EffectData eData = go.GetComponent<EffectData>();
        if (eData == null) {
            Debug.LogError("特效物件上沒有" + typeof(EffectData).Name + "：" + fxName);
            // The instance is destroyed when EffectData is missing, so a failed call leaves no
            // stray object in the scene.
            UnityEngine.Object.Destroy(go);
            return null;
        }
        return eData;
    }
    


    ///--------------------------------------------------------
    /// <summary>
    /// 建立怪物
    /// </summary>
    /// <param name="monsterId">怪物 Id</param>
	public static GameObject CreatMonsterGo(int monsterId)
    {
        // The data node is passed on without a check here; a missing monster becomes null and the
        // overload below returns null silently.
        OBRERIX.CW.MonsterDataNode data = OBRERIX.CW.MonsterDataManager.Inst.GetMonsterDataNode(monsterId);
        return CreatMonsterGo(data);
    }

    public static GameObject CreatMonsterGo(OBRERIX.CW.MonsterDataNode monsterData)
    {
        //--找不到怪物
        if (monsterData == null) {
            return null;
        }
        // Only a null model id is rejected here; an empty one goes on to the load, which then
        // fails with the model-not-found log.
        if (monsterData.m_strModelId == null) {
            Debug.LogError ("沒怪物模型編號 " + monsterData.m_strModelId);
            return null;
        }

        //--找不到資料檔
        GameObject prefab = null;
        prefab = OBRERIX.CW.Game.AssetBundle.Load("Monster", monsterData.m_strModelId + ".prefab") as GameObject;
        if (prefab == null) {
            Debug.LogError("抓不到模型 " + monsterData.m_strModelId);
            return null;
        }

        //--建立暫存
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        return go;
    }
}
