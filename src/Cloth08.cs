/*
 * Each hit on the wearer lowers bAtk by 2, with no floor applied here.
 */
using UnityEngine;
//朴素方帕
public class Cloth08 : ClothItem
{
    public override bool OnBeHit(Character character, out int buffshow)
    {

        GameManager.instance.model.bAtk-=2;
        buffshow = 0;
        return false;
    }
}
