/*
 * At battle start, trades defence for dodge: 2 dodge per point of max above 1, capped at 60, and
 * then dodge is capped at 75.
 */
using UnityEngine;
// 护理服
public class Cloth09 : ClothItem
{
    public override bool OnStartBattle(out int buffshow)
    {
        #region
        int weiji = 2 * (character.battleDefMax - 1);
        if (weiji > 60)
        {
            weiji = 60;
        }
        character.dodge += weiji;
        if (character.dodge > 75)
        {
            character.dodge = 75;
        }
        // Hurt leaves exactly 1 defence, e.g. 8 hit for 7; OnEndBattle heals back max - 1,
        // returning the wearer to full.
        character.Hurt(character.battleDef - 1);
        #endregion
        buffshow = 1;
        return true;
    }
    public override bool OnEndBattle(out int buffshow)
    {
        #region
        character.Heal(character.battleDefMax - 1);
        #endregion
        buffshow = 0;
        return false;
    }
}
