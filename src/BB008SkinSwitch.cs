/*
 * On Start, shows skin "B" on the SkeletonAnimation if PlayerStatus's character list holds ID
 * "C003", otherwise skin "A". The chosen name is set both as initialSkinName and on the live
 * skeleton. An unassigned reference is looked up with GetComponent, and nothing happens if none is
 * found.
 */
using OBRERIX.CW;
using UnityEngine;

public class BB008SkinSwitch : MonoBehaviour {
    [SerializeField]
    private SkeletonAnimation _skinAnim = null;

    private void Start() {
        if(_skinAnim == null) {
            _skinAnim = GetComponent<SkeletonAnimation>();
            if(_skinAnim == null) {
                return;
            }
        }

        var t_skinName = "A";
        for(int i = 0; i < PlayerStatus.m_Instance.m_CharList.Count; i++) {
            if(PlayerStatus.m_Instance.m_CharList[i].m_strCharID.Equals("C003")) {
                t_skinName = "B";
                break;
            }
        }

        _skinAnim.initialSkinName = t_skinName;
        _skinAnim.skeleton.SetSkin(t_skinName);
    }
}
