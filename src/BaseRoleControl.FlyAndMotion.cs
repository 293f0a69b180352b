/*
 * Decides whether the role is flying and which behaviour object drives it. Flight is gated by
 * ability flags and by a list of blocking keys that setCantFly adds and removes, and setFly
 * applies the final state to gravity. Three sources can supply a motion: a forced entry held by
 * priority, an initiative slot and a passive slot. Changing any of them calls checkAndSetMotion,
 * which chooses one and hands it to setNowMotion, so at most one motion is enabled at a time. The
 * speed properties combine the inspector values with animation speed and view scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BaseRoleControl
{
    /// <summary>
    /// Run and fly speeds scale with both the animation speed total and the view-scale factor,
    /// while jump speed scales only with view scale. Example: _runVelocity 5, animation total 2 and
    /// view factor 1 give a run speed of 10.
    /// </summary>
    public float runVelocity { get { return _runVelocity * animScaleVal.TotalVal * moveVelocityFixedValByViewScale; } }
    public float flyVelocity { get { return _flyVelocity * animScaleVal.TotalVal * moveVelocityFixedValByViewScale; } }
    public float jumpVelocity { get { return _jumpVelocity * moveVelocityFixedValByViewScale; } }
    private PriorityData_StrBool __ignoreMaxFlyHeight;
    /// <summary>
    /// 請透過setFly更改狀態
    /// </summary>
    public bool isFlying { get; private set; }
    /// <summary>
    /// 是否忽略飛行最大高度限制
    /// </summary>
    /// <value><c>true</c> if the ignore max fly height; otherwise, <c>false</c>.</value>
    public PriorityData_StrBool ignoreMaxFlyHeight
    {
        get
        {
            // Created on first read, with the inspector value entered as the default at
            // int.MinValue priority so that an entry at any higher priority overrides it.
            if (__ignoreMaxFlyHeight == null) {
                __ignoreMaxFlyHeight = new PriorityData_StrBool("是否忽略飛行最大高度限制",this);
                __ignoreMaxFlyHeight.setData("預設值",int.MinValue, _ignoreMaxFlyHeight);
            }
            return __ignoreMaxFlyHeight;
        }
    }
    [SerializeField]
    private bool _ignoreMaxFlyHeight;

    private PriorityData_StrBool __canTurnRoundVal;
    /// <summary>
    /// 是否可轉向
    /// </summary>
    public PriorityData_StrBool canTurnRoundVal
    {
        get
        {
            if (__canTurnRoundVal == null)
            {
                // This holder is built with a null owner, and its default entry sits at priority 0
                // rather than int.MinValue.
                __canTurnRoundVal = new PriorityData_StrBool("是否可轉身",null);
                __canTurnRoundVal.setData("預設值",0, _canTurnRount);
            }
            return __canTurnRoundVal;
        }
    }

    public bool canTurnRount {
        get { 
            // Until canTurnRoundVal has been read once, the raw inspector flag answers, so reading
            // this property never creates the priority holder.
            if (__canTurnRoundVal == null)
                return _canTurnRount; 
            else
                return canTurnRoundVal.getDataByMaxPriority();
        }
    }
    public bool canStand { get { return _canStand;  } }
    public bool canWalk { get { return _canWalk;  } }
    public bool canFlyFloat { get { return _canFlyFloat;  } }
    public bool canFly { get { return _canFly;  } }
    public bool canJump { get { return _canJump; } }

    /// <summary>
    /// Jump height comes from the scaled jump speed, and the horizontal reach is computed from that
    /// height and the current run speed, so both values change with animScaleVal and view scale.
    /// </summary>
    public float mathJumpDistance { get { return dropSpeedData.mathDropDistanceX(mathJumpHeight, 0f, runVelocity); } }
    public float mathJumpHeight { get { return dropSpeedData.getJumpHeight(jumpVelocity); } }

    [SerializeField]
    private bool _canFlyFloat;
    [SerializeField]
    private bool _canFly;

    /// <summary>
    /// Key that the turn-round code adds and removes to block flight while a turn animation plays.
    /// </summary>
    private const string _CantFlyKey = "轉向中";
    /// <summary>
    /// Active flight blockers; setFly forces flight off while this list holds any key. It is
    /// created on the first block.
    /// </summary>
    private List<string> _cantFlyKeys;

    /// <summary>
    /// 設定暫時不能飛行
    /// </summary>
    public void setCantFly(bool cantFly, string descKey)
    {
        if (cantFly)
        {
            if (_cantFlyKeys == null)
                _cantFlyKeys = new List<string>();
            // A key that is already present is ignored, so a single release always clears it.
            if (_cantFlyKeys.Contains(descKey))
                return;
            _cantFlyKeys.Add(descKey);
            // Blocking takes effect at once; setFly sees the new key and lands the role.
            setFly(false);
        }
        else
        {
            // Releasing a key before any block was ever added does nothing.
            if (_cantFlyKeys == null)
                return;
            _cantFlyKeys.Remove(descKey);
            // Flight comes back on its own only when the last key is released and the role can
            // hover but cannot stand; otherwise it stays grounded until setFly(true) is called.
            if (_cantFlyKeys.Count == 0)
            {
                if (canFlyFloat && !canStand)
                    setFly (true);
            }
        }
    }

    [SerializeField]
    private bool _logIsFlying;
    /// <summary>
    /// 設定飛行
    /// </summary>
    public bool setFly(bool fly)
    {
        // The rules run in order, and later ones win: a living role that cannot stand is forced
        // airborne, a role without canFlyFloat is forced down, and any blocking key forces it
        // down. Example: canStand false, canFlyFloat true and the turning key held give false.
        if (!canStand && !isDead)
        {
            fly = true;
        }

        if (!canFlyFloat)
            fly = false;

        if (_cantFlyKeys != null && _cantFlyKeys.Count > 0)
        {
            fly = false;
        }

        isFlying = fly;
        _logIsFlying = fly;

        // The final state, not the requested one, is passed to setCloseGravity and returned.
        setCloseGravity(fly, "飛行中"); //設定重力

        return fly;
    }

    /// <summary>
    /// 透過動作ID找到對應的技能資料
    /// </summary>
    /// <returns>The by anim ID.</returns>
    /// <param name="animId">Anim ID.</param>
    public BaseBattleSkillData findSkillDataByAnimId(int animId)
    {
        // Linear scan that returns the first skill whose action ID matches. Null entries are
        // skipped, and null is returned when skillDatas is null or nothing matches.
        if (skillDatas == null)
            return null;

        for (int i = 0; i < skillDatas.Length; i++)
        {
            if (skillDatas[i] == null)
                continue;
            if (skillDatas[i].skillData.m_iActionID == animId)
            {
                return skillDatas[i] as BaseBattleSkillData;
            }
        }

        return null;
    }
    #region 被動行為類型

    /// <summary>
    /// 是否為出生動作
    /// </summary>
    /// <value><c>true</c> if this instance is borning motion; otherwise, <c>false</c>.</value>
    public bool passiveMotionIsBorningMotion { get; private set; }
    #endregion

    #region 行為相關

    private PassiveMotionControl _passiveControl;
    /// <summary>
    /// 設定被動行為控制器
    /// </summary>
    public void setEnablePassiveControl(bool enable)
    {
        // Disabling also clears passiveMotion. Its setter re-runs checkAndSetMotion, so a running
        // passive motion stops at once.
        if (_passiveControl != null)
            _passiveControl.setEnable(enable);
        if (!enable)
            passiveMotion = null;
    }

    private IMapObjMotion _nowMotion;
    [SerializeField]
    private string _logNowMotion;

    /// <summary>
    /// 現在的行為是否為指定型別
    /// </summary>
    public bool checkNowMotion<TMotion>() where TMotion : IMapObjMotion
    {
        if(_nowMotion == null)
            return false;
        // Exact type comparison, so an instance of a subclass of TMotion returns false.
        return _nowMotion.GetType() == typeof(TMotion);
    }

    /// <summary>
    /// 現在的行為是被動行為
    /// </summary>
    public bool nowMotionIsPassiveMotion
    {
        get
        {
            if (_nowMotion == null)
                return false;
            // Reference comparison with the passive slot. A forced motion or the initiative motion
            // gives false.
            return _nowMotion == passiveMotion;
        }
    }

	private PriorityData_StrMotion __forceMotion;
    /// <summary>
    /// 測試用強制動作
    /// </summary>
	public PriorityData_StrMotion forceMotion {
		get {
            if (__forceMotion == null)
            {
                // On first access a listener is attached, so every change to the forced entries
                // re-runs checkAndSetMotion.
                Action<IMapObjMotion> tmOnChange = delegate(IMapObjMotion motion)
    			{
                    checkAndSetMotion();
                };
                __forceMotion = new PriorityData_StrMotion("角色強制行為",this);
                __forceMotion.onChangeVal += tmOnChange;
            }
			return __forceMotion;
		}
	}

    private IMapObjMotion _initiativeMotion;
    /// <summary>
    /// 主動行為
    /// </summary>
    public IMapObjMotion initiativeMotion
    {
        get { return _initiativeMotion; }
        set
        {
            // Assigning the instance that is already held does nothing and triggers no
            // re-selection.
            if (_initiativeMotion == value)
                return;

            _initiativeMotion = value;
            _logInitiativeMotion = _initiativeMotion == null ? "none" : _initiativeMotion.descWithTypeName;

            // Example: when the running initiative motion is replaced, _nowMotion still points at
            // the old one. That object is now in neither slot, so checkAndSetMotion takes its
            // first branch and chooses afresh.
            checkAndSetMotion();
        }
    }
    [SerializeField]
    private string _logInitiativeMotion;

    private IMapObjMotion _passiveMotion;
    /// <summary>
    /// 被動行為
    /// </summary>
    public IMapObjMotion passiveMotion
    {
        get { return _passiveMotion; }
        set
        {
            if (_passiveMotion == value)
                return;

            _passiveMotion = value;

            // The type test runs on every assignment, which keeps passiveMotionIsBorningMotion in
            // step with the slot.
            passiveMotionIsBorningMotion = _passiveMotion is MapObjMotion_Born;

            _logPassiveMotion = _passiveMotion == null ? "none" : _passiveMotion.descWithTypeName;

            checkAndSetMotion();
        }
    }
    [SerializeField]
    private string _logPassiveMotion;


    /// <summary>
    /// 呼叫並設定 現在的行為
    /// </summary>
    public void checkAndSetMotion(Nullable<bool> nowBehaviorBreak = null)
    {
        //強設行為動作
        if (__forceMotion != null && __forceMotion.getDataByMaxPriority() != null)
        {
            // A forced motion overrides both slots. The check above reads the backing field, so no
            // holder is created just to look.
            setNowMotion(__forceMotion.getDataByMaxPriority());
            return;
        }

        // Because && binds tighter than ||, this branch runs when nothing is running, or when the
        // running motion is in neither slot (for example a forced motion just cleared or a slot
        // just replaced). It then picks again, initiative first.
        if (_nowMotion == null || _nowMotion != _initiativeMotion && _nowMotion != _passiveMotion)
        {
            // A candidate qualifies only when its checkRequest result is not Fail and its
            // checkBreak is false.
            if (_initiativeMotion != null && _initiativeMotion.checkRequest() != MapObjCheckResult.Fail && !_initiativeMotion.checkBreak())
            {
                setNowMotion(_initiativeMotion);
            }
            else if (_passiveMotion != null && _passiveMotion.checkRequest() != MapObjCheckResult.Fail && !_passiveMotion.checkBreak())
            {
                setNowMotion(_passiveMotion);
            }
            else
            {
                setNowMotion(null);
            }
        }
        else
        {
            // Callers that have already evaluated checkBreak pass in the result, so it is not
            // evaluated twice in one step.
            if(nowBehaviorBreak == null)
                nowBehaviorBreak = _nowMotion.checkBreak();

            if (_nowMotion == _initiativeMotion)
            {
                // A running initiative motion keeps running until it breaks, even if the passive
                // motion is requesting. On a break, the passive motion takes over if its request
                // does not fail; its checkBreak is not consulted on this path.
                if (nowBehaviorBreak == true)
                {
                    if (_passiveMotion != null && _passiveMotion.checkRequest() != MapObjCheckResult.Fail)
                    {
                        _passiveMotion.checkRequest();
                        setNowMotion(_passiveMotion);
                    }
                    else
                    {
                        setNowMotion(null);
                    }
                }
            }
            else if (_nowMotion == _passiveMotion)
            {
                // A running passive motion yields to a qualifying initiative motion at any time.
                // It is dropped to none only when it breaks and no initiative motion qualifies.
                if (_initiativeMotion != null && _initiativeMotion.checkRequest() != MapObjCheckResult.Fail && !_initiativeMotion.checkBreak())
                {
                    setNowMotion(_initiativeMotion);
                }
                else if (nowBehaviorBreak == true)
                {
                    setNowMotion(null);
                }
            }
        }

    }

    /// <summary>
    /// Single switch point: the old motion gets setDisable before the new one gets setEnable, and
    /// reassigning the current motion does nothing.
    /// </summary>
    private void setNowMotion(IMapObjMotion motion)
    {
        if (_nowMotion == motion)
            return;

        if (_nowMotion != null)
        {
            _nowMotion.setDisable();
        }

        _nowMotion = motion;

        _logNowMotion = _nowMotion == null ? "none" : _nowMotion.descWithTypeName;

        if (_nowMotion != null)
        {
            _nowMotion.setEnable();
        }
    }
    #endregion
}
