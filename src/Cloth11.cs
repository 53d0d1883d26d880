/*
 * Adds 6 to the wearer's maximum and current defence at battle start.
 */
using UnityEngine;
//举世之衣
public class Cloth11 : ClothItem
{
    public override bool OnStartBattle(out int buffshow)
    {
        character.AddDefMax(6);
        buffshow = 1;
        return true;
    }
}
