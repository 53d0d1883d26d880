/*
 * On each kill, the character gains 2 attack and 2 maximum defense; buff 1 is shown.
 */
using UnityEngine;

/// <summary>
/// 长剑 - 击杀得攻防
/// </summary>
public class Weapon15 : Weapon
{
    public override bool OnKill(out int buffshow)
    {
        character.AddAtk(2);
        character.AddDefMax(2);
        buffshow = 1;
        return true;
    }
}
