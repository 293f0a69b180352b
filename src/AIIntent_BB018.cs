/*
 * Runs the big Chiyou boss as a background-only intent. On init it looks for another "Boss"-tagged
 * NewMonsterControl named "BB017". If none is found, it only sets the camera's boss area height.
 * If BB017 is found, this monster hides itself at startup and waits for the static boss-dead
 * event. After that event it plays a movie, reveals itself, destroys BB017 and resets the boss UI
 * to full HP.
 */
using System.Collections;
using System.Text;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

/// <summary>(大)蚩尤專用意圖</summary>
public class AIIntent_BB018 : BaseAIIntent {
    private const string _SetValKey = "Boss 大蚩尤專用意圖需求";

    private NewMonsterControl _BB017Ctrl;

    #region properity

    /// <summary>
    /// A timeout of about 1.7e38 seconds, so the timeout never elapses in practice.
    /// </summary>
    private static readonly float _TimeOutSec = 1.7014117e+38f;

    public override float timeOutSec { get { return _TimeOutSec; } }

    public override string desc { get { return "Boss 大蚩尤專用意圖"; } }

    #endregion

    #region protected function
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        return AddRequestLog(log, this, MapObjCheckResult.Fail, "僅背景執行");
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        return AddBreakLog(log, this, true, "此意圖只在背後運作");
    }

    protected override bool _onInited() {
        var list = GameObject.FindGameObjectsWithTag("Boss");
        for (int i = 0; i < list.Length; i++) {
            // Skips this monster's own object and any object without a NewMonsterControl; the
            // first object named "BB017" wins.
            if (list[i] == monsterControl.CacheGameObject) {
                continue;
            }
            var ctrl = list[i].GetComponent<NewMonsterControl>();
            if(ctrl == null) {
                continue;
            }
            if (ctrl.name != "BB017") {
                continue;
            }
            _BB017Ctrl = ctrl;
            break;
        }

        if (_BB017Ctrl == null) {
            // 沒有三足金烏 大
            if (GameCameraFollow.Inst != null) {
                GameCameraFollow.Inst.setBossTakeAreaHeight(15.5f);
            }
            return true;
        }

        // 有三足金烏 大
        _BB017Ctrl.monsterStatus.dontSendKillMonsterToUI = true;
        monsterControl.monsterStatus.onStartup += MonsterControl_monsterStatus_onStartup;
        NewMonsterControl.OnBossDeadAndPlayedGroundAnim -= NewMonsterControl_OnBossDeadAndPlayedGroundAnim;
        // Uses remove-then-add so a second init does not double-subscribe to the static event.
        NewMonsterControl.OnBossDeadAndPlayedGroundAnim += NewMonsterControl_OnBossDeadAndPlayedGroundAnim;
        return true;
    }

    private void NewMonsterControl_OnBossDeadAndPlayedGroundAnim() {
        NewMonsterControl.OnBossDeadAndPlayedGroundAnim -= NewMonsterControl_OnBossDeadAndPlayedGroundAnim;
        // The event is static, so it may fire after this monster has been destroyed; in that case
        // nothing happens.
        if (monsterControl == null || monsterControl.CacheGameObject == null) {
            return;
        }
        // The coroutine runs on the player's instance because this monster's own object is
        // inactive at this point, and Unity cannot start a coroutine on an inactive object.
        PlayerStatus.m_Instance.StartCoroutine(playSwitchAnim());
    }

    private IEnumerator playSwitchAnim() {
        // The sequence is: wait 2 seconds, start the movie, wait 2 more seconds, then reveal this
        // boss and remove BB017 while the movie is still playing.
        yield return new WaitForSeconds(2f);
        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        ui.onEndMovie -= Ui_onEndMovie;
        ui.onEndMovie += Ui_onEndMovie;
        ui.show("711190", 4);
        yield return new WaitForSeconds(2f);
        monsterControl.CacheGameObject.SetActive(true);
        monsterControl.hideOutsideCameraTag = false;
        if (_BB017Ctrl != null) {
            _BB017Ctrl.destroyMonster();
        }
        GameCameraFollow.Inst.setBossTakeAreaHeight(15.5f);
        var uictrl = UIManager.Singleton.Get<UIControl>();
        if (uictrl != null) {
            uictrl.SetBossData();
            // Sets the boss HP bar to full.
            uictrl.SetBossHp(1f, 1);
        }
    }

    private void Ui_onEndMovie() {
        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (ui != null) {
            ui.onEndMovie -= Ui_onEndMovie;
        }

        // When the movie ends, the boss UI is rebuilt and this monster's HP is pushed to it again.
        var uiCtrl = Game.UI.Get<UIControl>();
        if (uiCtrl != null) {
            uiCtrl.SetBossData();
            monsterControl.monsterStatus.RenewBossHpUI();
        }
    }

    private void MonsterControl_monsterStatus_onStartup() {
        monsterControl.monsterStatus.onStartup -= MonsterControl_monsterStatus_onStartup;
        // Hides the object on startup; playSwitchAnim reveals it later.
        monsterControl.CacheGameObject.SetActive(false);
        monsterControl.hideOutsideCameraTag = true;
    }
    #endregion



}
