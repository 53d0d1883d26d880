/*
 * When an attack starts, sets the model's bAtk to 999 with a 15% chance, showing buff 1.
 */
using UnityEngine;

/// <summary>
/// 沙漠之鹫的弯刀 - 开场概率造成致命一击
/// </summary>
public class Weapon16 : Weapon
{
    public override bool OnStartAttack(out int buffshow)
    {
        // Random.Range(0, 100) gives 0 to 99, so 15 of 100 values pass.
        if (Random.Range(0, 100) < 15)
        {
            GameManager.instance.model.bAtk = 999;
            buffshow = 1;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
