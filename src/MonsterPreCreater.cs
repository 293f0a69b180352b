/*
 * Keeps a small pool of ready-made monsters for the current battle stage, so spawns can skip
 * building a monster. When a scene finishes loading during a battle, onLoadSceneFinish reads the
 * stage's monster ID list and makes one empty pool for each valid ID. FixedUpdate then builds one
 * monster every half second while not fighting, until each pool holds five, and switches itself
 * off once all pools are full. getOrCreateMonster hands out pooled monsters first and re-enables
 * FixedUpdate so the pool refills. Ending a battle clears every pool and disables the cycle until
 * the next stage loads.
 */
using OBRERIX.CW;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterPreCreater : MonoSingletonA<MonsterPreCreater>
{
    /// <summary>
    /// Target size of each monster ID's pool; FixedUpdate stops adding to an ID once its list
    /// reaches this count.
    /// </summary>
    private const int _PreCreateCount = 5;
    /// <summary>
    /// Seconds between two pre-creations. Filling two IDs from empty takes 10 ticks, about 5
    /// seconds of non-fighting time.
    /// </summary>
    private const float _CreateSpaceSec = 0.5f;

    /// <summary>
    /// Order in which pools are filled. Each entry has a matching key in the map below, and the two
    /// are filled and cleared together.
    /// </summary>
    private List<MonsterDataNode> _stageMonsterRows = new List<MonsterDataNode>();
    private Dictionary<int, List<NewMonsterControl>> _preCreateMonsterMap_id_ctrl = new Dictionary<int, List<NewMonsterControl>>();

    private Transform _preCreateContainer;
    private float _nextCreateTime;
    /// <summary>
    /// The row whose pool FixedUpdate is currently filling. It is kept across ticks, so the scan
    /// over all rows runs only when this row's pool is full or no row is set.
    /// </summary>
    private MonsterDataNode _creatingMonsterRow;

    private bool _inited;
    /// <summary>
    /// Starts true so FixedUpdate disables itself until a stage with valid monster IDs has loaded.
    /// </summary>
    private bool _disableOnThisStage = true;


    #region - Init -
    protected override bool dontDestroyOnLoad
    {
        get { return true; }
    }

    /// <summary>
    /// Subscribes to the scene-load and battle-end events. The _inited flag makes repeated calls
    /// harmless, and OnDestroy removes both handlers.
    /// </summary>
    public void Init()
    {
        if (_inited)
        {
            return;
        }
        _inited = true;

        Game.LoadLevelOnFinish += onLoadSceneFinish;
        GameGlobal.OnEndBattleEvent += GameGlobal_OnEndBattleEvent;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Game.LoadLevelOnFinish -= onLoadSceneFinish;
        GameGlobal.OnEndBattleEvent -= GameGlobal_OnEndBattleEvent;
    }
    #endregion

    #region - Scene Switch -
    private void onLoadSceneFinish()
    {
        // Only acts when a battle scene finishes loading; other loads, or a return to start, leave
        // the current state unchanged.
        if (!GameGlobal.m_bIsBattling || GameGlobal.m_bGamePassReturnToStart)
        {
            return;
        }

        // Dropping the container and the current row makes FixedUpdate build a new container and
        // choose a row afresh for this stage.
        _preCreateContainer = null;
        _creatingMonsterRow = null;

        //讀取資料
        _stageMonsterRows.Clear();
        _preCreateMonsterMap_id_ctrl.Clear();

        StageDataNode stage = StageDataManager.Singleton.GetStageDataNode(GameGlobal.m_iStageID);
        if (stage == null)
        {
            UnityEngine.Debug.LogWarning("沒有場景資料，無法預建怪物 Stage ID: " + GameGlobal.m_iStageID);
            _disableOnThisStage = true;
            return;
        }

        // Called once for each distinct parsed ID. IDs with no monster data are skipped, so every
        // pool key has a row to create from.
        Action<int> loopMonsterID = delegate(int id)
            {
                MonsterDataNode monsterRow = DataSingleton<MonsterDataManager>.Inst.GetMonsterDataNode(id);
                if (monsterRow == null)
                {
                    return;
                }

                _stageMonsterRows.Add(monsterRow);
                _preCreateMonsterMap_id_ctrl.Add(id, new List<NewMonsterControl>());
            };

        ParseMonsterIDStrs(stage.m_iStageID, stage.m_strMonsterID, loopMonsterID);

        if (_stageMonsterRows.Count == 0)
        {
            _disableOnThisStage = true;
            return;
        }

        _disableOnThisStage = false;
        // Re-enables the component in case FixedUpdate switched itself off on an earlier stage.
        this.enabled = true;
    }
    #endregion

    #region - Others -
    /// <summary>
    /// Resets to the same empty, disabled state used before any stage loads; the bool argument is
    /// not read.
    /// </summary>
    private void GameGlobal_OnEndBattleEvent(bool obj)
    {
        _stageMonsterRows.Clear();
        _preCreateMonsterMap_id_ctrl.Clear();

        _preCreateContainer = null;
        _creatingMonsterRow = null;

        _disableOnThisStage = true;
    }
    #endregion

    #region - Interact Function-
    public NewMonsterControl getOrCreateMonster(MonsterStatus creater, int monsterId, bool useAi = true)
    {
        return getOrCreateMonster(creater, DataSingleton<MonsterDataManager>.Inst.GetMonsterDataNode(monsterId), useAi);
    }
    public NewMonsterControl getOrCreateMonster(MonsterStatus creater, MonsterDataNode monsterData, bool useAi = true)
    {
        // IDs the stage does not list, or whose pool is empty, fall back to building a monster
        // directly.
        if (!_preCreateMonsterMap_id_ctrl.ContainsKey(monsterData.ID))
        {
            return NewMonsterControl.CreatMonster(creater, monsterData, useAi);
        }

        List<NewMonsterControl> ctrls = _preCreateMonsterMap_id_ctrl[monsterData.ID];
        if (ctrls == null || ctrls.Count == 0)
        {
            return NewMonsterControl.CreatMonster(creater, monsterData, useAi);
        }

        // Takes the oldest pooled monster. Pooled monsters were built with no creator and with AI
        // on, so both are replaced with the caller's values.
        NewMonsterControl monsterCtrl = ctrls[0];
        ctrls.RemoveAt(0);

        monsterCtrl.setCreateAiCtrlWhenStart(useAi);
        monsterCtrl.setCreater(creater);

        // Taking one entry leaves the pool short, so FixedUpdate is woken to top it back up.
        this.enabled = true;
        return monsterCtrl;
    }
    #endregion

    #region - Update -
    private void FixedUpdate()
    {
        if (_disableOnThisStage)
        {
            this.enabled = false;
            return;
        }

        // Pre-creation only happens during a battle and outside active fighting, and at most once
        // per _CreateSpaceSec.
        if (!GameGlobal.m_bIsBattling)
        {
            return;
        }

        if (GameGlobal.m_bFighting)
        {
            return;
        }

        if (Time.time < _nextCreateTime)
        {
            return;
        }

        _nextCreateTime = Time.time + _CreateSpaceSec;

        //檢查初始化
        if (_preCreateContainer == null)
        {
            // The container is inactive, so monsters parented under it stay hidden until they are
            // handed out.
            GameObject empty = new GameObject("PreCreateContainer");
            empty.SetActive(false);
            _preCreateContainer = empty.transform;
        }

        //檢查當前預建怪物數量
        List<NewMonsterControl> ctrls = null;
        if (_creatingMonsterRow != null)
        {
            ctrls = _preCreateMonsterMap_id_ctrl[_creatingMonsterRow.ID];

            //滿了則捨棄
            if (ctrls == null || ctrls.Count >= _PreCreateCount)
            {
                ctrls = null;
            }
        }

        //檢查是否需要更新目標怪物
        if (ctrls == null)
        {
            // Scans rows in stage order for the first pool under five. Example: with pools A=5 and
            // B=2 it picks B; four ticks later B is full and the next scan finds nothing.
            bool needCreate = false;
            for (int i = 0; i < _stageMonsterRows.Count; i++)
            {
                _creatingMonsterRow = _stageMonsterRows[i];
                ctrls = _preCreateMonsterMap_id_ctrl[_creatingMonsterRow.ID];

                if (ctrls.Count < _PreCreateCount)
                {
                    needCreate = true;
                    break;
                }
            }

            if (needCreate == false)
            {
                //當前無怪物需要產生
                //暫時關掉 Update 降低不必要負擔
                this.enabled = false;
                return;
            }
        }

        //產生新怪物
        NewMonsterControl ctrl = NewMonsterControl.CreatMonster(null, _creatingMonsterRow, true);
        ctrl.CacheTransform.parent = _preCreateContainer;
        ctrls.Add(ctrl);
    }
    #endregion

    #region - Static Interact Function -
    /// <summary>
    /// Splits a comma list of IDs, logs and skips entries that do not parse as integers, and drops
    /// repeats. The callback runs only for the first occurrence of each ID. Example: "3,5,3,x"
    /// returns [3,5], calls back for 3 then 5, and logs one error for "x". Null or empty input
    /// returns an empty list.
    /// </summary>
    public static List<int> ParseMonsterIDStrs(int stageID, string monsterIDStrs, Action<int> loopMonsterIDFunc = null)
    {
        List<int> ids = new List<int>();
        if (string.IsNullOrEmpty(monsterIDStrs))
        {
            return ids;
        }

        int baseID;
        string[] monsterIds = monsterIDStrs.Split(',');
        for (int j = 0; j < monsterIds.Length; j++)
        {
            if (!int.TryParse(monsterIds[j], out baseID))
            {
                UnityEngine.Debug.LogError("預載怪物資料時，解析怪物 ID 失敗！stageID: " + stageID + ", monsterID: " + monsterIds[j]);
                continue;
            }

            if (ids.Contains(baseID))
            {
                continue;
            }

            ids.Add(baseID);

            if (loopMonsterIDFunc != null)
            {
                loopMonsterIDFunc(baseID);
            }
        }

        return ids;
    }
    #endregion
}
