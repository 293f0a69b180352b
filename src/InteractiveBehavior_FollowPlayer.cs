/*
 * Makes an interactive object drift toward the hero's centre once the hero is within a start
 * distance. Speed grows by a fixed step per update up to a maximum and shrinks when the hero is
 * far away or touching the object. _param is "startDistance,maxSpeed". On scene change, an
 * unexecuted object that was within 4 units of the hero (or touching) at its last update moves
 * under the new scene part, placed at the hero's centre.
 */
using System;
using System.Globalization;
using UnityEngine;

public class InteractiveBehavior_FollowPlayer : BaseInteractiveBehavior
{
    /// <summary>
    /// 與跟隨角色的距離小於此值時切換場景，會將物件的位置移到人物身邊
    /// </summary>
    const float _JumpSceneDistance = 4.0f;
    static readonly float _JumpSceneDistanceSqrt = _JumpSceneDistance * _JumpSceneDistance;

    float _startFollowDis;
    float _startFollowDisSqrt;
    float _followSpeed;
    float _followSpeedMax;
    bool _hitedHero;
    private float _addFollowSpeed = 1;
    private float _subFollowSpeed = 2;

    /// <summary>
    /// Squared distance measured in the last update. -1 means nothing has been measured yet, which
    /// blocks the scene-change jump, and touching stores 0.
    /// </summary>
    float _nowDistanceSqrt = -1f;

    protected override void _onInited()
    {
        // Example: "3,6" starts following within 3 units (9 squared) with a top speed of 6 units
        // per second.
        var paramDatas = _param.Split(',');
        if(paramDatas.Length < 2)
        {
            setHadError("參數錯誤：" + _param);
            return;
        }
        if (!float.TryParse(paramDatas[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _startFollowDis))
        {
            setHadError("無法解析距離資料：" + paramDatas[0]);
            return;
        }

        _startFollowDisSqrt = _startFollowDis * _startFollowDis;

        if (!float.TryParse(paramDatas[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _followSpeedMax))
        {
            setHadError("無法解析速度資料：" + paramDatas[1]);
            return;
        }

        OBRERIX.CW.UI.UIMove.OnChangeScene += UIMove_OnChangeScene;

        base._onInited();
    }

    protected override void _onDestroy()
    {
        OBRERIX.CW.UI.UIMove.OnChangeScene -= UIMove_OnChangeScene;
    }

    private void UIMove_OnChangeScene(string obj)
    {
        if (_control.hadExecuted)
        {
            return;
        }

        var targetPartGo =  MapUtility.GetNowScenePartGo();
        if (targetPartGo == null)
        {
            return;
        }
        if (_nowDistanceSqrt == -1f)
        {
            return;
        }
        if (_nowDistanceSqrt > _JumpSceneDistanceSqrt)
        {
            return;
        }

        CacheTransform.parent.parent = targetPartGo.transform;
        CacheTransform.position = MapUtility.HeroCtrlTrans.position + GameDefine.HeroCenterOffset;//人物中心
    }

    protected override void _onEnable()
    {
        _control.layerVal.setData("FollowPlayer 需求", 0, GameLayerEnum.JustHitPlayer);
    }

    protected override void _onDisable()
    {
        _control.layerVal.removeData("FollowPlayer 需求");
    }

    /// <summary>
    /// Skips everything while controls are locked, the player-type check fails, or there is no
    /// hero, and speed keeps its last value.
    /// </summary>
    protected override void _onUpdate()
    {
        //無法操控時停止動作
        if (GameGlobal.m_bUncontrollable)
        {
            return;
        }

        if (!checkPlayerTypeRequest())
        {
            return;
        }

        if (MapUtility.HeroCtrlTrans == null)
        {
            return;
        }

        //查詢人物位置
        Vector2 playerPos = MapUtility.HeroCtrlTrans.position + GameDefine.HeroCenterOffset - CacheTransform.position;
        //判斷是否rigidbody和玩家碰撞
        if(_control.viewColliderCtrlProxy.control.firstCollider == null)
        {
            _hitedHero = false;
        }
        else
        {
            // Touching means the hero centre lies inside the first collider, not a physics
            // contact.
            _hitedHero = _control.viewColliderCtrlProxy.control.firstCollider.OverlapPoint(MapUtility.HeroCtrlTrans.position + GameDefine.HeroCenterOffset);
        }

        //碰撞到人物時減速
        if (_hitedHero)
        {
            _nowDistanceSqrt = 0;
            _followSpeed -= _subFollowSpeed;
            if (_followSpeed < 0)
            {
                _followSpeed = 0;
            }
        }
        else
        {
            // playerPos was stored as a Vector2, so z is dropped and both distance and movement
            // stay in the x-y plane.
            _nowDistanceSqrt = playerPos.sqrMagnitude;

            //如果角色離目標範圍還遠，減速前進
            if (_nowDistanceSqrt > _startFollowDisSqrt)
            {
                _followSpeed -= _subFollowSpeed;
                if (_followSpeed < 0)
                {
                    _followSpeed = 0;
                }
            }
            else
            {
                // Speed changes per update, not per second. With a max of 6, reaching full speed
                // takes six updates of +1, and stopping takes three updates of -2.
                _followSpeed += _addFollowSpeed;
                if (_followSpeed > _followSpeedMax)
                {
                    _followSpeed = _followSpeedMax;
                }
            }
        }


        // If the hero centre coincides with the object, Normalize leaves a zero vector and nothing
        // moves.
        playerPos.Normalize();
        Vector3 MoveV = playerPos * _followSpeed * Time.deltaTime;
                  
        _control.addPosition(MoveV);
    }
}
