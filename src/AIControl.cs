/*
 * Picks and runs one AI row at a time for a monster. initFunc builds the rows from the group's
 * data and then runs the enable steps. checkAndChangeAIRow chooses a row: it keeps the current row
 * unless that row needs to break, then tries priority rows, and otherwise makes a weighted random
 * pick. onFixedUpdate is called from outside; it ticks the current row and rechecks when the row
 * times out or when no row is running. A forced row from one owning source overrides every
 * selection until that source removes it, and the component forces a row itself to bring a monster
 * back inside the fighting walls.
 */
using OBRERIX.CW;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// AIControl 需要監控怪物的狀態
// 1. 不能行動時強制終止目前意圖
// 2. 只能執行有時間上限的意圖

[RequireComponent(typeof(MonsterStatus))]
[RequireComponent(typeof(NewMonsterControl))]
public class AIControl : CacheGobjTranComponent {

    /// <summary>
    /// Static switch shared by every AIControl; it gates the error logs for rejected force
    /// requests, a repeated init, a missing group and out-of-range test indexes.
    /// </summary>
    public static bool ShowErrLog = false;

    /// <summary>
    /// Raised on each onFixedUpdate that gets past the player checks, before _aiRows is checked, so
    /// listeners run even when no rows were built.
    /// </summary>
    public event Action onFixedUpdateEvent;
    /// <summary>
    /// Raised only when setNowAiRow actually swaps the row, after the new row has been enabled and
    /// ticked.
    /// </summary>
    public event Action onChangeNowAiRow;

    public NewMonsterControl monsterControl { get; private set; }
    public MonsterStatus monsterStatus { get; private set; }
    public string aiGroup { get; private set; }
    public bool showLog {
        get {
            return _showLog;
        }
    }

    /// <summary>
    /// Created on first read. Its default entry is stored at int.MinValue, the lowest possible
    /// priority, with value true, and every change of value is copied straight into the component's
    /// enabled flag.
    /// </summary>
    public PriorityData_StrBool enabledVal {
        get {
            if (__enabledVal == null) {
                Action<bool> onChangeVal = (wanted) => {
                    enabled = wanted;
                };
                __enabledVal = new PriorityData_StrBool("AI 啟動值", this);
                __enabledVal.setData("預設值", int.MinValue, true);
                __enabledVal.onChangeVal += onChangeVal;
            }
            return __enabledVal;
        }
    }

    public AIRow nowAiRow { get; private set; }

    /// <summary>
    /// Swaps the running row: the old one is disabled, and the new one is enabled with onAiRowEnd
    /// as its end callback and, if the component is active, ticked once with true. While a forced
    /// row is set, any other row, null included, is refused. Passing the row that is already
    /// current skips the swap but still resets the time-out.
    /// </summary>
    public void setNowAiRow(AIRow aiRow) {

        if (_forceAiRow != null && _forceAiRow != aiRow) {
            if (showLog) {
                UnityEngine.Debug.LogWarning("當前有強制意圖，無法設定指定意圖！" + "\n強制意圖：" + _forceAiRow.intent.descWithTypeName + "，指定意圖：" + aiRow.intent.descWithTypeName);
            }
            return;
        }

        if (nowAiRow != aiRow) {
            if (nowAiRow != null) {
                nowAiRow.setDisable();
            }
            nowAiRow = aiRow;
            if (nowAiRow != null) {
                nowAiRow.setEnable(onAiRowEnd);
                if (isActiveAndEnabled) {
                    nowAiRow.fixedUpdate(true);
                }
            }
            if (onChangeNowAiRow != null) {
                onChangeNowAiRow();
            }
        }

        if (nowAiRow != null) {
            // Time-out deadline read by onFixedUpdate. With one row or none there is nothing to
            // switch to, so it never expires. Otherwise, for example, Time.time 10 and timeOutSec
            // 3 give a full recheck at 13.
            _forceRecheckTime = _aiRows.Length <= 1 ? float.MaxValue : Time.time + nowAiRow.intent.timeOutSec;
        } else {
            _forceRecheckTime = float.MaxValue;
        }
    }

    /// <summary>
    /// Lazily built switch for the push back inside the fighting walls. Its default entry follows
    /// monsterControl.disableForceToInSide, so it must not be read before initFunc has set
    /// monsterControl.
    /// </summary>
    public PriorityData_StrBool forceToInSideEnableVal {
        get {
            if (__forceToInSideEnableVal == null) {
                Action<bool> onChangeVal = (val) => {
                    // Turning the switch off drops the forced row at once, but only when the
                    // into-field row is the one being forced.
                    if (val == false && _forceAiRow == _forceToInSideIntent) {
                        removeForceAiRow(this);
                    }
                };
                __forceToInSideEnableVal = new PriorityData_StrBool("強制怪物進入場內功能開關", null);
                __forceToInSideEnableVal.setData("預設值", int.MinValue, !monsterControl.disableForceToInSide);
                __forceToInSideEnableVal.onChangeVal += onChangeVal;
            }
            return __forceToInSideEnableVal;
        }
    }

    /// <summary>
    /// Only one source may own the forced row at a time: the same source may replace its own row,
    /// and a different source is rejected. A null source or null row is rejected; clearing goes
    /// through removeForceAiRow.
    /// </summary>
    public void setForceAiRow(object forceAiRowSorce, AIRow forceAiRow) {
        if (forceAiRowSorce == null) {
            if (ShowErrLog) {
                Debug.LogError("來源不可為 null！");
            }
            return;
        }
        if (forceAiRow == null) {
            if (ShowErrLog) {
                Debug.LogError("強制 AI 不可為 null！要取消的話使用 removeForceAiRow()");
            }
            return;
        }

        if (_forceAiRowSorce != null && _forceAiRowSorce != forceAiRowSorce) {
            if (ShowErrLog) {
                UnityEngine.Debug.LogError("當前已有強制意圖，且來源不同，無法設定！當前意圖來源：" + _forceAiRowSorce.ToString());
            }
            return;
        }

        _forceAiRowSorce = forceAiRowSorce;
        _forceAiRow = forceAiRow;
        _forceAiRow.checkRequest(null);
        // Because _forceAiRow is already set, the guard in setNowAiRow lets this row through.
        setNowAiRow(forceAiRow);
    }

    public void removeForceAiRow(object forceAiRowSorce) {
        // Only the owning source can clear the forced row. A null argument while nothing is forced
        // passes this test but triggers no recheck.
        if (_forceAiRowSorce != forceAiRowSorce) {
            if (ShowErrLog) {
                UnityEngine.Debug.LogError("取消當前強制意圖失敗，來源不同！當前意圖來源：" + (_forceAiRowSorce == null ? "null" : _forceAiRowSorce.ToString()));
            }
            return;
        }
        bool recheck = (_forceAiRowSorce != null);
        _forceAiRowSorce = null;
        _forceAiRow = null;
        if (recheck) {
            // With the force gone, a full recheck picks a normal row right away instead of waiting
            // for the time-out.
            checkAndChangeAIRow(true);
        }
    }

    /// <summary>
    /// Must run once before the AI does anything, because OnEnable and checkAndChangeAIRow return
    /// early while _aiRows is null.
    /// </summary>
    public void initFunc() {
        if (_inited) {
            if (ShowErrLog) {
                UnityEngine.Debug.LogError("只能初始化一次！");
            }
            return;
        }

        // In this mode every inspector test hook is switched off, whatever its serialized value.
        if (GameGlobal.m_bLogingGame) {
            _showLog = false;
            _dontTimeOutForTest = false;
            _reCheckRowForTest = false;
            _setAiRowForTest = -1;
        }
        _inited = true;
        monsterControl = GetComponent<NewMonsterControl>();
        monsterStatus = GetComponent<MonsterStatus>();
        aiGroup = monsterControl.row.m_sAiGroup;

        if (monsterControl.isMonster) {
            // Monsters wait _EnableDelaySec (1 s) after bornTime before any row is chosen. For
            // other objects the delay end stays 0, so checks start at once.
            _endEnableDelayTime = monsterControl.bornTime + _EnableDelaySec;
        }

        AIDataRow[] aiRowDatas = DataSingleton<NewAIDataManager>.Inst.GetRows(aiGroup);
        // If the group has no data, group "1" is used instead. If that is missing too, _aiRows
        // stays null and the AI stays idle.
        if (aiRowDatas == null) {
            if (ShowErrLog) {
                Debug.LogError("找不到對應的 AI 群組編號資料：" + aiGroup + "，使用預設群組 1 的 AI");
            }
            aiGroup = "1";
            aiRowDatas = DataSingleton<NewAIDataManager>.Inst.GetRows(aiGroup);
        }

        if (aiRowDatas != null) {
            List<AIRow> aiRowsList = new List<AIRow>();
            List<AIRow> aiRowsList_ignoreProbability = new List<AIRow>();
            AIRow aiRow;
            for (int i = 0; i < aiRowDatas.Length; ++i) {
                AIDataRow data = aiRowDatas[i];
                // Rows that Create returns as null are skipped, so indexes in _aiRows can differ
                // from the data. A row flagged ignoreProbability goes into both arrays.
                aiRow = AIRow.Create(this, data, i == 0);
                if (aiRow == null) {
                    continue;
                }
                if (aiRow.ignoreProbability) {
                    aiRowsList_ignoreProbability.Add(aiRow);
                }

                aiRowsList.Add(aiRow);
            }

            _aiRows = aiRowsList.ToArray();
            _aiRows_ignoreProbability = aiRowsList_ignoreProbability.ToArray();
        }

        _logAIGroup = aiGroup;
        _logNowIntent = "none";
        _logNowStep = "none";
        _logNowStepBehavior = "none";

        // Runs the enable steps that Unity's own OnEnable call skipped while _inited was false.
        OnEnable();
    }

    /// <summary>
    /// Enables every row, picks a first row and subscribes a non-forced recheck to getting up and
    /// to death; OnDisable removes both subscriptions.
    /// </summary>
    void OnEnable() {
        if (!_inited) {
            return;
        }
        if (_aiRows == null) {
            return;
        }
        for (int i = 0; i < _aiRows.Length; ++i) {
            _aiRows[i].onAiEnable();
        }
        checkAndChangeAIRow();
        monsterControl.onEndGetUp += checkAndChangeAIRow;
        monsterStatus.onDead += checkAndChangeAIRow;
    }

    void OnDisable() {
        if (_aiRows == null) {
            return;
        }
        monsterControl.onEndGetUp -= checkAndChangeAIRow;
        monsterStatus.onDead -= checkAndChangeAIRow;
        // Clears the current row before the rows are disabled; this is refused while a forced row
        // is set.
        setNowAiRow(null);
        for (int i = 0; i < _aiRows.Length; ++i) {
            _aiRows[i].onAiDisable();
        }
    }

    /// <summary>
    /// Handles the inspector test hooks and, once only, runs a full recheck as soon as the enable
    /// delay has passed, since every check made before then returned early.
    /// </summary>
    void Update() {

        if (_reCheckRowForTest) {
            _reCheckRowForTest = false;
            checkAndChangeAIRow(true);
        }

        if (_setAiRowForTest >= 0) {
            if (_setAiRowForTest >= _aiRows.Length) {
                if (ShowErrLog) {
                    Debug.LogError("超出索引值：" + _setAiRowForTest);
                }
                _setAiRowForTest = -1;
            } else {
                // The index is not reset on success, so this row is reapplied each frame and its
                // time-out keeps moving forward.
                setNowAiRow(_aiRows[_setAiRowForTest]);
            }
        }

        if (!_hadCheckWhenEndEnableDelay && Time.time >= _endEnableDelayTime) {
            _hadCheckWhenEndEnableDelay = true;
            checkAndChangeAIRow(true);
        }
    }

    /// <summary>
    /// Driver for each physics step. It runs in this order: listeners, then a time-out recheck or
    /// an idle retry, then a tick of the current row.
    /// </summary>
    public void onFixedUpdate() {
        if (PlayerStatus.m_Instance == null) {
            return;
        }

        //播放打死主角的角色劇情時不執行 AI
        if(GameGlobal.m_bLogingGame == true && PlayerStatus.m_Instance.m_iNowHp <= 0) {
            return;
        }

        if (onFixedUpdateEvent != null) {
            onFixedUpdateEvent();
        }

        if (_aiRows == null) {
            return;
        }

        // When the deadline set by setNowAiRow is reached, all rows are rechecked even if the
        // current one need not break, unless the test flag blocks time-outs.
        if (Time.time >= _forceRecheckTime) {
            if (!_dontTimeOutForTest) {
                checkAndChangeAIRow(true);
            }
        } else if (nowAiRow == null) {
            // With no row running, a retry happens at most once per _checkPerSec (1 s); a
            // _lastCheckTime of 0 means no retry has happened yet.
            if (_lastCheckTime <= 0 || Time.time - _lastCheckTime >= _checkPerSec) {
                _lastCheckTime = Time.time;
                checkAndChangeAIRow();
            }
        }

        // The current row is ticked only while it reports no need to break; acting on a break is
        // left to a later recheck.
        if (nowAiRow != null && !nowAiRow.checkBreak(null)) {
            nowAiRow.fixedUpdate(false);
        }
    }

    /// <summary>
    /// End callback handed to each row in setNowAiRow. Callbacks from a row that is no longer
    /// current are ignored; otherwise a full recheck picks the next row.
    /// </summary>
    void onAiRowEnd(AIRow aiRow) {
        if (aiRow != nowAiRow) {
            return;
        }
        setNowAiRow(null);
        checkAndChangeAIRow(true);
    }

    /// <summary>
    /// The parameterless form for the Action events (onEndGetUp, onDead)
    /// </summary>
    public void checkAndChangeAIRow()
    {
        checkAndChangeAIRow(false);
    }

    /// <summary>
    /// 確認並更換 AI Row
    /// </summary>
    /// <param name="forceCheckAllRow">true：不管當前的意圖是否可中斷，強制執行後續檢查（意即全部重新檢查一次）
    ///                                false：若當前的意圖不須中斷就直接使用它
    /// </param>
    public void checkAndChangeAIRow(bool forceCheckAllRow = false) {
        // Nothing is chosen before the enable delay ends; Update runs one recheck when it does.
        if (Time.time < _endEnableDelayTime) {
            return;
        }

        // 返回場內的意圖如果到達場內就要即時取消
        if (_forceAiRow != null && _forceAiRow == _forceToInSideIntent) {
            // Inside means x lies between the left wall's right edge and the right wall's left
            // edge. When there are no walls, the forced row is dropped as well.
            if (MapUtility.GetFightingWalls(false) == null) {
                removeForceAiRow(this);
            } else {
                if (CacheTransform.position.x >= MapUtility.GetFightingWalls(false)[0].colliderRect.xMax) {
                    if (CacheTransform.position.x <= MapUtility.GetFightingWalls(false)[1].colliderRect.xMin) {
                        removeForceAiRow(this);
                    }
                }
            }
        }

        if (_forceAiRow != null) {
            if (_showLog) {
                UnityEngine.Debug.Log("使用強制意圖：" + _forceAiRow.intent.descWithTypeName);
            }
            // A forced row always wins, and normal selection is skipped.
            setNowAiRow(_forceAiRow);
            return;
        }

        if (_aiRows == null) {
            if (_showLog) {
                Debug.Log("沒有任何 AI Row 資料！Group：" + aiGroup);
            }
            return;
        }
        // The row is not changed while a skill is running.
        if (monsterControl.executingSkill) {
            if (_showLog) {
                Debug.Log("使用技能中不更換意圖！Group：" + aiGroup);
            }
            return;
        }

        //如果在場外則強制取得進場的意圖 而原本敵人意圖被暫時數決
        if (monsterControl.isMonster && forceToInSideEnableVal.getDataByMaxPriority()) {
            if (MapUtility.GetFightingWalls(false) != null) {
                // Index 0 is the left wall and index 1 the right wall; a wall only counts when its
                // collider is active.
                if ((MapUtility.GetFightingWalls(false)[0].collider.isActiveAndEnabled && CacheTransform.position.x < MapUtility.GetFightingWalls(false)[0].colliderRect.xMax) || //左側
                    (MapUtility.GetFightingWalls(false)[1].collider.isActiveAndEnabled && CacheTransform.position.x > MapUtility.GetFightingWalls(false)[1].colliderRect.xMin))   //右側
                {
                    // The into-field row is built once per component, from dynamic data for this
                    // group with both leave spaces set to zero, and is reused afterwards.
                    if (_forceToInSideIntent == null) {
                        AIDataRow forceToInSideRowData = AIDataRow.CreateDynamicRowData<AIIntent_LeaveHero>(aiGroup);
                        _forceToInSideIntent = AIRow.Create(this, forceToInSideRowData);
                        (_forceToInSideIntent.intent as AIIntent_LeaveHero).leaveStep.data.setLeaveSpace(Vector2.zero, Vector2.zero);
                    }
                    // No return follows. The selection below still runs, but its final setNowAiRow
                    // is refused because a forced row is now set, so the into-field row stays
                    // current.
                    setForceAiRow(this, _forceToInSideIntent);
                }
            }
        }

        t_useAiRow = null;
        int sumProbability = 0;
        StringBuilder checkLog = _showLog ? new StringBuilder() : null;
        bool needCheck = true;
        bool filterByIgnoreProbability = false;
        // Decides whether the current row can be kept without a full scan; a forced full check
        // skips every branch here.
        if (forceCheckAllRow) {
            // do nothing
        } else if (nowAiRow != null && nowAiRow.ignoreProbability) {
            if (!nowAiRow.checkBreak(checkLog)) {
                if (checkLog != null) {
                    checkLog.AppendLine(string.Format("當前意圖不須中斷，且是優先使用的意圖：\n", nowAiRow.row.ID, nowAiRow.intent.descWithTypeName));
                }
                needCheck = false;
                t_useAiRow = nowAiRow;
            }
        } else if (nowAiRow != null && !nowAiRow.ignoreProbability &&
            _aiRows_ignoreProbability != null && _aiRows_ignoreProbability.Length > 0)  // 當前非優先意圖且有優先意圖
        {
            // When the current row is a normal one and priority rows exist, the first priority row
            // in data order whose request is not Fail takes over.
            filterByIgnoreProbability = true;
            // 檢查優先意圖，若條件通過直接使用
            for (int i = 0; i < _aiRows_ignoreProbability.Length; ++i) {
                AIRow ignoreProbabilityAiRow = _aiRows_ignoreProbability[i];
                if (ignoreProbabilityAiRow.checkRequest(checkLog) == MapObjCheckResult.Fail) {
                    continue;
                }
                t_useAiRow = ignoreProbabilityAiRow;
                needCheck = false;
                break;
            }

            // 優先使用的意圖都沒通過，若當前這個可用現在不中斷就直接使用，否則進入全部檢查流程
            if (t_useAiRow == null && nowAiRow != null && !nowAiRow.checkBreak(checkLog)) {
                if (checkLog != null) {
                    checkLog.AppendLine(string.Format("當前意圖不須中斷：\n", nowAiRow.row.ID, nowAiRow.intent.descWithTypeName));
                }
                needCheck = false;
                t_useAiRow = nowAiRow;
            }
        } else if (nowAiRow != null && !nowAiRow.checkBreak(checkLog)) {
            if (checkLog != null) {
                checkLog.AppendLine(string.Format("當前意圖不須中斷：\n", nowAiRow.row.ID, nowAiRow.intent.descWithTypeName));
            }
            needCheck = false;
            t_useAiRow = nowAiRow;
        }

        // Full scan: rows whose request is not Fail are split into priority rows and weighted
        // rows, and the weights of the weighted rows are summed.
        if (needCheck) {
            t_passAiRows.Clear();
            t_exPassAiRows.Clear();
            for (int i = 0; i < _aiRows.Length; ++i) {
                t_aiRow = _aiRows[i];

                // 優先意圖已無可用就跳過後續不須中斷檢查
                if (filterByIgnoreProbability && t_aiRow.ignoreProbability) {
                    continue;
                }

                // 檢查請求
                if (checkLog != null) {
                    checkLog.AppendLine("確認意圖條件：" + t_aiRow.row.ID);
                }
                if (t_aiRow.checkRequest(checkLog) == MapObjCheckResult.Fail) {
                    continue;
                }

                if (t_aiRow.ignoreProbability) {
                    t_exPassAiRows.Add(t_aiRow);
                } else {
                    sumProbability += t_aiRow.row.probability;
                    t_passAiRows.Add(t_aiRow);
                }
            }

            // Any passing priority row beats all weighted rows; when several pass, one is picked
            // uniformly at random.
            if (t_exPassAiRows.Count > 0) {
                if (t_exPassAiRows.Count == 1) {
                    t_useAiRow = t_exPassAiRows[0];
                    if (checkLog != null) {
                        checkLog.Insert(0, string.Format("使用唯一忽略機率的意圖：{0} {1}\n", t_useAiRow.row.ID, t_useAiRow.intent.descWithTypeName));
                    }
                } else {
                    int index = UnityEngine.Random.Range(0, t_exPassAiRows.Count);
                    t_useAiRow = t_exPassAiRows[index];
                    if (checkLog != null) {
                        checkLog.Insert(0, string.Format("使用隨機決定忽略機率的意圖：{0} {1}\n", t_useAiRow.row.ID, t_useAiRow.intent.descWithTypeName));
                    }
                }
            } else if (t_passAiRows.Count > 0) {
                if (t_passAiRows.Count == 1) {
                    t_useAiRow = t_passAiRows[0];
                    if (checkLog != null) {
                        checkLog.Insert(0, string.Format("使用唯一的意圖：{0} {1}\n", t_useAiRow.row.ID, t_useAiRow.intent.descWithTypeName));
                    }
                } else {
                    // Weighted pick. For example, weights 30, 50 and 20 sum to 100; a draw of 45
                    // leaves 15 after the first row and -35 after the second, so the second row is
                    // chosen. The last row is taken whenever the value never goes negative.
                    int randValue = UnityEngine.Random.Range(0, sumProbability);
                    for (int i = 0; i < t_passAiRows.Count; ++i) {
                        randValue -= t_passAiRows[i].row.probability;
                        if (randValue < 0 || i == t_passAiRows.Count - 1) {
                            t_useAiRow = t_passAiRows[i];
                            if (checkLog != null) {
                                checkLog.Insert(0, string.Format("使用隨機決定的意圖：{0} {1}\n", t_useAiRow.row.ID, t_useAiRow.intent.descWithTypeName));
                            }
                            break;
                        }
                    }
                }
            } else {
                if (checkLog != null) {
                    checkLog.AppendLine("沒有可用的意圖");
                }
                // When no row is usable, the monster's initiativeMotion is cleared and the current
                // row is set to null below.
                monsterControl.initiativeMotion = null;
            }
        }

        if (checkLog != null) {
            UnityEngine.Debug.Log(checkLog.ToString());
        }

        // A null result leaves the AI idle; onFixedUpdate then retries once per second.
        setNowAiRow(t_useAiRow);
    }

    //=========================================================================

    [SerializeField] private bool _showLog;
    /// <summary>
    /// Inspector test hook that blocks time-out rechecks in onFixedUpdate.
    /// </summary>
    [SerializeField] private bool _dontTimeOutForTest;
    /// <summary>
    /// Inspector test hook that requests one full recheck on the next Update and then resets
    /// itself.
    /// </summary>
    [SerializeField] private bool _reCheckRowForTest;
    /// <summary>
    /// Inspector test hook holding an index into _aiRows to apply each Update; -1 means off, and an
    /// out-of-range value is reset to -1.
    /// </summary>
    [SerializeField] private int _setAiRowForTest = -1;
    /// <summary>
    /// Inspector display values, seeded in initFunc.
    /// </summary>
    [SerializeField] private string _logAIGroup;
    [SerializeField] private string _logNowIntent;
    [SerializeField] private string _logNowStep;
    [SerializeField] private string _logNowStepBehavior;
    [SerializeField] private List<string> _logCanUseIntentDesc;
    /// <summary>
    /// Every row built in initFunc, in data order; null until then, or if no group data was found.
    /// </summary>
    private AIRow[] _aiRows;
    private AIRow[] _aiRows_ignoreProbability;    // 檢查意圖條件時是否優先檢查這個意圖
    /// <summary>
    /// Until this time, checkAndChangeAIRow returns at once.
    /// </summary>
    private float _endEnableDelayTime;
    /// <summary>
    /// Makes the end-of-delay recheck in Update run only once.
    /// </summary>
    private bool _hadCheckWhenEndEnableDelay;
    private PriorityData_StrBool __enabledVal;
    private float _lastCheckTime;
    private float _checkPerSec = 1.0f;
    /// <summary>
    /// Set by setNowAiRow; float.MaxValue means never.
    /// </summary>
    private float _forceRecheckTime;

    private PriorityData_StrBool __forceToInSideEnableVal;

    //強制的 ai 會使用此變數
    private AIRow _forceToInSideIntent;
    private bool _inited;

    [HideInInspector]
    public bool settingNowStep;

    private object _forceAiRowSorce;        // 若有強制意圖，則只能由它設定
    private AIRow _forceAiRow;              // 當前強制意圖

    private const float _EnableDelaySec = 1.0f;

    //-------------------------------------------------------------------------
    // 執行緒以外的暫存工具（少用）
    //

    private StringBuilder t_checkLog;
    /// <summary>
    /// Scratch lists for the full scan, cleared before each use.
    /// </summary>
    private List<AIRow> t_passAiRows = new List<AIRow>();
    private List<AIRow> t_exPassAiRows = new List<AIRow>();
    private AIRow t_aiRow;
    private AIRow t_useAiRow;

    //=========================================================================
}
