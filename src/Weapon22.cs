/*
 * At battle start, if an enemy is set, moves 30% of its battleDef from it to the character,
 * showing buff 5.
 */
using UnityEngine;

/// <summary>
/// 弯月宝剑 - 开场按百分比偷盾
/// </summary>
public class Weapon22:Weapon
{
    public override bool OnStartBattle(out int buffshow)
    {
        if (enemy == null)
        {
            buffshow = 0;
            return false;
        }
        else
        {
            // Truncated: a battleDef of 17 gives 5.1, so 5 is healed and dealt.
            int def = (int)(enemy.battleDef * 0.3f);
            character.Heal(def);
            enemy.Hurt(def);
            buffshow = 5;
            return true;
        }
    }
}
