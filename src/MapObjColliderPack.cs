/*
 * Checks one SkillColliderData and bundles the components it refers to. The private constructor
 * makes CreateData the only way to build one. It returns null, after logging an error, whenever a
 * required collider, HitCollider, check area or bullet prefab is missing. The flag properties read
 * straight through to colliderData.
 */
using UnityEngine;


/// <summary>
/// 該角色每一個「碰撞攻擊框」物件
/// </summary>
public class MapObjColliderPack
{

    #region - Private Constructors -

    /// <summary>
    /// Private, so instances come only from CreateData with its checks passed.
    /// </summary>
    MapObjColliderPack(){}

    #endregion - Private Constructors -

    #region - Public Prop -

    /// <summary>
    /// 是否為主碰撞框。
    /// </summary>
    public bool isMainCollider {
        get
        {
            return colliderData.isMainData;
        }
    }

    /// <summary>
    /// [技能時]設定後可在群組怪時判斷此技能是否要在地板時使用。若兩個都為 false，則無法發動此技能。
    /// </summary>
    public bool useAtGround {
        get
        {
            return colliderData.m_bUseAtGround;
        }
    }

    /// <summary>
    /// [技能時]設定後可在群組怪時判斷此技能是否要在空中時使用。若兩個都為 false，則無法發動此技能。
    /// </summary>
    public bool useAtSky {
        get
        {
            return colliderData.m_bUseAtSky;
        }
    }

    /// <summary>
    /// 碰撞範圍資料。
    /// </summary>
    public SkillColliderData colliderData { get; private set; }
    /// <summary>
    /// 此碰撞範圍物件物件。
    /// 敵人不為碰撞者。
    /// </summary>
    public BoxCollider2D    collider { get; private set; }
    /// <summary>
    /// 碰撞資訊。
    /// </summary>
    public HitCollider      hitData { get; private set; }
    /// <summary>
    /// 檢查是否可以點擊使用技能的開關範圍。
    /// </summary>
    public BoxCollider2D      checkHitAreaCollider { get; private set; }

    #endregion - Public Prop -

    #region - Public Methods -

    /// <summary>
    /// Checks run in order, and the first missing piece returns null. logMapObjName is used only in
    /// the error text.
    /// </summary>
    public static MapObjColliderPack CreateData(bool isMonster, SkillColliderData colliderData, string logMapObjName)
    {
        BoxCollider2D  boxCollider2D = null;
        BoxCollider2D  limitedCheckCanAttackArea = null;
        HitCollider    hitData = null;

        // When no hit collider is needed, collider, hitData and checkHitAreaCollider all stay null
        // in the result.
        if (colliderData.needHitCollider)
        {
            if (colliderData.colliderGo == null)
            {
                Debug.LogError("碰撞盒資料需要對應的碰撞範圍！\n角色物件名稱：" + logMapObjName + ", 碰撞盒資料物件：" + colliderData.name, colliderData);
                return null;
            }

            // 取得碰撞盒物件
            boxCollider2D = colliderData.colliderGo.GetComponent<BoxCollider2D>();
            if (boxCollider2D == null)
            {
                Debug.LogError("碰撞盒資料需要" + typeof(BoxCollider2D).Name + "！\n角色物件名稱：" + logMapObjName + ", 碰撞盒對應物件：" + colliderData.colliderGo.name, colliderData.colliderGo);
                return null;
            }

            // The layer is set before the HitCollider check, so it stays changed even if a later
            // check returns null.
            if (isMonster)
            {
                colliderData.colliderGo.layer = 19;
            }

            // 取得碰撞資訊
            hitData = colliderData.colliderGo.GetComponent<HitCollider>();
            if (hitData == null)
            {
                Debug.LogError("碰撞盒資料需要" + typeof(HitCollider).Name + "！\n角色物件名稱：" + logMapObjName + ", 碰撞盒對應物件：" + colliderData.colliderGo.name, colliderData.colliderGo);
                return null;
            }

            // 取得能否執行碰撞攻擊的特別區域範圍
            if (colliderData.needCheckCanHitCollider)
            {
                // This area is read from colliderData's own object, not from colliderGo.
                limitedCheckCanAttackArea = colliderData.GetComponent<BoxCollider2D>();
                if (limitedCheckCanAttackArea == null)
                {
                    Debug.LogError("碰撞盒資料需要\"使用技能前檢查能否擊中的\"範圍！\n角色物件名稱：" + logMapObjName, colliderData);
                    return null;
                }

                // 需把 碰撞攻擊開關範圍 的範圍隱藏起來
                limitedCheckCanAttackArea.enabled = false;
            }
        }


        // 發射火球需要資料
        if (colliderData.m_eSkillType == SkillTypeEnum.ThrowBullet && colliderData.bulletPrefab == null)
        {
            // This check runs whether or not a hit collider is needed, so a ThrowBullet skill with
            // no bulletPrefab always fails.
            Debug.LogError("碰撞盒資料需要 子彈Prefab 物件！\n角色物件名稱：" + logMapObjName, colliderData);
            return null;
        }

        return new MapObjColliderPack()
        {
            colliderData = colliderData,
            collider = boxCollider2D,
            hitData = hitData,
            checkHitAreaCollider = limitedCheckCanAttackArea,
        };
    }

    #endregion - Public Methods -
}
