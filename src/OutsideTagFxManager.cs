/*
 * Creates and tracks edge markers under one UI container. After init, each starting monster that
 * is a monster gets a MonsterTagFx, and CreateSampleTag adds a SampleTagFx for any transform. Each
 * marker created here is handed onTagDestroy, so destroying it removes it from _allTags.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutsideTagFxManager : DataSingleton<OutsideTagFxManager>
{
    List<BaseTagFx> _allTags = new List<BaseTagFx>();
    bool _inited = false;
    GameObject _contain;

    public GameObject contain
    {
        get
        {
            // The container is made on first use, once the UI system and its group exist; until
            // then this returns null.
            if (_contain == null)
            {
                if (OBRERIX.CW.Game.UI == null || OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UISystem>() == null || OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UISystem>().Group == null)
                {
                    return null;
                }

                _contain = new GameObject("OutsideTagFxContain");
                _contain.transform.parent = OBRERIX.CW.Game.UI.Get<OBRERIX.CW.UI.UISystem>().Group.GameObject.transform;
                _contain.transform.localScale = Vector3.one;
                _contain.transform.localPosition = Vector3.zero;
            }
            return _contain;

        }
    }

    public void init()
    {
        // Repeated calls do nothing, so the startup handler is subscribed only once.
        if (_inited) { return; }
        _inited = true;

        GameObject prefab;
        prefab = MonsterTagFx.GetPrefab();

        OBRERIX.CW.MonsterStatus.OnMonsterStartup += MonsterStatus_OnMonsterStartup;
    }

    void onTagDestroy(BaseTagFx tag)
    {
        _allTags.Remove(tag);
    }

    void MonsterStatus_OnMonsterStartup(OBRERIX.CW.MonsterStatus monster)
    {
        GameObject prefab;
        prefab = MonsterTagFx.GetPrefab();
        if (prefab == null) { return; }

        NewMonsterControl monsterCtrl = monster.GetComponent<NewMonsterControl>();
        if (monsterCtrl == null) { return; }
        if (!monsterCtrl.isMonster) { return; }

        GameObject tagGo = NGUITools.AddChild(contain, prefab);
        MonsterTagFx tag = tagGo.GetComponent<MonsterTagFx>();
        // A tag whose init rejects the control is destroyed at once and is never tracked.
        if (!tag.init(monsterCtrl, onTagDestroy))
        {
            GameObject.Destroy(tagGo);
            return;
        }

        _allTags.Add(tag);
    }

    public void CreateSampleTag(SampleTagFx tagPrefab, Transform target)
    {
        if (tagPrefab == null) { return; }
        if (target == null) { return; }

        // The prefab's GameObject is copied under the container, and the copy's SampleTagFx is set
        // up.
        GameObject tagGo = NGUITools.AddChild(contain, tagPrefab.CacheGameObject);

        SampleTagFx tag = tagGo.GetComponent<SampleTagFx>();
        if (tag == null) { return; }

        tag.init(target, onTagDestroy);
        _allTags.Add(tag);
    }
}
