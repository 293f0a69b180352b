/*
 * Models the terraces of one sub-scene and searches for jump routes between them. Create walks the
 * named scene object's hierarchy once and wraps each accepted terrace in a TerraceData. Each
 * TerraceData lazily measures its collider rect and its height above the floor, and builds a
 * TerraceLinkData toward every other terrace of the same scene. getTerracePath then chains those
 * links, checked against the caller's jump and air speeds, back from a target to a starting
 * terrace or to the ground.
 */
using OBRERIX.CW;
using OBRERIX.CW.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneTerracesData {
    /// <summary>
    /// terraceDatas wraps _terraceDatas, which Create fills after construction.
    /// </summary>
    private SceneTerracesData() {
        terraceDatas = new ListHull<TerraceData>(_terraceDatas);
    }
    public string sceneName { get; private set; }
    public GameObject sceneGo { get; private set; }
    public ListHull<TerraceData> terraceDatas { get; private set; }
    private List<TerraceData> _terraceDatas = new List<TerraceData>();
    /// <summary>
    /// Lookup from terrace object to its data, filled alongside the list.
    /// </summary>
    private Dictionary<GameObject, TerraceData> _terraceMap_go_data = new Dictionary<GameObject, TerraceData>();
    public TerraceData getData(GameObject terraceGo) {
        if (!_terraceMap_go_data.ContainsKey(terraceGo)) {
            return null;
        }
        return _terraceMap_go_data[terraceGo];
    }
    /// <summary>
    /// Upper bound on search steps in getTerracePath.
    /// </summary>
    private const int _MaxCheckTime = 1000;
    /// <summary>
    /// Builds up to two routes to remoteTerrace: pathFromeLocal from localTerrace and
    /// pathFromeGround from the floor, each ordered from the start toward the target. A route that
    /// is not found comes back null. pathFromeLocal is also null when localTerrace is null or not
    /// in this scene, and both are null when remoteTerrace is unknown. The search runs backwards
    /// from the target over the terraces in a random order.
    /// </summary>
    public void getTerracePath(GameObject localTerrace, GameObject remoteTerrace, float jumpVelocity, float skyMoveVelocity, bool checkFightingWall, out List<TerraceLinkData> pathFromeLocal, out List<TerraceLinkData> pathFromeGround) {
        bool findedLocalToRemote = false;
        bool findedGroundToRemote = false;
        pathFromeLocal = null;
        pathFromeGround = null;
        if (remoteTerrace == null || !_terraceMap_go_data.ContainsKey(remoteTerrace)) {
            return;
        }
        pathFromeGround = new List<TerraceLinkData>();
        // Without a known starting terrace only the ground route is sought, so the local route
        // counts as done.
        if (localTerrace == null || !_terraceMap_go_data.ContainsKey(localTerrace)) {
            findedLocalToRemote = true;
        } else {
            pathFromeLocal = new List<TerraceLinkData>();
        }
        TerraceData remoteTerrData = _terraceMap_go_data[remoteTerrace];
        // The target is reachable straight from the floor when the jump height for jumpVelocity
        // clears its heightFromGround.
        float jumpHeoght = GameDefine.GetJumpHeight(GameDefine.DropMathData, jumpVelocity);
        if (jumpHeoght > remoteTerrData.heightFromGround) {
            pathFromeGround.Insert(0, TerraceLinkData.CreatGroundToRemote(remoteTerrData));
            findedGroundToRemote = true;
        }
        if (localTerrace == remoteTerrace) {
            findedLocalToRemote = true;
        }
        // A single link from the starting terrace straight to the target is tried before any
        // search.
        if (!findedLocalToRemote && localTerrace != null) {
            TerraceData localData = getData(localTerrace);
            if (localData != null) {
                TerraceLinkData linkData = localData.getLinkData(remoteTerrData);
                if (linkData != null && linkData.checkCanReach(jumpVelocity, skyMoveVelocity)) {
                    pathFromeLocal.Add(linkData);
                    findedLocalToRemote = true;
                }
            }
        }
        if (findedLocalToRemote && findedGroundToRemote) {
            return;
        }
        // With checkFightingWall the candidates are MapUtility's in-fight terraces; otherwise they
        // are every terrace here.
        ListHull<TerraceData> terraces = checkFightingWall ? MapUtility.TerracesOnFighting : terraceDatas;
        int[] randomIndexs = new int[terraces.Count];
        List<int> randomRemindIndexs = new List<int>();
        for (int i = 0; i < randomIndexs.Length; i++) {
            randomRemindIndexs.Add(i);
        }
        // Random permutation of candidate indices: each step picks one of the remaining indices
        // and removes it. Example with three terraces: remaining [0,1,2], picking position 1
        // yields 1 and leaves [0,2].
        for (int i = 0; i < randomIndexs.Length; i++) {
            int remindRandomRandomIndex = UnityEngine.Random.Range(0, randomRemindIndexs.Count);
            randomIndexs[i] = randomRemindIndexs[remindRandomRandomIndex];
            randomRemindIndexs.RemoveAt(remindRandomRandomIndex);
        }
        // Inner edges of the fighting area, used to skip candidates outside it.
        float[] fightingWallRects = null;
        if (checkFightingWall) {
            FightingWallData[] fightingWalls = MapUtility.GetFightingWalls();
            if (fightingWalls != null) {
                fightingWallRects = new float[] { fightingWalls[0].wallTrans.position.x + GameDefine.FightingWallWidthHalf, fightingWalls[1].wallTrans.position.x - GameDefine.FightingWallWidthHalf };
            }
        }
        // Links already tried, in both directions, so the search does not walk the same pair
        // twice.
        HashSet<TerraceLinkData> hadAddLinkData = new HashSet<TerraceLinkData>();
        // For each node reached, the position in the random order of the next candidate to test as
        // a terrace that could jump onto it.
        Dictionary<TerraceData, int> nodeCheckIndex = new Dictionary<TerraceData, int>();
        int terracesNextCheckIndex = 0;
        int i2 = 0;
        // Depth-first search in which remoteTerrData is the current node. Each step tests one
        // candidate; a reachable one is prepended to the open routes and becomes the current node.
        for (i2 = 0; i2 < _MaxCheckTime; i2++) {
            if (nodeCheckIndex.ContainsKey(remoteTerrData)) {
                terracesNextCheckIndex = nodeCheckIndex[remoteTerrData];
            } else {
                terracesNextCheckIndex = 0;
                nodeCheckIndex.Add(remoteTerrData, 0);
            }
            // Candidates for this node are used up. The search steps back by popping the front
            // link of an open route and resumes that link's target at its next index. An empty
            // ground route leaves nothing to pop, so the search stops.
            if (terracesNextCheckIndex >= randomIndexs.Length) {
                if (pathFromeGround.Count == 0) {
                    break;
                }
                if (!findedGroundToRemote && pathFromeGround.Count > 0) {
                    remoteTerrData = pathFromeGround[0].remoteTerrace;
                    pathFromeGround.RemoveAt(0);
                }
                if (!findedLocalToRemote && pathFromeLocal.Count > 0) {
                    remoteTerrData = pathFromeLocal[0].remoteTerrace;
                    pathFromeLocal.RemoveAt(0);
                }
                nodeCheckIndex[remoteTerrData]++;
                continue;
            }
            TerraceData mayRemindTerrData = terraces[randomIndexs[terracesNextCheckIndex]];
            if (mayRemindTerrData == remoteTerrData) {
                nodeCheckIndex[remoteTerrData]++;
                continue;
            }
            if (fightingWallRects != null) {
                if (mayRemindTerrData.rect.xMax <= fightingWallRects[0] || mayRemindTerrData.rect.xMin >= fightingWallRects[1]) {
                    nodeCheckIndex[remoteTerrData]++;
                    continue;
                }
            }
            TerraceLinkData linkData = mayRemindTerrData.getLinkData(remoteTerrData);
            // Skips missing links and candidates that are the original target itself.
            if (linkData == null || linkData.localTerrace.terraceGo == remoteTerrace) {
                nodeCheckIndex[remoteTerrData]++;
                continue;
            }
            if (hadAddLinkData.Contains(linkData)) {
                nodeCheckIndex[remoteTerrData]++;
                continue;
            }
            hadAddLinkData.Add(linkData);
            // Marks the reverse link as well, so the search does not come back along the same
            // pair.
            TerraceLinkData linkData_remote = linkData.remoteTerrace.getLinkData(linkData.localTerrace);
            if (linkData_remote != null) {
                hadAddLinkData.Add(linkData_remote);
            }
            if (linkData != null && linkData.checkCanReach(jumpVelocity, skyMoveVelocity)) {
                if (!findedGroundToRemote) {
                    pathFromeGround.Insert(0, linkData);
                    // The ground route is complete once the floor jump reaches this candidate.
                    if (jumpHeoght > mayRemindTerrData.heightFromGround) {
                        pathFromeGround.Insert(0, TerraceLinkData.CreatGroundToRemote(mayRemindTerrData));
                        findedGroundToRemote = true;
                    }
                }
                if (!findedLocalToRemote) {
                    pathFromeLocal.Insert(0, linkData);
                    // The local route is complete when the candidate is the starting terrace.
                    if (mayRemindTerrData.terraceGo == localTerrace) {
                        findedLocalToRemote = true;
                    }
                }
                if (findedLocalToRemote && findedGroundToRemote) {
                    break;
                }
                remoteTerrData = mayRemindTerrData;
                continue;
            } else {
                nodeCheckIndex[remoteTerrData]++;
            }
        }
        // Hitting the step cap logs a warning; any route not completed is dropped below.
        if (i2 >= _MaxCheckTime) {
            Debug.LogWarning("超出平台路徑判斷次數：" + i2);
        }
        if (!findedLocalToRemote) {
            pathFromeLocal = null;
        }
        if (!findedGroundToRemote) {
            pathFromeGround = null;
        }
    }
    /// <summary>
    /// Builds the data for the object in UIMove.m_gos whose name equals sceneName. Returns null
    /// when there is no UI manager, UIMove panel, object list or matching object, and logs an error
    /// in the last case.
    /// </summary>
    public static SceneTerracesData Create(string sceneName) {
        if (UIManager.Singleton == null) {
            return null;
        }
        UIMove move = UIManager.Singleton.Get<UIMove>();
        if (move == null) {
            return null;
        }
        GameObject[] sceneGos = move.m_gos;
        if (sceneGos == null) {
            return null;
        }
        GameObject sceneGo = null;
        for (int i = 0; i < sceneGos.Length; i++) {
            if (sceneGos[i].name == sceneName) {
                sceneGo = sceneGos[i];
                break;
            }
        }
        if (sceneGo == null) {
            Debug.LogError("沒有指定的小場景名稱：" + sceneName);
            return null;
        }
        SceneTerracesData sceneData = new SceneTerracesData();
        sceneData.sceneGo = sceneGo;
        string moveTerraceTagName = GameTagEnum.MoveTerrace.ToString();
        string terraceTagName = GameTagEnum.Terrace.ToString();
        // Called by LoopAllChildren for every descendant and for the scene root. Objects whose own
        // active flag is off are skipped, but their children are still visited. Terrace-tagged
        // objects are always taken. MoveTerrace-tagged ones are taken when they have no
        // TweenPosition, or when a Once-style tween already rests at its end. A Once tween still
        // short of its end registers ClearTerraceData on finish, so the data is rebuilt with the
        // terrace in place. Returning true keeps the whole tree walked.
        Func<Transform, bool> eachTerrace = (child) => {
            if (!child.gameObject.activeSelf) {
                return true;
            }
            bool acceptAble = false;
            if (child.CompareTag(terraceTagName)) {
                acceptAble = true;
            } else if (child.CompareTag(moveTerraceTagName)) {
                TweenPosition twPos = child.GetComponent<TweenPosition>();
                if (twPos == null) {
                    acceptAble = true;
                } else {
                    if (twPos.style == UITweener.Style.Once) {
                        if (child.localPosition == twPos.to) {
                            acceptAble = true;
                        } else {
                            twPos.AddOnFinished(MapUtility.ClearTerraceData);
                        }
                    }
                }
            }
            if (acceptAble) {
                TerraceData terrData = TerraceData.Create(sceneData, child.gameObject);
                sceneData._terraceDatas.Add(terrData);
                sceneData._terraceMap_go_data.Add(terrData.terraceGo, terrData);
            }
            return true;
        };
        MapUtility.LoopAllChildren(sceneGo.transform, eachTerrace);
        return sceneData;
    }
}
/// <summary>
/// Per-terrace data whose collider, rect, height and links are computed on first use and then
/// cached.
/// </summary>
public class TerraceData {
    private TerraceData() { }
    public GameObject terraceGo { get; private set; }
    private SceneTerracesData _terraesData;
    private BoxCollider2D __collider;
    public BoxCollider2D collider {
        get {
            if (__collider == null) {
                __collider = terraceGo.GetComponent<BoxCollider2D>();
            }
            return __collider;
        }
    }
    /// <summary>
    /// Cached once, so later moves of the collider are not reflected.
    /// </summary>
    private Rect? __rect;
    public Rect rect {
        get {
            if (__rect == null) {
                __rect = ColliderUtility.GetColliderRect(collider);
            }
            return __rect.Value;
        }
    }
    private float __heightFromGround;
    public float heightFromGround {
        get {
            // Zero doubles as "not computed", so a height that works out to zero is computed again
            // on each read.
            if (__heightFromGround == 0) {
                // Casts down from just below both bottom corners with withTerrace false and keeps
                // the smaller height. Example: top at 2.5 with floor hits at y = 0 and y = 0.5
                // gives min(2.5, 2.0) = 2.0.
                Vector2 min = MapUtility.GetFloorPos(new Vector2(rect.xMin, rect.yMin - 0.01f), false);
                Vector2 max = MapUtility.GetFloorPos(new Vector2(rect.xMax, rect.yMin - 0.01f), false);
                __heightFromGround = Mathf.Min(rect.yMax - min.y, rect.yMax - max.y);
            }
            return __heightFromGround;
        }
    }
    private Dictionary<TerraceData, TerraceLinkData> __map_remoteTerrData_linkData;
    public TerraceLinkData getLinkData(TerraceData remoteTerraceData) {
        checkAndCreatLinkDatas();
        if (!__map_remoteTerrData_linkData.ContainsKey(remoteTerraceData)) {
            return null;
        }
        return __map_remoteTerrData_linkData[remoteTerraceData];
    }
    private List<TerraceLinkData> __linkDatas;
    public List<TerraceLinkData> linkDatas {
        get {
            checkAndCreatLinkDatas();
            return __linkDatas;
        }
    }
    /// <summary>
    /// Builds links from this terrace to every other terrace of the same scene data on first
    /// access; both getLinkData and linkDatas trigger it, and later reads reuse the result.
    /// </summary>
    private void checkAndCreatLinkDatas() {
        if (__linkDatas != null) {
            return;
        }
        __map_remoteTerrData_linkData = new Dictionary<TerraceData, TerraceLinkData>();
        __linkDatas = new List<TerraceLinkData>();
        ListHull<TerraceData> anotherTerrs = _terraesData.terraceDatas;
        for (int i = 0; i < anotherTerrs.Count; i++) {
            TerraceData anotherTerr = anotherTerrs[i];
            if (anotherTerr == this) {
                continue;
            }
            TerraceLinkData newLinkData = TerraceLinkData.CreateLocalToRemote(this, anotherTerr);
            if (newLinkData == null) {
                continue;
            }
            this.__map_remoteTerrData_linkData.Add(anotherTerr, newLinkData);
            this.__linkDatas.Add(newLinkData);
        }
    }
    public static TerraceData Create(SceneTerracesData terraesData, GameObject terraceGo) {
        return new TerraceData() {
            _terraesData = terraesData,
            terraceGo = terraceGo,
        };
    }
}
