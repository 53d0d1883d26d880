/*
 * After each attack, adds a shield to the character half the time, showing buff 1.
 */
using UnityEngine;

/// <summary>
/// 圣盾 - 概率盾反
/// </summary>
public class Weapon24 : Weapon
{
    public override bool OnAfterAttack(out int buffshow)
    {
        // The integer Random.Range(0, 2) yields 0 or 1, so this is a 50% chance.
        if (Random.Range(0, 2) == 0)
        {
            character.AddShield();
            buffshow = 1;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
