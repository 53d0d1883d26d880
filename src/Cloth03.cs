/*
 * When the wearer is hit, a 15-in-100 chance (Range 0..99 below 15) zeroes the shared bAtk.
 */
using UnityEngine;
//剑士风衣
public class Cloth03 : ClothItem
{
    public override bool OnBeHit(Character character, out int buffshow)
    {

        if (UnityEngine.Random.Range(0, 100) < 15)
        {
            GameManager.instance.model.bAtk = 0;
            buffshow = 1;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
