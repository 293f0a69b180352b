/*
 * Component that stores the tuning of one hit as serialized fields: timing, damage, break, flight
 * and knock-back vectors, effect names, camera shake, slow-motion entries and dive settings.
 * Nothing here reads them; it only exposes the skill id through SkillID.
 */
using UnityEngine;
using OBRERIX.CW;
using System;

/// <summary>
/// 碰撞資料
/// 此類有點複雜。除了玩家有在使用外。怪物和互動物件不再使用
/// </summary>
[ExecuteInEditMode]
public class ColliderData : CacheGobjTranComponent {

	/// <summary>
	/// The field is serialized but hidden in the inspector, so it keeps its saved value without
	/// being editable there.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	string m_strColliderID;

	[SerializeField]
	int m_iSkillID;

	public GameObject colliderGo;

	public BaseBulletControl bulletPrefab = null;

	public float m_fActiveTime;
	public int m_iDamageTime;
	public float m_fDamageAmount;
	public float m_fBreakAmount;
	public int m_iFlightSpeedX;
	public int m_iFlightSpeedY;
	public string m_strHitEffect;
	public Vector2 m_HitFlyOut = new Vector2(30f, 30f);
	public Vector2 m_HitFlyUp = new Vector2(10f, 60f);
	public string m_strWeaponryEffect = string.Empty;

	public float m_fShakeCameraPower = 0.3f;
	public float m_fShakeCameraSec;

	/// <summary>
	/// By default there is one entry built with the arguments 0.2 and 0.
	/// </summary>
	public SlowMotionFxData[] slowMotionFxDatas = new SlowMotionFxData[]{ 
        new SlowMotionFxData(0.2f, 0)
    };

	public int m_iType = 1;

	public float m_fUpHigh = 200000.0f;

	public float m_fFlySpeed = 10f;

	public string m_strAttacker;

	public float m_fDiveDistance;
	public float m_fDiveAngle;
	public float m_fDiveSpeed;
	public bool m_bShakeWithoutHit = false;

	public bool m_bFlyCollider = false;

	public bool m_bHitMonsterDestroy = false;
    
    /// <summary>
    /// Read-only access to the serialized m_iSkillID; no setter exists, so the id only comes from
    /// saved data.
    /// </summary>
    [System.Obsolete("只供玩家角色使用，怪物&互動物件不再使用")]
    public int SkillID {
        get {
            return m_iSkillID;
        }
    }
    



}
