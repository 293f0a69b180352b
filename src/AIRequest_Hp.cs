/*
 * Passes an AI row by comparing the monster's current HP with a percentage of its max HP. A
 * parameter of zero or more requires HP at or above that share, and a negative one requires HP at
 * or below it. While enabled it listens for hurt events. The first hurt after which the condition
 * holds sets _isAllowed and asks the AI control to re-pick, and later hurts return early.
 */
using UnityEngine;
using System.Globalization;
using System.Text;

/// <summary>
/// Hp AI 需求
/// </summary>
public class AIRequest_Hp : BaseAIRequest {

    #region 參數暫存

    private float _hpReq; //角色血量要求

    #endregion


    #region 其他緩存

    /// <summary>
    /// Set once the hurt listener sees a pass; nothing in this class clears it.
    /// </summary>
    private bool _isAllowed; //允許時再檢查就不用檢查了

    #endregion


    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "檢查 Hp 條件"; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {

        //解析角色血量要求
        if (!float.TryParse(_param, NumberStyles.Float, CultureInfo.InvariantCulture, out _hpReq)) {
            setHadError("無法解析血量" + _param);
            return false;
        }

        return true;
    }

    /// <summary>
    /// AI 板塊激活時處理
    /// </summary>
    protected override void _onAiEnable() {

        //註冊監聽事件
        monsterControl.monsterStatus.onHurt += MonsterControl_monsterStatus_onHurt;

        base._onAiEnable();
    }

    /// <summary>
    /// AI 板塊停用時處理
    /// </summary>
    protected override void _onAiDisable() {

        //取消監聽事件
        monsterControl.monsterStatus.onHurt -= MonsterControl_monsterStatus_onHurt;

        base._onAiDisable();
    }

    /// <summary>
    /// 怪物被攻擊時
    /// </summary>
    /// <param name="data">被攻擊資料</param>
    private void MonsterControl_monsterStatus_onHurt(BattleHurtData data) {

        //已被允許就可以不檢查了
        if (_isAllowed) {
            return;
        }

        //檢查不通過
        if (_onCheckRequest(null) != MapObjCheckResult.Allow) {
            return;
        }

        //通過檢查
        _isAllowed = true;
        aiRow.aiControl.checkAndChangeAIRow(!roleControl.executingSkill);
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //取得角色血量門檻
        float iMaxHp = roleStatus.m_iHp * _hpReq * 0.01f;

        //正值
        if (_hpReq >= 0) {
            // Example: max HP 1000 and parameter 30 give a threshold of 300, so HP of 300 or more
            // passes.
            MapObjCheckResult _result = roleStatus.m_iNowHp >= iMaxHp ? MapObjCheckResult.Allow : MapObjCheckResult.Fail;
            BaseMapObjBehavior.AddRequestLog(log, this, _result, "hp >= " + iMaxHp);
            return _result;
        }

        //負值
        MapObjCheckResult _result2 = roleStatus.m_iNowHp <= -iMaxHp ? MapObjCheckResult.Allow : MapObjCheckResult.Fail;
        // Here iMaxHp is negative: parameter -30 with max HP 1000 gives -300, so the rule becomes
        // HP <= 300.
        BaseMapObjBehavior.AddRequestLog(log, this, _result2, "hp <= " + (-iMaxHp));
        return _result2;
    }

    #endregion

}
