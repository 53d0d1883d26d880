/*
 * Sets, rather than adds, one reborn charge for the wearer at battle start.
 */
using UnityEngine;
// 超无敌衣
public class Cloth06 : ClothItem
{
    public override bool OnStartBattle(out int buffshow)
    {

        character.rebornTime = 1;
        buffshow = 0;
        return false;
    }
}
