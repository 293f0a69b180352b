/*
 * Abstract base for roles that holds a public hit-point value and a current hit-point value, which
 * only subclasses may set.
 */
using UnityEngine;

/// <summary>
/// 基本角色表現
/// </summary>
public abstract class BaseRoleStatus : CacheGobjTranComponent
{
    /// <summary>
    /// 血量
    /// </summary>
    public int m_iHp = 10000;
    public int m_iNowHp { 
        get 
        { 
            return _nowHp; 
        }
        protected set
        {
            _nowHp = value; 
        } 
    }

    [SerializeField]
    private int _nowHp = 10000;

}
