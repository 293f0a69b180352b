/*
 * Turns box triggers into linked teleport zones. Each enabled instance joins a static list. When
 * an allowed hero or monster enters one zone, it is moved to a random x inside another random
 * zone, either keeping its y or taking a random y inside that zone. The destination remembers the
 * collider so its own enter event does not send it back, until the collider leaves. Monsters also
 * carry a turn-round entry for as long as they are inside a zone that allows turning round.
 */
using UnityEngine;
using OBRERIX.CW;
using System.Collections.Generic;


[RequireComponent(typeof(BoxCollider2D))]
[AddComponentMenu("工具/設為傳送區域")]
public class ConveyCollider : ColliderEventControl {
    [SerializeField]
    bool _conveyMonster = true;
    [SerializeField]
    bool _conveyHero = false;

    [SerializeField]
    bool _toSameY = true;

    [SerializeField]
    bool _canTurnRound = true;

    /// <summary>
    /// 要認得自己剛剛才被傳送過來。讓他不會直接再傳送回去。
    /// </summary>
    HashSet<Collider2D> _conveyToHereObjs;
    /// <summary>
    /// Reused scratch list of candidate destinations, cleared on each entry.
    /// </summary>
    List<ConveyCollider> _tOtherConveys;

    static string _CanTurnRoundKey = "怪物在可轉向的傳送區域";
    /// <summary>
    /// Shared by every instance. Zones join in OnEnable and leave in OnDisable, so only enabled
    /// zones can be destinations.
    /// </summary>
    static List<ConveyCollider> _AllConveys = new List<ConveyCollider>();

    Rect? __colliderRect;
    /// <summary>
    /// The rect is computed from the collider on first read and then kept.
    /// </summary>
    Rect _colliderRect {
        get {
            if (__colliderRect == null) {
                __colliderRect = ColliderUtility.GetColliderRect(_collider);
            }
            return __colliderRect.Value;
        }
    }
    BoxCollider2D _collider;




    /// <summary>
    /// With both flags set the zone uses the convey layer, with hero only the bullet layer, and
    /// with monster only the enemy layer. With neither flag the layer is left unchanged. The
    /// collider is always made a trigger.
    /// </summary>
    void Awake() {
        if (_conveyHero && _conveyMonster) {
            CacheGameObject.layer = (int)LayerEnum.CONVEY;
        } else if (_conveyHero) {
            CacheGameObject.layer = (int)LayerEnum.BULLET;
        } else if (_conveyMonster) {
            CacheGameObject.layer = (int)LayerEnum.ENEMY;
        }

        _collider = GetComponent<BoxCollider2D>();
        _collider.isTrigger = true;
    }
    /// <summary>
    /// Handlers are added on each enable and removed in OnDisable, so toggling the object does not
    /// stack duplicate handlers.
    /// </summary>
    void OnEnable() {
        _AllConveys.Add(this);

        onTriggerEnter_player += ConveyCollider_onTriggerEnter_player;
        onTriggerExit_player += ConveyCollider_onTriggerExit_player;

        onTriggerEnter_monster += ConveyCollider_onTriggerEnter_monster;
        onTriggerExit_monster += ConveyCollider_onTriggerExit_monster;
    }
    void OnDisable() {
        if (_conveyToHereObjs != null) {
            // Clearing on disable means colliders sent here earlier can be conveyed again after
            // the zone comes back.
            _conveyToHereObjs.Clear();
        }
        _AllConveys.Remove(this);

        onTriggerEnter_player -= ConveyCollider_onTriggerEnter_player;
        onTriggerExit_player -= ConveyCollider_onTriggerExit_player;

        onTriggerEnter_monster -= ConveyCollider_onTriggerEnter_monster;
        onTriggerExit_monster -= ConveyCollider_onTriggerExit_monster;
    }


    void ConveyCollider_onTriggerEnter_player(ColliderHitHeroEvent evt) {
        if (!_conveyHero) {
            return;
        }
        onTargetEnter(evt.hitTargetCollider, evt.hitTarget.CacheTransform);
    }
    /// <summary>
    /// Exit is handled whatever the flags are, so a collider is always removed from the set when it
    /// leaves.
    /// </summary>
    void ConveyCollider_onTriggerExit_player(ColliderHitHeroEvent evt) {
        onTargetExit(evt.hitTargetCollider);
    }


    void ConveyCollider_onTriggerEnter_monster(ColliderHitMonsterEvent evt) {
        if (!_conveyMonster) {
            return;
        }
        // The same key is removed in the exit handler, so the entry lasts only while the monster
        // is inside.
        if (_canTurnRound) {
            evt.hitTarget.canTurnRoundVal.setData(_CanTurnRoundKey, 1, true);
        }
        onTargetEnter(evt.hitTargetCollider, evt.hitTarget.CacheTransform);
    }
    void ConveyCollider_onTriggerExit_monster(ColliderHitMonsterEvent evt) {
        if (_canTurnRound) {
            evt.hitTarget.canTurnRoundVal.removeData(_CanTurnRoundKey);
        }
        onTargetExit(evt.hitTargetCollider);
    }

    void onTargetEnter(Collider2D collider, Transform trans) {
        // With this zone alone in the list there is no destination.
        if (_AllConveys.Count <= 1) {
            return;
        }
        if (_conveyToHereObjs != null && _conveyToHereObjs.Contains(collider)) {
            return;
        }

        if (_tOtherConveys == null) {
            _tOtherConveys = new List<ConveyCollider>();
        }
        _tOtherConveys.Clear();

        for (int i = 0; i < _AllConveys.Count; i++) {
            if (_AllConveys[i] == this) {
                continue;
            }
            _tOtherConveys.Add(_AllConveys[i]);
        }
        if (_tOtherConveys.Count == 0) {
            return;
        }
        // Random.Range with ints excludes the upper bound, so with 3 other zones the index is 0, 1
        // or 2.
        ConveyCollider selectedConvey = _tOtherConveys.Count == 1 ? _tOtherConveys[0] : (_tOtherConveys[Random.Range(0, _tOtherConveys.Count)]);

        // x is uniform across the destination rect, for example 10 to 14. When assigned to
        // position, the Vector2 gives z = 0.
        Vector2 newPos = new Vector2(Random.Range(selectedConvey._colliderRect.xMin, selectedConvey._colliderRect.xMax), 0);
        if (_toSameY) {
            newPos.y = trans.position.y;
        } else {
            newPos.y = Random.Range(selectedConvey._colliderRect.yMin, selectedConvey._colliderRect.yMax);
        }

        // The collider is marked in the destination before the move, so the enter event it fires
        // there returns early. The destination's exit handler clears the mark.
        if (selectedConvey._conveyToHereObjs == null) {
            selectedConvey._conveyToHereObjs = new HashSet<Collider2D>();
        }
        selectedConvey._conveyToHereObjs.Add(collider);
        trans.position = newPos;
    }
    void onTargetExit(Collider2D collider) {
        if (_conveyToHereObjs != null) {
            _conveyToHereObjs.Remove(collider);
        }
    }

}
