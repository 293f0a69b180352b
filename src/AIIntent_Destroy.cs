/*
 * Kills and removes the monster as soon as the intent is enabled. The request is refused, and a
 * running intent breaks, once the role is already dead.
 */
using System.Text;

/// <summary>自殺意圖</summary>
public class AIIntent_Destroy : BaseAIIntent {

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    public override float timeOutSec { get { return 5f; } }

    public override string desc { get { return "自殺"; } }
    #endregion

    #region protected function
    protected override bool _onInited() {
        return true;
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        if (roleControl.isDead) {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色已陣亡");
        }
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        if (roleControl.isDead) {
            return AddBreakLog(log, this, true, "角色陣亡");
        }
        return false;
    }

    protected override void _onEnable() {
        // HP is set to 0 before destroyMonster is called, and base enabling runs only after both.
        monsterControl.monsterStatus.SetHp(0, false);
        monsterControl.destroyMonster();
        base._onEnable();
    }
    #endregion
}
