/*
 * Base class for equipment effects. Each virtual hook stands for one battle moment and returns
 * whether the effect fired, with an integer display code in buffShow. The defaults report false
 * and 0, so subclasses override only the moments they react to. character is the holder and enemy
 * is the opposing unit. Horse and its numbered subclasses are defined here too.
 */
using System.Collections.Generic;
using UnityEngine;
public class Equipment //装备
{
    public Character character; //装备的持有人
    public Character enemy; //战场上的敌人
    public virtual bool OnStartBattle(out int buffShow)
    { //战斗开始
        buffShow = 0;
        return false;
    }
    public virtual bool OnEndBattle(out int buffShow)
    { //战斗结束
        buffShow = 0;
        return false;
    }
    public virtual bool OnStartAttack(out int buffShow)
    { //开始攻击 
        buffShow = 0;
        return false;
    }
    public virtual bool OnAfterAttack(out int buffShow)
    { //攻击后
        buffShow = 0;
        return false;
    }
    public virtual bool OnHit(out int buffShow)
    { //击中
        buffShow = 0;
        return false;
    }
    public virtual bool OnKill(out int buffShow)
    { //击杀后
        buffShow = 0;
        return false;
    }
    public virtual bool OnCrit(out int buffShow)
    { //暴击
        buffShow = 0;
        return false;
    }
    public virtual bool OnPeopleDie(out int buffShow)
    { //有人死亡
        buffShow = 0;
        return false;
    }
    public virtual bool OnDodge(out int buffShow)
    {//回避
        buffShow = 0;
        return false;
    }
    public virtual bool OnDie(out int buffShow)
    {//-自身死亡 
        buffShow = 0;
        return false;
    }
    /// <summary>
    /// In any override that names it character, as Horse01 does, the Character parameter shadows
    /// the character field.
    /// </summary>
    public virtual bool OnBeHit(Character character, out int buffShow)
    { //被攻击
        buffShow = 0;
        return false;
    }
    /// <summary>
    /// Skill hook: it returns a float and sets isOFF; the overrides return nonzero with isOFF true
    /// when they fire.
    /// </summary>
    public virtual float OnUseSkill(out bool isOFF)
    { // 使用技能
        isOFF = false;
        return 0f;
    }
}

//坐骑
public class Horse : Equipment //坐骑
{ }
//坐骑 ---受伤
public class Horse01 : Horse
{
    public override bool OnBeHit(Character character, out int buffshow)
    {
        // Acts on the parameter, not the holder field, because the parameter shadows it; attack is
        // floored at 0. Code 3 is reported.
        character.AddAtk(-1);
        buffshow = 3;
        return true;
    }
}
//坐骑  - 回避
public class Horse02 : Horse
{
    public override bool OnDodge(out int buffshow)
    {
        character.Heal(2);
        buffshow = 1;
        return true;
    }
}
//坐骑 - 击杀
public class Horse03 : Horse
{
    public override bool OnKill(out int buffshow)
    {
        // Sets isPlayerAttack and steps whichPlayerAttack back by one; e.g. 2 becomes 1, while 0
        // becomes -1 and wraps to playerList.Count.
        GameManager.instance.model.isPlayerAttack = true;
        GameManager.instance.model.whichPlayerAttack--;
        if (GameManager.instance.model.whichPlayerAttack < 0)
            GameManager.instance.model.whichPlayerAttack = GameManager.instance.model.playerList.Count;
        buffshow = 1;
        return true;
    }
}
//坐骑 - 战前
public class Horse04 : Horse
{
    public override bool OnStartBattle(out int buffshow)
    {
        #region
        // Adds 200 hit at battle start and reports nothing.
        character.hit += 200;
        #endregion
        buffshow = 0;
        return false;
    }
}
//坐骑 - 受伤
public class Horse05 : Horse
{
    public override bool OnBeHit(Character enemey, out int buffshow)
    {
        // Below 20% of max, heals max/3 clamped to 3..10; e.g. 2/12 is 0.17 and heals 4, while a
        // max of 40 heals 10.
        if ((float)character.battleDef / character.battleDefMax < 0.2f)
        {
            int num = character.battleDefMax / 3;
            if (num < 3)
                num = 3;
            else if (num > 10)
                num = 10;
            character.Heal(num);
            buffshow = 1;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
//坐骑 战前 -队首
public class Horse06 : Horse
{
    public override bool OnStartBattle(out int buffshow)
    {
        // Buffs only when the holder is first in the list, but returns true with code 1 whatever
        // the position.
        if (character.placeInList == 0)
        {
            character.AddAtk(2);
            character.AddDefMax(4);
        }
        buffshow = 1;
        return true;
    }
}
//坐骑 暴击
public class Horse07 : Horse
{
    public override bool OnCrit(out int buffshow)
    {
        List<Player> players = GameManager.instance.model.playerList;
        for (int i = 0; i < players.Count; i++)
        {
            // Each crit raises every player's max and current defence by 1 and attack by 1.
            players[i].AddDefMax(1);
            players[i].AddAtk(1);
        }
        buffshow = 2;
        return true;
    }
}
//坐骑 战前
public class Horse08 : Horse
{
    public override bool OnStartBattle(out int buffshow)
    {
        List<Enemy> enemies = GameManager.instance.model.enemyList;
        List<Enemy> hasShieldEnemy = new List<Enemy>();
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].isShield)
            {
                hasShieldEnemy.Add(enemies[i]);
            }
        }
        if (hasShieldEnemy.Count != 0)
        {
            // Takes the shield from one random shielded enemy and gives one to the holder;
            // AddShield does nothing if the holder already has one.
            int random = UnityEngine.Random.Range(0, hasShieldEnemy.Count);
            hasShieldEnemy[random].RemoveShield();
            character.AddShield();
            buffshow = 1;
            return true;
        }
        else
        {
            buffshow = 0;
            return false;
        }

    }
}
//坐骑 战前
public class Horse09 : Horse
{
    public override bool OnStartBattle(out int buffshow)
    {
        List<Player> players = GameManager.instance.model.playerList;
        for (int i = 0; i < players.Count; i++)
        {
            // Adds 5 dodge to every player at battle start, capped at 75.
            players[i].dodge += 5;
            if (players[i].dodge > 75)
            {
                players[i].dodge = 75;
            }
        }
        buffshow = 2;
        return true;
    }
}
