/*
 * Plays the movie whose ID is the intent parameter when the intent is enabled. The intent finishes
 * on the next fixed update. When the movie ends, the boss UI and HP bar are refreshed
 * independently of the intent.
 */
using System.Text;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

/// <summary>
/// 播放表演意圖
/// </summary>
public class AIIntent_Movie : BaseAIIntent {
    private string _movieID;

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    public override float timeOutSec { get { return 3f; } }

    public override string desc { get { return "播放表演：" + _movieID + " 意圖"; } }
    #endregion

    #region protected function
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        return false;
    }

    protected override bool _onInited() {
        // The parameter is stored unchecked; desc includes it.
        _movieID = _param;
        return true;
    }

    protected override void _onEnable() {
        var ui = Game.UI.Get<UIMovieEvent>();
        // Remove-then-add keeps a single end-of-movie subscription across repeated enables.
        ui.onEndMovie -= Ui_onEndMovie;
        ui.onEndMovie += Ui_onEndMovie;
        ui.show(_movieID, 4);
        base._onEnable();
    }

    protected override void _onFixedUpdate(bool justEnable) {
        // The tick on which the intent is enabled is skipped, so the intent finishes one tick
        // later.
        if (!justEnable) {
            intentFinish();
        }
    }
    #endregion
    private void Ui_onEndMovie() {
        // The handler detaches itself, so each show triggers one refresh.
        var uiEvent = Game.UI.Get<UIMovieEvent>();
        if (uiEvent != null) {
            uiEvent.onEndMovie -= Ui_onEndMovie;
        }

        var uiCtrl = Game.UI.Get<UIControl>();
        if (uiCtrl != null) {
            uiCtrl.SetBossData();
            monsterControl.monsterStatus.RenewBossHpUI();
        }
    }

}
