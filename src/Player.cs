/*
 * Tracks a team member's experience and the experience of three equipment slots. Each becomes a
 * level by dividing by 100 and capping, and from those levels and the base values ReCountAtk,
 * ReCountDef and HorseDodge derive the battle stats. Fight experience collects in battleExp and
 * moves into exp only in BExpToExp, so the character level changes only there. IntoBattle resets
 * hit and crit values, recomputes every stat and rebinds the equipment objects. Clicks, hp
 * reaching zero and removal from the list are passed to GameManager.instance.
 */
using System;
using UnityEngine;

/// <summary>
/// 玩家角色：经验、等级和三件装备。等级只由保存的经验算出，所以读档后的属性不变。
/// </summary>
public class Player : Character
{
    /// <summary>
    /// Change callbacks that other code invokes. PropotyShowPanel subscribes its Show to all three.
    /// </summary>
    public Action OnWeaponChange;
    public Action OnClothChange;
    public Action OnHorseChange;

    public int exp;//经验
    public int battleExp;//本场战斗获得的经验
    public int weaponExp;
    public int clothExp;
    public int horseExp;
    public int horseRate;//坐骑品级 0-3
    public bool isCut;//用过剪刀
    public bool isKuiHua;//用过葵花

    public WeaponDefine weaponDefine;
    public ClothDefine clothDefine;
    public HorseDefine horseDefine;

    public const int MaxLv = 10;//人物满级
    public const int MaxEquipLv = 5;//装备满级
    public const int MaxDefineAtk = 600;//Atk/20到30
    public const int MaxDefineDef = 600;//Def/10到60

    /// <summary>
    /// Each empty slot gets its own equipment object bound to this player. Its Atk, Def and Dodge
    /// are 0, so an empty slot adds nothing to the stats.
    /// </summary>
    void Awake()
    {
        //空装备位，ID为-1
        weaponDefine = new WeaponDefine { ID = -1, Name = "无", weapon = new Weapon() };
        clothDefine = new ClothDefine { ID = -1, Name = "无", cloth = new ClothItem() };
        horseDefine = new HorseDefine { ID = -1, Name = "无", horse = new Horse() };
        weaponDefine.weapon.character = this;
        clothDefine.cloth.character = this;
        horseDefine.horse.character = this;
    }

    void OnMouseDown()
    {
        GameManager.instance.ChoseCharacter(this);
    }

    protected override void OnHpZero()
    {
        GameManager.instance.RemovePlayerBattle(this);
    }
    protected override void OnRemoveList()
    {
        GameManager.instance.RemoveList(this);
    }

    #region 等级
    //每100经验升一级
    public int Lv()
    {
        // For example, exp 350 gives level 3, and exp 1200 gives 12, which is capped to 10.
        return Mathf.Min(exp / 100, MaxLv);
    }
    public int WeaponLv()
    {
        return Mathf.Min(weaponExp / 100, MaxEquipLv);
    }
    public int ClothLv()
    {
        return Mathf.Min(clothExp / 100, MaxEquipLv);
    }
    public int HorseLv()
    {
        return Mathf.Min(horseExp / 100, MaxEquipLv);
    }

    /// <summary>
    /// Adds only to battleExp. Lv() ignores it until BExpToExp runs.
    /// </summary>
    public void AddExp(int num)
    {
        battleExp += num;
    }
    public void AddWeaponExp(int num)
    {
        weaponExp += num;
    }
    public void AddClothExp(int num)
    {
        clothExp += num;
    }
    public void AddHorseExp(int num)
    {
        horseExp += num;
    }

    /// <summary>
    /// 战斗经验转为经验，升级时isLvup为true
    /// </summary>
    public string BExpToExp(out bool isLvup)
    {
        // Takes the level before and after the transfer. For example, exp 180 plus battleExp 40
        // moves from level 1 to level 2, so isLvup is true. The message is built even when no
        // level was gained.
        int lv = Lv();
        exp += battleExp;
        battleExp = 0;
        isLvup = Lv() > lv;
        return string.Format("{0}升到{1}级！", characterDefine.Name, Lv());
    }
    #endregion

    #region 属性
    /// <summary>
    /// 攻击 = Atk/20 + 等级/2 + 武器攻击（0级Atk/20，满级翻倍），0..30
    /// </summary>
    public void ReCountAtk()
    {
        // For example, weapon Atk 200 at weapon level 5 gives 200/20 = 10, times (1 + 5/5) = 2,
        // for 20. At level 2 it gives 10 × 1.4 = 14. The result is truncated to an int.
        int weaponAtk = (int)(weaponDefine.Atk / 20f * (1 + (float)WeaponLv() / MaxEquipLv));
        //AddAtk从0加起，限制在0..30并显示
        battleAtk = 0;
        // Integer division, so a base Atk of 599 adds 29.
        AddAtk(characterDefine.Atk / 20 + Lv() / 2 + weaponAtk);
    }

    /// <summary>
    /// 防御上限 = Def/10 + 等级 + 衣服防御（0级Def/10，满级翻倍），1..60；battleDefLoss带到下一场
    /// </summary>
    public void ReCountDef()
    {
        // For example, cloth Def 100 at cloth level 0 adds 10.
        int clothDef = (int)(clothDefine.Def / 10f * (1 + (float)ClothLv() / MaxEquipLv));
        // For example, base Def 300 (30) plus level 4 plus cloth 10 gives 44, which lies inside
        // 1..60.
        battleDefMax = characterDefine.Def / 10 + Lv() + clothDef;
        if (battleDefMax < 1)
        {
            battleDefMax = 1;
        }
        else if (battleDefMax > 60)
        {
            battleDefMax = 60;
        }
        // The loss is subtracted from the new maximum and clamped to 1..battleDefMax. With max 44
        // and loss 50 the result is 1.
        battleDef = battleDefMax - battleDefLoss;
        if (battleDef < 1)
        {
            battleDef = 1;
        }
        else if (battleDef > battleDefMax)
        {
            battleDef = battleDefMax;
        }
        ShowDefNum();
    }

    /// <summary>
    /// 闪避 = 10 + 坐骑闪避 + 品级*2 + 坐骑等级（满级+5），最多75
    /// </summary>
    public int HorseDodge()
    {
        // For example, Dodge 20, rate 3 and horse level 5 give 10 + 20 + 6 + 5 = 41. Anything
        // above 75 is cut to 75.
        return Mathf.Min(10 + horseDefine.Dodge + horseRate * 2 + HorseLv(), 75);
    }

    /// <summary>
    /// 每场战斗开始时还原装备改动的属性
    /// </summary>
    public void IntoBattle()
    {
        hit = 10;
        crit = 0;
        beCrit = 0;
        critadd = 0;
        rebornTime = 0;
        // dodge, attack and defence are all recomputed from the current equipment and levels.
        dodge = HorseDodge();
        ReCountAtk();
        ReCountDef();
        // Awake binds only the empty slots, so the objects of the equipment currently worn are
        // pointed at this player here.
        weaponDefine.weapon.character = this;
        clothDefine.cloth.character = this;
        horseDefine.horse.character = this;
    }

    //基础攻击是否已满
    public bool ChickDefineAtk()
    {
        // True once the base value reaches 600, which is also the highest value ChickAtk and
        // ChickDef keep.
        return characterDefine.Atk >= MaxDefineAtk;
    }
    public bool ChickDefineDef()
    {
        return characterDefine.Def >= MaxDefineDef;
    }
    public void ChickAtk()
    {
        // Values above 600 are lowered and values below are left alone. The stat is recomputed in
        // both cases.
        if (characterDefine.Atk > MaxDefineAtk)
        {
            characterDefine.Atk = MaxDefineAtk;
        }
        ReCountAtk();
    }
    public void ChickDef()
    {
        if (characterDefine.Def > MaxDefineDef)
        {
            characterDefine.Def = MaxDefineDef;
        }
        ReCountDef();
    }
    #endregion
}
