/*
 * Waits until the other interactive objects listed by ID in _param have all executed, then focuses
 * the camera on this object and executes it. At initialisation it subscribes to onExecuted of each
 * target the manager returns that has not executed yet, and each event removes that target.
 * Whenever exactly one target remains, it asks the camera to focus on that target.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractiveBehavior_PreExecute : BaseInteractiveBehavior
{
    List<int> _targetIDs;
    List<InteractiveControl> _targetMapObjs;

    protected override void _onInited()
    {
        base._onInited();
        if (string.IsNullOrEmpty(_param))
        {
            setHadError("參數錯誤：" + _param);
            return;
        }

        _targetIDs = new List<int>();
        // Example: "12,x,15" logs an error for "x" and keeps 12 and 15. If no entry parses, the
        // behaviour errors.
        var paramDatas = _param.Split(',');
        int tID = 0;
        for (int i = 0; i < paramDatas.Length; i++)
        {
            if (!int.TryParse(paramDatas[i], out tID))
            {
                Debug.LogError(typeof(InteractiveBehavior_PreExecute).Name + " 解析參數時失敗：" + paramDatas[i] + "\nparam: " + _param);
                continue;
            }

            _targetIDs.Add(tID);
        }
        if (_targetIDs.Count == 0)
        {
            setHadError("參數解析沒有結果：" + _param);
            return;
        }

        bool noAnyTarget = true;
        MonoSingletonA<InteractiveManager>.Inst.loopAllMapObjs(
             mapObjCtrl =>
             {
                // Any object passed in clears this, including already executed ones, so the log
                // below fires only when none are returned.
                noAnyTarget = false;
                 if (mapObjCtrl.hadExecuted)
                 {
                     return;
                 }

                 if (_targetMapObjs == null)
                 {
                     _targetMapObjs = new List<InteractiveControl>();
                 }
                 _targetMapObjs.Add(mapObjCtrl);
                 mapObjCtrl.onExecuted += MapObjCtrl_onExecuted;
             },
             _targetIDs
            );

        if (noAnyTarget)
        {
            Debug.LogError("沒有任何指定的前置互動物件目標！目標ID：" + _param, this);
        }

        if (_targetMapObjs != null && _targetMapObjs.Count == 1)
        {
            _targetMapObjs[0].setNeedCameraFocus();
        }
    }

    protected override void _onDestroy()
    {
        if (_targetMapObjs != null && _targetMapObjs.Count > 0)
        {
            for (int i = 0; i < _targetMapObjs.Count; i++)
            {
                _targetMapObjs[i].onExecuted -= MapObjCtrl_onExecuted;
            }
            _targetMapObjs.Clear();
        }
    }

    /// <summary>
    /// Each target's execution shrinks the list, and only the call that empties it goes on to queue
    /// the camera focus.
    /// </summary>
    void MapObjCtrl_onExecuted(InteractiveControl obj)
    {
        if (_targetMapObjs != null)
        {
            _targetMapObjs.Remove(obj);
            if (_targetMapObjs.Count == 1)
            {
                _targetMapObjs[0].setNeedCameraFocus();
            }
            if (_targetMapObjs.Count > 0)
            {
                return;
            }
        }

        // Once the camera reaches this object, a fly-up message appears and the object executes
        // with continueFunc, so the focus chain resumes after it. If execution returns false, the
        // chain is resumed here instead.
        MonoSingletonA<CameraFocusManager>.Inst.AddCameraFocusTask(
            CacheTransform, 
            //聚焦後的回到焦點後的瞬間
            (targetTrans, continueFunc) =>
            {
                FlyUpMesFx.CreateFlyUpMesFx(115);

                if (!_control.ExecuteInteractive(continueFunc))//不斷地鏈往下一個
                {
                    continueFunc();//給予繼續的函式
                }
            }
        );
    }
}
