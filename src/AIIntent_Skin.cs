/*
 * Switches the role's Spine skin to the name given as the parameter when the intent is enabled,
 * then finishes on the next fixed update. Roles whose animation control is not a
 * SpineAnimationControl pass init with any name, and enabling the intent changes nothing for them.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 更換皮膚意圖
/// </summary>
public class AIIntent_Skin : BaseAIIntent {
    private string _skinName;

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    public override float timeOutSec { get { return 3f; } }

    public override string desc { get { return "更換 Spine Skin ：" + _skinName + " 意圖"; } }
    #endregion

    #region protected function
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        if (roleControl.isDead) {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");
        }
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        if (roleControl.isDead) {
            return AddBreakLog(log, this, true, "角色陣亡");
        }
        return false;
    }

    protected override bool _onInited() {
        _skinName = _param;
        var animCtrl = roleControl.animCtrl as SpineAnimationControl;
        // Rejects the skin at init only when the Spine control reports that it lacks the named
        // skin.
        if (animCtrl != null && !animCtrl.hadSkin(_skinName)) {
            setHadError("沒有指定的 Skin Name：" + _skinName);
            return false;
        }
        return true;
    }

    protected override void _onEnable() {
        var animCtrl = roleControl.animCtrl as SpineAnimationControl;
        if (animCtrl != null) {
            // The animation control is looked up again rather than cached from init.
            animCtrl.setSkin(_skinName);
        }

        base._onEnable();
    }

    protected override void _onFixedUpdate(bool justEnable) {
        // Skips the enabling tick and finishes on the next one.
        if (!justEnable) {
            intentFinish();
        }
    }
    #endregion
}
