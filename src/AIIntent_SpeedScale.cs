/*
 * Sets the role's animation speed multiplier from the parameter when the intent is enabled, then
 * finishes on the next fixed update. The multiplier is stored under a fixed key and nothing here
 * removes it, so it stays in effect after the intent ends.
 */
using System.Globalization;
using System.Text;
using UnityEngine;

public class AIIntent_SpeedScale : BaseAIIntent {
    private const string _AddValKey = "設定速度倍率";
    private float _scale;

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    public override float timeOutSec { get { return 3f; } }

    public override string desc { get { return "設定速度倍率 " + _scale + " 意圖"; } }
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
        // The parameter must be a single invariant-culture float, for example "1.5".
        if (!float.TryParse(_param, NumberStyles.Float, CultureInfo.InvariantCulture, out _scale)) {
            setHadError("無法解析速度倍率");
            return false;
        }
        return true;
    }

    protected override void _onEnable() {
        // The old value under the same key is removed first, so a later enable replaces the
        // multiplier instead of adding a second one.
        roleControl.animScaleVal.RemoveVal(_AddValKey);
        roleControl.animScaleVal.AddVal(_AddValKey, _scale);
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
