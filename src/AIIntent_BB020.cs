/*
 * Attaches an AIControl_BB020 component to the role's object, initialised with the row's aiControl
 * value. The intent itself never runs in the foreground: its request always fails and its break
 * always succeeds.
 */
using System.Text;
using UnityEngine;

public class AIIntent_BB020 : BaseAIIntent {
    private const string _SetValKey = "Boss 三足金烏(小)專用意圖需求";

    #region properity
    public override string desc { get { return "Boss 三足金烏(小)專用意圖"; } }

    public override float timeOutSec { get { return 0.1f; } }
    #endregion

    #region protected function
    protected override bool _onInited() {
        // Each call to init adds a new component, so init is expected to run once per role.
        roleControl.CacheGameObject.AddComponent<AIControl_BB020>().initFunc(aiRow.aiControl);
        return true;
    }
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        return AddRequestLog(log, this, MapObjCheckResult.Fail, "此意圖只在背後運作");
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        return AddBreakLog(log, this, true, "此意圖只在背後運作");
    }
    #endregion
}
