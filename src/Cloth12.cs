/*
 * Gives the wearer a shield at battle start and always reports a trigger.
 */
using UnityEngine;
//神盾战衣
public class Cloth12 : ClothItem
{
    public override bool OnStartBattle(out int buffshow)
    {
        character.AddShield();
        buffshow = 1;
        return true;
    }
}
