/*
 * Picks the Spine skin of this object's SkeletonAnimation from the weapon of the character with
 * m_strID. It falls back to "default" when there is no weapon data or the skeleton has no skin
 * named by WeaponIcon.
 */
using UnityEngine;
using OBRERIX.CW;
using Spine;

public class SetSkillWeapon : MonoBehaviour {

    public string m_strID;

    // Use this for initialization
    void Start () {
        SkeletonAnimation mAnim = GetComponent<SkeletonAnimation>();
        CharacterBaseNode mCharacterNode = PlayerStatus.m_Instance.GetChar(m_strID);
        WeaponDataNode mWeaponData = Game.WeaponData.GetWeaponDataNodeByCharacter(mCharacterNode);
        if(mWeaponData != null)
        {
            if (mAnim.skeleton.Data.FindSkin(mWeaponData.WeaponIcon) == null)
            {
                Debug.LogError("沒有指定的 skin name：" + mWeaponData.WeaponIcon + "，將使用 default skin");
                mAnim.initialSkinName = "default";
            }
            else
            {
                mAnim.initialSkinName = mWeaponData.WeaponIcon;
            }
        }
        else
        {
            mAnim.initialSkinName = "default";
        }
        // Reset rebuilds the skeleton so the new initial skin takes effect.
        mAnim.Reset();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
