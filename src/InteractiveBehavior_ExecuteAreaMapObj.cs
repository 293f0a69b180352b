/*
 * Every 0.1 s, scans the stage's interactive objects and executes each one that has the configured
 * ID, has not executed yet, and lies within the configured distance of this object. _param is
 * "distance,id", and unparsable input marks the behaviour as errored before base initialisation.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 指定距離自動執行指定ID的物件互動
/// </summary>
public class InteractiveBehavior_ExecuteAreaMapObj : BaseInteractiveBehavior
{
    const string _SetDesc = "ExecuteAreaMapObj 類別需求";
    const float _CheckSpaceSec = 0.1f;
    float _distance;
    float _distanceSqrt;
    int _targetMapObjID = 0;

    /// <summary>
    /// Starts at 0, so the first update already scans.
    /// </summary>
    float _nextCheckSec;

    protected override void _onInited()
    {
        // Example: "2.5,1001" gives distance 2.5, ID 1001 and a squared range of 6.25, and extra
        // fields are ignored.
        var paramDatas = _param.Split(',');
        if (paramDatas.Length < 2)
        {
            setHadError("參數錯誤：" + _param);
            return;
        }

        if (!float.TryParse(paramDatas[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _distance))
        {
            setHadError("距離解析失敗：" + paramDatas[0]);
            return;
        }

        if (!int.TryParse(paramDatas[1], out _targetMapObjID))
        {
            setHadError("目標ID解析失敗：" + paramDatas[1]);
            return;
        }

        _distanceSqrt = _distance * _distance;

        base._onInited();
    }

    protected override void _onEnable()
    {
        // While enabled, puts the control on the layer that hits everything, at level 2.
        _control.layerVal.setData(_SetDesc, 2, GameLayerEnum.InteractiveHitAll);
        base._onEnable();
    }

    protected override void _onDisable()
    {
        _control.layerVal.removeData(_SetDesc);
        base._onDisable();
    }

    protected override void _onUpdate()
    {
        base._onUpdate();

        _nextCheckSec -= Time.deltaTime;

        if (_nextCheckSec <= 0)
        {
            // The timer is reset rather than accumulated, so a long frame delays the next scan
            // instead of running several.
            _nextCheckSec = _CheckSpaceSec;

            //檢測自已的範圍
            var checkRange = CacheTransform.position;
            var allMapObjs = MonoSingletonA<InteractiveManager>.Inst.stageInteractiveCtrls;
            for (int i = 0; i < allMapObjs.Count; i++)
            {
                var nowMapObj = allMapObjs[i];
                if (nowMapObj == null)
                {
                    continue;
                }

                if (nowMapObj.hadExecuted)
                {
                    continue;
                }

                if (nowMapObj.row.ID != _targetMapObjID)
                {
                    continue;
                }

                // Squared distances avoid a square root, and an object exactly at the range still
                // counts.
                float tDis = (nowMapObj.CacheTransform.position - checkRange).sqrMagnitude;

                if (tDis > _distanceSqrt)
                {
                    continue;
                }

                nowMapObj.ExecuteInteractive(null);
            }
        }
    }
}
