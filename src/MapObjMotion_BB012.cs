/*
 * Boss-specific motion that walks the boss forward, drags the fighting area along with it and
 * fires skills on a timer. Init raises a keyed AI value, hides the boss's edge marker and waits
 * for one of two monster IDs to start up, so that it can copy the boss's current HP onto that
 * monster. Enabling creates or reuses a frictionless blocking wall, moves both the fighting walls
 * and the scene walls to layer 19 and arms the skill timer. Each fixed update then repositions the
 * walls and camera limits around the boss and sets its velocity.
 */
using System.Text;
using UnityEngine;

public class MapObjMotion_BB012 : BaseMapObjMotion<BaseAIData>
{
    const string _SetValKey = "Boss 修蛇專用動作需求";

    const float _UseSkillSpaceSec = 3f;
    float _nextUseSkillTime = 0;
    int _useSkillCount = 0;

    Vector2 _runVelocity;
    Transform _blockHeroWall;

    PlayAnimParam _walkAnim = new PlayAnimParam(AnimNameEnum.AP002_walk, null, null) { loop = true };

    public override string desc
    {
        get
        {
            return "Boss 修蛇專用動作";
        }
    }

    protected override bool _onInited()
    {
        monsterControl.aiControl.forceToInSideEnableVal.setData(_SetValKey, 2, false);
        monsterControl.hideOutsideCameraTag = true;
        OBRERIX.CW.MonsterStatus.OnMonsterStartup += MonsterStatus_OnMonsterStartup;
        return base._onInited();
    }

    void MonsterStatus_OnMonsterStartup(OBRERIX.CW.MonsterStatus obj)
    {
        if (obj.row.ID != 1322398 && obj.row.ID != 322398) return;
        // The handler removes itself after the first matching monster, so HP is copied only once.
        OBRERIX.CW.MonsterStatus.OnMonsterStartup -= MonsterStatus_OnMonsterStartup;
        if (roleControl == null) return;
        obj.SetHp(roleControl.status.m_iNowHp, false, false, false);
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log)
    {
        // 出場
        if (roleControl.passiveMotionIsBorningMotion)
        {
            return AddBreakLog(log, this, true, "出場中");
        }

        // 趴下 或 起身狀態
        if (monsterControl.isGetUping)
        {
            return AddBreakLog(log, this, true, "起身狀態中");
        }

        // 被攻擊中
        if (roleControl.isHurting)
        {
            return AddBreakLog(log, this, true, "受擊狀態中");
        }

        return false;
    }

    protected override void _onEnable()
    {
        if (_blockHeroWall == null)
        {
            var go = GameObject.Find("BlockHeroWall");
            if (go == null) { go = new GameObject("BlockHeroWall"); }

            var bx = go.AddComponent<BoxCollider2D>();
            bx.size = new Vector2(2f, 100f);

            bx.sharedMaterial = new PhysicsMaterial2D()
            {
                friction = 0,
            };
            _blockHeroWall = go.transform;
        }
        _blockHeroWall.gameObject.SetActive(true);

        // The first two fighting walls are the same ones _onFixedUpdate moves as the left and
        // right walls.
        var list = MapUtility.GetFightingWalls(true);
        list[0].wallGo.layer = 19;
        list[1].wallGo.layer = 19;

        // 場景牆壁也改變圖層
        GameObject[] sceneWalls = MapUtility.GetSceneWalls(null, false);
        if (sceneWalls != null)
        {
            sceneWalls[0].layer = 19;
            sceneWalls[1].layer = 19;
        }

        _runVelocity = new Vector2(roleControl.runVelocity, 0f);
        // The first skill is due 3 seconds after enabling. Before _onEnable runs, the timer stays
        // at 0, so the skill check below never fires.
        _nextUseSkillTime = Time.time + _UseSkillSpaceSec;

        base._onEnable();
    }

    protected override void _onDisable()
    {
        if (_blockHeroWall != null)
        {
            _blockHeroWall.gameObject.SetActive(false);
        }
        base._onDisable();
    }

    protected override void _onFixedUpdate(bool justEnable)
    {
        // 走路動作
        if (!roleControl.executingSkill)
        {
            roleControl.animCtrl.playAnimation(_walkAnim);
        }

        // 移動左牆壁位置
        Vector3 wallPos = roleControl.CacheTransform.position;
        wallPos.x += 6f;
        Vector3 blockPos = wallPos;

        MapUtility.GetFightingWalls(true)[0].wallTrans.position = wallPos;
        GameCameraFollow.Inst.minXOnFighting = wallPos.x;

        // 移動右牆壁位置
        wallPos.x += GameCameraFollow.Inst.takeWidth;
        MapUtility.GetFightingWalls(true)[1].wallTrans.position = wallPos;
        GameCameraFollow.Inst.maxXOnFighting = wallPos.x;

        // 移動阻擋角色的牆壁
        blockPos.x += 19f;
        _blockHeroWall.position = blockPos;

        // 移動
        _runVelocity.x = roleControl.runVelocity;
        roleControl.velocity = _runVelocity;

        // 技能
        if (_nextUseSkillTime > 0 && Time.time >= _nextUseSkillTime)
        {
            // Pushes the next try 5 seconds out. onSkillEnd replaces this with the end time plus
            // 3, and a missing skill resets it to now plus 3.
            _nextUseSkillTime = Time.time + _UseSkillSpaceSec + 2f;
            _useSkillCount++;

            BaseBattleSkillData skillData = null;

            // Every third use takes skill slot 1 and the rest take slot 0: counts 1 and 2 use slot
            // 0, and count 3 uses slot 1.
            if (_useSkillCount % 3 == 0)
            {
                skillData = roleControl.getSkillData(1, true);
            }
            else
            {
                skillData = roleControl.getSkillData(0, true);
            }

            if (skillData == null)
            {
                _nextUseSkillTime = Time.time + _UseSkillSpaceSec;
                Debug.LogError("沒有修蛇對應技能！");
            }
            else
            {
                skillData.ExecuteSkill(onSkillEnd);
            }
        }

        base._onFixedUpdate(justEnable);
    }

    void onSkillEnd(BaseBattleSkillData skill)
    {
        _nextUseSkillTime = Time.time + _UseSkillSpaceSec;
    }
}
