/*
 * Gives the character a run of two to four hits per combo, each dealing 35% of bAtk, by handing
 * the attack turn back after every hit but the last.
 */
using UnityEngine;

/// <summary>
/// 双尾刺刀 - 造成随机次的攻击100%穿透盾伤 但后续伤害有所降低
/// </summary>
public class Weapon21:Weapon
{
    /// <summary>
    /// The integer Random.Range excludes its upper bound, so combo is 2, 3 or 4.
    /// </summary>
    int combo = Random.Range(2,5);
    public override bool OnStartBattle(out int buffshow)
    {
        combo = Random.Range(2,5);
        buffshow = 0;
        return false;
    }

    public override bool OnStartAttack(out int buffshow)
    {
        // A spent combo draws a fresh count, so later attack rounds still chain hits.
        if (combo <= 0) combo = Random.Range(2, 5);
        // Truncates toward zero: a bAtk of 10 becomes 3, and 2 becomes 0.
        GameManager.instance.model.bAtk = (int)(GameManager.instance.model.bAtk * 0.35f);
        buffshow = 0;
        return false;
    }

    public override bool OnAfterAttack(out int buffshow)
    {
        combo -= 1;
        // With combo 3, hits one and two re-arm the attack and the third ends the run.
        if (combo > 0)
        {
            //可以有下一次攻击
            GameManager.instance.model.isPlayerAttack = true;
            // Stepping whichPlayerAttack back one, wrapping to playerList.Count below zero,
            // rewinds the attacker index for the extra hit.
            GameManager.instance.model.whichPlayerAttack -= 1;
            if (GameManager.instance.model.whichPlayerAttack < 0)
            {
                GameManager.instance.model.whichPlayerAttack = GameManager.instance.model.playerList.Count;
            }
        }

        buffshow = 0;
        return false;
    }
}
