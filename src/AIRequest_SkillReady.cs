using UnityEngine;
using System.Text;

/// <summary>
/// 技能準備好 AI 需求
/// </summary>
public class AIRequest_SkillReady : BaseAIRequest {

    #region 參數暫存

    private int _skillNum; //技能順序
    private BaseBattleSkillData _skill; //技能資料物件

    #endregion



    #region 覆寫基底

    /// <summary>
    /// 描述
    /// </summary>
    public override string desc { get { return "技能準備好時"; } }

    /// <summary>
    /// 初始化處理
    /// </summary>
    /// <returns>成功與否</returns>
    protected override bool _onInited() {

        //無法解析參數為技能順序
        if (!int.TryParse(_param, out _skillNum)) {
            // A parameter that does not parse fails initialisation.
            setHadError("無法解析技能順位：" + _param);
            return false;
        }

        //取得技能資料物件
        _skill = roleControl.getSkillData(_skillNum - 1, true);

        //找不到技能資料物件
        if (_skill == null) {
            // A slot without skill data fails initialisation, so _skill is never null when
            // checked.
            setHadError("角色無此技能順位：" + _param);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 檢查需求處理
    /// </summary>
    /// <param name="log">被拒絕時的理由，可為 null</param>
    /// <returns>結果</returns>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {

        //技能還不能使用
        if (!_skill.checkReady()) {
            // Reads readiness live on every check.
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "技能還不能使用");
        }


        //皆通過檢查
        return MapObjCheckResult.Allow;
    }

    #endregion

}
