/*
 * When a battle ends, heals the character by 100 and shows buff 1.
 */
using UnityEngine;

/// <summary>
/// 1188牛的角 - 战斗结束回复血量
/// </summary>
public class Weapon23:Weapon
{
    public override bool OnEndBattle(out int buffshow)
    {
        character.Heal(100);
        buffshow = 1;
        return true;
    }
}
