/*
 * Enemy-side equipment effects, each overriding one Equipment hook. They cover attack boosts,
 * chance heals, list-wide buffs to enemyList, shielding an ally, and an on-hit attack debuff on
 * playerList. Chances come from integer Random.Range(0, 100), which yields 0..99, so a test of <
 * 30 fires 30 times in 100.
 */
using System.Collections.Generic;
using UnityEngine;
// 敌盟 装备 Base
public class EnemyEquip : Equipment
{
}

//野蛮攻击 -战前
public class EnemyEquip01 : EnemyEquip
{
    public override bool OnStartAttack(out int buffshow)
    {
        // AddAtk caps attack at 30, so repeated attack starts stop stacking there.
        character.AddAtk(2);
        buffshow = 1;
        return true;
    }

}

//螯合剂 - 攻后
public class EnemyEquip02 : EnemyEquip
{
    public override bool OnAfterAttack(out int buffshow)
    {
        // A test of >= 60 covers 60..99, a 40% chance; integer division makes a max of 12 heal 2
        // and any max below 5 heal 0.
        if (UnityEngine.Random.Range(0, 100) >= 60)
        {
            character.Heal(character.battleDefMax / 5);
            buffshow = 1;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
//战旗-战前 - 所有人
public class EnemyEquip03 : EnemyEquip
{
    public override bool OnStartAttack(out int buffshow)
    {
        if (UnityEngine.Random.Range(0, 100) < 30)
        {
            List<Enemy> enemies = GameManager.instance.model.enemyList;
            for (int i = 0; i < enemies.Count; i++)
            {
                // Applies to every listed enemy, including the holder, 30% of the time, reporting
                // code 2.
                enemies[i].AddDefMax(1);
            }
            buffshow = 2;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
//战吼-战前 -所有人
public class  EnemyEquip04 : EnemyEquip
{
    public override bool OnStartAttack(out int buffshow)
    {
        if (UnityEngine.Random.Range(0, 100) < 30)
        {
            // The same 30% roll raises the attack of every listed enemy by 1.
            List<Enemy> enemies = GameManager.instance.model.enemyList;
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].AddAtk(1);
            }
            buffshow = 2;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
// 治疗护符
public class EnemyEquip05 : EnemyEquip
{
    public override bool OnStartAttack(out int buffshow)
    {
        // 80% chance; Heal on an enemy already at full changes nothing visible for it.
        if (UnityEngine.Random.Range(0, 100) < 80)
        {
            List<Enemy> enemies = GameManager.instance.model.enemyList;
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].Heal(1);
            }
            buffshow = 2;
            return true;
        }
        buffshow = 0;
        return false;
    }
}

//全体厄运
public class EnemyEquip06 : EnemyEquip
{
    public override bool OnAfterAttack(out int buffshow)
    {
        List<Enemy> enemies = GameManager.instance.model.enemyList;
        List<Enemy> unshielded = new List<Enemy>();
        // Collects shieldless allies other than the holder, so the holder never shields itself.
        for (int i = 0; i < enemies.Count; i++)
        {
            if (!enemies[i].isShield)
            {
                if (enemies[i] != character)
                {
                    unshielded.Add(enemies[i]);
                }
            }
        }
        if (unshielded.Count > 0)
        {
            // Picks one ally uniformly; with none available, nothing happens and false is
            // returned.
            unshielded[UnityEngine.Random.Range(0, unshielded.Count)].AddShield();
            buffshow = 1;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
//咒术-击中
public class EnemyEquip07 : EnemyEquip
{
    public override bool OnHit(out int buffshow)
    {
        if (UnityEngine.Random.Range(0, 100) < 30)
        {
            List<Player> players = GameManager.instance.model.playerList;
            for (int i = 0; i < players.Count; i++)
            {
                // AddAtk floors each player's attack at 0; code 4 is reported.
                players[i].AddAtk(-1);
            }
            buffshow = 4;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
