/*
 * On skill use, 3% of the time calls GameManager.CallDragon for the character, returning 10 with
 * isOFF true; otherwise returns 0.
 */
using UnityEngine;

/// <summary>
/// 蒙古牟氏老铁器 - 使用技能概率召唤巨龙
/// </summary>
public class Weapon17:Weapon
{
    public override float OnUseSkill(out bool isOFF)
    {
        if (Random.Range(0, 100) < 3)
        {
            GameManager.instance.CallDragon(character);
            isOFF = true;
            return 10;
        }
        isOFF = false;
        return 0;
    }
}
