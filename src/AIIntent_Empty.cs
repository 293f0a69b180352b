/*
 * A placeholder intent that does nothing: its request always fails and its break always succeeds.
 */
using System.Text;

/// <summary>空白意圖</summary>
public class AIIntent_Empty : BaseAIIntent {

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    public override float timeOutSec { get { return 1f; } }

    public override string desc { get { return "無功能意圖"; } }

    #endregion

    #region protected function
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        return MapObjCheckResult.Fail;
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        return true;
    }
    #endregion

}
