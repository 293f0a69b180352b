/*
 * Holds two behavior scripts built on BaseInteractiveBehavior. InteractiveBehavior_Delay parses
 * its parameter as seconds, counts down in _onUpdate and fires the control's interaction once.
 * InteractiveBehavior_DragToOpenIllustration lets the player click the object to pick it up and
 * carry it bobbing beside the hero, then click again to drop it at the mouse's world position. If
 * a boss trigger is active while dropping, a chance based on the boss's remaining HP decides
 * whether the illustration flag is set and the control's interaction executed. A state field moves
 * from Free to Carrying to Dropping to Downing, and returns to Free on a ground, terrace or
 * interactive trigger. A static flag lets only one instance be carried at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 延遲執行腳本
/// </summary>
public class InteractiveBehavior_Delay : BaseInteractiveBehavior
{
    private float _delaySec;

    public InteractiveBehavior_Delay()
        : base()
    {
    }

    protected override void _onInited()
    {
        // The invariant culture makes "1.5" mean one and a half seconds on any locale. An
        // unparsable value marks the script as errored and skips base init.
        if (!float.TryParse(_param, NumberStyles.Float, CultureInfo.InvariantCulture, out _delaySec))
        {
            setHadError("無法解析秒數:" + _param);
            return;
        }
        base._onInited();
    }

    protected override void _onUpdate()
    {
        // After the countdown crosses zero this returns early, so ExecuteInteractive runs once. A
        // parsed value of zero or below never fires; 0.5 at 60 frames per second fires after about
        // 30 frames.
        if (_delaySec <= 0)
        {
            return;
        }
        _delaySec -= Time.deltaTime;
        if (_delaySec <= 0)
        {
            _control.ExecuteInteractive(null);
        }
        base._onUpdate();
    }
}

/// <summary>
/// 拖動到 Boss 身上以開啟圖鑑
/// </summary>
public class InteractiveBehavior_DragToOpenIllustration : BaseInteractiveBehavior
{
    private const string _SetTriggerAndKinematicDesc = "DragToAddIllustrations 類別需求";

    /// <summary>
    /// Shared by every instance and true while any object is carried. A click on a second object is
    /// ignored until the first is dropped, destroyed, or a battle ends.
    /// </summary>
    private static bool _HeroCarring;

    enum DragStatic
    {
        /// <summary>
        /// 沒有被拖曳
        /// </summary>
        Free,

        /// <summary>
        /// 拖曳中，跟隨玩家移動
        /// </summary>
        Carrying,

        /// <summary>
        /// 放下中，移動到放下的位置
        /// </summary>
        Dropping,

        /// <summary>
        /// 已放下，等待落地
        /// </summary>
        Downing,
    }

    /// <summary>
    /// 攜帶位置的暫存值
    /// </summary>
    private Vector3 _tCarryingPos = Vector3.zero;

    /// <summary>
    /// Half-range of the vertical bobbing while carried; _floatDy is its rate per second and flips
    /// sign at each end.
    /// </summary>
    [SerializeField]
    private float _floatMaxY = 0.5f;

    [SerializeField]
    private float _floatDy = 1f;

    [SerializeField]
    private float _floatSpeedMin = 5f;

    [SerializeField]
    private float _floatSpeedMax = 30f;

    /// <summary>
    /// Squared distance at or beyond which moveToTargetPos uses full speed; below it, speed is
    /// interpolated up from _floatSpeedMin.
    /// </summary>
    [SerializeField]
    private float _maxFlotSpeedDistanceSqrt = 3f * 3f;

    /// <summary>
    /// 狀態
    /// </summary>
    private DragStatic _static;

    /// <summary>
    /// 放下時的世界位置
    /// </summary>
    private Vector3 _dropPosition;

    /// <summary>
    /// 是否至少拖動一次
    /// </summary>
    private bool _hadDraged;

    /// <summary>
    /// 要進入的 Boss
    /// </summary>
    private NewMonsterControl _enteringMonster;

    /// <summary>
    /// 開始拖動時觸發
    /// </summary>
    public event Action onDragEvent;

    /// <summary>
    /// Sort order captured at init and restored by endDrop after a drop raises it.
    /// </summary>
    private int _orgSort;

    /// <summary>
    /// Current bobbing offset added to the carry height.
    /// </summary>
    private float _tFloatY;

    protected override void _onInited()
    {
        _orgSort = _control.sortLayerOrder;

        // Each subscription here is undone in _onDestroy; both lists must stay in step or a
        // destroyed script keeps receiving callbacks.
        OBRERIX.CW.UI.UIMove.OnChangeScene += new Action<string>(UIMove_OnChangeScene);
        GameGlobal.OnEndBattleEvent += UIClearing_onBattleEnd;
        _control.viewColliderCtrlProxy.onTriggerEnter_monster += _onTriggerEnter_monster;
        _control.viewColliderCtrlProxy.onTriggerExit_monster += _onTriggerExit_monster;
        _control.viewColliderCtrlProxy.onTriggerEnter_ground += _control_viewColliderCtrl_onTriggerEnter;
        _control.viewColliderCtrlProxy.onTriggerEnter_terrace += _control_viewColliderCtrl_onTriggerEnter;
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive += _control_viewColliderCtrlProxy_onTriggerEnter_interactive;

        // Every value this script sets uses the same key string, so its later setData calls and
        // the removeData calls refer to these entries.
        _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 0, false);
        _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 0, false);
        _control.colliderEnabledVal.setData(_SetTriggerAndKinematicDesc, 0, true);
        _control.layerVal.setData(_SetTriggerAndKinematicDesc, 0, GameLayerEnum.InteractiveIgnorePlayer);

        _control.viewColliderCtrlProxy.addOnMouseClickEvent(onMouseClick);

        base._onInited();
    }

    protected override void _onDestroy()
    {
        _control.viewColliderCtrlProxy.onTriggerEnter_monster -= _onTriggerEnter_monster;
        _control.viewColliderCtrlProxy.onTriggerExit_monster -= _onTriggerExit_monster;
        _control.viewColliderCtrlProxy.onTriggerEnter_ground -= _control_viewColliderCtrl_onTriggerEnter;
        _control.viewColliderCtrlProxy.onTriggerEnter_terrace -= _control_viewColliderCtrl_onTriggerEnter;
        _control.viewColliderCtrlProxy.onTriggerEnter_interactive -= _control_viewColliderCtrlProxy_onTriggerEnter_interactive;

        OBRERIX.CW.UI.UIMove.OnChangeScene -= new Action<string>(UIMove_OnChangeScene);
        GameGlobal.OnEndBattleEvent -= UIClearing_onBattleEnd;
        _control.viewColliderCtrlProxy.removeOnMouseClickEvent(onMouseClick);
        _control.isKinematicVal.removeData(_SetTriggerAndKinematicDesc);
        _control.isTriggerVal.removeData(_SetTriggerAndKinematicDesc);
        // Frees the shared carry flag if the object is destroyed mid-carry, so other instances can
        // be picked up.
        if (_static == DragStatic.Carrying)
        {
            _HeroCarring = false;
        }
        base._onDestroy();
    }

    private void UIClearing_onBattleEnd(bool win)
    {
        _HeroCarring = false;
    }

    private void UIMove_OnChangeScene(string obj)
    {
        // While carrying, the parent's parent is moved under the new scene's part root and the
        // object is placed at the carry position again.
        if (_static != DragStatic.Carrying)
        {
            return;
        }
        GameObject partRoot = MapUtility.GetNowScenePartGo();
        if (partRoot == null)
        {
            return;
        }
        CacheTransform.parent.parent = partRoot.transform;
        CacheTransform.position = getCarringPos();
    }

    /// <summary>
    /// 滑鼠點擊時會觸發
    /// </summary>
    private void onMouseClick(MouseHitColliderEvent evt)
    {
        // Pick-up needs the Free state, no other object carried, and a matching player type.
        if (_static != DragStatic.Free)
        {
            return;
        }
        if (_HeroCarring)
        {
            return;
        }
        if (!checkPlayerTypeRequest())
        {
            return;
        }
        _static = DragStatic.Carrying;
        _control.animCtrl.playAnimation(
                new PlayAnimParam(InteractiveAnimNameEnum.hit.ToString())
                {
                    loop = true
                });
        _control.hideDesc.setData(_SetTriggerAndKinematicDesc, 2, true);
        _HeroCarring = true;

        _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 2, true);
        _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 2, true);

        _hadDraged = true;

        if (onDragEvent != null)
        {
            onDragEvent();
        }
    }

    protected override void _onUpdate()
    {
        base._onUpdate();

        if (_static == DragStatic.Dropping)
        {
            // The boss roll runs only while dropping with a boss trigger active. It takes the
            // first table entry whose key the HP fraction reaches; for example, 3000 of 10000 HP
            // gives 0.3, which misses 0.8, 0.6 and 0.4 but meets 0.2, so hitRatio is 70.
            if (_enteringMonster != null)
            {
                float hpScale = (float)_enteringMonster.monsterStatus.m_iNowHp / (float)_enteringMonster.monsterStatus.m_iMaxHp;
                int hitRatio = 0;
                for (int i = 0; i < Map_HpPercent_Ratio.Length; i++)
                {
                    if (hpScale >= Map_HpPercent_Ratio[i].Key)
                    {
                        hitRatio = Map_HpPercent_Ratio[i].Value;
                        break;
                    }
                }

                bool success = false;
                if (hitRatio >= 100)
                {
                    success = true;
                }
                else
                {
                    // Integer Random.Range excludes its upper bound, so the draw is 0 to 99 and
                    // succeeds when it is at most hitRatio.
                    int rndRes = UnityEngine.Random.Range(0, 100);
                    success = rndRes <= hitRatio;
                }
                if (success)
                {
                    GameGlobal.m_bOpenBossIllustration = true;
                    // setCanExecute is true only around this call, and the else branch resets it
                    // every frame outside Dropping.
                    _control.setCanExecute = true;
                    _control.ExecuteInteractive(null);
                    _control.setCanExecute = false;
                    FlyUpMesFx.CreateFlyUpMesFx(185);
                }
                else
                {
                    FlyUpMesFx.CreateFlyUpMesFx(186);
                }

                _enteringMonster = null;
                // endDrop switches to Downing, so the Downing check below ends this frame.
                endDrop();
            }
        }
        else
        {
            _control.setCanExecute = false;
        }



        if (_static == DragStatic.Downing)
        {
            return;
        }



        if (_static == DragStatic.Free)
        {
            return;
        }

        if (_static == DragStatic.Carrying)
        {
            // Losing the player-type match while carrying ends the carry on the spot by going
            // straight to Downing.
            if (!checkPlayerTypeRequest())
            {
                endDrop();
                return;
            }
            // A left click drops the object unless the control is hidden or the click lands on UI.
            if (_control.isShowing && Input.GetMouseButtonDown(0) && MouseHitColliderEvent.CheckHitUI(Input.mousePosition) == false)
            {
                //這裡要把螢幕座標轉換成世界座標，否則打了距離遠時，位置會錯
                Vector3 p = Input.mousePosition;
                // The distance handed to ScreenToWorldPoint is the negated camera z, which lands
                // the point on the z = 0 plane when the camera sits at negative z.
                p.z = -ScreenUtility.MapCamera.transform.position.z;
                _dropPosition = ScreenUtility.MapCamera.ScreenToWorldPoint(p);
                _dropPosition.z = 0;//z軸歸零

                _static = DragStatic.Dropping;
                _HeroCarring = false;
                // Raises the sort order to at least 20: 5 becomes 20 and 25 stays. endDrop
                // restores _orgSort.
                if (_control.sortLayerOrder < 20)
                {
                    _control.sortLayerOrder = 20;
                }

                _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 2, true);
                _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 2, true);
            }
            else
            {
                moveToTargetPos(getCarringPos());
            }
        }
        else if (_static == DragStatic.Dropping)
        {
            // While the control is hidden, the drop movement pauses without finishing.
            if (!_control.isShowing)
            {
                return;
            }
            if (moveToTargetPos(_dropPosition))
            {
                endDrop();
            }
        }
        else
        {
            Debug.LogError("例外的狀態列舉：" + _static.ToString());
        }
    }

    /// <summary>
    /// Only bosses are remembered. Exit clears the target only for that same monster, so leaving a
    /// different monster keeps the current one.
    /// </summary>
    private void _onTriggerEnter_monster(ColliderHitMonsterEvent obj)
    {
        if (obj.hitTarget.isBoss)
        {
            _enteringMonster = obj.hitTarget;
        }
    }

    private void _onTriggerExit_monster(ColliderHitMonsterEvent obj)
    {
        if (_enteringMonster == obj.hitTarget)
        {
            _enteringMonster = null;
        }
    }

    private void endDrop()
    {
        // Restores the sort order, withdraws this script's hideDesc entry and frees the shared
        // carry flag. It leaves the object non-kinematic so it can fall until a landing trigger
        // returns it to Free.
        _control.sortLayerOrder = _orgSort;
        _static = DragStatic.Downing;
        _control.hideDesc.removeData(_SetTriggerAndKinematicDesc);
        _control.viewColliderCtrlProxy.removeOnMouseClickEvent(onMouseClick);
        _control.viewColliderCtrlProxy.addOnMouseClickEvent(onMouseClick);
        _HeroCarring = false;

        _control.layerVal.setData(_SetTriggerAndKinematicDesc, 2, GameLayerEnum.InteractiveIgnorePlayer);
        _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 2, false);
        _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 2, true);
    }

    private void _control_viewColliderCtrlProxy_onTriggerEnter_interactive(ColliderHitInteractiveEvent obj)
    {
        _control_viewColliderCtrl_onTriggerEnter();
    }

    /// <summary>
    /// Landing handler shared by ground, terrace and interactive triggers; the default null
    /// argument lets the interactive wrapper call it. It is ignored while carrying, and an
    /// unfinished drop is ended first before resetting to Free with the idle animation.
    /// </summary>
    private void _control_viewColliderCtrl_onTriggerEnter(ColliderHitGameObjEvent obj = null)
    {
        if (_static == DragStatic.Carrying)
        {
            return;
        }
        if (_static == DragStatic.Dropping)
        {
            endDrop();
        }
        _static = DragStatic.Free;
        _control.animCtrl.playAnimation(
                new PlayAnimParam(InteractiveAnimNameEnum.idle.ToString())
                {
                    loop = true
                });
        _control.layerVal.removeData(_SetTriggerAndKinematicDesc);
        _control.isKinematicVal.setData(_SetTriggerAndKinematicDesc, 0, true);
        _control.isTriggerVal.setData(_SetTriggerAndKinematicDesc, 0, true);
    }

    /// <summary>
    /// Keys are ordered from high to low, and the scan stops at the first key the HP fraction
    /// reaches. The final 0 entry covers fractions from 0 up to 0.2.
    /// </summary>
    private static readonly KeyValuePair<float, int>[] Map_HpPercent_Ratio = new KeyValuePair<float, int>[]{
        new KeyValuePair<float, int>(0.8f, 10),
        new KeyValuePair<float, int>(0.6f, 30),
        new KeyValuePair<float, int>(0.4f, 50),
        new KeyValuePair<float, int>(0.2f, 70),
        new KeyValuePair<float, int>(0, 100),
    };

    /// <summary>
    /// 獲取玩家攜帶位置(水平不動，垂直上下浮動)
    /// </summary>
    private Vector3 getCarringPos()
    {
        // Without a hero transform, the carry point is the object's own position plus bobbing.
        // Otherwise it is 1 unit to the side chosen by GameGlobal.m_bFace and 2 units above the
        // hero.
        if (MapUtility.HeroCtrlTrans == null)
        {
            _tCarryingPos = CacheTransform.position;
        }
        else
        {
            _tCarryingPos = MapUtility.HeroCtrlTrans.position;
            if (GameGlobal.m_bFace)
            {
                _tCarryingPos.x += 1;
                _tCarryingPos.y += 2;
            }
            else
            {
                _tCarryingPos.x -= 1;
                _tCarryingPos.y += 2;
            }
        }

        // With _floatDy 1 and _floatMaxY 0.5, the offset climbs for about half a second, turns
        // downward at 0.5, and turns back at -0.5.
        _tFloatY += _floatDy * Time.deltaTime;
        if (_floatDy > 0 && _tFloatY >= _floatMaxY)
        {
            _floatDy *= -1;
        }
        else if (_floatDy < 0 && _tFloatY <= -_floatMaxY)
        {
            _floatDy *= -1;
        }
        _tCarryingPos.y += _tFloatY;

        return _tCarryingPos;
    }


    /// <summary>
    /// 移動到目標位置，X 與 Y 都到達時回傳 true
    /// </summary> 
    private bool moveToTargetPos(Vector3 targetPos)
    {
        Vector3 nowPos = CacheTransform.position;

        float distanceSqrt = (targetPos - nowPos).sqrMagnitude;
        float moveSpeed;
        // With the defaults, a squared distance of 4.5 gives Lerp(5, 30, 0.5) = 17.5 units per
        // second, and 9 or more gives 30.
        if (distanceSqrt >= _maxFlotSpeedDistanceSqrt)
        {
            moveSpeed = _floatSpeedMax;
        }
        else
        {
            moveSpeed = Mathf.Lerp(_floatSpeedMin, _floatSpeedMax, distanceSqrt / _maxFlotSpeedDistanceSqrt);
        }

        bool hitX = false;
        bool hitY = false;

        Vector3 delta = (targetPos - nowPos).normalized * moveSpeed * Time.deltaTime;

        // Each axis is clamped when this frame's step would pass the target, so that axis snaps
        // onto the target and is marked as reached.
        if (nowPos.x > targetPos.x && nowPos.x + delta.x < targetPos.x)
        {
            delta.x = targetPos.x - nowPos.x;
            hitX = true;
        }
        else if (nowPos.x < targetPos.x && nowPos.x + delta.x > targetPos.x)
        {
            delta.x = targetPos.x - nowPos.x;
            hitX = true;
        }

        if (nowPos.y > targetPos.y && nowPos.y + delta.y < targetPos.y)
        {
            delta.y = targetPos.y - nowPos.y;
            hitY = true;
        }
        else if (nowPos.y < targetPos.y && nowPos.y + delta.y > targetPos.y)
        {
            delta.y = targetPos.y - nowPos.y;
            hitY = true;
        }

        this.CacheTransform.position += delta;

        return hitX && hitY;
    }
}
