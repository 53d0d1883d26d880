/*
 * Heals the wearer by 2 whenever anyone dies, reporting code 1.
 */
using UnityEngine;
//神秘法帕
public class Cloth10 : ClothItem
{
    public override bool OnPeopleDie(out int buffshow)
    {
        character.Heal(2);
        buffshow = 1;
        return true;
    }
}
