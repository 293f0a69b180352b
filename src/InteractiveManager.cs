/*
 * Tracks which interactive map objects have been triggered, in two layers. The saved set is loaded
 * by SetInteractiveDatas and kept both in a dictionary keyed by id and in a list; a separate list
 * holds objects newly triggered during the current battle. Map controls register during a stage
 * and can be visited with the loopAllMapObjs overloads. SaveInteractiveModifyData hands the
 * battle's changes to CSaveLoadData and merges them into the saved set, while a lost battle,
 * reported through the event hooked in Awake, drops them.
 */
using OBRERIX.CW.SharedLibrary;
using System;
using System.Collections.Generic;
using UnityEngine;
public class InteractiveManager : MonoSingletonA<InteractiveManager>
{

    /// <summary>
    /// Holds the same objects as _allSaveDatas; every add goes to both, so lookup by id and ordered
    /// listing stay in step.
    /// </summary>
    Dictionary<long, InteractiveObject> _allSaveDataMap_saveID_data = new Dictionary<long, InteractiveObject>();
    List<InteractiveObject> _allSaveDatas = new List<InteractiveObject>();

    // 這個存檔用來存放 "本次戰鬥中產生互動事件" 的存檔物件
    // 進入戰鬥時，等同於初始化
    // 戰鬥結束時，若是勝利，則將測區加到總存檔中。若是敗北，則歸0。
    List<InteractiveObject> _changedTriggeredObjs = new List<InteractiveObject>();

    //一定要取得 InteractiveControl 的話，可以從這裡拿
    List<InteractiveControl> _stageInteractiveCtrls = new List<InteractiveControl>();

    /// <summary>
    /// 可供直接看到的地圖元件列表
    /// </summary>
    public ListHull<InteractiveControl> stageInteractiveCtrls { get; private set; }


    protected override bool dontDestroyOnLoad
    {
        get { return true; }
    }

    /// <summary>
    /// 可主事件產生，而不經由檢查的物件
    /// </summary>
    static readonly int InteractiveLayerMask = (1 << 23) | (1 << 24);

    /// <summary>
    /// 拿到所有產存資料
    /// </summary>
    /// <returns></returns>
    public List<InteractiveObject> getAllSaverData()
    {
        return _allSaveDatas;
    }
    /// <summary>
    /// 注冊互動物件
    /// </summary>
    /// <param name="ctrl"></param>
    public void registerInteractive(InteractiveControl ctrl)
    {
        _stageInteractiveCtrls.Add(ctrl);
    }
    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        stageInteractiveCtrls = new ListHull<InteractiveControl>(_stageInteractiveCtrls);

        //取得戰鬥結束事件
        GameGlobal.OnEndBattleEvent += UIClearing_OnBattleEnd;


    }
    /// <summary>
    /// 雙層遍歷 
    /// 可傳入 "地圖物件元件 intaractCtrl" 來訪問所有的元件
    /// </summary>
    /// <param name="loopFunc"></param>
    public void loopAllMapObjs(Action<InteractiveControl> loopFunc, int targetObjID = -1)
    {
        for (int i = 0; i < _stageInteractiveCtrls.Count; i++)
        {
            InteractiveControl item = _stageInteractiveCtrls[i];

            if (item == null)
            {
                continue;
            }

            // The default of -1 means no filter; any other value visits only controls whose nid
            // matches.
            if (targetObjID != -1 && item.nid != targetObjID)
            {
                continue;
            }

            loopFunc(item);
        }
    }
    /// <summary>
    /// 雙層遍歷  可多選模式
    /// </summary>
    /// <param name="loopFunc"></param>
    /// <param name="targetObjID"></param>
    public void loopAllMapObjs(Action<InteractiveControl> loopFunc, IList<int> targetObjID)
    {
        for (int i = 0; i < _stageInteractiveCtrls.Count; i++)
        {
            InteractiveControl item = _stageInteractiveCtrls[i];

            if (item == null)
            {
                continue;
            }

            // A null id list visits every non-null control; an empty list visits none.
            if (targetObjID != null && !targetObjID.Contains(item.nid))
            {
                continue;
            }

            loopFunc(item);
        }

    }

    /// <summary>
    /// 覆蓋及存儲所變化的觸發事件物件 存檔用
    /// </summary>
    public void SaveInteractiveModifyData()
    {

        _stageInteractiveCtrls.Clear();

        CSaveLoadData.SaveInteractiveDataByDifferentData(_changedTriggeredObjs);

        for (int i = 0; i < _changedTriggeredObjs.Count; i++)
        {
            InteractiveObject data = _changedTriggeredObjs[i];

            // An id already saved is replaced by the battle's object; a new id is appended to both
            // the dictionary and the list.
            if (_allSaveDataMap_saveID_data.ContainsKey(data.Id))
            {
                _allSaveDataMap_saveID_data[data.Id] = data;
            }
            else
            {
                _allSaveDataMap_saveID_data.Add(data.Id, data);
                _allSaveDatas.Add(data);
            }
        }

        _changedTriggeredObjs.Clear();
    }

    /// <summary>
    /// 監聽戰鬥結束 做對應的清掉動作
    /// </summary>
    /// <param name="win"></param>
    public void UIClearing_OnBattleEnd(bool win)
    {
        if (win)
        {
            // A win leaves both lists untouched for SaveInteractiveModifyData to merge; only a
            // loss discards them here.
            return;
        }

        _stageInteractiveCtrls.Clear();
        _changedTriggeredObjs.Clear();
    }

    /// <summary>
    /// 初始化人物存檔 入圖時可以依據此資料改變地圖物件
    /// </summary>
    /// <param name="interactiveDatas"></param>
    public void SetInteractiveDatas(IList<InteractiveObject> interactiveDatas)
    {
        _allSaveDataMap_saveID_data.Clear();
        _allSaveDatas.Clear();

        // A null input leaves the saved set empty rather than unchanged, because both collections
        // were cleared first.
        if (interactiveDatas == null) { return; }

        for (int i = 0; i < interactiveDatas.Count; i++)
        {
            var data = interactiveDatas[i];

            if (_allSaveDataMap_saveID_data.ContainsKey(data.Id))
            {
                Debug.LogError("出現重複的 SaveID");
                // On a repeated id the first entry is kept and later ones are logged and skipped.
                continue;
            }

            _allSaveDataMap_saveID_data.Add(data.Id, data);
            _allSaveDatas.Add(data);
        }

    }

    /// <summary>
    /// 確認此 SaveID 是否存在過，若有，表示此物件觸發過 = true
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public bool CheckIsTriggered(long guid)
    {
        if (_allSaveDataMap_saveID_data == null) { return false; }

        // An unknown id counts as not triggered.
        if (!_allSaveDataMap_saveID_data.ContainsKey(guid)) { return false; }

        return _allSaveDataMap_saveID_data[guid].IsTriggered;
    }

    /// <summary>
    /// 設定此戰鬥已經放過的互動觸發事件
    /// </summary>
    /// <param name="guid"></param>
    public void SetIsTriggeredAtFighting(long guid)
    {
        if (_changedTriggeredObjs == null)
        {
            _changedTriggeredObjs = new List<InteractiveObject>();
        }

        InteractiveObject data = null;
        // An id already in the saved set has its saved object flagged in place and is not added to
        // the battle list. Only a new id gets a fresh object in the battle list, which a lost
        // battle can discard.
        if (_allSaveDataMap_saveID_data.ContainsKey(guid))
        {
            data = _allSaveDataMap_saveID_data[guid];
        }
        else
        {
            data = new InteractiveObject()
            {
                Id = guid
            };
            _changedTriggeredObjs.Add(data);
        }

        data.IsTriggered = true;

    }
}
