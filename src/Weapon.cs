/*
 * Player weapon effects built on the Equipment hooks: attack boosts, chance heals, list-wide buffs
 * and debuffs, crit stats and a fire skill. Weapon13 keeps a combo counter across three hooks and
 * rewinds whichPlayerAttack on every other attack.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon : Equipment
{
}


// 武器 攻击前
public class Weapon01 : Weapon
{
    public override bool OnStartAttack(out int buffshow)
    {
        character.AddAtk(2);
        buffshow = 1;
        return true;
    }
}
// 武器 击中
public class Weapon02 : Weapon
{
    public override bool OnHit(out int buffshow)
    {
        // 40% chance (60..99) to heal max/3 with integer division; e.g. a max of 10 heals 3.
        if (UnityEngine.Random.Range(0, 100) >= 60)
        {
            character.Heal(character.battleDefMax / 3);
            buffshow = 1;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
// 武器 击中 -弱增伤
public class Weapon03 : Weapon
{
    public override bool OnHit(out int buffshow)
    {
        // Marks the enemy field, the opposing unit, as weak, and reports code 3.
        enemy.isWeek = true;
        buffshow = 3;
        return true;
    }
}
//武器 战前
public class Weapon04 : Weapon
{
    public override bool OnStartBattle(out int buffshow)
    {
        List<Player> players = GameManager.instance.model.playerList;
        for (int i = 0; i < players.Count; i++)
        {
            // Every listed player gains 1 max and 1 current defence at battle start.
            players[i].AddDefMax(1);
        }
        buffshow = 2;
        return true;
    }
}
// 武器 击中
public class Weapon05 : Weapon
{
    public override bool OnHit(out int buffshow)
    {
        // 30% chance to lower every enemy's attack by 1, floored at 0, reporting code 4.
        if (UnityEngine.Random.Range(0, 100) < 30)
        {
            List<Enemy> enemys = GameManager.instance.model.enemyList;
            for (int i = 0; i < enemys.Count; i++)
            {
                enemys[i].AddAtk(-1);
            }
            buffshow = 4;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
// 武器 击中
public class Weapon06 : Weapon
{
    public override bool OnHit(out int buffshow)
    {
        // 40% chance to raise every player's attack by 1, capped at 30.
        if (UnityEngine.Random.Range(0, 100) < 40)
        {
            List<Player> players = GameManager.instance.model.playerList;
            for (int i = 0; i < players.Count; i++)
            {
                players[i].AddAtk(1);
            }
            buffshow = 2;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
// 武器 战前
public class Weapon07 : Weapon
{
    public override bool OnStartBattle(out int buffshow)
    {
        // Every player gains 1 attack at battle start, reporting code 2.
        List<Player> players = GameManager.instance.model.playerList;
        for (int i = 0; i < players.Count; i++)
        {

            players[i].AddAtk(1);
        }
        buffshow = 2;
        return true;
    }
}
//暴击
public class Weapon08 : Weapon
{
    public override bool OnStartBattle(out int buffshow)
    {
        // Adds 50 crit to the holder at battle start.
        character.crit += 50;
        buffshow = 1;
        return true;
    }
}
public class Weapon09 : Weapon
{
    public override bool OnStartBattle(out int buffshow)
    {
        // Adds 0.5 to critadd at battle start.
        character.critadd += 0.5f;
        buffshow = 1;
        return true;
    }
}
// 使用技能
public class Weapon10 : Weapon
{
    public override float OnUseSkill(out bool isOFF)
    {
        // 10% chance to call CallFire for the holder, returning 2 with isOFF set.
        if (UnityEngine.Random.Range(0, 100) < 10)
        {
            GameManager.instance.CallFire(character);
            isOFF = true;
            return 2;
        }
        isOFF = false;
        return 0;
    }
}

// 武器 攻击
public class Weapon11 : Weapon
{
    public override bool OnStartAttack(out int buffshow)
    {
        List<Player> players = GameManager.instance.model.playerList;
        for (int i = 0; i < players.Count; i++)
        {
            // For each shielded player, the holder gains 2 attack and 1 max defence; three shields
            // give +6 and +3.
            if (players[i].isShield)
            {
                character.AddAtk(2);
                character.AddDefMax(1);
            }
        }
        buffshow = 1;
        return true;
    }
}
//全会
public class Weapon12 : Weapon
{
    public override bool OnStartAttack(out int buffshow)
    {
        List<Player> players = GameManager.instance.model.playerList;
        for (int i = 0; i < players.Count; i++)
        {
            // Heals every player by 1 each time the holder starts an attack.
            players[i].Heal(1);
        }
        buffshow = 2;
        return true;
    }
}

//恶魔长镰
public class Weapon13 : Weapon
{
    /// <summary>
    /// Counts attacks down in pairs and is reset to 2 each battle.
    /// </summary>
    int combo = 2;
    public override bool OnStartBattle(out int buffshow)
    {
        combo = 2;
        buffshow = 0;
        return false;
    }
    public override bool OnStartAttack(out int buffshow)
    {
        if (combo <= 0)
            combo = 2;
        // Scales bAtk to 55% and truncates it: 10 becomes 5 and 7 becomes 3.
        GameManager.instance.model.bAtk = (int)(GameManager.instance.model.bAtk * 0.55f);
        buffshow = 0;
        return false;
    }
    public override bool OnAfterAttack(out int buffshow)
    {
        combo--;
        // Trace: the counter drops from 2 to 1 here and rewinds whichPlayerAttack as Horse03 does.
        // The next attack drops it to 0, and OnStartAttack then resets it to 2, so every other
        // attack rewinds.
        if (combo == 1)
        {
            GameManager.instance.model.isPlayerAttack = true;
            GameManager.instance.model.whichPlayerAttack--;
            if (GameManager.instance.model.whichPlayerAttack < 0)
                GameManager.instance.model.whichPlayerAttack = GameManager.instance.model.playerList.Count;
        }
        buffshow = 0;
        return false;
    }

}
// 菜刀dps 
public class Weapon14 : Weapon
{
    public override bool OnStartBattle(out int buffshow)
    {
        // Adds 200 hit at battle start, and each kill heals max/3.
        character.hit += 200;
        buffshow = 0;
        return false;
    }
    public override bool OnKill(out int buffshow)
    {
        character.Heal(character.battleDefMax / 3);
        buffshow = 1;
        return true;
    }
}
