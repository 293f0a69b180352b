/*
 * Stings with several tail objects in random order. On the first run it collects Spine controllers
 * from the main collider data's two object lists. Each run then reshuffles the tail order, plays
 * the attack on the extra controllers, and starts a coroutine that plays the attack on each active
 * tail, generalFloat1 seconds apart. Each tail's CTO key spawns a bullet, each tail's animation
 * end sends it back to idle, and the run ends once as many ends as stinging tails have been
 * counted. The base CTO hook is empty because bullets come from the tails' own event callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// BB014StingHero 技能執行
/// </summary>
public class BattleSkillData_BB014StingHero : BaseBattleSkillData
{
    /// <summary>
    /// _atkAnim carries the end and event callbacks for the tails; _atkAnim_withoutFunc plays the
    /// same animation on the extra controllers without counting or spawning.
    /// </summary>
    PlayAnimParam _idleAnim;
    PlayAnimParam _atkAnim;
    PlayAnimParam _atkAnim_withoutFunc;

    List<IAnimationControl> _tailAnimCtrls;
    List<SpineAnimationControl> _otherAnimCtrls;

    int[] _randomHitOrder;
    int _stingCount = 0; //這回合參與攻擊者是計數
    int _tailOrder = 0; //目前的尾巴編號，建立子彈要用！

    /// <summary>
    /// Number of tail ends in the current run, compared against _stingCount.
    /// </summary>
    int _tailEndedCount = 0;

    List<int> _tOrderVal = new List<int>();
    public BattleSkillData_BB014StingHero()
        :base()
    {

    }

    protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
    {

    }
    protected override void onExecuteSkill()
    {
        // Controllers and PlayAnimParams are built once, on the first run, and reused; null
        // objects and objects without a SpineAnimationControl are skipped.
        if (_tailAnimCtrls == null)
        {
            _idleAnim = new PlayAnimParam(AnimNameEnum.AP101_attidle) { loop = true };
            _atkAnim = new PlayAnimParam("AP211_farskill1", onHitAnimEnd, onHitAnimEvent) { resetWhenSameAnim = true };
            _atkAnim_withoutFunc = new PlayAnimParam("AP211_farskill1") { resetWhenSameAnim = true };

            _tailAnimCtrls = new List<IAnimationControl>();
            for (int i = 0; i < mainColliderPack.colliderData.generalGameObjs1.Length; i++)
            {
                GameObject tailObj = mainColliderPack.colliderData.generalGameObjs1[i];
                if (tailObj == null)
                {
                    continue;
                }
                SpineAnimationControl anim = tailObj.GetComponent<SpineAnimationControl>();
                if (anim == null)
                {
                    continue;
                }

                _tailAnimCtrls.Add(anim);
            }

            _otherAnimCtrls = new List<SpineAnimationControl>();
            for (int i = 0; i < mainColliderPack.colliderData.generalGameObjs2.Length; i++)
            {
                GameObject tailObj = mainColliderPack.colliderData.generalGameObjs2[i];
                if (tailObj == null)
                {
                    continue;
                }
                SpineAnimationControl anim = tailObj.GetComponent<SpineAnimationControl>();
                if (anim == null)
                {
                    continue;
                }

                _otherAnimCtrls.Add(anim);
            }

            _randomHitOrder = new int[_tailAnimCtrls.Count];
        }

        _tailOrder = 0;
        _tailEndedCount = 0;

        // Draws without replacement from a pool of indices, e.g. pool [0,1,2] with draws at
        // positions 1, 0, 0 gives the order [1,0,2].
        _tOrderVal.Clear();
        for (int i = 0; i < _tailAnimCtrls.Count; i++)
        {
            _tOrderVal.Add(i);
        }

        for (int i = 0; i < _tailAnimCtrls.Count; i++)
        {
            int newIdx = UnityEngine.Random.Range(0, _tOrderVal.Count);
            _randomHitOrder[i] = _tOrderVal[newIdx];

            _tOrderVal.RemoveAt(newIdx);
        }

        for (int i = 0; i < _otherAnimCtrls.Count; i++)
        {
            _otherAnimCtrls[i].playAnimation(_atkAnim_withoutFunc);
        }

        owner.StartCoroutine(play());
    }

    IEnumerator play()
    {
        //參與攻擊次數
        // Counted before the first sting, so a tail that ends before the next one starts does not
        // end the skill early. Inactive tails are skipped and not counted, so the end check waits
        // only for tails that sting; with none, the skill ends at once.
        _stingCount = 0;
        for (int i = 0; i < _tailAnimCtrls.Count; i++)
        {
            if (_tailAnimCtrls[i].gameObject.activeInHierarchy)
            {
                _stingCount++;
            }
        }
        if (_stingCount == 0)
        {
            endExecute(false);
            yield break;
        }

        for (int i = 0; i < _tailAnimCtrls.Count; i++)
        {
            int tailIdx = _randomHitOrder[i];
            IAnimationControl tailAnimCtrl = _tailAnimCtrls[tailIdx];
            if (!tailAnimCtrl.gameObject.activeInHierarchy)
            {
                // Inactive tails are skipped without waiting, so the delay only separates tails
                // that sting.
                continue;
            }

            tailAnimCtrl.playAnimation(_atkAnim);
            yield return new WaitForSeconds(mainColliderPack.colliderData.generalFloat1);
        }
    }

    void onHitAnimEnd(IAnimationControl ctrl, string animName, bool isCancle)
    {
        // Every tail end, cancelled or not, is counted and returns that tail to looping idle.
        _tailEndedCount++;
        ctrl.playAnimation(_idleAnim);
        //檢查全部動畫結束
        if (_tailEndedCount >= _stingCount)
        {
            endExecute(false);
        }
    }
    void onHitAnimEvent(IAnimationControl ctrl, string animName, string functionName, string functionData)
    {
        if (functionName != "CTO")
        {
            return;
        }

        MapObjColliderPack colliderPack = this.mainColliderPack;
        // One bullet is made for each CTO key, using the owner's scene and facing; its attacker
        // data gets the reversed facing flag.
        BaseBulletControl bullet = CreateBullet(owner, colliderPack.colliderData.bulletPrefab, Vector3.zero, Quaternion.Euler(Vector3.zero));
        if (bullet == null)
        {
            if (_ShowErrLog)
            {
                Debug.LogError("建立子彈失敗！SkillID:" + skillData.ID, colliderPack.colliderData.bulletPrefab);
            }
            return;
        }

        bullet.SetData(null, colliderPack.colliderData, skillData, HitCollider.AttackerEnum.Monster, !owner.faceRight);
        if (bullet is TailBulletControl)
        {
            (bullet as TailBulletControl).init(_tailAnimCtrls.IndexOf(ctrl) >= _tailAnimCtrls.Count * 0.5f, _tailOrder);
            _tailOrder++;
        }
    }
}
