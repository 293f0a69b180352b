using System.Reflection;
using OBRERIX.CW;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Does the engine's part for the battle tests: the objects the hero, monster, camera, map-object
    /// and monster-point prefabs would hold (components, children, tags, layers, serialized fields).
    /// Objects are built inactive and then activated, as an instantiated prefab wakes.
    /// </summary>
    public static class BattleWorld
    {
        public const string HitBox = "CD-1";        // hero hit box object (ColliderData.colliderGo)
        public const float HeroX = 0f;

        /// <summary>Fresh engine, the Config tables, a new game's player (C001) entering stage 11101 as the stage screen's Go does, and the game's battle flags cleared.</summary>
        public static PlayerStatus Begin(int seed)
        {
            TestWorld.Reset();
            TestWorld.LoadConfig();
            Random.InitState(seed);
            GameGlobal.m_bFighting = false;
            GameGlobal.m_bLogingGame = false;
            GameGlobal.m_bBoss = false;
            GameGlobal.m_bLeave = false;
            GameGlobal.m_bWin = false;
            GameGlobal.m_bNotMove = false;
            GameGlobal.m_bUncontrollable = false;
            GameGlobal.m_bInTower = false;
            GameGlobal.m_bPlayerDead = false;
            GameGlobal.m_bKoDown = false;
            GameGlobal.m_bCantHurt = false;
            GameGlobal.m_iCombo = 0;
            GameGlobal.m_iStageIndex = 1;
            GameGlobal.m_iStageID = 11101;
            PlayerStatus player = new GameObject("GameSetting").AddComponent<PlayerStatus>();
            Object.DontDestroyOnLoad(player.gameObject);   // the player's status outlives the stage scenes
            player.SetFirstPlayData();
            player.ClearInStage();
            player.GetPlayStageData(11101);   // entering stage 11101 with full HP
            player.ReSetStageCharData();
            player.SetPlayerStatus();
            GameObject ground = new GameObject("Ground");
            ground.layer = (int)GameLayerEnum.Ground;
            ground.transform.position = new Vector3(0f, -1f, 0f);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(200f, 2f);
            GameObject camera = Inactive("Main Camera", "MainCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<GameCameraFollow>();
            camera.SetActive(true);
            return player;
        }

        /// <summary>
        /// The hero prefab "C001": body, Spine skeleton, animator, the checks HeroControl finds in Awake,
        /// and one skill's ColliderData ("TCD-&lt;skill&gt;", attacker C001) per given skill with its hit box.
        /// </summary>
        public static HeroControl Hero(params int[] skillIds)
        {
            return Body("C001", "Player", skillIds);
        }

        /// <summary>The body of another hero ("C002".., tag Player) or of a hero's illusion ("SC001".., tag HidePlayer), built as Hero builds C001's.</summary>
        public static HeroControl Body(string id, string tag, params int[] skillIds)
        {
            GameObject go = Inactive(id, tag);
            go.layer = (int)GameLayerEnum.Player;
            go.transform.position = new Vector3(HeroX, 0.05f, 0f);
            go.AddComponent<Rigidbody2D>().gravityScale = 3f;
            BoxCollider2D body = go.AddComponent<BoxCollider2D>();
            body.size = new Vector2(1f, 2f);
            body.offset = new Vector2(0f, 1f);
            SkeletonData data = Skeleton("idle", "walk", "run");
            data.Skins.Add(new Skin("W1101"));
            go.AddComponent<SkeletonAnimator>().skeletonDataAsset = SkeletonDataAsset.Create(data);
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            Child(go, "GroundCheck", new Vector3(0f, -0.2f, 0f));
            Child(go, "HeadCheck", new Vector3(0f, 2f, 0f));
            Child(go, "FootCheck", new Vector3(0f, 0f, 0f));
            Child(go, "Shadow", Vector3.zero);
            Child(go, "FX_Defense", Vector3.zero);
            HeroControl hero = go.AddComponent<HeroControl>();
            hero.m_Weapon = Child(go, "Weapon", Vector3.zero);   // the weapon carried beside the body (C003's ball), put away
            hero.m_Weapon.SetActive(false);
            foreach (int skillId in skillIds)
            {
                GameObject box = Child(go, HitBox + skillId, new Vector3(1.5f, 1f, 0f));
                box.layer = go.layer;
                BoxCollider2D hit = box.AddComponent<BoxCollider2D>();
                hit.isTrigger = true;
                hit.size = new Vector2(2f, 2f);
                box.AddComponent<HitCollider>();
                GameObject dataGo = Child(go, "TCD-" + skillId, Vector3.zero);
                ColliderData cd = dataGo.AddComponent<ColliderData>();
                Set(cd, "m_iSkillID", skillId);
                cd.colliderGo = box;
                cd.m_strAttacker = id.Substring(id.Length - 4);
                cd.m_fActiveTime = 0.3f;
                cd.m_iDamageTime = 1;
                cd.m_fDamageAmount = 1f;
                cd.m_iType = 0;
                cd.m_fShakeCameraSec = 0f;
                hero.m_HitBoxList.Add(box);
                hero.m_TestCollData.Add(dataGo);
            }
            go.SetActive(true);
            return hero;
        }

        /// <summary>The hero's animation event "CTO" naming one of its ColliderData objects.</summary>
        public static void Strike(HeroControl hero, int skillId)
        {
            hero.gameObject.SendMessage("CTO", "TCD-" + skillId, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// A monster prefab placed in the scene (tag Monster or Boss, id set): Spine skeleton with the animations
        /// the monster code plays and the skill animation "AP1_1" (0.5 s), the body collider, the
        /// "VolumeCollider" child, and the main SkillColliderData "SD-01" (FixedRange, on ground, reaching 6 units) with its hit box.
        /// Given a hit effect, "AP1_1" keys the hit box ("CTO" event naming "SD-01" at 0.1 s) and the hit shows that effect.
        /// </summary>
        public static NewMonsterControl Monster(int monsterId, float x, bool useAi, string hitEffect = null)
        {
            GameObject go = Inactive("M" + monsterId, OBRERIX.CW.Game.MonsterData.GetMonsterDataNode(monsterId).isBoss ? "Boss" : "Monster");
            go.layer = (int)GameLayerEnum.Npc;
            go.transform.position = new Vector3(x, 0.05f, 0f);
            NewMonsterControl monster = MonsterParts(go, hitEffect);
            Set(monster, "_monsterID", monsterId);
            monster.setCreateAiCtrlWhenStart(useAi);
            go.SetActive(true);
            return monster;
        }

        /// <summary>The parts of a monster prefab (see Monster), added to an inactive object.</summary>
        private static NewMonsterControl MonsterParts(GameObject go, string hitEffect)
        {
            go.AddComponent<Rigidbody2D>().gravityScale = 3f;
            BoxCollider2D body = go.AddComponent<BoxCollider2D>();
            body.size = new Vector2(1f, 1.5f);
            body.offset = new Vector2(0f, 0.75f);
            SkeletonData data = Skeleton(System.Enum.GetNames(typeof(AnimNameEnum)));
            var keys = new ExposedList<Timeline>();
            if (hitEffect != null)
            {
                EventTimeline cto = new EventTimeline(1);
                cto.SetFrame(0, new Spine.Event(0.1f, new EventData("CTO") { String = "SD-01" }));
                keys.Add(cto);
            }
            data.Animations.Add(new Spine.Animation("AP1_1", keys, 0.5f));
            SkeletonAnimation spine = SkeletonAnimation.AddToGameObject(go, SkeletonDataAsset.Create(data));
            spine.loop = true;
            spine.AnimationName = AnimNameEnum.AP101_attidle.ToString();
            GameObject volume = Child(go, "VolumeCollider", Vector3.zero);
            volume.layer = go.layer;
            BoxCollider2D vc = volume.AddComponent<BoxCollider2D>();
            vc.size = new Vector2(1f, 1.5f);
            vc.offset = new Vector2(0f, 0.75f);
            GameObject hitBox = Child(go, "CD-01", new Vector3(1f, 0.75f, 0f));
            hitBox.AddComponent<BoxCollider2D>().isTrigger = true;
            hitBox.AddComponent<HitCollider>();
            GameObject sd = Child(go, "SD-01", new Vector3(1f, 0.75f, 0f));
            sd.AddComponent<BoxCollider2D>().size = new Vector2(12f, 4f);   // where the hero must be for the skill to be used
            SkillColliderData skill = sd.AddComponent<SkillColliderData>();
            skill.isMainData = true;
            skill.m_eSkillType = SkillTypeEnum.FixedRange;
            skill.m_bUseAtGround = true;
            skill.colliderGo = hitBox;
            skill.m_fActiveTime = 0.2f;
            skill.m_iDamageTime = 1;
            skill.m_fDamageAmount = 1f;
            skill.m_strHitEffect = hitEffect;
            return go.AddComponent<NewMonsterControl>();
        }

        /// <summary>
        /// The patch's "Monster" bundle holding the given monsters' prefabs, named as their model ids: each
        /// file stands for a blank prefab, which is given the parts of Monster as the engine's prefab holds them.
        /// </summary>
        public static void MonsterBundle(params int[] monsterIds)
        {
            string dir = System.IO.Path.Combine(EngineLoop.PersistentDataPath, "Monster");
            System.IO.Directory.CreateDirectory(dir);
            foreach (int id in monsterIds)
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(dir, OBRERIX.CW.Game.MonsterData.GetMonsterDataNode(id).m_strModelId + ".prefab"), string.Empty);
            }
            OBRERIX.CW.Game.AssetBundle.AddAssetBundle("monster.pk", WWW.LoadFromCacheOrDownload("file://" + dir, 1).assetBundle);
            foreach (int id in monsterIds)
            {
                GameObject prefab = (GameObject)OBRERIX.CW.Game.AssetBundle.Load("Monster", OBRERIX.CW.Game.MonsterData.GetMonsterDataNode(id).m_strModelId + ".prefab");
                prefab.SetActive(false);   // an asset: its scripts run only in copies
                MonsterParts(prefab, null);
            }
        }

        /// <summary>
        /// The stage scene's warning screen "cFormWarning" and the "MonsterGroup" that holds the spawned
        /// monsters; the camera plays the stage music. The warning image's alpha tween ends in WarningEnd and
        /// the boss lines' run-out in BossLineOut, as the scene wires them; the spawn point list is empty.
        /// </summary>
        public static OBRERIX.CW.UI.UIWarning Warning()
        {
            Camera.main.gameObject.AddComponent<AudioSource>();
            new GameObject("MonsterGroup").tag = "MonsterGroup";
            GameObject form = Inactive("cFormWarning", "cForm");
            form.AddComponent<UIPanel>();
            GameObject group = Child(form, "Group", Vector3.zero);
            group.AddComponent<AudioSource>();
            GameObject image = Child(group, "WarningImage", Vector3.zero);
            image.AddComponent<UISprite>();
            TweenAlpha imageAlpha = Tween<TweenAlpha>(image, 0.5f);
            Tween<TweenScale>(image, 0.5f);
            image.SetActive(false);
            GameObject boss = Child(group, "BossWarning", Vector3.zero);
            boss.AddComponent<UISprite>();
            Tween<TweenAlpha>(boss, 0.5f);
            boss.SetActive(false);
            GameObject[] lineOut = new GameObject[2];
            string[] side = { "Top", "Bottom" };
            for (int i = 0; i < 2; i++)
            {
                lineOut[i] = Child(group, side[i] + "LineOut", Vector3.zero);
                Tween<TweenPosition>(lineOut[i], 0.5f);
                GameObject line = Child(lineOut[i], side[i] + "Line", Vector3.zero);
                line.AddComponent<UISprite>();
                Tween<TweenPosition>(line, 0.5f);
                Tween<TweenAlpha>(line, 0.5f);
                lineOut[i].SetActive(false);
            }
            GameObject bossImage = Child(group, "Sprite1233", Vector3.zero);
            bossImage.AddComponent<UISprite>();
            bossImage.AddComponent<BoxCollider>();
            group.SetActive(false);
            OBRERIX.CW.UI.UIWarning warning = form.AddComponent<OBRERIX.CW.UI.UIWarning>();
            warning.m_SpawnPointList = new System.Collections.Generic.List<Vector3>();
            imageAlpha.AddOnFinished(warning.WarningEnd);
            lineOut[0].GetComponent<TweenPosition>().AddOnFinished(warning.BossLineOut);
            form.SetActive(true);
            return warning;
        }

        /// <summary>The stage's cut-in screen (cFormCutIn): its group (with the voice's AudioSource) and the four heroes' pictures "SC001".. hidden; the spawned monsters' "MonsterGroup".</summary>
        public static OBRERIX.CW.UI.UICutIn CutIn()
        {
            new GameObject("MonsterGroup").tag = "MonsterGroup";
            GameObject form = Inactive("cFormCutIn", "cForm");
            GameObject group = Child(form, "Group", Vector3.zero);
            group.AddComponent<AudioSource>();
            for (int i = 1; i <= 4; i++)
            {
                Child(group, "SC00" + i, Vector3.zero).SetActive(false);
            }
            group.SetActive(false);
            OBRERIX.CW.UI.UICutIn cutIn = form.AddComponent<OBRERIX.CW.UI.UICutIn>();
            form.SetActive(true);
            return cutIn;
        }

        /// <summary>The patch's "Fx" bundle holding the named effect prefabs (blank: the engine's art is not written).</summary>
        public static void FxBundle(params string[] prefabs)
        {
            string dir = System.IO.Path.Combine(EngineLoop.PersistentDataPath, "Fx");
            System.IO.Directory.CreateDirectory(dir);
            foreach (string name in prefabs)
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(dir, name + ".prefab"), string.Empty);
            }
            OBRERIX.CW.Game.AssetBundle.AddAssetBundle("fx.pk", WWW.LoadFromCacheOrDownload("file://" + dir, 1).assetBundle);
        }

        /// <summary>A random-encounter point of the scene: a trigger box (10 wide) whose m_iPointID is the mob group.</summary>
        public static MonsterPoint Point(int mobGroupId, float x)
        {
            GameObject go = Inactive("MonsterPoint" + mobGroupId, "Untagged");
            go.transform.position = new Vector3(x, 1f, 0f);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(10f, 4f);
            MonsterPoint point = go.AddComponent<MonsterPoint>();
            point.m_iPointID = mobGroupId;
            go.SetActive(true);
            return point;
        }

        /// <summary>
        /// A map object placed in the scene: "MapObjContain_&lt;id&gt;" with its saved id, holding the
        /// object named as the table's model (Spine idle/hit/break01, a view collider, InteractiveControl).
        /// </summary>
        public static InteractiveControl MapObject(int interactiveId, long saveId, float x)
        {
            GameObject contain = Inactive("MapObjContain_" + interactiveId, "Untagged");
            GameObject go = Child(contain, "Box01", new Vector3(x, 0f, 0f));
            BoxCollider2D view = go.AddComponent<BoxCollider2D>();
            view.size = new Vector2(1f, 1f);
            view.offset = new Vector2(0f, 0.5f);
            SkeletonAnimation spine = SkeletonAnimation.AddToGameObject(go, SkeletonDataAsset.Create(Skeleton("idle", "hit", "break01")));
            spine.loop = true;
            spine.AnimationName = "idle";
            InteractiveControl ctrl = go.AddComponent<InteractiveControl>();
            InteractiveContain c = contain.AddComponent<InteractiveContain>();
            Set(c, "_mapObjCtrl", ctrl);
            Set(c, "_mapObjID", interactiveId);
            Set(c, "_saveID", saveId);
            contain.SetActive(true);
            return ctrl;
        }

        /// <summary>
        /// The stage's sub-scene "Scene_01" (tag Scene) holding one terrace (tag and layer Terrace, 4 x 0.5) per given
        /// top centre, and the stage's move screen (UIMove), which lists the sub-scenes as it wakes; the hero's sub-scene shown.
        /// </summary>
        public static GameObject[] Terraces(params Vector2[] tops)
        {
            GameObject scene = new GameObject("Scene_01");
            scene.tag = "Scene";
            GameObject[] terraces = new GameObject[tops.Length];
            for (int i = 0; i < tops.Length; i++)
            {
                terraces[i] = Child(scene, "Terrace" + (i + 1), new Vector3(tops[i].x, tops[i].y - 0.25f, 0f));
                terraces[i].tag = GameTagEnum.Terrace.ToString();
                terraces[i].layer = (int)GameLayerEnum.Terrace;
                terraces[i].AddComponent<BoxCollider2D>().size = new Vector2(4f, 0.5f);
            }
            GameObject move = Inactive("cFormMove", "cForm");
            Child(move, "Group", Vector3.zero).SetActive(false);
            Child(move, "MoveBlackImage", Vector3.zero).AddComponent<TweenAlpha>();
            move.AddComponent<OBRERIX.CW.UI.UIMove>();
            move.SetActive(true);   // hides every sub-scene
            scene.SetActive(true);
            return terraces;
        }

        /// <summary>Two scene walls tagged FightingWall, their colliders off until a fight.</summary>
        public static GameObject[] FightingWalls()
        {
            GameObject[] walls = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                walls[i] = new GameObject("FightWall" + (i + 1));
                walls[i].tag = GameTagEnum.FightingWall.ToString();
                walls[i].AddComponent<BoxCollider2D>().enabled = false;
            }
            return walls;
        }

        public static void Frames(float seconds)
        {
            EngineLoop.RunFrames(Mathf.CeilToInt(seconds / EngineLoop.FrameStep));
        }

        private static T Tween<T>(GameObject go, float duration) where T : UITweener
        {
            T tween = go.AddComponent<T>();
            tween.duration = duration;
            tween.enabled = false;
            return tween;
        }

        private static SkeletonData Skeleton(params string[] animations)
        {
            SkeletonData data = new SkeletonData();
            foreach (string name in animations)
            {
                data.Animations.Add(new Spine.Animation(name, null, 1f));
            }
            return data;
        }

        private static GameObject Inactive(string name, string tag)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.tag = tag;
            return go;
        }

        private static GameObject Child(GameObject parent, string name, Vector3 localPos)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.transform.localPosition = localPos;
            return go;
        }

        // A serialized field of the prefab (private in the game's class).
        private static void Set(object target, string field, object value)
        {
            for (System.Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new System.MissingFieldException(target.GetType().Name, field);
        }
    }
}
