/*
 * Lowers the character's crit by 100 at each battle start and adds 3 to the model's bAtk at every
 * attack start; neither hook shows a buff.
 */
using UnityEngine;

/// <summary>
/// 太阳神的弓 - 无法暴击但攻击造成增益
/// </summary>
public class Weapon20 : Weapon
{
    public override bool OnStartBattle(out int buffshow)
    {
        character.crit -= 100;
        buffshow = 0;
        return false;
    }
    public override bool OnStartAttack(out int buffshow)
    {
        GameManager.instance.model.bAtk += 3;
        buffshow = 0;
        return false;
    }
}
