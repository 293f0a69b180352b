/*
 * Sets up the map's interactive objects in play mode and keeps each container consistent while
 * editing. In play mode, the first Awake that runs while the static flag is false does the work
 * for every container: it finds all InteractiveContain objects, hands each one's data id, save id,
 * start terrace and attack target to its InteractiveControl, and sets the sorting order. It then
 * disables every container and calls startup(false) on each controller. The battle-start event
 * clears the flag, so the next Awake runs the scan again. In edit mode, Update keeps the name, the
 * single child, the controller, the save id and the sorting order in step with the data id.
 */
using System;
using System.Diagnostics;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;


/// <summary>
/// <para>地圖上的互動物件容器 [後續重構版 ProtoType 的互動容器]</para>
/// <para>通常需要設定互動物件資料編號給 DemoObjeSet.xlsx 裡的 InteractiveSet 表格來引用; 但是如果傳送門較為特殊/固定的話，也可以直接為此 ID 指向 EntryMapScene 的場景名稱</para>
/// <para>因為傳送門有獨特的連起其他 EntryMapScene Prefab 的功能，所以設計為此腳本</para>
/// <para>新做的地圖互動物件設計，配合 Excel 表格的 InteractiveSet 資料，讓美術製作和策劃配置彼此不必互相找</para>
/// </summary>
[ExecuteInEditMode]
public class InteractiveContain : CacheGobjTranComponent 
{
    #region consts

    /// <summary>地圖物件最低層為 7 層，此乃 2D TileMap 的最低兩層 MapLayer0, MapLayer1，故讓地圖物件圖層設定不應該低於 7</summary>
    private const int MinInteractiveDepth = 7;
    
    #endregion


    #region fields

    /// <summary>之後將取代 Humster 腳本和 MapObjController.TownPortal 腳本的傳送門</summary>
    [SerializeField]
    InteractiveControl _mapObjCtrl;
    /// <summary>
    /// Row id looked up as InteractiveDataNode, and it also forms the object name.
    /// </summary>
    [SerializeField]
    int _mapObjID = 101;
    /// <summary>
    /// Starts at -1, so the first editor Update always sees a change and renames the object.
    /// </summary>
    [HideInInspector, SerializeField]
    int _mapObjID_old = -1;

    /// <summary>
    /// Zero means no id has been assigned yet; the editor Update fills it.
    /// </summary>
    [HideInInspector, SerializeField]
    long _saveID;

    /// <summary>
    /// Passed through Math.Max with 7 in Awake, so a stored 3 gives sorting order 7 and 12 stays
    /// 12.
    /// </summary>
    [SerializeField]
    int _orderInLayer = 7;

    /// <summary>
    /// Passed to the controller's InitDataAtAwake.
    /// </summary>
    [SerializeField]
    HitCollider.AttackerEnum _attackTarget = HitCollider.AttackerEnum.Hero;

    /// <summary>不再使用，暫留設定 at 20131013</summary>
    [System.Obsolete("不再使用，暫留設定 at 20131013")]
    [SerializeField, HideInInspector]
    bool _ignoreHideInFighting;

    /// <summary>
    /// Passed to the controller's InitDataAtAwake.
    /// </summary>
    [SerializeField]
    GameObject _startMoveTerrace;

    /// <summary>判斷是否已確認所有地圖的物件都有 SaveID；用來避免遊戲啟動時一直在重複掃場景的所有地圖物件確認 sale ID 的工作</summary>
    static bool _HadCheckAllMapObjSaveID;

    /// <summary>宣告 static 用來避免在戰鬥時場景上 Interactive 物件一起重複動作</summary>
    static bool _AllInteractiveInited;
    #endregion


    #region get properties

    public long saveID
    {
        // Read-only; the value changes only in the editor Update.
        get { return _saveID; }
    }

    #endregion


    #region public methods

    /// <summary>將 saveID 重新設定，也許將來會有給特殊方法使用？</summary>
    public void renewSaveID()
    {
    }

    #endregion


    #region private methods


    // Use this for initialization
    void Awake()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        // Only the first Awake after the flag clears does the scan; later Awakes skip everything.
        if (!_AllInteractiveInited)
        {
            _AllInteractiveInited = true;
            GameGlobal.OnStartBattleEvent += GameGlobal_OnStartBattleEvent;
            //為了在 OnLoaded 的時後尋找位於 DonDestroy 場景上的互動物件，所以改成 FindObjectsOfType； 但這樣有掃描到建置在 Prefab 上的場景依然 Disable; 
            //而 Editor 維護模式，有時會維持開啟狀態，所以目前使用 tag 搜尋 --> 判斷後看起來依然會抓到 Prefab 上可用的，所以改回
            InteractiveContain[] contains = FindObjectsOfType<InteractiveContain>();

            for (int i = 0; i < contains.Length; ++i )
            {
                InteractiveContain eachContain = contains[i];
                if (eachContain == null)
                    continue;

                if (eachContain._mapObjCtrl == null)
                    Debug.LogError("容器的互動物件遺失:" + Application.loadedLevelName + " 場景中的 " + eachContain.name, eachContain);
                else
                {
                    eachContain._mapObjCtrl.InitDataAtAwake(eachContain._mapObjID, eachContain._saveID, eachContain._startMoveTerrace, eachContain._attackTarget);

                    Renderer render = eachContain._mapObjCtrl.GetComponent<Renderer>();
                    if (render != null)
                        render.sortingOrder = Math.Max(MinInteractiveDepth, eachContain._orderInLayer);
                }
            }

            // This second pass runs after every controller has been initialised in the first loop.
            for (int i = 0; i < contains.Length; ++i)
            { 
                InteractiveContain contain = contains[i];

                // Disabled containers no longer run Update.
                contain.enabled = false;

                if (contain._mapObjCtrl != null)
                    contain._mapObjCtrl.startup(false);
            }
        }
    }

    void GameGlobal_OnStartBattleEvent()
    {
        // Lets the next Awake rescan and set up all containers again.
        _AllInteractiveInited = false;
    }

    // Use this for initialization
    void Start()
    {
        // In edit mode Start sets enabled to true, so a container disabled during play runs its
        // Update in the editor again.
        if (Application.isPlaying)
            return;

        //做到只有編輯模式才做的事
        enabled = true;
    }

    // 先不使用 LateUpdate ，否則 Event Trigger 會出現問題 [ error ExecuteEvents.Execute has no object should be dispatched to ]
    void Update()
    {
        if (Application.isPlaying)
            return;

        //只有編輯模式才做的事

        //有新增物件時，需要重新檢查場景上的所有地圖物件是否有 SaveID;
        _HadCheckAllMapObjSaveID = false;

        // Renames the default name, so with id 101 the object becomes MapObjContain_101.
        if (name == "MapObjContain")
            name = "MapObjContain_" + _mapObjID;

        if (_mapObjID_old != _mapObjID)
        {
            _mapObjID_old = _mapObjID;

            name = "MapObjContain_" + _mapObjID;
            changeMapObj(_mapObjID);
        }

        // 下面保證派生phase只有一個元素
        if (CacheTransform.childCount > 1)
        {
            // Goes backwards so each DestroyImmediate does not shift the indices still to be
            // visited.
            for (int i = CacheTransform.childCount - 1; i >= 0; --i)
            {
                DestroyImmediate(CacheTransform.GetChild(i).gameObject);
            }

            // Clearing the reference makes the null check below go through changeMapObj again.
            _mapObjCtrl = null;
        }

        // 下面檢查controller是否存在或避免錯誤的controller存在
        if (_mapObjCtrl != null)
        {
            InteractiveDataNode mapObjData = DataSingleton<GameDataManager>.Inst.GetData<InteractiveDataNode>(_mapObjID);
            // The controller is kept when no data row exists; it is dropped only when a row names
            // a different prefab.
            if (mapObjData != null && _mapObjCtrl.name != mapObjData.prefabName)
                _mapObjCtrl = null;
        }

        if (_mapObjCtrl == null)
        {
            InteractiveDataNode mapObjData = DataSingleton<GameDataManager>.Inst.GetData<InteractiveDataNode>(_mapObjID);
            if (mapObjData != null)
                changeMapObj(_mapObjID);
        }

        //檢查 saveID 相關
        if (_saveID == 0)
        {
            // Assigned once here; afterwards the nonzero value is stored with the object and kept.
            _saveID = GUIDUtility.CreateGUID_Long();
        }

        if (_mapObjCtrl != null)
        {
            // Here the field itself is clamped, so the stored value never stays below 7.
            if (_orderInLayer < MinInteractiveDepth)
                _orderInLayer = MinInteractiveDepth;
            Renderer render = _mapObjCtrl.GetComponent<Renderer>();
            if (render != null)
                render.sortingOrder = _orderInLayer;
        }
    }

    void changeMapObj(int mapObjID)
    {
    }


    #endregion
}
