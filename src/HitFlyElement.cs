/*
 * Launches its GameObject with a one-off 2D physics push and stops it at a given height.
 * RunHitFly2D gets or adds a Rigidbody2D, sets its mass, drag and gravity, locks rotation, wakes
 * it and applies the force. It also arms a landing check that Update then polls each frame against
 * the world Y coordinate.
 */
using UnityEngine;

//外部给予的物理效果
public class HitFlyElement : MonoBehaviour
{
    public Rigidbody2D m_Rigidbody2D;
    //是否需要检查碰撞
    public bool m_bCheckLand;
    //需要检查碰撞的Y坐标
    public float m_fCheckLandPosY;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bCheckLand)
        {
            //发生碰撞时停止刚体的作用
            if (transform.position.y <= m_fCheckLandPosY && m_Rigidbody2D != null)
            {
                // Once the object is at or below the check height, the body is put to sleep and
                // the check is disarmed, so this happens only once per RunHitFly2D call.
                m_Rigidbody2D.Sleep();
                m_bCheckLand = false;
            }
        }
    }


    //添加2D施力给自己
    public void RunHitFly2D(Vector2 v2, ForceMode2D forceMode2DType, float fCheckLandPosY, float fMass, float fDrag, float fGravity)
    {
        //获取刚体控制权
        m_Rigidbody2D = gameObject.GetComponent<Rigidbody2D>() ? gameObject.GetComponent<Rigidbody2D>() : gameObject.AddComponent<Rigidbody2D>();
        //将需要用到的组件参数初始化
        m_Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;//限制旋转
        m_Rigidbody2D.mass = fMass;//角色质量
        m_Rigidbody2D.drag = fDrag;//角色运动时的空气阻力大小
        m_Rigidbody2D.angularDrag = 0.05f;//角色旋转空气阻力
        m_Rigidbody2D.gravityScale = fGravity;//角色所受重力大小
        m_fCheckLandPosY = fCheckLandPosY;//设置检查碰撞坐标
        m_bCheckLand = true;
        //重新激活rigidbody的运动
        m_Rigidbody2D.WakeUp();
        //给对象刚体施加力
        m_Rigidbody2D.AddForce(v2, forceMode2DType);
    }
}
