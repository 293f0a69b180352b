/*
 * Static helpers for a 2D side-view map. They build and cache per-scene terrace data, narrow it to
 * the terraces lying between the two fighting walls, and find or create those walls and the scene
 * walls. They also locate monsters and cast rays to find floors. Caches live in static fields and
 * are dropped by game events: a fighting or scene change clears the in-fight terrace list and the
 * collider rects, a battle end clears the per-name scene data and the monster container, and
 * ClearTerraceData clears the terrace caches at once. Handlers are removed before being added, so
 * repeated setup leaves one subscription each, and the terrace-clearing handlers unsubscribe
 * themselves so the next lazy rebuild subscribes again.
 */
using OBRERIX.CW;
using OBRERIX.CW.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapUtility {
    /// <summary>
    /// Terraces of the current scene that overlap the fighting area; null means the list is rebuilt
    /// on the next read of TerracesOnFighting.
    /// </summary>
    private static ListHull<TerraceData> _TerracesOnFighting;
    /// <summary>
    /// Drops every terrace cache in one call; SceneTerracesData.Create also registers it as a
    /// tween-finish callback so a moving terrace is read again once it stops. Subscriptions are
    /// left alone, and the next TerracesOnFighting read re-adds them without duplicating.
    /// </summary>
    public static void ClearTerraceData() {
        _TerracesOnFighting = null;
        _TerracesMap_obj_rect.Clear();
        _SceneMap_Name_TerracesData.Clear();
        _CachedNowSceneTerracesData = null;
    }
    public static ListHull<TerraceData> TerracesOnFighting {
        get {
            // Rebuilt lazily; the handlers are registered again here because _OnChangeFighting
            // removes them when it invalidates this list.
            if (_TerracesOnFighting == null) {
                GameGlobal.OnChangeFighting -= _OnChangeFighting;
                GameGlobal.OnChangeFighting += _OnChangeFighting;
                UIMove.OnChangeScene -= UIMove_OnChangeScene;
                UIMove.OnChangeScene += UIMove_OnChangeScene;
                // Outside a fight, or when the walls can't be found (GetFightingWalls(false)
                // returns null rather than creating them), the area is left unbounded.
                FightingWallData[] fightingWalls = GameGlobal.m_bFighting ? GetFightingWalls(false) : null;
                if (fightingWalls != null) {
                    // Bounds are the inner faces of the walls: [0] is the left wall, so half a
                    // wall width is added, and [1] is the right wall, so half is subtracted.
                    _MinAreaX = fightingWalls[0].wallTrans.position.x + GameDefine.FightingWallWidthHalf;
                    _MaxAreaX = fightingWalls[1].wallTrans.position.x - GameDefine.FightingWallWidthHalf;
                } else {
                    _MinAreaX = int.MinValue;
                    _MaxAreaX = int.MaxValue;
                }
                List<TerraceData> newList = null;
                SceneTerracesData sceneData = GetNowSceneTerracesData();
                if (sceneData == null) {
                    _TerracesOnFighting = new ListHull<TerraceData>(null);
                } else {
                    newList = new List<TerraceData>();
                    for (int i = 0; i < sceneData.terraceDatas.Count; i++) {
                        TerraceData terrData = sceneData.terraceDatas[i];
                        // A terrace is kept when its x-span overlaps the open interval (_MinAreaX,
                        // _MaxAreaX). Example: with bounds -10 and 10, a terrace spanning 8..12 is
                        // kept, while one spanning 10..14 is dropped because xMin >= 10.
                        if (terrData.rect.xMax <= _MinAreaX) {
                            continue;
                        } else if (terrData.rect.xMin >= _MaxAreaX) {
                            continue;
                        }
                        newList.Add(terrData);
                    }
                    // The filtered list stays fixed until the next invalidation, so walls that
                    // move afterwards do not refilter it.
                    _TerracesOnFighting = new ListHull<TerraceData>(newList);
                }
            }
            return _TerracesOnFighting;
        }
    }
    /// <summary>
    /// Returned for a null collider; a default Rect with zero position and size.
    /// </summary>
    private static readonly Rect _ZeroRect = new Rect();
    /// <summary>
    /// A scene switch invalidates the same caches as a fighting change.
    /// </summary>
    private static void UIMove_OnChangeScene(string obj) {
        _OnChangeFighting();
    }
    /// <summary>
    /// Inner edges of the fighting area; written only when TerracesOnFighting rebuilds, and read by
    /// its filter.
    /// </summary>
    private static float _MinAreaX = int.MinValue;
    private static float _MaxAreaX = int.MinValue;
    /// <summary>
    /// Collider rects cached per collider until the next fighting or scene change, so a collider
    /// moved within one fight keeps its first rect.
    /// </summary>
    private static Dictionary<BoxCollider2D, Rect> _TerracesMap_obj_rect = new Dictionary<BoxCollider2D, Rect>();
    public static Rect GetTerraceRectAtFighting(BoxCollider2D collider) {
        if (collider == null) {
            return _ZeroRect;
        }
        // The rect is computed through ColliderUtility on the first request, and the cached value
        // is returned afterwards.
        if (!_TerracesMap_obj_rect.ContainsKey(collider)) {
            _TerracesMap_obj_rect.Add(collider, ColliderUtility.GetColliderRect(collider));
        }
        return _TerracesMap_obj_rect[collider];
    }
    /// <summary>
    /// Removes both subscriptions so the next TerracesOnFighting read adds each back once, then
    /// clears the caches tied to the current fight.
    /// </summary>
    private static void _OnChangeFighting() {
        UIMove.OnChangeScene -= UIMove_OnChangeScene;
        GameGlobal.OnChangeFighting -= _OnChangeFighting;
        _TerracesOnFighting = null;
        _TerracesMap_obj_rect.Clear();
    }
    /// <summary>
    /// Single-entry cache of the data for the scene named by UIMove; reused only while the name
    /// matches.
    /// </summary>
    private static SceneTerracesData _CachedNowSceneTerracesData;
    /// <summary>
    /// Prefers the scene name held by the UIMove panel and falls back to the object tagged "Scene"
    /// when that name is empty. The fallback result skips the single-entry cache but is still
    /// cached by name in GetSceneTerracesData. Returns null when there is no UIMove panel or no
    /// scene object.
    /// </summary>
    public static SceneTerracesData GetNowSceneTerracesData() {
        UIMove move = UIManager.Singleton.Get<UIMove>();
        if (move == null) {
            return null;
        }
        if (!string.IsNullOrEmpty(move.m_strSceneName)) {
            if (_CachedNowSceneTerracesData != null && _CachedNowSceneTerracesData.sceneName == move.m_strSceneName) {
                return _CachedNowSceneTerracesData;
            }
            _CachedNowSceneTerracesData = GetSceneTerracesData(move.m_strSceneName);
            return _CachedNowSceneTerracesData;
        }
        GameObject sceneGo = GameObject.FindGameObjectWithTag("Scene");
        if (sceneGo != null) {
            return GetSceneTerracesData(sceneGo.name);
        }
        return null;
    }
    /// <summary>
    /// Scene data keyed by scene name, cleared when a battle ends.
    /// </summary>
    private static Dictionary<string, SceneTerracesData> _SceneMap_Name_TerracesData = new Dictionary<string, SceneTerracesData>();
    /// <summary>
    /// Tracks the battle-end subscription so it is added once per battle rather than on every
    /// lookup.
    /// </summary>
    private static bool _HadAddOnEndBattleEvent = false;
    public static SceneTerracesData GetSceneTerracesData(string sceneName) {
        // Gives no data while m_bLogingGame is set outside a battle, and none for an empty name.
        if (GameGlobal.m_bLogingGame && !GameGlobal.m_bIsBattling) {
            return null;
        }
        if (string.IsNullOrEmpty(sceneName)) {
            return null;
        }
        if (!_HadAddOnEndBattleEvent) {
            _HadAddOnEndBattleEvent = true;
            GameGlobal.OnEndBattleEvent -= _UIClearing_OnBattleEnd;
            GameGlobal.OnEndBattleEvent += _UIClearing_OnBattleEnd;
        }
        // The result of SceneTerracesData.Create is stored even when it is null, so a name that
        // failed keeps returning null until a battle end clears the map.
        if (!_SceneMap_Name_TerracesData.ContainsKey(sceneName)) {
            _SceneMap_Name_TerracesData.Add(sceneName, SceneTerracesData.Create(sceneName));
        }
        return _SceneMap_Name_TerracesData[sceneName];
    }
    /// <summary>
    /// Clears the name map and resets the flag, so the first lookup afterwards subscribes again and
    /// rebuilds the data.
    /// </summary>
    private static void _UIClearing_OnBattleEnd(bool win) {
        _HadAddOnEndBattleEvent = false;
        GameGlobal.OnEndBattleEvent -= _UIClearing_OnBattleEnd;
        _SceneMap_Name_TerracesData.Clear();
    }
    private static Transform _MonsterContainTrans;
    /// <summary>
    /// Finds the "MonsterGroup"-tagged object, or creates an untagged one named "MonsterGroup" when
    /// createIfNull is set. An untagged container is not found by tag later, but it stays cached in
    /// the static field until the battle ends.
    /// </summary>
    public static Transform GetMonsterContainTrans(bool createIfNull = true) {
        if (_MonsterContainTrans == null) {
            // Registered on each rebuild so a battle end drops the cached transform and the next
            // call searches again.
            GameGlobal.OnEndBattleEvent -= GameGlobal_OnEndBattleEvent;
            GameGlobal.OnEndBattleEvent += GameGlobal_OnEndBattleEvent;
            GameObject monsterGps = GameObject.FindGameObjectWithTag("MonsterGroup");
            if (monsterGps != null) {
                _MonsterContainTrans = monsterGps.transform;
            }
            if (_MonsterContainTrans == null && createIfNull) {
                _MonsterContainTrans = new GameObject("MonsterGroup").transform;
            }
        }
        return _MonsterContainTrans;
    }
    private static void GameGlobal_OnEndBattleEvent(bool obj) {
        _MonsterContainTrans = null;
    }
    /// <summary>
    /// Searches every "ground"-tagged object for ones named Wall1 and Wall2 under one hierarchy
    /// root; the result holds Wall1 at [0] and Wall2 at [1]. With checkSceneName empty, the root of
    /// the first wall found fixes the scene, so the other wall must come from that root too.
    /// Returns null unless both are found, even when one was.
    /// </summary>
    public static GameObject[] GetSceneWalls(string checkSceneName = null, bool showErrorWhenNull = false) {
        bool wall1Founded = false;
        bool wall2Founded = false;
        GameObject[] gos = GameObject.FindGameObjectsWithTag("ground");
        GameObject[] walls = null;
        for (int i = 0; i < gos.Length; i++) {
            GameObject go = gos[i];
            Transform sceneTrans = go.transform;
            // Climbs to the hierarchy root, whose name is compared as the scene name.
            while (sceneTrans.parent != null) {
                sceneTrans = sceneTrans.parent;
            }
            if (!string.IsNullOrEmpty(checkSceneName) && sceneTrans.name != checkSceneName) {
                continue;
            }
            if (walls == null) {
                walls = new GameObject[2];
            }
            if (gos[i].name.Equals("Wall1")) {
                if (string.IsNullOrEmpty(checkSceneName)) {
                    checkSceneName = sceneTrans.name;
                }
                walls[0] = gos[i];
                wall1Founded = true;
            } else if (gos[i].name.Equals("Wall2")) {
                if (string.IsNullOrEmpty(checkSceneName)) {
                    checkSceneName = sceneTrans.name;
                }
                walls[1] = gos[i];
                wall2Founded = true;
            }
            // Stops at the first complete pair, so later objects with the same names are not
            // looked at.
            if (wall1Founded && wall2Founded) {
                return walls;
            }
        }
        // Logs only when asked and one of the pair is missing.
        if (showErrorWhenNull) {
            if (!wall1Founded || !wall2Founded) {
                Debug.LogError("找不到對應的兩側 Wall 物件");
            }
        }
        return null;
    }
    /// <summary>
    /// Cached fighting walls, with [0] the one with the smaller x.
    /// </summary>
    private static FightingWallData[] _FightingWalls;
    /// <summary>
    /// Loaded-level indices that have already logged the missing-wall warning, so each level warns
    /// once when walls aren't created.
    /// </summary>
    private static List<int> _NullWallErrLogRecords = new List<int>();
    public static FightingWallData[] GetFightingWalls(bool createOnNull = false) {
        // Drops the cache when either wall object has been destroyed; Unity's overloaded ==
        // reports destroyed objects as null.
        if (_FightingWalls == null) {
            _FightingWalls = null;
        } else if (_FightingWalls[0].wallGo == null || _FightingWalls[1].wallGo == null) {
            _FightingWalls = null;
        }
        if (_FightingWalls == null) {
            GameObject[] wallGos = GameObject.FindGameObjectsWithTag(GameTagEnum.FightingWall.ToString());
            // Exactly two tagged walls are required. With createOnNull false any other count
            // returns null; with it true, two new walls are built and any existing tagged ones are
            // set aside.
            if (wallGos.Length != 2) {
                Func<string, GameObject> createWallGo = (goName) => {
                    GameObject newGo = new GameObject(goName);
                    newGo.tag = GameTagEnum.FightingWall.ToString();
                    newGo.AddComponent<BoxCollider2D>();
                    return newGo;
                };
                if (!createOnNull) {
                    if (!_NullWallErrLogRecords.Contains(Application.loadedLevel)) {
                        _NullWallErrLogRecords.Add(Application.loadedLevel);
                        Debug.LogWarning("找不到戰鬥區域牆壁，或牆壁數量不對：" + wallGos.Length + "\nScene：" + Application.loadedLevelName);
                    }
                    return null;
                } else {
                    Debug.LogWarning("找不到戰鬥區域牆壁，或牆壁數量不對：" + wallGos.Length + " 將動態建立\nScene：" + Application.loadedLevelName);
                    wallGos = new GameObject[] { createWallGo("FightWall1"), createWallGo("FightWall2") };
                }
            }
            // Each wall gets a BoxCollider2D with a zero-friction material and a fixed 3 by 200
            // size. An existing shared material has its friction set to zero, which changes it for
            // every collider sharing that material.
            Action<GameObject> setWallInfo = (wallGo) => {
                BoxCollider2D wallCollider = wallGo.GetComponent<BoxCollider2D>();
                if (wallCollider == null) {
                    wallCollider = wallGo.AddComponent<BoxCollider2D>();
                }
                if (wallCollider.sharedMaterial == null) {
                    wallCollider.sharedMaterial = new PhysicsMaterial2D() {
                        friction = 0,
                    };
                } else if (wallCollider.sharedMaterial.friction != 0) {
                    wallCollider.sharedMaterial.friction = 0;
                }
                wallCollider.size = new Vector2(3f, 200);
            };
            setWallInfo.Invoke(wallGos[0]);
            setWallInfo.Invoke(wallGos[1]);
            _FightingWalls = new FightingWallData[2];
            // Orders the pair by x so callers can treat [0] as the left wall and [1] as the right.
            // Example: walls at x = 12 and x = -4 are stored as [-4, 12].
            if (wallGos[0].transform.position.x > wallGos[1].transform.position.x) {
                _FightingWalls[0] = new FightingWallData(wallGos[1]);
                _FightingWalls[1] = new FightingWallData(wallGos[0]);
            } else {
                _FightingWalls[0] = new FightingWallData(wallGos[0]);
                _FightingWalls[1] = new FightingWallData(wallGos[1]);
            }
        }
        return _FightingWalls;
    }
    /// <summary>
    /// Moves both fighting walls and both scene walls to layer 19 when they exist; the two groups
    /// are handled independently, so a missing group does not stop the other.
    /// </summary>
    public static void SetWallJustHitPlayer() {
        if (GetFightingWalls() != null) {
            GetFightingWalls()[0].wallGo.layer = 19;
            GetFightingWalls()[1].wallGo.layer = 19;
        }
        GameObject[] sceneWalls = GetSceneWalls();
        if (sceneWalls != null) {
            sceneWalls[0].layer = 19;
            sceneWalls[1].layer = 19;
        }
    }
    /// <summary>
    /// Lists the children of the monster container without creating it, so an empty list can also
    /// mean there is no container yet. Children are read from last to first, and with
    /// withBulletMonster false only those with isMonster set are kept.
    /// </summary>
    public static List<NewMonsterControl> GetAllMonster(bool withBulletMonster = true) {
        List<NewMonsterControl> monsters = new List<NewMonsterControl>();
        Transform monstersTranss = GetMonsterContainTrans(false);
        if (monstersTranss == null) {
            return monsters;
        }
        for (int i = monstersTranss.childCount - 1; i >= 0; i--) {
            NewMonsterControl monster = monstersTranss.GetChild(i).GetComponent<NewMonsterControl>();
            if (!withBulletMonster && !monster.isMonster) {
                continue;
            }
            monsters.Add(monster);
        }
        return monsters;
    }
    public static NewMonsterControl FindMonster(int monsterID, bool ignoreDeadMob) {
        // Returns the first match in GetAllMonster order, which runs from the container's last
        // child to its first, so with duplicate IDs the child with the higher sibling index wins.
        List<NewMonsterControl> monsters = GetAllMonster();
        if (monsters.Count == 0) {
            return null;
        }
        for (int i = 0; i < monsters.Count; i++) {
            NewMonsterControl mob = monsters[i];
            if (ignoreDeadMob && mob.isDead) {
                continue;
            }
            if (mob.row.ID == monsterID) {
                return mob;
            }
        }
        return null;
    }
    /// <summary>
    /// The hero lookups forward to FindHeroTool.Inst.
    /// </summary>
    public static Collider2D HeroCtrlCollider {
        get {
            return FindHeroTool.Inst.heroCtrlCollider;
        }
    }
    public static HeroControl HeroCtrl {
        get {
            return FindHeroTool.Inst.heroCtrl;
        }
    }
    public static Transform HeroCtrlTrans {
        get {
            return FindHeroTool.Inst.heroCtrlTrans;
        }
    }
    /// <summary>
    /// Visits objects tag by tag in the order given; a false return from loopFunc ends the whole
    /// walk, not just the current tag.
    /// </summary>
    public static void LoopMapObj(Func<GameTagEnum, GameObject, bool> loopFunc, params GameTagEnum[] mapObjTypes) {
        if (loopFunc == null || mapObjTypes == null || mapObjTypes.Length == 0) {
            return;
        }
        for (int i = 0; i < mapObjTypes.Length; i++) {
            GameTagEnum type = mapObjTypes[i];
            GameObject[] gos = GameObject.FindGameObjectsWithTag(type.ToString());
            if (gos.Length == 0) {
                continue;
            }
            for (int j = 0; j < gos.Length; j++) {
                if (!loopFunc.Invoke(type, gos[j])) {
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Collider of the first floor-layer surface within 50 units below pos, or null.
    /// </summary>
    public static Collider2D GetFloorObj(Vector2 pos) {
        return Physics2D.Raycast(pos, -Vector2.up, 50, GameDefine.FloorLayer).collider;
    }
    /// <summary>
    /// Casts 50 units up or down; withTerrace uses GameDefine.FloorLayer, and otherwise the fixed
    /// mask 4096.
    /// </summary>
    public static Vector2 GetFloorPos(Vector2 pos, bool withTerrace = true, bool dirIsUpElseDown = false) {
        int layer = 0;
        if (withTerrace) {
            layer = GameDefine.FloorLayer;
        } else {
            layer = 4096;
        }
        if (dirIsUpElseDown) {
            return Physics2D.Raycast(pos, Vector2.up, 50, layer).point;
        } else {
            return Physics2D.Raycast(pos, -Vector2.up, 50, layer).point;
        }
    }
    /// <summary>
    /// Lifts a point inside ground up to the ground's top. It steps up one unit at a time for at
    /// most 10 steps, casting 5 units down each time. A ray starting inside a collider reports a
    /// hit at its own origin under Unity's default 2D query setting, so an equal y means the point
    /// is still inside. Example: pos y = 0 in ground whose top is 2.5; the steps at y = 1 and 2 hit
    /// at their origins, and the step at y = 3 hits 2.5 and returns it.
    /// </summary>
    public static Vector2 GetOutFloorPos_Up(Vector2 pos) {
        if (!CheckAtGround(pos)) {
            return pos;
        }
        int layer = 4096;
        Vector2 newPos = pos;
        RaycastHit2D res;
        for (int i = 0; i < 10; i++) {
            newPos.y++;
            res = Physics2D.Raycast(newPos, -Vector2.up, 5, layer);
            // With nothing below at all, the original point is returned.
            if (res.collider == null) {
                return pos;
            }
            if (res.point.y != newPos.y) {
                return res.point;
            }
        }
        // Still inside after 10 steps, so the point 10 units up is returned.
        return newPos;
    }
    /// <summary>
    /// Mirror of GetOutFloorPos_Up: it steps down one unit at a time and casts up, returning the
    /// underside of the ground it started in.
    /// </summary>
    public static Vector2 GetOutFloorPos_Down(Vector2 pos) {
        if (!CheckAtGround(pos)) {
            return pos;
        }
        int layer = 4096;
        Vector2 newPos = pos;
        RaycastHit2D res;
        for (int i = 0; i < 10; i++) {
            newPos.y--;
            res = Physics2D.Raycast(newPos, Vector2.up, 5, layer);
            if (res.collider == null) {
                return pos;
            }
            if (res.point.y != newPos.y) {
                return res.point;
            }
        }
        return newPos;
    }
    /// <summary>
    /// True when a 0.01-unit ray down on mask 4096 hits, which includes a start inside such a
    /// collider.
    /// </summary>
    public static bool CheckAtGround(Vector2 pos) {
        int layer = 4096;
        return Physics2D.Raycast(pos, -Vector2.up, 0.01f, layer).collider != null;
    }
    /// <summary>
    /// Root object of the current scene's terrace data, or null when there is none.
    /// </summary>
    public static GameObject GetNowScenePartGo() {
        SceneTerracesData sceneData = GetNowSceneTerracesData();
        if (sceneData == null) {
            return null;
        }
        return sceneData.sceneGo;
    }
    /// <summary>
    /// Returns the hierarchy root only when its name starts with "Scene"; a shorter or different
    /// name gives null.
    /// </summary>
    public static Transform GetSceneOwner(Transform target) {
        Transform parent = target;
        while (parent.parent != null) {
            parent = parent.parent;
        }
        if (parent.name.Length < 5 || parent.name.Substring(0, 5) != "Scene") {
            parent = null;
        }
        return parent;
    }
    /// <summary>
    /// Depth-first walk over target and all its descendants in post-order: each child subtree is
    /// finished before its parent, and target itself is visited last. childIndexs holds, for each
    /// transform being descended, the index of the child in progress; a transform enters it the
    /// first time it is reached with children. Returning false from loopFunc ends the walk.
    /// </summary>
    public static void LoopAllChildren(Transform target, Func<Transform, bool> loopFunc) {
        if (target == null) {
            return;
        }
        Transform mom = target;
        Dictionary<Transform, int> childIndexs = new Dictionary<Transform, int>();
        while (true) {
            // First arrival at a transform with children: descend into child 0 instead of visiting
            // it now.
            if (!childIndexs.ContainsKey(mom) && mom.childCount > 0) {
                if (!childIndexs.ContainsKey(mom)) {
                    childIndexs.Add(mom, -1);
                }
                childIndexs[mom]++;
                mom = mom.GetChild(childIndexs[mom]);
                continue;
            }
            if (!loopFunc(mom)) {
                break;
            }
            // After a visit, move to the next sibling; when the siblings are used up, go back to
            // the parent, which is then visited because it is already in the map.
            if (mom.parent != null && childIndexs.ContainsKey(mom.parent)) {
                if (childIndexs[mom.parent] < mom.parent.childCount - 1) {
                    childIndexs[mom.parent]++;
                    mom = mom.parent.GetChild(childIndexs[mom.parent]);
                    continue;
                }
                mom = mom.parent;
                continue;
            }
            // The parent was never descended, so this is target itself and the walk is complete.
            break;
        }
    }
}
