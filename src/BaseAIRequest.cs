/// <summary>
/// Base for AI requests built by type name from an AIRow. CreateRequest stores the row and param,
/// returns null if init fails, and calls onAiEnable at once when the AI control is enabled and no
/// error is recorded. doAiEnable makes onAiEnable and onAiDisable run their hooks only when the
/// state actually changes, so repeated calls are ignored. Once an error is recorded, none of the
/// three public entry points reach their hooks.
/// </summary>
public abstract class BaseAIRequest : BaseMapObjBehavior {
    public AIRow aiRow {
        get;
        private set;
    }
    protected string _param {
        get;
        private set;
    }

    public bool doAiEnable {
        get;
        private set;
    }

    public void onAiEnable() {
        if(hadError) {
            return;
        }
        if(doAiEnable) {
            return;
        }

        doAiEnable = true;
        _onAiEnable();
    }

    public void onAiDisable() {
        if(hadError) {
            return;
        }
        if(!doAiEnable) {
            return;
        }

        doAiEnable = false;
        _onAiDisable();
    }

    public void onEnable() {
        if(hadError) {
            return;
        }
        _onEnable();
    }

    protected virtual void _onEnable() { }
    protected virtual void _onAiEnable() { }
    protected virtual void _onAiDisable() { }

    public static BaseAIRequest CreateRequest(AIRow aiRow, string typeName, string param) {

        if(aiRow == null) {
            return null;
        }
        var t_request = CreateObjectByTypeName<BaseAIRequest>(aiRow.aiControl.monsterControl, typeName);
        if(t_request == null) {
            return null;
        }

        t_request.aiRow = aiRow;
        t_request._param = param;
        if(!t_request._onInited()) {
            return null;
        }
        if(aiRow.aiControl.enabled
            && !t_request.hadError) {
            t_request.onAiEnable();
        }

        return t_request;
    }
}
