/*
 * At battle start, every enemy in the model's enemyList loses 1 attack and 1 maximum defense; buff
 * 4 is returned even when the list is empty.
 */
using UnityEngine;

/// <summary>
/// 龙灵短剑 - 开场使敌方攻击防御-1
/// </summary>
public class Weapon18:Weapon
{
    public override bool OnStartBattle(out int buffshow)
    {
        var list = GameManager.instance.model.enemyList;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].AddAtk(-1);
            list[i].AddDefMax(-1);
        }

        buffshow = 4;
        return true;
    }
}
