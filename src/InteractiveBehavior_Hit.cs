/*
 * Counts player hits made with normal attack skills and executes the interaction once the count
 * from _param runs out.
 */
using UnityEngine;
using System;
using OBRERIX.CW;

/// <summary>
/// 由玩家攻擊到任一節點後會觸發
/// </summary>
public class InteractiveBehavior_Hit : BaseInteractiveBehavior
{
    private int _hitCount;

    protected override void _onInited()
    {
        base._onInited();
        // Convert.ToInt32 throws on non-numeric text, and zero or negative counts are reported as
        // errors.
        _hitCount = Convert.ToInt32(_param);

        if (_hitCount <= 0)
        {
            setHadError("攻擊次數錯誤：" + _hitCount);
            return;
        }
    }

    protected override void _onEnable()
    {
        _control.onHurtByPlayer += HandleonHurtByPlayer;
    }

    protected override void _onDisable()
    {
        _control.onHurtByPlayer -= HandleonHurtByPlayer;
    }

    /// <summary>
    /// A hit does not count if it has no skill node, uses a non-normal skill, or fails the
    /// player-type check.
    /// </summary>
    private void HandleonHurtByPlayer(InteractiveControl obj, SkillDataNode skillNode)
    {
        if (skillNode == null)
        {
            return;
        }
        if (!CheckIsNormalSkill(skillNode.ID))
        {
            return;
        }

        if (!checkPlayerTypeRequest())
        {
            return;
        }

        _hitCount--;
        if (_hitCount <= 0)
        {
            _control.ExecuteInteractive(null);
        }
    }

    public static bool CheckIsNormalSkill(int skillID)
    {
        // Skill type is read from the hundreds and thousands digits: 10305 × 0.01 = 103.05,
        // truncated to 103, and 103 % 100 = 3, a normal attack.
        int n = (int)(skillID * 0.01f) % 100;

        //判斷技能類型。一般攻擊：1~7、閃避技能：8、連段技能：9、連段技能後攻：10、投技：11、破防攻擊：12、破防後攻技：13、超必殺技：14 確認被攻擊的是一般攻擊技
        if (n < 1 || n > 7)
        {
            return false;
        }
        return true;
    }
}
