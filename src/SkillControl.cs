/*
 * Plays a character's skill preview with an Animator and a Spine skin. Start picks the skin from
 * the character's weapon data, except on the object named "C003", whose weapon is a separate ball
 * driven through BallMove. Play records the move id and effect position, sets the "Atk" bool and
 * hides the child objects. The string-taking methods then spawn effects, notify the UISkill screen
 * or chain to the next animator state, with ShowEnd and FX reading the values Play stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using OBRERIX.CW;

public class SkillControl : MonoBehaviour
{
    private Animator m_Animator = null;
    private SkeletonAnimator m_SkeletonAnimator = null;


    /// <summary>
    /// Seconds before the spawned effect is destroyed; FX replaces it from EffectData, or with 1.5
    /// for flying effects, and resets it after each spawn.
    /// </summary>
    private float m_fSurviveTime = 3.0f;
    /// <summary>
    /// Only the most recently spawned effect is kept, so DestroyEffect removes just that one;
    /// earlier ones still expire on their timers.
    /// </summary>
    private GameObject m_goEffect = null;

    public bool m_bShowAni = false;
    public GameObject m_Weapon = null;
    public List<GameObject> m_HitBoxList = null;

    private int m_iID = 0;
    /// <summary>
    /// Position in, and size of, the current FXS batch; FX reads both to spread flying effects, and
    /// FXN and direct FX calls leave them as the last FXS set them.
    /// </summary>
    private int m_iEffectIndex = 0;
    private int m_iEffectCount = 0;
    private Vector3 m_vecPos = Vector3.zero;

    void Start ()
    {
        m_Animator = GetComponent<Animator>();

        //特效
        m_goEffect = null;

        //皮膚
        m_SkeletonAnimator = GetComponent<SkeletonAnimator>();
        CharacterBaseNode playerChar = PlayerStatus.m_Instance.GetChar(gameObject.name);
        // C003 keeps its current skin; every other character gets its skin from its weapon.
        if (!gameObject.name.Equals("C003"))
        {
            WeaponDataNode weaponData = Game.WeaponData.GetWeaponDataNodeByCharacter(playerChar);
            if (weaponData != null)
            {
                // A weapon icon with no matching skin falls back to "default" with an error log,
                // as does a character without weapon data.
                if (m_SkeletonAnimator.skeleton.Data.FindSkin(weaponData.WeaponIcon) == null)
                {
                    Debug.LogError("沒有指定的 skin name：" + weaponData.WeaponIcon + "，將使用 default skin");
                    m_SkeletonAnimator.initialSkinName = "default";
                }
                else
                {
                    m_SkeletonAnimator.initialSkinName = weaponData.WeaponIcon;
                }
            }
            else
            {
                m_SkeletonAnimator.initialSkinName = "default";
            }

            // Reset reinitializes the skeleton so the chosen initialSkinName is applied.
            m_SkeletonAnimator.Reset();
        }
    }

    public void WeaponVisible()
    {
        m_Weapon.gameObject.SetActive(true);

        if (gameObject.name.Equals("C003"))
        {
            m_Weapon.GetComponentInChildren<BallMove>().Move(true, gameObject, 1);
            m_Weapon.GetComponentInChildren<BallMove>().SetTrailVisible(true);
        }
        else
        {
            m_Weapon.GetComponentInChildren<BallMove>().Move(false, gameObject, 1);
            m_Weapon.GetComponentInChildren<BallMove>().SetTrailVisible(false);
        }
    }

    /// <summary>
    /// Replays the ball's Animation and turns its trail on; nothing happens when there is no
    /// weapon.
    /// </summary>
    void StartBallMove()
    {
        if (m_Weapon != null)
        {
            Animation animation = m_Weapon.GetComponentInChildren<Animation>();
            animation.Play();

            BallMove ballMove = m_Weapon.GetComponentInChildren<BallMove>();
            ballMove.SetFace(false);
            ballMove.SetTrailVisible(true);
        }
    }

    /// <summary>
    /// Turns off the ball's trail and stops its Animation, the reverse of StartBallMove.
    /// </summary>
    void HideBall()
    {
        BallMove ballMove = m_Weapon.GetComponentInChildren<BallMove>();
        ballMove.SetTrailVisible(false);

        Animation animation = m_Weapon.GetComponentInChildren<Animation>();
        animation.Stop();
    }

    private void SetBallAnimation(string strAniName, bool bLoop)
    {
        BallMove ballMove = m_Weapon.GetComponentInChildren<BallMove>();
        ballMove.UISkillSetAnimation(strAniName, bLoop);
    }

    /// <summary>
    /// Rebind clears every animator parameter first, so only the new attack bool is set; for
    /// example iID 3 sets "Atk3".
    /// </summary>
    public void Play(int iID, Vector3 vecPos)
    {
        m_iID = iID;
        m_vecPos = vecPos;
        string strBoolName = "Atk"+iID.ToString();

        m_bShowAni = true;
        if(m_Animator != null)
        {
            m_Animator.Rebind();
            m_Animator.SetBool(strBoolName, true);
        }

        if (gameObject.name.Equals("C003"))
        {
            if(iID == 10 || iID == 12 || iID == 15 || iID == 8)
            {
                //球比較玄幻，這幾招不會有移動特效，因此將其球先隱藏
                HideBall();
            }

            // Moves 2, 3 and 4 start the ball on its first combo animation; ShowEnd then moves it
            // through combo2 to combo4.
            if (iID == 2 || iID == 3 || iID == 4)
            {
                string strAniName = "";
                strAniName = "AP201_combo1";

                if (!strAniName.Equals(string.Empty))
                {
                    SetBallAnimation(strAniName, false);
                }
            }
        }

        // GetComponentsInChildren includes this object itself, so the name check keeps the root
        // active and deactivates every descendant with a different name, including the weapon and
        // any effect already parented here.
        Transform[] allChildren = gameObject.GetComponentsInChildren<Transform>(); //隱藏武器 begin
        if (allChildren.Length>1)
        {
            for (int i=0;i<allChildren.Length;i++)
            {
                if(!(allChildren[i].gameObject.name.Equals(gameObject.name)))
                    allChildren[i].gameObject.SetActive(false);
            }
        } //隱藏武器 end
        
    }

    public void DOWN(string strMsg)
    {
        OBRERIX.CW.UI.UISkill skillUI = Game.UI.Get<OBRERIX.CW.UI.UISkill>();
        skillUI.SkillDown();
    }

    //多特效特效從第一隻朝最後一隻方向，傳進來要兩個特效
    //格式 特效名稱，特效個數，第一隻朝向,最後一隻朝向
    public void FXS(string strMsg)
    {
        // Only the first two fields are read: "name,3" spawns the name three times with indexes 0,
        // 1 and 2; a count of 0 or less spawns nothing, and a missing or non-numeric count throws.
        string[] parameter = strMsg.Split(',');
        m_iEffectIndex = 0;
        m_iEffectCount = int.Parse(parameter[1]);

        for (int i = 0; i < m_iEffectCount; i++)
        {
            m_iEffectIndex = i;
            FX(parameter[0]);
        }

    }

    /// <summary>
    /// Spawns each comma-separated name once, in order, so "a,b" gives a, then b.
    /// </summary>
    public void FXN(string strMsg)
    {
        string[] parameter = strMsg.Split(',');

        for (int i = 0; i < parameter.Length; i++)
            FX(parameter[i]);
    }

    //fly代表特效有飛行效果，有沒有飛行跟它有沒有往左右飛是兩回事
    //方向基本上是靠氣弾的loader，因此可以不用考慮直接飛行一定是往哪邊飛的問題
    //方向角度：
    //右 0
    //左 180
    //右下  -10
    //右上 30
    //左下 190
    //左上 210
    //下 -90
    //上 90
    public void FX(string strMsg)
    {
        int iIndex = strMsg.IndexOf("\n");
        if (iIndex > -1)
        {
            strMsg = strMsg.Substring(0, iIndex);
        }

        // The prefab is loaded from the "Fx" bundle by name plus ".prefab"; a missing one logs and
        // spawns nothing.
        var obj = Game.AssetBundle.Load("Fx",strMsg+".prefab") as GameObject;

        if (obj == null)
        {
            Debug.LogError("抓不到特效");
            return;
        }

        m_goEffect = UnityEngine.Object.Instantiate (obj, Vector3.zero, Quaternion.identity) as GameObject;
        m_goEffect.name = obj.name;

        // The effect starts at this object's origin; toggling active off and on runs the
        // instance's disable and enable callbacks once more.
        m_goEffect.transform.parent = gameObject.transform;
        m_goEffect.transform.localPosition = Vector3.zero;
        m_goEffect.SetActive(false);
        m_goEffect.SetActive(true);

        EffectData ed = m_goEffect.GetComponent<EffectData>();

        float fValue = 0.0f;
        if (ed != null)
        {
            // Effects not marked m_bRemain are detached and stay where they were spawned in world
            // space instead of following this object.
            if (!ed.m_bRemain)
            {
                m_goEffect.transform.parent = null;
            }
            m_fSurviveTime = ed.m_fLifeSpan;
            //往左右方向飛弾

            if (ed.m_bFly)
            {
                // Flying effects are attached again, even when not m_bRemain, and placed at the
                // position Play stored.
                m_goEffect.transform.parent = gameObject.transform;
                m_goEffect.transform.localPosition = m_vecPos;

                //為了用同個子彈發射二發以上效果
                if (ed.m_fMinDir == 0.0f && ed.m_fMaxDir == 0.0f)
                {
                    // A zero range points every copy at angle 0; random mode draws a separate
                    // angle for each copy.
                    fValue = 0.0f;
                }else if (ed.m_bRandom)
                {
                    fValue = UnityEngine.Random.Range(ed.m_fMinDir, ed.m_fMaxDir);
                }
                else if (m_iEffectCount > 2)
                {
                    if (m_iEffectIndex == 0)
                    {
                        fValue = ed.m_fMinDir;
                    }
                    else if (m_iEffectIndex == (m_iEffectCount - 1))
                    {
                        fValue = ed.m_fMaxDir;
                    }
                    else
                    {
                        // Middle copies are evenly spaced: min 0, max 90 and count 4 give a step
                        // of 30, so indexes 1 and 2 get 30 and 60, while the ends take min and
                        // max.
                        float fValue1 = System.Math.Abs(ed.m_fMaxDir - ed.m_fMinDir);
                        float fValue2 = fValue1 / (m_iEffectCount - 1);
                        fValue = ed.m_fMinDir + (fValue2 * m_iEffectIndex);
                    }
                }
                else if (m_iEffectCount == 2)
                {
                    // Two copies take the two ends; a count of 0 or 1 with a nonzero, non-random
                    // range leaves the angle 0.
                    if (m_iEffectIndex == 0)
                    {
                        fValue = ed.m_fMinDir;
                    }
                    else if (m_iEffectIndex == 1)
                    {
                        fValue = ed.m_fMaxDir;
                    }
                }
            }
            //不是往左右方向飛弾
            if (!ed.m_bFly)
            {
                // Non-flying effects, and effects without EffectData below, are turned half a turn
                // about Y.
                m_goEffect.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                //因為方向主要是跟C002轉向有關係，因此C002大絕時，方向會不對,因此加此判斷
                //例如往左轉30度是210度，但是C002會右轉如果沒有這邊操作，那出來就會是-30度
                //參考技能為'C002一鼓作氣斬'
                m_goEffect.transform.localRotation = Quaternion.Euler(0,0, fValue);
            }

        }
        else
        {
            m_goEffect.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        //攻擊特效聲音關閉
        if (PlayerStatus.m_Instance.m_iSoundStatus == 1)
        {
            // Sound status 1 mutes the effect by disabling every AudioSource in it.
            AudioSource[] ad = m_goEffect.GetComponentsInChildren<AudioSource>();

            for (int i = 0; i < ad.Length; i++)
            {
                ad[i].enabled = false;
            }
        }

        //特效全部設定到UI層
        Renderer r = m_goEffect.GetComponent<Renderer>();
        if (r != null)
        {
            // The root and, through the loop below, every child with a Renderer draw in the "UI"
            // sorting layer at order 4, and every part is put on the "Player" layer.
            r.sortingLayerName = "UI";
            r.sortingOrder = 4;
        }

        Transform[] allChildren = m_goEffect.GetComponentsInChildren<Transform>();
        for (int i = 0; i < allChildren.Length; i++)
        {
            allChildren[i].gameObject.layer = LayerMask.NameToLayer("Player");

            Renderer r2 = allChildren[i].GetComponent<Renderer>();
            if (r2 != null)
            {
                r2.sortingLayerName = "UI";
                r2.sortingOrder = 4;
            }
        }
        //每款子彈速率都不一樣因此要各別再去做調整
        if (ed != null && ed.m_bFly)
        {
            // Flying effects always live 1.5 s, overriding the m_fLifeSpan read above.
            m_fSurviveTime = 1.5f;
        }

        Destroy (m_goEffect, m_fSurviveTime);
        // Without EffectData, the life span is whatever was left here: 3 s, including before any
        // call.
        m_fSurviveTime = 3.0f;
        obj = null;
    }

    public void DestroyEffect()
    {
        GameObject.Destroy(m_goEffect);
    }

    public void CTO(string strName)
    {

    }

    public void AUD(string strName)
    {

    }

    public void EVN()
    {
        OBRERIX.CW.UI.UISkill skillUI = Game.UI.Get<OBRERIX.CW.UI.UISkill>();
        skillUI.BigSkillDown();
    }

    /// <summary>
    /// Looks the bone up on the Spine skeleton by name; returns null when it is missing.
    /// </summary>
    public Spine.Bone FindBone(string strBoneName)
    {
        Spine.Bone bone = m_SkeletonAnimator.skeleton.FindBone(strBoneName);
        return bone;
    }

    void Update()
    {
        // When the animator's idle bool is on during a show, Rebind clears all parameters and idle
        // alone is set again, ending the show.
        if(m_bShowAni && m_Animator.GetBool("idle"))
        {
            m_Animator.Rebind();
            m_bShowAni = false;
            m_Animator.SetBool("idle", true);
        }
    }

    /// <summary>
    /// "idle" rebinds, ends the show and, for C003, restarts the ball; any other name chooses
    /// C003's next ball combo animation. The named bool is set in every case, so m_iID 13 with
    /// "Combo3" plays "AP212_combojp2" and sets Combo3.
    /// </summary>
    public void ShowEnd(string strNextEvent)
    {
        if (strNextEvent.Equals("idle"))
        {
            if (m_Animator != null)
                m_Animator.Rebind();

            m_bShowAni = false;

            //攻擊招式結束後有個連續技振動
            if (gameObject.name.Equals("C003"))
            {
                StartBallMove();
            }
        }
        else
        {
            if (gameObject.name.Equals("C003"))
            {
                // Names other than Combo2 to Combo4, or moves outside the two groups, leave the
                // name empty so the ball animation is not changed.
                string strAniName = "";
                if (m_iID == 2 || m_iID == 3 || m_iID == 4)
                {
                    if (strNextEvent.Equals("Combo2"))
                    {
                        strAniName = "AP202_combo2";
                    }else if (strNextEvent.Equals("Combo3"))
                    {
                        strAniName = "AP203_combo3";
                    }else if (strNextEvent.Equals("Combo4"))
                    {
                        strAniName = "AP204_combo4";
                    }
                }
                else if (m_iID == 13 || m_iID == 14)
                {
                    if (strNextEvent.Equals("Combo2"))
                    {
                        strAniName = "AP211_combojp1";
                    }
                    else if (strNextEvent.Equals("Combo3"))
                    {
                        strAniName = "AP212_combojp2";
                    }
                    else if (strNextEvent.Equals("Combo4"))
                    {
                        strAniName = "AP213_combojp3";
                    }
                }

                if (!strAniName.Equals(string.Empty))
                {
                    SetBallAnimation(strAniName, false);
                }
            }
            
        }

        if (m_Animator != null)
        {
            m_Animator.SetBool(strNextEvent, true);
        } 
        
    }
}
