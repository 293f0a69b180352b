/*
 * Generic base for AI steps that drive a role through motions. nowMotion reads and writes
 * roleControl.initiativeMotion, the role's single active motion, so whichever step sets it last is
 * what moves the role, and setDisable clears it. CreateStep builds a step on the monster control,
 * assigns the row, runs init and then sets data, returning null for a null row, a failed creation
 * or a failed init. Two CreateMotion helpers pass the motion's data type through to
 * BaseMapObjMotion.CreateMotion. The explicit IAIStep members forward to the base behavior, so
 * intents can drive any step through the interface.
 */
using System.Text;
using UnityEngine;

public abstract class BaseAIStep<TData> : BaseMapObjUpdateBehavior<TData>, IAIStep where TData : BaseAIData {
    public AIRow aiRow {
        get;
        private set;
    }

    public IMapObjMotion nowMotion {
        get {
            return roleControl.initiativeMotion;
        }
        set {
            // Skips the write when the motion is already active, so the role's current motion is
            // not replaced with itself.
            if(roleControl.initiativeMotion == value) {
                return;
            }

            roleControl.initiativeMotion = value;
        }
    }

    public void setDisable() {
        // Clearing the motion before the base disable stops the role from continuing a motion of a
        // step that is no longer running.
        nowMotion = null;
        base.setDisable();
    }

    public static void CreateStep<TStep>(AIRow aiRow, out TStep outputObj, TData data = null) where TStep : BaseAIStep<TData> {

        outputObj = null;

        if(aiRow == null) {
            return;
        }
        outputObj = CreateObject<TStep>(aiRow.aiControl.monsterControl);
        if(outputObj == null) {
            return;
        }

        outputObj.aiRow = aiRow;
        // Data is set only after a successful init, so _onInited runs before any data is assigned.
        if(!outputObj._onInited()) {
            outputObj = null;
        }

        if(outputObj != null) {
            outputObj.setData(data);
        }
    }

    /// <summary>
    /// The steps' short form of BaseMapObjMotion.CreateMotion, with BaseAIData when there is no data
    /// </summary>
    protected static void CreateMotion<TMotion>(BaseRoleControl roleControl, out TMotion motion) where TMotion : BaseMapObjMotion<BaseAIData> {
        BaseMapObjMotion<BaseAIData>.CreateMotion(roleControl, out motion);
    }

    /// <summary>
    /// The steps' short form of BaseMapObjMotion.CreateMotion, T taken from the data
    /// </summary>
    protected static void CreateMotion<TMotion, TMData>(BaseRoleControl roleControl, out TMotion motion, TMData data) where TMotion : BaseMapObjMotion<TMData> where TMData : BaseAIData {
        BaseMapObjMotion<TMData>.CreateMotion(roleControl, out motion, data);
    }

    #region IAIStep

    void IAIStep.setEnable() {
        setEnable();
    }
    void IAIStep.fixedUpdate(bool justEnable) {
        fixedUpdate(justEnable);
    }
    MapObjCheckResult IAIStep.checkRequest(StringBuilder log) {
        return checkRequest(log);
    }
    bool IAIStep.checkBreak(StringBuilder log) {
        return checkBreak(log);
    }
    string IAIStep.descWithTypeName {
        get {
            return descWithTypeName;
        }
    }

    #endregion
}
