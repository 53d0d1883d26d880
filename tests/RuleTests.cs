/*
 * Checks battle and save rules by calling Character, Player, Model and equipment methods directly
 * rather than through a whole fight. Battle() opens a game with two heroes and two enemies and
 * gives all four 10 attack and 20 of 20 defence, so each hook's effect reads as a change from
 * those numbers. Hook() points one equipment object at its wearer and enemy and checks its class.
 * NextRoll() re-seeds UnityEngine.Random so the hook's first roll lands where the test wants.
 * Stats() resets one character between hooks, because effects build on each other through a test.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The rules the battle and the save rest on: damage and heal caps, the save string, the
/// equipment hooks, levels and ReCount, and the canvas' axis.</summary>
public class RuleTests : GameTest
{
    Player a, b;
    Enemy e1, e2;

    /// <summary>A game scene with two recruits (吕布, 关羽) and two year-1 enemies (no equipment, no shields).</summary>
    void Battle()
    {
        NewGame();
        a = Recruit(0);
        b = Recruit(1);
        // Two enemies are added, then frames run so both are in Model.enemyList in that order.
        GameManager.instance.AddEnemy();
        GameManager.instance.AddEnemy();
        Engine.RunUntilIdle(60);
        e1 = Model.enemyList[0];
        e2 = Model.enemyList[1];
        // The same stats for all four replace the values from the tables.
        foreach (Character c in new Character[] { a, b, e1, e2 }) Stats(c, 10, 20, 20);
    }

    static void Stats(Character c, int atk, int def, int max)
    {
        // Writes the three fields directly, with no clamping or recount.
        c.battleAtk = atk;
        c.battleDef = def;
        c.battleDefMax = max;
    }

    /// <summary>Seeds Random so that its next Range(0, max) satisfies the test.</summary>
    static void NextRoll(Func<int, bool> test, int max = 100)
    {
        // Tries seeds 0, 1, 2 and so on with no upper bound, so a test that no draw can meet never
        // returns.
        for (int s = 0; ; s++)
        {
            UnityEngine.Random.InitState(s);
            // Only the first draw after seeding is tested. The seed works only if the code under
            // test draws Range(0, max) first, with the same max.
            if (!test(UnityEngine.Random.Range(0, max))) continue;
            // Re-seeding with the found seed puts Random back just before that draw for the code
            // under test.
            UnityEngine.Random.InitState(s);
            return;
        }
    }

    static T Hook<T>(Equipment item, Character wearer, Character enemy = null) where T : Equipment
    {
        // The tables hand out shared equipment objects, so each call repoints character and enemy;
        // enemy is null unless given.
        item.character = wearer;
        item.enemy = enemy;
        // IsType fails if the table entry is another class, which ties each table id to its class.
        return Assert.IsType<T>(item);
    }

    [Fact]
    public void Character_HurtHealAtkAndDefMax_ClampAndRebirth()
    {
        Battle();
        // A negative amount changes nothing; Hurt returns whether the character died.
        Assert.False(a.Hurt(-5));
        Assert.Equal(20, a.battleDef);
        Assert.False(a.Hurt(3));
        Assert.Equal((17, 3), (a.battleDef, a.battleDefLoss));
        // With one rebirth, a blow of 99 leaves 1 defence instead of killing. It uses up
        // rebornTime and adds 19 to the loss (20 − 1).
        a.rebornTime = 1;
        Assert.False(a.Hurt(99));
        Assert.Equal((1, 19, 0), (a.battleDef, a.battleDefLoss, a.rebornTime));
        // Heal returns true only on reaching full: 1 + 5 = 6 is not full, while 6 + 50 stops at
        // 20.
        Assert.False(a.Heal(5));
        Assert.Equal((6, 14), (a.battleDef, a.battleDefLoss));
        Assert.True(a.Heal(50));
        Assert.Equal(20, a.battleDef);
        Assert.True(a.ChickFullHp());

        // AddAtk stops at 0 going down. AddDefMax moves the current value together with the max,
        // and a large negative change leaves both at 1.
        a.AddAtk(25);
        Assert.Equal(30, a.battleAtk);
        a.AddAtk(-99);
        Assert.Equal(0, a.battleAtk);
        a.AddDefMax(50);
        Assert.Equal((60, 60), (a.battleDef, a.battleDefMax));
        a.AddDefMax(-99);
        Assert.Equal((1, 1), (a.battleDef, a.battleDefMax));

        // With 1 defence and no rebirth, a blow of 5 kills: the hero leaves playerList and b moves
        // up to place 0.
        Assert.True(a.Hurt(5));
        Assert.DoesNotContain(a, Model.playerList);
        Assert.Equal(0, b.placeInList);
        // The killed enemy leaves enemyList at once; its object is destroyed only after frames
        // run, and then it converts to false.
        Assert.True(e2.Hurt(99));
        Assert.DoesNotContain(e2, Model.enemyList);
        Engine.RunUntilIdle(60);
        Assert.False(e2);
    }

    [Fact]
    public void Model_SaveString_HasFiveFieldsAndTwelveAPlayer_EmptyStoreLoadsNothing()
    {
        // Hard level 1.5 makes the fourth save field a non-integer.
        NewGame(1.5f);
        var p = Recruit(16); // 诸葛亮
        (p.exp, p.weaponExp, p.clothExp, p.horseExp, p.horseRate, p.isCut) = (150, 20, 30, 40, 2, true);
        p.weaponDefine = Model.GetWeapon(21);
        p.clothDefine = Model.GetCloth(7);
        p.horseDefine = Model.GetHorse(3);
        p.battleDefLoss = 4;
        (Model.whichYear, Model.step, Model.hasKill) = (3, 7, 9);
        Model.SaveData();
        // Five game fields (year 3, step 7, 9 kills, level 1.5, 1 hero), then the hero's twelve.
        // These are id 16, exp 150, weapon, cloth and horse exp 20/30/40, isCut, isKuiHua,
        // horseRate 2, gear ids 21, 7 and 3, and loss 4.
        Assert.Equal("3,7,9,1.5,1,16,150,20,30,40,True,False,2,21,7,3,4,", PlayerPrefs.GetString("Data"));
        // The 17 values plus the empty piece after the last comma.
        Assert.Equal(5 + 12 + 1, Model.LoadData().Length);

        PlayerPrefs.DeleteKey("Data");
        // On an empty store LoadData returns one empty string, and LoadGame with Load = 1 then
        // builds no hero.
        Assert.Equal(new[] { "" }, Model.LoadData());
        NewGame();
        PlayerPrefs.SetInt("Load", 1);
        GameManager.instance.LoadGame();
        Engine.RunUntilIdle(60);
        Assert.Empty(Model.playerList);
        Assert.Equal("普通状态", Model.gameState);
    }

    [Fact]
    public void WeaponHooks_DoWhatTheyDescribe()
    {
        Battle();
        var m = Model;
        int show;
        // Weapon01 (id 18) raises the wearer's attack from 10 to 12, show 1; Weapon03 (id 20)
        // marks the hit enemy weak.
        Assert.True(Hook<Weapon01>(m.GetWeapon(18).weapon, a).OnStartAttack(out show));
        Assert.Equal((12, 1), (a.battleAtk, show));
        Assert.True(Hook<Weapon03>(m.GetWeapon(20).weapon, a, e1).OnHit(out show));
        Assert.True(e1.isWeek);
        // Weapon04 (id 21) raises teammate b's max and current defence from 20 to 21, show 2;
        // Weapon08 (id 25) sets crit 50.
        Hook<Weapon04>(m.GetWeapon(21).weapon, a).OnStartBattle(out show);
        Assert.Equal((21, 21, 2), (b.battleDefMax, b.battleDef, show));
        Hook<Weapon08>(m.GetWeapon(25).weapon, a).OnStartBattle(out _);
        Assert.Equal(50, a.crit);

        var w13 = Hook<Weapon13>(m.GetWeapon(30).weapon, a);
        // Weapon13 (id 30) cuts a blow of 11 to 6 at the start of an attack.
        m.bAtk = 11;
        w13.OnStartAttack(out _);
        Assert.Equal(6, m.bAtk);
        m.whichPlayerAttack = 0;
        // After the first blow isPlayerAttack is set and whichPlayerAttack goes from 0 to 2; the
        // second call, with the flag cleared, leaves it false.
        w13.OnAfterAttack(out _); // first of two blows: the same player strikes again
        Assert.True(m.isPlayerAttack);
        Assert.Equal(2, m.whichPlayerAttack);
        m.isPlayerAttack = false;
        w13.OnAfterAttack(out _);
        Assert.False(m.isPlayerAttack);

        // b is reset to 5 of 21. Weapon14 (id 31) heals it to 12 on a kill, then Weapon15 (id 32)
        // raises attack 10 → 12, max 21 → 23 and current 12 → 14.
        Stats(b, 10, 5, 21);
        Assert.True(Hook<Weapon14>(m.GetWeapon(31).weapon, b).OnKill(out _));
        Assert.Equal(12, b.battleDef);
        Hook<Weapon15>(m.GetWeapon(32).weapon, b).OnKill(out _);
        Assert.Equal((12, 23, 14), (b.battleAtk, b.battleDefMax, b.battleDef));
        // With a roll under 15, Weapon16 (id 33) sets the blow to 999.
        NextRoll(r => r < 15);
        Assert.True(Hook<Weapon16>(m.GetWeapon(33).weapon, b).OnStartAttack(out _));
        Assert.Equal(999, m.bAtk);
        // Weapon18 (id 35) lowers e2's attack from 10 to 9 and its max and current defence from 20
        // to 19, show 4.
        Hook<Weapon18>(m.GetWeapon(35).weapon, a).OnStartBattle(out show);
        Assert.Equal((9, 19, 19, 4), (e2.battleAtk, e2.battleDefMax, e2.battleDef, show));

        var w20 = Hook<Weapon20>(m.GetWeapon(37).weapon, b);
        // Weapon20 (id 37) sets crit to −100 and raises a blow of 10 to 13 while returning false.
        w20.OnStartBattle(out _);
        Assert.Equal(-100, b.crit);
        m.bAtk = 10;
        Assert.False(w20.OnStartAttack(out _));
        Assert.Equal(13, m.bAtk);

        var w22 = Hook<Weapon22>(m.GetWeapon(39).weapon, b);
        // With no enemy, Weapon22 (id 39) returns false; with e1 at 10 it takes 3 defence from e1
        // (10 → 7) and gives it to b (5 → 8).
        Assert.False(w22.OnStartBattle(out _));
        Stats(e1, 10, 10, 10);
        Stats(b, 10, 5, 20);
        w22.enemy = e1;
        Assert.True(w22.OnStartBattle(out show));
        Assert.Equal((8, 7, 5), (b.battleDef, e1.battleDef, show));
        // Weapon23 (id 40) refills b to 20 at the end of battle; with roll 0 of 2, Weapon24 (id
        // 41) shields b after an attack.
        Hook<Weapon23>(m.GetWeapon(40).weapon, b).OnEndBattle(out _);
        Assert.Equal(20, b.battleDef);
        NextRoll(r => r == 0, 2);
        Hook<Weapon24>(m.GetWeapon(41).weapon, b).OnAfterAttack(out _);
        Assert.True(b.isShield);
    }

    [Fact]
    public void ClothHooks_DoWhatTheyDescribe()
    {
        Battle();
        var m = Model;
        // Cloth01 (id 6) raises dodge from 70 to 75; Cloth02 (id 7) sets beCrit 100.
        a.dodge = 70;
        Hook<Cloth01>(m.GetCloth(6).cloth, a).OnStartBattle(out _);
        Assert.Equal(75, a.dodge);
        Hook<Cloth02>(m.GetCloth(7).cloth, a).OnStartBattle(out _);
        Assert.Equal(100, a.beCrit);
        // With a roll under 15, Cloth03 (id 8) cancels a blow of 9 entirely and returns true.
        NextRoll(r => r < 15);
        m.bAtk = 9;
        Assert.True(Hook<Cloth03>(m.GetCloth(8).cloth, a).OnBeHit(e1, out _));
        Assert.Equal(0, m.bAtk);
        (b.dodge, b.hit) = (10, 10);
        // Cloth04 (id 9), on the wearer's death, lifts teammate b's dodge and hit from 10 to 18,
        // while a stays at 75.
        Assert.True(Hook<Cloth04>(m.GetCloth(9).cloth, a).OnDie(out var show));
        Assert.Equal((75, 18, 18, 2), (a.dodge, b.dodge, b.hit, show));
        // With roll 0 of 2, Cloth05 (id 10) cuts a blow of 7 to 3.
        NextRoll(r => r == 0, 2);
        m.bAtk = 7;
        Hook<Cloth05>(m.GetCloth(10).cloth, a).OnBeHit(e1, out _);
        Assert.Equal(3, m.bAtk);
        // Cloth06 gives one rebirth, Cloth07 shields a and b on death, and Cloth08 cuts the blow
        // left from Cloth05 from 3 to 1.
        Hook<Cloth06>(m.GetCloth(11).cloth, a).OnStartBattle(out _);
        Assert.Equal(1, a.rebornTime);
        Hook<Cloth07>(m.GetCloth(12).cloth, a).OnDie(out _);
        Assert.True(a.isShield && b.isShield);
        Hook<Cloth08>(m.GetCloth(13).cloth, a).OnBeHit(e1, out _);
        Assert.Equal(1, m.bAtk);

        // Cloth09 (id 14) trades defence for dodge at the start (defence 11 → 1, dodge 10 → 30)
        // and restores defence to 11 at the end.
        Stats(b, 10, 11, 11);
        b.dodge = 10;
        var c9 = Hook<Cloth09>(m.GetCloth(14).cloth, b);
        c9.OnStartBattle(out _);
        Assert.Equal((30, 1), (b.dodge, b.battleDef));
        c9.OnEndBattle(out _);
        Assert.Equal(11, b.battleDef);
        Stats(b, 10, 5, 20);
        // Cloth10 (id 15) heals b from 5 to 7 when someone dies; Cloth11 (id 16) adds 6 to current
        // and max, 7/20 → 13/26.
        Hook<Cloth10>(m.GetCloth(15).cloth, b).OnPeopleDie(out _);
        Assert.Equal(7, b.battleDef);
        Hook<Cloth11>(m.GetCloth(16).cloth, b).OnStartBattle(out _);
        Assert.Equal((13, 26), (b.battleDef, b.battleDefMax));
        Stats(a, 10, 20, 20);
        // The shield is removed first, so Cloth12's shield is a new one; after frames shieldMon
        // holds one child.
        a.RemoveShield();
        Hook<Cloth12>(m.GetCloth(17).cloth, a).OnStartBattle(out _);
        Assert.True(a.isShield);
        Engine.RunUntilIdle(60);
        Assert.Equal(1, a.shieldMon.childCount);
    }

    [Fact]
    public void HorseHooks_DoWhatTheyDescribe()
    {
        Battle();
        var m = Model;
        int show;
        // Horse01 (id 3), when hit, lowers attacker e1's attack from 10 to 9 and leaves the
        // wearer's attack alone, show 3.
        Assert.True(Hook<Horse01>(m.GetHorse(3).horse, a).OnBeHit(e1, out show));
        Assert.Equal((9, 10, 3), (e1.battleAtk, a.battleAtk, show));
        Stats(a, 10, 5, 20);
        // Horse02 (id 4) heals 5 → 7 on a dodge.
        Hook<Horse02>(m.GetHorse(4).horse, a).OnDodge(out _);
        Assert.Equal(7, a.battleDef);
        // Horse03 (id 5) on a kill sets isPlayerAttack and moves whichPlayerAttack from 0 to 2, as
        // Weapon13 does after a blow; Horse04 (id 6) sets hit 210.
        m.whichPlayerAttack = 0;
        Hook<Horse03>(m.GetHorse(5).horse, a).OnKill(out _);
        Assert.True(m.isPlayerAttack);
        Assert.Equal(2, m.whichPlayerAttack);
        Hook<Horse04>(m.GetHorse(6).horse, a).OnStartBattle(out _);
        Assert.Equal(210, a.hit);

        var h5 = Hook<Horse05>(m.GetHorse(7).horse, a);
        // Horse05 (id 7) does nothing at 10 of 45, heals 5 → 15 at 5 of 45, and reaches 4 from 1
        // of 6.
        Stats(a, 10, 10, 45);
        Assert.False(h5.OnBeHit(e1, out _));
        Stats(a, 10, 5, 45);
        Assert.True(h5.OnBeHit(e1, out _));
        Assert.Equal(15, a.battleDef);
        Stats(a, 10, 1, 6);
        h5.OnBeHit(e1, out _);
        Assert.Equal(4, a.battleDef);

        Stats(a, 10, 20, 20);
        // The same Horse06 object is hooked to a, then to b. After both calls a has 12 attack and
        // 24/24 defence, b keeps 10 and 20, and the second call returns true.
        Hook<Horse06>(m.GetHorse(8).horse, a).OnStartBattle(out _);
        Assert.True(Hook<Horse06>(m.GetHorse(8).horse, b).OnStartBattle(out _));
        Assert.Equal((12, 24, 24), (a.battleAtk, a.battleDefMax, a.battleDef));
        Assert.Equal((10, 20), (b.battleAtk, b.battleDefMax));
        // Horse07 (id 9), on a crit, raises b's attack from 10 to 11 and max from 20 to 21, show
        // 2.
        Hook<Horse07>(m.GetHorse(9).horse, a).OnCrit(out show);
        Assert.Equal((11, 21, 2), (b.battleAtk, b.battleDefMax, show));

        var h8 = Hook<Horse08>(m.GetHorse(10).horse, a);
        // Horse08 (id 10) returns false while no enemy has a shield; once e2 has one, the shield
        // moves to a.
        Assert.False(h8.OnStartBattle(out _));
        e2.AddShield();
        Assert.True(h8.OnStartBattle(out _));
        Assert.True(a.isShield);
        Assert.False(e2.isShield);
        (a.dodge, b.dodge) = (72, 10);
        Hook<Horse09>(m.GetHorse(11).horse, a).OnStartBattle(out _);
        Assert.Equal((75, 15), (a.dodge, b.dodge));
    }

    [Fact]
    public void EnemyEquipment_DoesWhatItDescribes()
    {
        Battle();
        var m = Model;
        int show;
        // With e1 at 29 attack, EnemyEquip01 raises it to 30.
        Stats(e1, 29, 5, 20);
        Assert.True(Hook<EnemyEquip01>(new EnemyEquip01(), e1).OnStartAttack(out _));
        Assert.Equal(30, e1.battleAtk);
        // With a roll of 60 or more, EnemyEquip02 heals 5 → 9; under 60 it returns false.
        NextRoll(r => r >= 60);
        Hook<EnemyEquip02>(new EnemyEquip02(), e1).OnAfterAttack(out _);
        Assert.Equal(9, e1.battleDef);
        NextRoll(r => r < 60);
        Assert.False(new EnemyEquip02 { character = e1 }.OnAfterAttack(out _));
        // With a roll under 30, EnemyEquip03 raises e2's max and current defence to 21, show 2.
        NextRoll(r => r < 30);
        Hook<EnemyEquip03>(new EnemyEquip03(), e1).OnStartAttack(out show);
        Assert.Equal((21, 21, 2), (e2.battleDefMax, e2.battleDef, show));
        // EnemyEquip04 does nothing on 30 or more; under 30 it raises e2's attack from 10 to 11.
        NextRoll(r => r >= 30);
        Assert.False(new EnemyEquip04 { character = e1 }.OnStartAttack(out _));
        NextRoll(r => r < 30);
        new EnemyEquip04 { character = e1 }.OnStartAttack(out _);
        Assert.Equal(11, e2.battleAtk);
        Stats(e2, 11, 5, 20);
        // With a roll under 80, EnemyEquip05 leaves e2 at 6 and e1 at 11 defence, from 5 and 9.
        NextRoll(r => r < 80);
        new EnemyEquip05 { character = e1 }.OnStartAttack(out _);
        Assert.Equal((6, 11), (e2.battleDef, e1.battleDef));

        // EnemyEquip06 shields e2 but not its wearer e1; a second call returns false.
        var e6 = new EnemyEquip06 { character = e1 };
        Assert.True(e6.OnAfterAttack(out _));
        Assert.True(e2.isShield);
        Assert.False(e1.isShield);
        Assert.False(e6.OnAfterAttack(out _));
        // With a roll under 30, EnemyEquip07 on a hit lowers both heroes' attack from 10 to 9,
        // show 4.
        NextRoll(r => r < 30);
        Assert.True(new EnemyEquip07 { character = e1 }.OnHit(out show));
        Assert.Equal((9, 9, 4), (a.battleAtk, b.battleAtk, show));

        // The boss: three blows come to nothing (the wings go with the last), then one full heal below 40 %.
        var boss = new BOSS01EQUIP { character = e1 };
        // Reset to 20/20, so the heal below starts from a known full value.
        Stats(e1, 10, 20, 20);
        boss.OnStartBattle(out _);
        Assert.Equal(1, Clones("Wing"));
        for (int i = 0; i < 3; i++)
        {
            m.bAtk = 10;
            Assert.True(boss.OnBeHit(a, out _));
            Assert.Equal(0, m.bAtk);
        }
        // Frames run so the destroyed Wing clone drops out of the active list.
        Engine.RunUntilIdle(60);
        Assert.Equal(0, Clones("Wing"));
        m.bAtk = 10;
        // After three blows, a blow passes unchanged. At 7 of 20 (35 %) the boss heals to 20 once,
        // and the same drop later gets no heal.
        Assert.False(boss.OnBeHit(a, out _));
        Assert.Equal(10, m.bAtk);
        e1.battleDef = 7;
        Assert.True(boss.OnBeHit(a, out _));
        Assert.Equal(20, e1.battleDef);
        e1.battleDef = 7;
        Assert.False(boss.OnBeHit(a, out _));
    }

    [Fact]
    public void PlayerLevelsAndReCount_FollowExpEquipmentAndCaps()
    {
        NewGame();
        var p = Recruit(16); // 诸葛亮: Atk 240, Def 300
        // 350 exp gives level 3.
        p.exp = 350;
        Assert.Equal(3, p.Lv());
        p.weaponDefine = Model.GetWeapon(3); // 竹简, Atk 80
        p.ReCountAtk();
        // The weapon part is 80/20 = 4 at weapon level 1 and 8 at level 5. Level 2 applies 1.4,
        // and the resulting 5.6 is kept as 5.
        Assert.Equal(12 + 1 + 4, p.battleAtk);
        p.weaponExp = 999;
        // 999 weapon exp stops at level 5, as 99999 exp stops Lv at 10.
        Assert.Equal(5, p.WeaponLv());
        p.ReCountAtk();
        Assert.Equal(12 + 1 + 8, p.battleAtk);
        p.weaponExp = 250; // level 2 of 5: 80/20 * 1.4
        p.ReCountAtk();
        Assert.Equal(12 + 1 + 5, p.battleAtk);
        p.exp = 99999;
        Assert.Equal(10, p.Lv());

        p.exp = 350;
        p.clothDefine = Model.GetCloth(1); // 布袍, Def 40
        p.clothExp = 500;
        p.battleDefLoss = 10;
        p.ReCountDef();
        // Max 41 minus loss 10 gives 31; a loss of 100 leaves 1, never less.
        Assert.Equal((41, 31), (p.battleDefMax, p.battleDef));
        p.battleDefLoss = 100;
        p.ReCountDef();
        Assert.Equal(1, p.battleDef);

        p.battleDefLoss = 0;
        p.horseDefine = Model.GetHorse(6); // Horse04, Dodge 8
        (p.horseRate, p.horseExp) = (2, 300);
        var w20 = Model.GetWeapon(37);
        p.weaponDefine = w20;
        w20.weapon.character = p;
        w20.weapon.OnStartBattle(out _);
        p.horseDefine.horse.character = p;
        p.horseDefine.horse.OnStartBattle(out _);
        // The hooks set crit −100 (Weapon20) and hit 210 (Horse04). IntoBattle puts them back to 0
        // and 10 and sets dodge to 10 + 8 + 4 + 3 = 25.
        Assert.Equal((-100, 210), (p.crit, p.hit));
        p.IntoBattle();
        Assert.Equal((0, 10, 10 + 8 + 4 + 3), (p.crit, p.hit, p.dodge));
        // HorseDodge stops at 75 even at rate 50.
        p.horseRate = 50;
        Assert.Equal(75, p.HorseDodge());

        // Atk 240 passes the check and 900 does not. ChickAtk lowers the table Atk to 600 and
        // recounts battleAtk to 30, as 240 gave 12; ChickDef likewise brings Def to 600 with max
        // 60.
        Assert.False(p.ChickDefineAtk());
        p.characterDefine.Atk = 900;
        Assert.True(p.ChickDefineAtk());
        p.ChickAtk();
        Assert.Equal(600, p.characterDefine.Atk);
        Assert.Equal(30, p.battleAtk);
        p.characterDefine.Def = 900;
        p.ChickDef();
        Assert.Equal((600, 60), (p.characterDefine.Def, p.battleDefMax));
    }

    [Fact]
    public void CanvasFix_MatchesHeightWhenLandscape_WidthWhenTallPortrait()
    {
        // Landscape 1920×1080 must give 1 (match height) and tall portrait 1080×2340 must give 0
        // (match width).
        foreach (var (w, h, match) in new[] { (1920, 1080, 1f), (1080, 2340, 0f) })
        {
            Screen.SetResolution(w, h, true);
            Engine.LoadSceneNow(2);
            var scaler = Active<UnityEngine.UI.CanvasScaler>()[0];
            // Setting 0.5 before the frames means the asserted value can only come from the canvas
            // code running in them.
            scaler.matchWidthOrHeight = 0.5f;
            Engine.RunUntilIdle(60);
            Assert.Equal(match, scaler.matchWidthOrHeight);
        }
    }
}
