/*
 * Runs the hidden controller for the big three-legged golden crow boss. The intent never runs in
 * the foreground, because its request always fails and its break always succeeds. Once the monster
 * has started up, the intent shows the boss UI and registers with GoldenCrowGodViewObj. It then
 * hides its own object and watches for skill 3605 so that it can tell the god view to disperse.
 * setPropertyLevel rescales the view and animation and shifts combat stats toward another monster
 * data row.
 */
using System.Text;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class AIIntent_BB013 : BaseAIIntent {
    private const string _SetValKey = "Boss 三足金烏(大)專用意圖需求";

    #region properity
    public override string desc { get { return "Boss 三足金烏(大)專用意圖"; } }

    public override float timeOutSec { get { return 1f; } }
    #endregion

    #region protected function
    protected override bool _onInited() {
        // If startup has already happened, no onStartup event will come, so the handler runs at
        // once; otherwise it waits for the event.
        if (monsterControl.monsterStatus.hadStartup) {
            monsterStatus_onStartup();
        } else {
            monsterControl.monsterStatus.onStartup += monsterStatus_onStartup;
        }
        return true;
    }

    private void monsterStatus_onStartup() {
        var uiCtrl = UIManager.Singleton.Get<UIControl>();
        if (uiCtrl != null) {
            uiCtrl.SetBossData();
        }
        // Unsubscribes itself so the setup runs once, even though it can be reached both directly
        // and through the event.
        monsterControl.monsterStatus.onStartup -= monsterStatus_onStartup;
        monsterControl.onExecuteSkill += RoleControl_onExecuteSkill;
        GoldenCrowGodViewObj.Inst.registerBigCrow(this);
        // The boss object starts hidden and is excluded from the off-camera marker; the god view
        // object is registered just before this.
        monsterControl.CacheGameObject.SetActive(false);
        monsterControl.hideOutsideCameraTag = true;
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        return AddRequestLog(log, this, MapObjCheckResult.Fail, "此意圖只在背後運作");
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        return AddBreakLog(log, this, true, "此意圖只在背後運作");
    }

    protected override void _onFixedUpdate(bool justEnable) {
        base._onFixedUpdate(justEnable);
    }
    #endregion

    /// <summary>設定是幼鳥或金烏</summary> <param name="lv">1是幼鳥、2是金烏小、3是金烏大</param>
    public void setPropertyLevel(int lv) {
        // Level 1 or lower changes nothing, so values from an earlier call stay in effect.
        if(lv <= 1) {
            // 幼鳥

        } else if (lv == 2) {
            // 金烏小
            var viewScale = .5f / .7f;
            // The animation scale is the inverse of the view scale. For level 2, viewScale =
            // 0.5/0.7 ≈ 0.714 and animScale = 1.4. For level 3, viewScale ≈ 0.429 and animScale ≈
            // 2.333.
            var animScale = 1f / viewScale;
            // Reads stats from the data row whose ID is two below this monster's own row, so row
            // ID 100 reads row 98.
            setPropertyVal(monsterControl.row.ID - 2, viewScale, animScale);

        } else if (lv >= 3) {
            // 金烏大
            var viewScale = .3f / .7f;
            var animScale = 1f / viewScale;
            setPropertyVal(monsterControl.row.ID - 3, viewScale, animScale);

        }
    }

    private void setPropertyVal(int monsterID, float viewScale, float animScale) {
        // Each value is removed before it is added under the same key or owner, so repeated calls
        // replace the previous value instead of stacking.
        monsterControl.viewScaleVal.RemoveVal(_SetValKey);
        monsterControl.viewScaleVal.AddVal(_SetValKey, viewScale);

        monsterControl.animScaleVal.RemoveVal(_SetValKey);
        monsterControl.animScaleVal.AddVal(_SetValKey, animScale);

        var newNode = DataSingleton<GameDataManager>.Inst.GetData<MonsterDataNode>(monsterID);
        // The scales are already applied when this lookup fails, so a missing row leaves the
        // scales changed but the stats unchanged.
        if (newNode == null) {
            Debug.LogError("大金烏找不到要更新的資料，新怪物資料 ID：" + monsterID);
            return;
        }
        var orgNode = monsterControl.row;

        monsterControl.monsterStatus.m_AtkAddValData.RemoveVal(this);
        // Each stat bonus is the difference between the target row and this monster's own row. For
        // example, an own Atk of 100 and a new Atk of 150 add 50.
        monsterControl.monsterStatus.m_AtkAddValData.AddVal(this, newNode.m_iAtk - orgNode.m_iAtk);

        monsterControl.monsterStatus.m_MAtkAddValData.RemoveVal(this);
        monsterControl.monsterStatus.m_MAtkAddValData.AddVal(this, newNode.m_iMAtk - orgNode.m_iMAtk);

        monsterControl.monsterStatus.m_DefAddValData.RemoveVal(this);
        monsterControl.monsterStatus.m_DefAddValData.AddVal(this, newNode.m_iDef - orgNode.m_iDef);

        monsterControl.monsterStatus.m_MDefAddValData.RemoveVal(this);
        monsterControl.monsterStatus.m_MDefAddValData.AddVal(this, newNode.m_iMDef - orgNode.m_iMDef);

        monsterControl.monsterStatus.m_CritRateAddValData.RemoveVal(this);
        monsterControl.monsterStatus.m_CritRateAddValData.AddVal(this, newNode.m_fCritRate - orgNode.m_fCritRate);
    }

    // 技能發動才觸發
    private void RoleControl_onExecuteSkill(BaseBattleSkillData obj) {
        // Only skill ID 3605 is handled; every other skill is ignored.
        if (obj.skillData.ID != 3605) {
            return;
        }
        // 主體技能會延遲？所以用偷吃技能的方式讓大金烏發動解散技能。
        obj.OnSkillGetCTO -= Obj_OnSkillGetCTO;
        // Removing the handler before adding it means a repeated cast of the same skill object
        // holds only one subscription.
        obj.OnSkillGetCTO += Obj_OnSkillGetCTO;
    }

    private void Obj_OnSkillGetCTO(BaseBattleSkillData skill, string ctoParam) {
        // The handler detaches itself, so each subscription triggers the disperse at most once.
        skill.OnSkillGetCTO -= Obj_OnSkillGetCTO;
        GoldenCrowGodViewObj.Inst.onBigCrowDisperse();
    }

}
