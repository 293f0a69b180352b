/*
 * Runs one battle skill held in Data. The request needs a living role. The skill must be usable in
 * the air or the role able to stand, and skills must be allowed unless the skill is a normal
 * attack. Each fixed update starts the skill when it is not executing and
 * checkNowCanExecute(false) passes, and stores the stop action that ExecuteSkill returns.
 * onSkillUseEnd clears that action and calls Data.onSkillEnd. If the motion is disabled while the
 * skill still runs, the stored stop action is called.
 */
using System.Text;
using System;
using UnityEngine;

public class MapObjMotion_UseSkill : BaseMapObjMotion<MapObjMotion_UseSkill.Data>
{
    /// <summary>
    /// Stop action from ExecuteSkill; null before the skill starts and after its end callback.
    /// </summary>
    private Action _endSkillFunc;
    PlayAnimParam _animParam = new PlayAnimParam(AnimNameEnum.AP002_walk) { loop = true };
    public MapObjMotion_UseSkill() 
    {
    }
    public class Data : BaseAIData
    {
        public Action onSkillEnd;

        public Data(BaseBattleSkillData skill, Action onSkillEnd = null)
        {
            this.skill = skill;
            this.onSkillEnd = onSkillEnd;
        }
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public BaseBattleSkillData skill { get; private set; }
    }

    public override string desc { get { return "施放技能"; } }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (roleControl.isDead)
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡"); }
        // Sky-usable skills pass. Any other skill fails when the role cannot stand, e.g.
        // m_bUseAtSky false and canStand false.
        if (!data.skill.mainColliderPack.colliderData.m_bUseAtSky && !roleControl.canStand)
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "無法在空中使用，且角色不會站著"); }
        // Normal attacks skip the permission check, so they are allowed even when
        // getDataByMaxPriority returns false.
        if (!monsterControl.canUseSkillVal.getDataByMaxPriority() && !data.skill.mainColliderPack.colliderData.isNormalAttack)
        { return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "角色當前不能使用技能"); }
        return MapObjCheckResult.Allow;
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        if (roleControl.passiveMotionIsBorningMotion)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "出場中"); }
        if (roleControl.isDead)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "角色陣亡"); }

        //非FXKeyData技能，受到攻擊表現不允許被中斷
        if (!data.skill.hadPlayFxOrCTOFrameKey && roleControl.isHurting && !roleControl.isFalling)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "播放受擊動作中"); }

        if (monsterControl.isGetUping)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "起身狀態中"); }
        if (roleControl.isFalling)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "擊倒狀態中"); }
        // Null passes; only a different executing skill breaks this one.
        if (roleControl.executingSkillData != null && roleControl.executingSkillData != data.skill)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "使用其他技能中"); }
        if (!monsterControl.canUseSkillVal.getDataByMaxPriority() && !data.skill.mainColliderPack.colliderData.isNormalAttack)
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "角色當前不能使用技能"); }

        // Palsy and freeze both break the skill.
        if (monsterControl.monsterStatus.haveBuff(typeof(MobBuff_Palsy)))
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "播放麻痺動作中"); }
        if (monsterControl.monsterStatus.haveBuff(typeof(MobBuff_Freeze)))
        { return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "播放冰凍動作中"); }
        return false;
    }
    protected override void _onFixedUpdate(bool justEnable)
    {
        // The executeing guard stops a second start while the skill runs. After a run ends, a
        // motion that is still enabled starts the skill again once checkNowCanExecute allows it.
        if (!data.skill.executeing && data.skill.checkNowCanExecute(false))
        { _endSkillFunc = data.skill.ExecuteSkill(onSkillUseEnd); }
    }
    protected override void _onDisable()
    {
        //技能執行中，技能被移除時，強制關閉技能
        if (!data.skill.executeing)
        { return; }
        if (_endSkillFunc != null)
        {
            // The field is cleared before the call, so a call back into onSkillUseEnd or
            // _onDisable finds null and does not run the stop action twice.
            Action a = _endSkillFunc;
            _endSkillFunc = null;
            a();
        }
    }

    private void onSkillUseEnd(BaseBattleSkillData skill = null)
    {
        // Cleared so that a later disable does not call the stop action of a run that has already
        // ended.
        _endSkillFunc = null;
        if (data.onSkillEnd != null)
        { data.onSkillEnd(); }
    }
}
