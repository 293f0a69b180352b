/*
 * Edge marker aimed at a monster's center. init accepts only a non-null control that is a monster.
 * Start subscribes to the monster's death, which destroys the marker, and picks the boss sprite or
 * the normal sprite. OnDestroy unsubscribes before the base class reports the destruction.
 */
using System;
using UnityEngine;

public class MonsterTagFx : BaseTagFx
{
    [SerializeField]
    UISprite _tagSprite;

    NewMonsterControl _monsterCtrl;

    protected override Vector3 _targetPos { get { return _monsterCtrl.centerPos; } }

    public MonsterTagFx()
    {
    }

    public bool init(NewMonsterControl monsterCtrl, Action<BaseTagFx> onDestroyFunc)
    {
        if (monsterCtrl == null) { return false; }
        if (!monsterCtrl.isMonster) { return false; }

        _monsterCtrl = monsterCtrl;
        return base.init(onDestroyFunc);
    }

    protected override void Start()
    {
        base.Start();
        if (_monsterCtrl != null)
        {
            _monsterCtrl.monsterStatus.onDead += _monsterCtrl_monsterStatus_onDead;
        }

        if (_monsterCtrl.isBoss)
        {
            _tagSprite.spriteName = "MonsterBossTag";
        }
        else
        {
            _tagSprite.spriteName = "MonsterTag";
        }
    }

    void _monsterCtrl_monsterStatus_onDead()
    {
        GameObject.Destroy(CacheGameObject);
    }

    protected override void FixedUpdate()
    {
        // The base update may return early, but the checks below still run on every step.
        base.FixedUpdate();

        if (_monsterCtrl.isDestroy)
        {
            _monsterCtrl_monsterStatus_onDead();
            return;
        }

        // A monster flagged to hide its marker has it parked at x = -100000, and the position is
        // written only when it differs.
        if (_monsterCtrl.hideOutsideCameraTag)
        {
            if (CacheTransform.localPosition.x != -100000)
            {
                CacheTransform.localPosition = new Vector3(-100000, 0, 0);
            }
            return;
        }
    }

    protected override void OnDestroy()
    {
        _monsterCtrl.monsterStatus.onDead -= _monsterCtrl_monsterStatus_onDead;
        base.OnDestroy();
    }

    static public GameObject GetPrefab()
    {
        // Returns null when the loaded asset is not a GameObject.
        return OBRERIX.CW.Game.AssetBundle.Load("Fx", "MonsterTagFx.prefab") as GameObject;
    }
}
