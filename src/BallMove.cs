/*
 * Drives a Spine-animated ball that follows a player transform and spawns effects from animation
 * events. Move binds the ball to a player, snaps the parent to that player, sets the skin for C003
 * and starts the legacy clip; after that, FixedUpdate eases the parent toward the player.
 * SetAnimation and UISkillSetAnimation play a Spine track, stop the follow by disabling the
 * component, and subscribe HandleEvent, which spawns effect prefabs from FX and FXN events. Their
 * completion handlers unsubscribe again, and HandleComplete also restores the trail layers. Most
 * of these methods read m_Player, so Move must run before them. Update pauses and resumes the
 * legacy clip as GameGlobal.m_bNotMove changes.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class BallMove : MonoBehaviour {

    public float m_xMargin = 1f;        // Distance in the x axis the player can move before the camera follows.
    public float m_yMargin = 1f;        // Distance in the y axis the player can move before the camera follows.
    public float m_xSmooth = 8f;        // How smoothly the camera catches up with it's target movement in the x axis.
    public float m_ySmooth = 8f;        // How smoothly the camera catches up with it's target movement in the y axis.

    /// <summary>
    /// Lifetime in seconds passed to Destroy for each spawned effect. An effect carrying EffectData
    /// overwrites it, and that value then carries over to later effects that have no EffectData.
    /// </summary>
    private float m_fSurviveTime = 3;
    private Transform m_Player;          // Reference to the player's transform.
    /// <summary>
    /// The parent is the transform that follows the player; the ball itself is reset to the
    /// parent's origin by the animation setters.
    /// </summary>
    private Transform m_Parent;
    /// <summary>
    /// Mount points for spawned effects: for C003 every effect goes under the first one, and for
    /// other players the last character of the effect name picks one of the four.
    /// </summary>
    public GameObject m_goEffectPoint;
    public GameObject m_goEffectPoint2;
    public GameObject m_goEffectPoint3;
    public GameObject m_goEffectPoint4;
    /// <summary>
    /// Set only by Move; FixedUpdate follows the player only while this is true.
    /// </summary>
    private bool m_bMove = false;
    private Animation m_Animation;

    private bool m_bPlayerMove = false;         // Whether the player's anination is play
    private SkeletonAnimation m_SkeletonAnimation;

    private bool m_bSkill = false;               // Whether the player is using the skill
    private bool m_bClose = false;               // 是否接近玩家，是的話調整誌向方向
    private bool m_bVisible = false;               // 決定拖拉效果是否要隱藏

    void Awake() {
        // Setting up the reference.
        m_Parent = transform.parent;
        m_Animation = GetComponent<Animation>();
        // Stopped on wake so the legacy clip starts only when Move is called with bMove true.
        m_Animation.Stop();
        m_SkeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Binds the ball to player go. With bMove true it snaps the parent onto the player, reskins
    /// the ball for C003 and plays the legacy clip. An iType of 1 marks skill use, which
    /// ChangeSortingOrder reads to leave the sorting layer of a C003 trail unchanged.
    /// </summary>
    public void Move( bool bMove, GameObject go , int iType) {
        m_Player = go.transform;
        if (bMove) {
            // Snapping the parent onto the player first means the FixedUpdate easing starts with
            // no gap.
            gameObject.transform.parent.localPosition = m_Player.transform.localPosition;

            if (go.name.Equals("C003"))
            {
                CharacterBaseNode characterBaseNode = PlayerStatus.m_Instance.GetChar(go.name);
                WeaponDataNode weaponDataNode = Game.WeaponData.GetWeaponDataNodeByCharacter(characterBaseNode);
                if (weaponDataNode != null)
                {
                    // A weapon icon with no matching skin in the skeleton data logs an error and
                    // falls back to the default skin instead of failing.
                    if (m_SkeletonAnimation.skeleton.Data.FindSkin(weaponDataNode.WeaponIcon) == null)
                    {
                        Debug.LogError("沒有指定的 skin name：" + weaponDataNode.WeaponIcon + "，將使用 default skin");
                        m_SkeletonAnimation.initialSkinName = "default";
                    }
                    else
                        m_SkeletonAnimation.initialSkinName = weaponDataNode.WeaponIcon;
                }
                else
                    m_SkeletonAnimation.initialSkinName = "default";

                // initialSkinName takes effect when the skeleton is rebuilt, so Reset follows the
                // skin choice.
                m_SkeletonAnimation.Reset();
            }
            m_Animation.Play();
        }
        

        m_bMove = bMove;
        if (iType == 1)
            m_bSkill = true;
        else
            m_bSkill = false;
    }

    /// <summary>
    /// Works like SetAnimation but subscribes SkillHandleComplete, which only unsubscribes, so
    /// trails are not returned to the Character layer on completion. It sets only the trail's
    /// sorting order to 4 and leaves the trail's layer and visibility unchanged.
    /// </summary>
    public void UISkillSetAnimation(string strAniName, bool bLooop)
    {
        Animation ani = GetComponent<Animation>();
        if (ani != null)
            ani.Stop();

        if (m_SkeletonAnimation != null)
        {
            m_SkeletonAnimation.state.SetAnimation(0, strAniName, bLooop);

            // Handlers from any earlier call are removed first, so each is subscribed once.
            m_SkeletonAnimation.state.Event -= HandleEvent;
            m_SkeletonAnimation.state.Complete -= HandleComplete;
            m_SkeletonAnimation.state.Complete -= SkillHandleComplete;
            m_SkeletonAnimation.state.Event += HandleEvent;
            m_SkeletonAnimation.state.Complete += SkillHandleComplete;
        }
        
        Xft.XWeaponTrail xXWeaponTrail = gameObject.GetComponentInChildren<Xft.XWeaponTrail>();
        if (xXWeaponTrail != null)
        {
            xXWeaponTrail.goEffect.GetComponent<MeshRenderer>().sortingOrder = 4;
        }

        // Disabling the component stops Update and FixedUpdate, so the ball stops following the
        // player while this animation is shown; SetFace(false) turns it back on.
        this.enabled = false;
        SetFace(true);
        gameObject.transform.localPosition = Vector3.zero;
        // The scale is assigned rather than multiplied, so repeated calls do not compound it.
        gameObject.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
    }

    /// <summary>
    /// 設定動畫(User Control Player
    /// </summary>
    /// <param name="strAniName">Animation名稱</param>
    /// <param name="bLooop">是否Loop</param>
    public void SetAnimation(string strAniName, bool bLooop)
    {
        Animation ani = GetComponent<Animation>();
        if (ani != null)
        { ani.Stop(); }

        if(m_SkeletonAnimation != null)
        {
            // Track 0 replaces whatever animation was playing on that track.
            m_SkeletonAnimation.state.SetAnimation(0 , strAniName , bLooop);

            // Removing both completion handlers before adding one leaves one subscription per
            // handler, even after an earlier UISkillSetAnimation call, because removing a handler
            // that is not subscribed does nothing.
            m_SkeletonAnimation.state.Event -= HandleEvent;
            m_SkeletonAnimation.state.Complete -= HandleComplete;
            m_SkeletonAnimation.state.Complete -= SkillHandleComplete;
            m_SkeletonAnimation.state.Event += HandleEvent;
            m_SkeletonAnimation.state.Complete += HandleComplete;
            
            // Relies on m_Player having been set by Move. C003 uses a single trail, while other
            // players may have several; all of them are moved to the Foreground layer and shown.
            if (m_Player.name.Equals("C003"))
            {
                Xft.XWeaponTrail xXWeaponTrail = gameObject.GetComponentInChildren<Xft.XWeaponTrail>();
                if (xXWeaponTrail != null)
                {
                    xXWeaponTrail.goEffect.GetComponent<MeshRenderer>().sortingLayerName = "Foreground";
                    xXWeaponTrail.goEffect.GetComponent<MeshRenderer>().sortingOrder = 0;
                }
            }
            else
            {
                Xft.XWeaponTrail[] xXWeaponTrailGroup = gameObject.GetComponentsInChildren<Xft.XWeaponTrail>();
                for (int i = 0; i < xXWeaponTrailGroup.Length; ++i )
                {
                    if (xXWeaponTrailGroup[i] != null)
                    {
                        xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().sortingLayerName = "Foreground";
                        xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().sortingOrder = 0;
                        xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().enabled = true;
                    }
                }

            }
        }
        this.enabled = false;
        SetFace(true);
        gameObject.transform.localPosition = Vector3.zero;

        gameObject.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
    }

    /// <summary>
    /// Spine event names route effect spawns: FX carries one effect name and FXN carries a
    /// comma-separated list, both in the event's String.
    /// </summary>
    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name.Equals("FX"))
            FX(e.String);
        else if (e.Data.Name.Equals("FXN"))
            FXN(e.String);
    }
    
    /// <summary>
    /// 指定特效
    /// </summary>
    /// <param name="strMsg">特效名稱(多個特效用「,」來區分</param>
    public void FXN(string strMsg)
    {
        //解析特效
        string[] effectName = strMsg.Split((",").ToCharArray());
        // For a non-C003 player, "Hit1,Spark3" spawns Hit1 under mount point 1 and Spark3 under
        // mount point 3.
        for(int i = 0; i < effectName.Length; ++i)
        {
            FX(effectName[i]);
        }
    }

    private void FX(string strMsg)
    {
        GameObject fxObject = null;
        //反斜線過濾
        int j = -1;
        // Everything from the first newline onward is dropped, so only the first line names the
        // prefab.
        j = strMsg.IndexOf("\n");
        if(j > -1)
            strMsg = strMsg.Substring(0, j);

        // Prefabs are loaded from the Fx bundle as the name plus .prefab; a missing prefab is
        // logged and nothing is spawned.
        GameObject go = Game.AssetBundle.Load("Fx", strMsg + ".prefab") as GameObject;
        if (go == null)
        {
            Debug.LogError("抓不到特效");
            return;
        }

        //創造特效
        fxObject = Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
        fxObject.name = go.name;

        if (m_Player.name.Equals("C003"))
        {
            fxObject.transform.parent = m_goEffectPoint.transform;
        }
        else
        {
            //判斷特效出現位置
            fxObject.transform.parent = gameObject.transform;
            // The final character of the name picks the mount point; any other character leaves
            // the effect under the ball itself.
            string strType = strMsg.Substring(strMsg.Length - 1, 1);
            if (strType.Equals("1"))
            {
                fxObject.transform.parent = m_goEffectPoint.transform;
            }
            else if (strType.Equals("2"))
            {
                fxObject.transform.parent = m_goEffectPoint2.transform;
            }
            else if (strType.Equals("3"))
            {
                fxObject.transform.parent = m_goEffectPoint3.transform;
            }
            else if (strType.Equals("4"))
            {
                fxObject.transform.parent = m_goEffectPoint4.transform;
            }
        }
        fxObject.transform.localPosition = Vector3.zero;

        //特效重置
        fxObject.SetActive(false);
        fxObject.SetActive(true);

        EffectData efData;
        efData = fxObject.GetComponent<EffectData>();
        if (efData != null)
        {
            // Effects not marked to remain are detached so they stay where they spawned instead of
            // following the mount point; the localRotation set next then acts as a world rotation.
            if (!efData.m_bRemain)
                fxObject.transform.parent = null;
            m_fSurviveTime = efData.m_fLifeSpan;
                fxObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        else
        {
            fxObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        //特效層級
        Renderer re = fxObject.GetComponent<Renderer>();
        if (re != null)
        {
            re.sortingLayerName = "UI";
            re.sortingOrder = 4;
        }
        
        //設定該物件底下的所有物件
        Transform[] ts = fxObject.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes the root, so the root is also moved to the Player layer
        // and its renderer is set a second time.
        for ( int i = 0 ; i < ts.Length ; i++ )
        {
            ts[i].gameObject.layer = LayerMask.NameToLayer("Player");
            Renderer _Renderer = ts[i].GetComponent<Renderer>();
            if (_Renderer != null)
            {
                _Renderer.sortingLayerName = "UI";
                _Renderer.sortingOrder = 4;
            }
        }

        //音效管理
        if (PlayerStatus.m_Instance.m_iSoundStatus == 1)
        {
            // A sound status of 1 disables every audio source in the effect; other values leave
            // them as they are.
            AudioSource[] audioSources = fxObject.GetComponentsInChildren<AudioSource>();
            for (int i = 0; i < audioSources.Length; ++i)
            {
                audioSources[i].enabled = false;
            }
        }
        //timer跳脫
        Destroy(fxObject, m_fSurviveTime);
    }

    /// <summary>
    /// Runs when a SetAnimation track completes, which for a looping track is the end of its first
    /// loop. It unsubscribes both handlers, so no further effects spawn until the next
    /// SetAnimation, and returns trails to the Character layer. For non-C003 players, only trails
    /// whose effect is named swoosh stay visible.
    /// </summary>
    void HandleComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        m_SkeletonAnimation.state.Event -= HandleEvent;
        m_SkeletonAnimation.state.Complete -= HandleComplete;

        if (m_Player.name.Equals("C003"))
        {
            Xft.XWeaponTrail xXWeaponTrail = gameObject.GetComponentInChildren<Xft.XWeaponTrail>();
            if (xXWeaponTrail != null)
            {
                xXWeaponTrail.goEffect.GetComponent<MeshRenderer>().sortingLayerName = "Character";
            }
        }
        else
        {
            Xft.XWeaponTrail[] xXWeaponTrailGroup = gameObject.GetComponentsInChildren<Xft.XWeaponTrail>();
            for (int i = 0; i < xXWeaponTrailGroup.Length; ++i)
            {
                if (xXWeaponTrailGroup[i] != null)
                {
                    xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().sortingLayerName = "Character";
                    if (!xXWeaponTrailGroup[i].goEffect.name.Equals("swoosh"))
                    {
                        xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().enabled = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Handles completion of a UISkillSetAnimation track by unsubscribing only, leaving trail
    /// layers and visibility as they were.
    /// </summary>
    void SkillHandleComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        m_SkeletonAnimation.state.Event -= HandleEvent;
        m_SkeletonAnimation.state.Complete -= SkillHandleComplete;
    }

    /// <summary>
    /// Hiding turns off every trail and the ball's own renderer. Showing turns on the ball and, for
    /// non-C003 players, only the swoosh trail.
    /// </summary>
    public void SetTrailVisible(bool bVisible)
    {
        if (m_Player.name.Equals("C003"))
        {
            Xft.XWeaponTrail xXWeaponTrail = gameObject.GetComponentInChildren<Xft.XWeaponTrail>();
            if (xXWeaponTrail != null && xXWeaponTrail.goEffect != null)
            {
                xXWeaponTrail.goEffect.GetComponent<MeshRenderer>().enabled = bVisible;
            }
        }
        else
        {
            Xft.XWeaponTrail[] xXWeaponTrailGroup = gameObject.GetComponentsInChildren<Xft.XWeaponTrail>();
            for (int i = 0; i < xXWeaponTrailGroup.Length; ++i)
            {
                if (xXWeaponTrailGroup[i] == null || xXWeaponTrailGroup[i].goEffect == null)
                {
                    continue;
                }

                if (!bVisible)
                {
                    xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().enabled = bVisible;
                }
                else
                {
                    if (xXWeaponTrailGroup[i].goEffect.name.Equals("swoosh"))
                    {
                        xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().enabled = true;
                    }
                    else
                    {
                        xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().enabled = false;
                    }
                }
            }
        }

        gameObject.GetComponent<MeshRenderer>().enabled = bVisible;
    }

    /// <summary>
    /// With true, flips the skeleton on X to match GameGlobal.m_bFace. With false, it unflips the
    /// skeleton and re-enables the component, so following resumes after the animation setters
    /// disabled it.
    /// </summary>
    public void SetFace(bool bFace)
    {
        // The lookup is repeated here so the method still works if it is called before Awake has
        // cached the component, for example on an object not yet activated.
        if (m_SkeletonAnimation == null)
        {
            m_SkeletonAnimation = GetComponent<SkeletonAnimation>();
        }

        if (m_SkeletonAnimation == null)
        {
            Debug.LogError("球抓不到spine的控制物件");
            return;
        }

        // A missing skeleton logs and returns early; when bFace is false, this also leaves the
        // component disabled.
        if (m_SkeletonAnimation.skeleton == null)
        {
            Debug.LogError("沒有動作");
            return;
        }

        if(bFace)
        {
            if (GameGlobal.m_bFace)
            {
                m_SkeletonAnimation.skeleton.FlipX = true;
            }
            else
            {
                m_SkeletonAnimation.skeleton.FlipX = false;
            }
        }
        else
        {
            m_SkeletonAnimation.skeleton.FlipX = false;
            this.enabled = true;
        }
    }
    /// <summary>
    /// True while the follower is more than 0.5 units from the player on x. For example, a parent
    /// at 2.0 and a player at 2.6 differ by 0.6, which gives true.
    /// </summary>
    private bool CheckXMargin()
    {
        return Mathf.Abs(m_Parent.localPosition.x - m_Player.localPosition.x) > 0.5f;
    }

    private bool CheckYMargin()
    {
        return Mathf.Abs(m_Parent.localPosition.y - m_Player.localPosition.y) > 0f;
    }


    /// <summary>
    /// While the ball trails the player by more than 0.5 on x, the skeleton and trails are forced
    /// to order 9; once within range, they take iOrder. The C003 trail is moved to the Character
    /// layer only outside skill mode, while other players' trails are always moved there.
    /// </summary>
    public void ChangeSortingOrder(int iOrder)
    {
        if (m_SkeletonAnimation != null)
        {
            if(CheckXMargin())
            {
                m_SkeletonAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = 9;
            }
            else
            {
                m_SkeletonAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = iOrder;
            }

            if (m_Player.name.Equals("C003"))
            {
                Xft.XWeaponTrail xXWeaponTrail = gameObject.GetComponentInChildren<Xft.XWeaponTrail>();
                if (xXWeaponTrail != null)
                {
                    if (m_bSkill == false)
                    {
                        xXWeaponTrail.goEffect.GetComponent<MeshRenderer>().sortingLayerName = "Character";
                    }
                    if (CheckXMargin())
                    {
                        xXWeaponTrail.goEffect.GetComponent<MeshRenderer>().sortingOrder = 9;
                    }
                    else
                        xXWeaponTrail.goEffect.GetComponent<MeshRenderer>().sortingOrder = iOrder;
                }
            }
            else
            {
                Xft.XWeaponTrail[] xXWeaponTrailGroup = gameObject.GetComponentsInChildren<Xft.XWeaponTrail>();
                for (int i = 0; i < xXWeaponTrailGroup.Length; ++i)
                {
                    if (xXWeaponTrailGroup[i] != null)
                    {
                        xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().sortingLayerName = "Character";
                        if (CheckXMargin())
                        {
                            xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().sortingOrder = 9;
                        }
                        else
                            xXWeaponTrailGroup[i].goEffect.GetComponent<MeshRenderer>().sortingOrder = iOrder;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Acts on changes of GameGlobal.m_bNotMove: m_bPlayerMove remembers the last state, so clip
    /// speeds are written only when that flag flips. The clip chosen depends on the player's name
    /// and, for C003, on whether cFormSkill is the open UI.
    /// </summary>
    void Update() {
        //當玩家的動作停止時
        if(GameGlobal.m_bNotMove)
        {
            //讓玩家的動作開始
            if (m_bPlayerMove == false)
            {
                m_bPlayerMove = true;

                if (m_Player != null)
                {
                    //加入特殊動作
                    if (m_Player.name.Equals("C003"))
                    {
                        if (PlayerStatus.m_Instance.m_strOpenUIName.Equals("cFormSkill"))
                            m_Animation["SkillBallAnimation"].speed = 1;
                        else
                            m_Animation["BallAnimation"].speed = 1;
                    }
                    else if (m_Player.name.Equals("SC003"))
                    {
                        m_Animation["Ball2Animation"].speed = 1;
                    }
                }
            }
        }
        //當玩家的動作開始時
        else
        {
            //讓玩家的動作停止
            if(m_bPlayerMove == true)
            {
                m_bPlayerMove = false;

                if (m_Player != null)
                {
                    //加入特殊動作
                    if (m_Player.name.Equals("C003"))
                    {
                        if (PlayerStatus.m_Instance.m_strOpenUIName.Equals("cFormSkill"))
                            m_Animation["SkillBallAnimation"].speed = 0;
                        else
                            m_Animation["BallAnimation"].speed = 0;
                    }
                    else if (m_Player.name.Equals("SC003"))
                    {
                        m_Animation["Ball2Animation"].speed = 0;
                    }
                }
            }
        }
	}

    /// <summary>
    /// Each step moves the parent by the fraction m_xSmooth times deltaTime of the remaining gap,
    /// keeping z. For example, a factor of 8 with a 0.02 s step moves 16%, so a gap of 5 units
    /// shrinks to 4.2. Lerp clamps factors above 1, which snaps the parent onto the player.
    /// </summary>
    void FixedUpdate() {
        if(m_bMove) {
            //設定x,y的position of the player
            float x = m_Parent.localPosition.x;
            float y = m_Parent.localPosition.y;

            x = Mathf.Lerp(m_Parent.localPosition.x, m_Player.localPosition.x, m_xSmooth * Time.deltaTime);
            y = Mathf.Lerp(m_Parent.localPosition.y, m_Player.localPosition.y, m_ySmooth * Time.deltaTime);

            m_Parent.localPosition = new UnityEngine.Vector3(x, y, m_Parent.localPosition.z);
        }
    }
}
