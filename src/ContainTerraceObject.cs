/*
 * A platform container that rides along with a role's transform. setTarget records the position
 * and rotation offsets and the role's facing at that moment, and FixedUpdate reapplies them every
 * physics step. When the role faces away from that recorded facing, the horizontal offset is
 * mirrored, while rotation follows the role's current facing. On Awake it tags itself as a moving
 * terrace and fetches its BoxCollider2D, and setEnable detaches riding player objects before
 * hiding it.
 */
using System.Diagnostics.Contracts;
using UnityEngine;

/// <summary>
/// 用來裝載平台物件的容器
/// </summary>
public class ContainTerraceObject : CacheGobjTranComponent
{
    BaseRoleControl _targetRole;
    Transform _targetTrans;
    Vector3 _posOffset;
    Vector3 _rotationOffset;
    /// <summary>
    /// 初始化時，目標是否面相右邊
    /// </summary>
    bool _targetIsFaceRightOnInit;

    public BoxCollider2D collider
    {
        get;
        private set;
    }

    /// <summary>
    /// 設定目標
    /// </summary>
    /// <param name="targetTrans"></param>
    public void setTarget(BaseRoleControl targetRole, Transform targetTrans)
    {
        this._targetTrans = targetTrans;
        this._targetRole = targetRole;
        if (targetTrans == null)
            return;
        // targetRole is read whenever targetTrans is non-null, so both must be given together; a
        // null transform clears the target and FixedUpdate then does nothing.
        this._targetIsFaceRightOnInit = targetRole.faceRight;
        // Offsets are world-space differences taken now, so the container must already sit where
        // it should stay relative to the target.
        this._posOffset = this.CacheTransform.position - targetTrans.position;
        this._rotationOffset = this.CacheTransform.rotation.eulerAngles - targetTrans.rotation.eulerAngles;
    }


    #region MonoBehaviour 事件區

    private void Awake()
    {
        this.collider = GetComponent<BoxCollider2D>();
        this.CacheGameObject.tag = GameTagEnum.MoveTerrace.ToString();
        this.CacheGameObject.layer = 13;
    }

    /// <summary>
    /// 設定啟用狀態
    /// </summary>
    /// <param name="enable"></param>
    public void setEnable(bool enable)
    {
        // Children tagged Player or HidePlayer move to the scene root so they stay active;
        // iterating from the last child keeps indexes valid as each reparent removes a child from
        // this transform.
        if (!enable && this.CacheTransform.childCount > 0)
        {
            // 如過停用的話，要把玩家子物件重新放到 Scene 下，以免一起停用
            string playerTag = GameTagEnum.Player.ToString();
            string hidePlayerTag = GameTagEnum.HidePlayer.ToString();
            for (int i = this.CacheTransform.childCount - 1; i >= 0; i--)
            {
                var item = this.CacheTransform.GetChild(i);
                if (item.tag == playerTag || item.tag == hidePlayerTag)
                    item.parent = null;
            }
        }
        this.CacheGameObject.SetActive(enable);
    }

    private void FixedUpdate()
    {
        if (_targetTrans == null || _targetRole == null)
            return;

        // Only x is mirrored: with target x 10 and offset x 2 the container sits at 12 while the
        // facing matches setup and at 8 once it flips; y and z keep their offsets.
        if (this._targetIsFaceRightOnInit != this._targetRole.faceRight)
        {
            // 方向處於相反的情況
            var tagPos = this._targetTrans.position;
            this.CacheTransform.position = new Vector3(
                tagPos.x - this._posOffset.x,
                tagPos.y + this._posOffset.y,
                tagPos.z + this._posOffset.z);
        }
        else
        {
            this.CacheTransform.position = this._targetTrans.position + this._posOffset;
        }

        // Facing right adds the recorded rotation offset directly. Facing left zeroes the y angle
        // and negates z, so a target z of 30 with a zero offset gives -30, tilting the platform
        // the mirrored way.
        if (this._targetRole.faceRight)
        {
            this.CacheTransform.rotation = Quaternion.Euler(this._targetTrans.rotation.eulerAngles + this._rotationOffset);
        }
        else
        {
            var newEuler = this._targetTrans.rotation.eulerAngles + this._rotationOffset;
            newEuler.y = 0;
            newEuler.z *= -1;
            this.CacheTransform.rotation = Quaternion.Euler(newEuler);
        }
    }

    #endregion
}
