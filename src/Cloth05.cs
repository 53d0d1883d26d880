/*
 * On being hit, a coin flip halves bAtk with integer division (7 becomes 3); it never reports a
 * trigger.
 */
using UnityEngine;
//神盾兵服
public class Cloth05 : ClothItem
{
    public override bool OnBeHit(Character character, out int buffshow)
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            GameManager.instance.model.bAtk=GameManager.instance.model.bAtk/2;
        }
        buffshow = 0;
        return false;
    }
}
