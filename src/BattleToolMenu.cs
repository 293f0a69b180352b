/*
 * Static debug actions for the battle scene that change the local player's stats, toggle enemy
 * spawn points, warp to a named scene and enlarge attack boxes. Each action logs its outcome
 * through Debug.LogError and, when showFlyMes is true, also shows it as red floating text. The
 * attack and HP/MP toggles keep state in static fields, so repeated calls cycle between modes. The
 * HP/MP and knock-down actions start coroutines on the PlayerStatus instance that rewrite values
 * once a second until their loop condition fails.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

using OBRERIX.CW;
using OBRERIX.CW.UI;

public class BattleToolMenu {

    /// <summary>
    /// Player attack before the first SetMaxAtk call. It is captured only while it is still 0 and
    /// restores the third state of the cycle.
    /// </summary>
    static int _OrgAtk;//玩家原始攻擊力

    /// <summary>
    /// Handle to the running HP/MP loop, so a later SetMaxHpMp call can stop it before deciding on
    /// or off.
    /// </summary>
    private static Coroutine _HpMpMaxCoroutine;

    /// <summary>
    /// Moves attack one step through a three-state cycle on each call: original, then 9999999, then
    /// 1, then original again. Example: an attack of 120 becomes 9999999, then 1, then 120. Any
    /// value other than the two marker values counts as the original state.
    /// </summary>
    public static void SetMaxAtk(bool showFlyMes = false)
    {
        if (PlayerStatus.m_Instance == null) return;

        if(_OrgAtk == 0)
            _OrgAtk = PlayerStatus.m_Instance.m_iAtk;

        if (PlayerStatus.m_Instance.m_iAtk == 9999999)
        {
            PlayerStatus.m_Instance.m_iAtk = 1;
            Debug.LogError("Atk set " + 1);
            if (showFlyMes) { FlyUpMesFx.CreateFlyUpMesFx("Atk set " + 1, Color.red); }
        }
        else if (PlayerStatus.m_Instance.m_iAtk == 1)
        {
            PlayerStatus.m_Instance.m_iAtk = _OrgAtk;
            Debug.LogError("Atk set " + _OrgAtk);
            if (showFlyMes) { FlyUpMesFx.CreateFlyUpMesFx("Atk set " + _OrgAtk, Color.red); }
        }
        else
        {
            PlayerStatus.m_Instance.m_iAtk = 9999999;
            Debug.LogError("Atk set 9999999");
            if (showFlyMes) { FlyUpMesFx.CreateFlyUpMesFx("Atk set 9999999", Color.red); }           
        }
    }

    public static void SetMaxHpMp(bool showFlyMes = false)
    {
        if (PlayerStatus.m_Instance == null) return;

        // Any earlier loop is stopped on every call. Turning off therefore leaves nothing
        // rewriting HP, and turning on never runs two loops at once.
        if (_HpMpMaxCoroutine != null)
            PlayerStatus.m_Instance.StopCoroutine(_HpMpMaxCoroutine);

        // Current HP equal to the marker value is read as the on state. Turning off restores
        // current HP and MP to their maxima, not to the values they had before enabling.
        bool isOpen = PlayerStatus.m_Instance.m_iNowHp == 9999999;
        if (isOpen)
        {
            PlayerStatus.m_Instance.m_iNowHp = PlayerStatus.m_Instance.m_iMaxHp;
            PlayerStatus.m_Instance.m_iNowMp = PlayerStatus.m_Instance.m_iMaxMp;
            Debug.LogError("關閉 Hp Mp Angry Max");
            if (showFlyMes) { FlyUpMesFx.CreateFlyUpMesFx("關閉 Hp Mp Angry Max", Color.red); }
        }
        else
        {
            _HpMpMaxCoroutine = PlayerStatus.m_Instance.StartCoroutine(SetMaxHpMpFunc());
            Debug.LogError("啟動 Hp Mp Angry set Max");
            if (showFlyMes) { FlyUpMesFx.CreateFlyUpMesFx("啟動 Hp Mp Angry set Max", Color.red); }
        }
    }

    /// <summary>
    /// Rewrites current HP and MP to 9999999 each second. It ends only when the PlayerStatus
    /// instance is gone or the loop is stopped through _HpMpMaxCoroutine.
    /// </summary>
    static IEnumerator SetMaxHpMpFunc()
    {
        while (PlayerStatus.m_Instance != null)
        {
            PlayerStatus.m_Instance.m_iNowHp = 9999999;
            PlayerStatus.m_Instance.m_iNowMp = 9999999;
            yield return new WaitForSeconds(1);
        }
    }


    /// <summary>
    /// Reflected field handle, looked up once by name as a public or private instance field and
    /// reused by every later call.
    /// </summary>
    static FieldInfo _KoValFieldInfo;
    public static void SetNeverFall(bool showFlyMes = false)
    {
        if (_KoValFieldInfo == null)
        {
            _KoValFieldInfo = typeof(PlayerStatus).GetField("m_fKOValue", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // If the field is not found, no loop starts. The cache stays null, so the lookup is
            // tried again on the next call.
            if (_KoValFieldInfo == null)
            {
                string str = "功能失效，須重新定位 Ko 值變數";
                Debug.LogError(str);

                if (showFlyMes)
                {
                    FlyUpMesFx.CreateFlyUpMesFx(str, Color.red);
                }
                return;
            }
        }

        // Each call starts another loop, and loops from earlier calls are not stopped.
        PlayerStatus.m_Instance.StartCoroutine(SetNeverFallFunc());

        string str2 = "已設定玩家不被擊倒";
        Debug.LogError(str2);

        if (showFlyMes)
        {
            FlyUpMesFx.CreateFlyUpMesFx(str2, Color.red);
        }
    }

    /// <summary>
    /// Writes 100 into the knock-down field once a second while GameGlobal.m_bIsBattling stays
    /// true. If no battle is running at start, it exits without writing.
    /// </summary>
    private static IEnumerator SetNeverFallFunc()
    {
        while (GameGlobal.m_bIsBattling)
        {
            if (PlayerStatus.m_Instance != null)
                _KoValFieldInfo.SetValue(PlayerStatus.m_Instance, 100);

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Toggles every MonsterPoint under UIMove.m_gos, including inactive ones, in two passes over
    /// the same objects.
    /// </summary>
    static void SwitchAllMonsterPoint(bool showFlyMes = false)
    {
        UIMove uiMove = UIManager.Singleton.Get<UIMove>();
        if (uiMove == null)
        {
            string str = "場景沒有 UIMove 物件，功能無法運作";
            if (showFlyMes)
            {
                FlyUpMesFx.CreateFlyUpMesFx(str, Color.red);
            }
            Debug.LogError(str);
            return;
        }


        // The first pass sets this flag if any point is active. The break leaves only the inner
        // loop, which cannot change the result.
        bool isOpen = false;

        for (int i = 0; i < uiMove.m_gos.Length; i++)
        {
            MonsterPoint[] monsterPoints = uiMove.m_gos[i].GetComponentsInChildren<MonsterPoint>(true);

            for (int j = 0; j < monsterPoints.Length; j++)
            {
                if (monsterPoints[j].gameObject.activeSelf)
                {
                    isOpen = true;
                    break;
                }
            }
        }

        // The second pass sets every point to the opposite state. Example: one active point among
        // three turns all three off; with none active, all three turn on.
        bool switchState = !isOpen;
        for (int i = 0; i < uiMove.m_gos.Length; i++)
        {
            MonsterPoint[] monsterPoints = uiMove.m_gos[i].GetComponentsInChildren<MonsterPoint>(true);

            for (int j = 0; j < monsterPoints.Length; j++)
            {
                monsterPoints[j].gameObject.SetActive(switchState);
            }
        }
        if (switchState)
        {
            Debug.LogError("已 開啟 所有怪物點");
            if (showFlyMes)
            {
                FlyUpMesFx.CreateFlyUpMesFx("已 開啟 所有怪物點", Color.red);
            }
        }
        else
        {
            Debug.LogError("已 關閉 所有怪物點");
            if (showFlyMes)
            {
                FlyUpMesFx.CreateFlyUpMesFx("已 關閉 所有怪物點", Color.red);
            }
        }
    }

    /// <summary>
    /// Warps the hero by finding, under UIMove.m_gos, the first active MoveScene whose
    /// m_strSceneName equals sceneName. It then sends that point OnTriggerEnter2D with the hero's
    /// Collider2D, as if the hero had walked into it. It returns after the first match; otherwise
    /// it logs failure.
    /// </summary>
    public static void MoveToSceneFunc(string sceneName, bool showFlyMes = false)
    {
        if (MapUtility.HeroCtrl == null)
        {
            Debug.LogError("傳送失敗！沒有 HeroControl 物件");
            if (showFlyMes)
            {
                FlyUpMesFx.CreateFlyUpMesFx("傳送失敗！沒有 HeroControl 物件", Color.red);
            }
            return;
        }
        UIMove uiMove = UIManager.Singleton.Get<UIMove>();

        if (uiMove == null)
        {
            Debug.LogError("傳送失敗！沒有 UIMove 物件");
            if (showFlyMes)
            {
                FlyUpMesFx.CreateFlyUpMesFx("傳送失敗！沒有 UIMove 物件", Color.red);
            }
            return;
        }

        GameObject[] gameObjects = uiMove.m_gos;
        if (gameObjects == null)
        {
            Debug.LogError("傳送失敗！沒有場景列表物件");
            if (showFlyMes)
            {
                FlyUpMesFx.CreateFlyUpMesFx("傳送失敗！沒有場景列表物件", Color.red);
            }
            return;
        }

        for (int i = 0; i < gameObjects.Length; i++)
        {
            MoveScene[] moveScenes = gameObjects[i].GetComponentsInChildren<MoveScene>(true);

            if (moveScenes.Length != 0)
            {
                for (int j = 0; j < moveScenes.Length; j++)
                {
                    MoveScene moveScene = moveScenes[j];
                    // Inactive transfer points are skipped, even though GetComponentsInChildren
                    // included them.
                    if (!moveScene.gameObject.activeSelf) continue;

                    if (moveScene.m_strSceneName != sceneName) continue;

                    // The point is detached from its parent only while the message is sent, then
                    // reattached to the same parent.
                    Transform parent = moveScene.transform.parent;
                    moveScene.transform.parent = null;
                    // RequireReceiver makes Unity log an error if no component on that object
                    // handles OnTriggerEnter2D.
                    moveScene.SendMessage("OnTriggerEnter2D", MapUtility.HeroCtrl.CacheGameObject.GetComponent<Collider2D>(), SendMessageOptions.RequireReceiver);
                    // Transfer points of type 1 also call UpStatus(1) on the hero.
                    if (moveScene.m_iType == 1)
                    {
                        MapUtility.HeroCtrl.UpStatus(1);
                    }

                    if (moveScene.m_bBoss)
                    {
                        Debug.LogError(sceneName + " Boss 房傳送成功！", moveScene);
                        if (showFlyMes)
                        {
                            FlyUpMesFx.CreateFlyUpMesFx(sceneName + " Boss 房傳送成功！", Color.red);
                        }
                    }
                    else
                    {
                        Debug.LogError(sceneName + " 傳送成功！", moveScene);
                        if (showFlyMes)
                        {
                            FlyUpMesFx.CreateFlyUpMesFx(sceneName + " 傳送成功！", Color.red);
                        }
                    }

                    moveScene.transform.parent = parent;
                    return;
                }         
            }
        }

        Debug.LogError("傳送失敗！沒有發現對應的傳送點");
        if (showFlyMes)
        {
            FlyUpMesFx.CreateFlyUpMesFx("傳送失敗！沒有發現對應的傳送點", Color.red);
        }
    }

    /// <summary>
    /// Sets the local size of each BoxCollider2D on a HitCollider under the hero, including
    /// inactive children, to 30 by 30. The world size still scales with the transform.
    /// </summary>
    static void SetHeroColliderMax(bool showFlyMes = false)
    {
        if (MapUtility.HeroCtrl == null)
        {
            Debug.LogError("沒有 HeroControl 物件");
            return;
        }

        HitCollider[] hitCollider2Ds = MapUtility.HeroCtrlTrans.GetComponentsInChildren<HitCollider>(true);
        for (int i = 0; i < hitCollider2Ds.Length; i++)
        {
            BoxCollider2D collider2D = hitCollider2Ds[i].GetComponent<BoxCollider2D>();
            if (collider2D != null)
            {
                collider2D.size = new Vector2(30, 30);
            }
        }

        Debug.LogError("此角色攻擊範圍已設到最大，下次進關卡才會還原！");
        if (showFlyMes)
        {
            FlyUpMesFx.CreateFlyUpMesFx("此角色攻擊範圍已設到最大，下次進關卡才會還原！", Color.red);
        }
    }
}
