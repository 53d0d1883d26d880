/*
 * Enemy unit: Hurt's death path removes it through EnemyRemoveList first and RemoveEnemy last. It
 * also carries equipment name strings, an attack type and its EnemyEquip list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Character
{
    public string WeapomName;
    public string ClothName;
    public string HorseName;
    public AttackType attackType;
    public List<EnemyEquip> enemyEquips;
    protected override void OnHpZero()
    {
        GameManager.instance.RemoveEnemy(this);
    }
    protected override void OnRemoveList()
    {
        GameManager.instance.EnemyRemoveList(this);
    }

}
