/*
 * After each attack, the character gains 1 attack and 1 maximum defense, showing buff 1.
 */
using UnityEngine;

/// <summary>
/// 三日月宗近 - 攻击后攻防增加
/// </summary>
public class Weapon19:Weapon
{
    public override bool OnAfterAttack(out int buffshow)
    {
        character.AddAtk(1);
        character.AddDefMax(1);
        buffshow = 1;
        return true;
    }
}
