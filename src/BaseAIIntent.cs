
/// <summary>
/// Base for AI intents built by type name from an AIRow: CreateIntent makes the object on the
/// monster control, stores the row, param and end callback, and returns null if init fails. An
/// intent runs one IAIStep at a time through nowStep: assigning it disables the old step and, while
/// the intent is enabled, enables the new one and runs its first fixedUpdate at once if the AI
/// control is active. aiControl.settingNowStep ignores an assignment made while another is in
/// progress. fixedUpdate runs the step before the base update, and intentFinish clears the step
/// before calling the end callback. Errors are prefixed with the AI ID; group "1" errors log as
/// hidden warnings.
/// </summary>
public abstract class BaseAIIntent : BaseMapObjUpdateBehavior {
    public abstract float timeOutSec {
        get;
    }

    public AIRow aiRow {
        get;
        private set;
    }
    protected string _param {
        get;
        private set;
    }
    System.Action<BaseAIIntent> _onIntentEnd = null;

    protected override void setHadError(string log, bool useWarningLog = false, bool showLog = true) {
        base.setHadError("[AI 編號 " + aiRow.row.ID + "] " + log, useWarningLog || aiRow.row.aiGroup == "1", aiRow.row.aiGroup != "1");
    }

    IAIStep _nowStep = null;
    public IAIStep nowStep {
        get {
            return _nowStep;
        }
        protected set {
            if(_nowStep == value) {
                return;
            }
            if(aiRow.aiControl.settingNowStep) {
                return;
            }

            aiRow.aiControl.settingNowStep = true;

            if(_nowStep != null) {
                _nowStep.setDisable();
            }
            _nowStep = value;

            aiRow.aiControl.settingNowStep = false;

            if(enable && _nowStep != null) {
                _nowStep.setEnable();

                if(aiRow.aiControl.isActiveAndEnabled) {
                    _nowStep.fixedUpdate(true);
                }
            }
        }
    }

    public void fixedUpdate(bool justEnable) {
        if(nowStep != null) {
            nowStep.fixedUpdate(justEnable);
        }
        base.fixedUpdate(justEnable);
    }

    public void setDisable() {
        nowStep = null;
        base.setDisable();
    }

    protected void intentFinish() {
        nowStep = null;
        if(_onIntentEnd != null) {
            _onIntentEnd(this);
        }
    }

    public static BaseAIIntent CreateIntent(AIRow aiRow, string typeName, string param
                                            , System.Action<BaseAIIntent> onIntentEnd) {

        if(aiRow == null) {
            return null;
        }
        var t_intent = CreateObjectByTypeName<BaseAIIntent>(aiRow.aiControl.monsterControl, typeName);
        if(t_intent == null) {
            return null;
        }

        t_intent.aiRow = aiRow;
        t_intent._param = param;
        t_intent._onIntentEnd = onIntentEnd;
        if(!t_intent._onInited()) {
            return null;
        }
        return t_intent;
    }
}
