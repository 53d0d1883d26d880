/*
 * At battle start, adds 100 to the wearer's beCrit and reports nothing.
 */
using UnityEngine;
//真不死神甲
public class Cloth02 : ClothItem
{
    public override bool OnStartBattle(out int buffshow)
    {
        #region
        character.beCrit += 100;
        #endregion
        buffshow = 0;
        return false;
    }
}
