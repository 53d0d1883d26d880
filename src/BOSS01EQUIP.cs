/*
 * Boss equipment: the first three hits zero bAtk while its wings are shown. After that, one heal
 * to full fires below 40% defence. Its skill splits one time in three.
 */
using UnityEngine;


public class BOSS01EQUIP : EnemyEquip
{

    public int wudiTime;
    public int guiyuan;
    public GameObject wings;

    public override bool OnStartBattle(out int buffshow)
    {
        // Both counters reset at every battle start, so the three-hit shield and the single heal
        // apply per battle.
        wudiTime = 3;
        guiyuan = 1;
        wings = GameManager.instance.AddWing(character);
        buffshow = 1;
        return true;
    }

    public override float OnUseSkill(out bool isOFF)
    {
        // 分裂
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            // Range(0, 3) yields 0, 1 or 2, so this branch fires one time in three and returns
            // 1.15 with isOFF set.
            GameManager.instance.FenLie(character, enemy);
            isOFF = true;
            return 1.15f;
        }
        isOFF = false;
        return 0;
    }
    public override bool OnBeHit(Character enemy, out int buffshow)
    {
        // 无敌
        if (wudiTime > 0)
        {
            GameManager.instance.model.bAtk = 0;
            wudiTime--;
            if (wudiTime == 0)
            {
                UnityEngine.Object.Destroy(wings);
            }
            buffshow = 1;
            return true;
        }
        // 复原
        else if (((float)character.battleDef / character.battleDefMax) < 0.4f && guiyuan != 0)
        {
            // The float cast avoids integer division; e.g. 7/20 gives 0.35 and passes, and Heal
            // clamps the 99 down to battleDefMax.
            character.Heal(99);
            guiyuan = 0;
            buffshow = 1;
            return true;
        }
        buffshow = 0;
        return false;
    }
}
