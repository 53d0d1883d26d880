/*
 * At battle start, raises the wearer's dodge by 15, capped at 75, and reports nothing.
 */
using UnityEngine;
// 吸血衣
public class Cloth01 : ClothItem
{
    public override bool OnStartBattle(out int buffshow)
    {
        #region
        character.dodge += 15;
        if (character.dodge > 75)
        {
            character.dodge = 75;
        }
        #endregion
        buffshow = 0;
        return false;
    }
}
