/*
 * Exercises the shop and team flows of a fresh game from NewGame, driving them with scripted Run
 * commands such as "click", "drag" and handler names, and reading results back from Model and
 * View. Each test recruits heroes, opens a building, sets an icon's item index field directly,
 * then checks the step count, the state string, the hero's stats and which popup object was
 * cloned. Where the pointer must rest on a chosen hero, the test calls PointAt and then AddWeapon
 * or AddItem itself in place of a drag command, so refused drops can be checked.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Jobs 8-14: the tavern, the four shops, refresh and back, and the team (swap, property panels, dismissal).</summary>
public class ShopTests : GameTest
{
    /// <summary>The first blue number in ShowText: what the shown item adds.</summary>
    static int Shown(string before) =>
        (int)float.Parse(Regex.Match(View.ShowText.text, before + @"<color=blue>([\d.]+)</color>").Groups[1].Value, CultureInfo.InvariantCulture);

    /// <summary>Puts the pointer on c, as the end of a drag does before the icon's OnMouseUp.</summary>
    static void PointAt(Component c) => Input.mousePosition = Camera.main.WorldToScreenPoint(c.transform.position);

    [Fact]
    public void Tavern_CostsAStep_ShowsTheChosenHero_RecruitsUpToSix_QuitClosesTheBuyPanel()
    {
        var gm = NewGame();
        // Five recruits leave room for exactly one more, so the first recruit below fills the team
        // to six and the second is refused.
        for (int id = 0; id < 5; id++) Recruit(id);
        Run("OpenJiuGuan");
        // Opening the tavern takes one step, leaving 4; the step sprite's name mirrors the number.
        Assert.Equal((4, "4"), (Model.step, View.StepText.sprite.name));
        Assert.True(View.jiuguanPanel.activeSelf && View.backButton.activeSelf);
        Assert.False(View.dowmPanel.activeSelf);
        Assert.NotEmpty(Active<JiuGuanPeople>());

        var seat = Active<JiuGuanPeople>()[0];
        var hero = seat.characterDefine;
        // The seated hero must not already be on the team, or recruiting it would not prove that a
        // new member joined.
        Assert.DoesNotContain(hero.ID, Model.myCharacter);
        Run("click JiuGuanPeople 0");
        Assert.True(View.jiuguanBuyPanel.activeSelf);
        string sex = hero.CharacterSex == Sex.Man ? "男" : "女", type = hero.Type == CharacterType.Wen ? "文" : "武";
        // The panel shows attack as Atk/20 and defence as Def/10 with integer division, so an Atk
        // of 420 shows as 21.
        Assert.Equal($"{hero.Name}<{sex}><{type}> 攻击:{hero.Atk / 20} 防御:{hero.Def / 10}", View.ShowText.text);
        Assert.Equal((hero.Name, (hero.Atk / 20).ToString()), (View.jiuguanName.text, View.jiuguanAtk.sprite.name));
        // Quitting only closes the buy panel; the game stays in the tavern state so another seat
        // can be chosen.
        Run("OnQuitZhaoMuButtonDown");
        Assert.False(View.jiuguanBuyPanel.activeSelf);
        Assert.Equal("酒馆状态", Model.gameState);

        // Recruiting appends the hero at index 5 with placeInList 5, spends a step (4 to 3) and
        // hides both the seat and the buy panel.
        Run("click JiuGuanPeople 0", "OnZhaoMuButtonDown");
        Assert.Equal(6, Model.playerList.Count);
        Assert.Equal((hero.Name, 5), (Model.playerList[5].characterDefine.Name, Model.playerList[5].placeInList));
        Assert.Equal((3, "3"), (Model.step, View.StepText.sprite.name));
        Assert.False(seat.gameObject.activeSelf || View.jiuguanBuyPanel.activeSelf);

        Run("OpenJiuGuan", "click JiuGuanPeople 0");
        // With six members the recruit is refused with the full-team popup and the team stays at
        // six; the step count falls only by the reopening, from 3 to 2.
        gm.OnZhaoMuButtonDown();
        Assert.Equal(1, Clones("fullTeamShowOBJ"));
        Assert.Equal((6, 2), (Model.playerList.Count, Model.step));
    }

    [Fact]
    public void WeaponShop_EquipsTheMatchingType_RefusesTheOtherForFree()
    {
        NewGame();
        var wu = Recruit(HeroOf(CharacterType.Wu));
        var wen = Recruit(HeroOf(CharacterType.Wen));
        Run("OpenWuQiDian");
        Assert.Equal((4, "4"), (Model.step, View.StepText.sprite.name));
        Assert.True(View.wuqiPanel.activeSelf);
        View.weaponIcoms[0].whichWeapon = 6; // 环首刀, a Wu weapon (6 % 6 < 3)
        // Captured before the click so the gain can be compared with the number the description
        // shows.
        int atk = wu.battleAtk;
        Run("click WeaponIcom 0");
        Assert.StartsWith("环首刀，<<color=red>武</color>>攻击<color=blue>6</color>(满级<color=blue>12</color>)", View.ShowText.text);
        // Shown reads the first blue number after "攻击", here 6, which is the base gain rather than
        // the full-level 12.
        int shown = Shown("攻击");

        // Dropping a Wu weapon on the Wen hero is refused at no cost: no weapon, no sprite, the
        // step stays 4 and the icon stays for another try.
        Run("drag WeaponIcom 0 1");
        Assert.Equal(-1, wen.weaponDefine.ID);
        Assert.Null(wen.WeaponSp.sprite);
        Assert.Equal(4, Model.step);
        Assert.True(View.weaponIcoms[0].gameObject.activeSelf);

        // A matching drop equips, adds the shown attack to battleAtk, spends the step, hides the
        // icon and clears the description.
        Run("drag WeaponIcom 0 0");
        Assert.Equal(("环首刀", "weapon6"), (wu.weaponDefine.Name, wu.WeaponSp.sprite.name));
        Assert.Equal(atk + shown, wu.battleAtk);
        Assert.Equal((3, "3"), (Model.step, View.StepText.sprite.name));
        Assert.False(View.weaponIcoms[0].gameObject.activeSelf);
        Assert.Equal("", View.ShowText.text);
    }

    [Fact]
    public void ClothShop_EquipsTheMatchingType_RefusesTheOtherForFree()
    {
        NewGame();
        var wu = Recruit(HeroOf(CharacterType.Wu));
        var wen = Recruit(HeroOf(CharacterType.Wen));
        Run("OpenFuZhuangDian");
        Assert.Equal(4, Model.step);
        Assert.True(View.fuzhuangPanel.activeSelf);
        View.clothIcoms[0].whichCloth = 3; // 锦袍, a Wen cloth (odd)
        // Both current and maximum defence are captured, since the cloth is expected to raise each
        // by the shown amount.
        var (def, max) = (wen.battleDef, wen.battleDefMax);
        Run("click ClothIcon 0");
        Assert.StartsWith("锦袍，<<color=red>文</color>>防御<color=blue>6</color>(满级<color=blue>12</color>)", View.ShowText.text);
        int shown = Shown("防御");

        // The Wen cloth on the Wu hero is refused; the step stays 4 and the icon remains.
        Run("drag ClothIcon 0 0");
        Assert.Equal(-1, wu.clothDefine.ID);
        Assert.Equal(4, Model.step);
        Assert.True(View.clothIcoms[0].gameObject.activeSelf);

        Run("drag ClothIcon 0 1");
        Assert.Equal(("锦袍", "cloth3"), (wen.clothDefine.Name, wen.ClothSp.sprite.name));
        Assert.Equal((def + shown, max + shown), (wen.battleDef, wen.battleDefMax));
        Assert.Equal(3, Model.step);
        Assert.False(View.clothIcoms[0].gameObject.activeSelf);
    }

    [Fact]
    public void HorseFarm_SeatsTheHorseWithItsRate_DodgeRisesAsShown()
    {
        NewGame();
        var p = Recruit(0);
        Run("OpenMaChang");
        Assert.Equal(4, Model.step);
        Assert.True(View.machangPanel.activeSelf);
        var icon = Active<HorseIcon>()[0];
        icon.whichhorse = 3; // 赤兔, Dodge 12
        // Rate 2 is shown with the prefix 上品 and lifts the listed dodge from the base 12 to 16,
        // with 21 at full level.
        icon.rate = 2;
        int dodge = p.HorseDodge();
        Run("click HorseIcon 0");
        Assert.StartsWith("上品赤兔，闪避<color=blue>16</color>(满级<color=blue>21</color>)", View.ShowText.text);
        int shown = Shown("闪避");

        // Seating the horse resets horseExp to 0, shows the horse panel with sprites named for the
        // horse index, and spends a step.
        Run("drag HorseIcon 0 0");
        Assert.Equal(dodge + shown, p.HorseDodge());
        Assert.Equal(("赤兔", 2, 0), (p.horseDefine.Name, p.horseRate, p.horseExp));
        Assert.True(p.HorsePanel.activeSelf);
        Assert.Equal(("horse3", "tail1"), (p.HorseSp.sprite.name, p.HorseTailSp.sprite.name));
        Assert.Equal((3, "3"), (Model.step, View.StepText.sprite.name));
        Assert.False(icon.gameObject.activeSelf);
    }

    [Fact]
    public void ItemShop_HealsTheHurt_RefusesAtFullDefence_ChangesType_ScissorsRefusedOnAWoman()
    {
        var gm = NewGame();
        var man = Recruit(0);
        var woman = Recruit(HeroOf(CharacterType.Wen, Sex.Woman));
        Run("OpenDaoJuDian");
        Assert.Equal(4, Model.step);
        Assert.True(View.daojuPanel.activeSelf);
        // With a maximum of 30, a loss of 8 recomputes to 22 current defence.
        man.battleDefLoss = 8;
        man.ReCountDef();
        Assert.Equal(22, man.battleDef);

        var icon = Active<ItemIcon>()[0];
        icon.whichitem = 1;
        Run("click ItemIcon 0");
        Assert.Equal("中金疮药，可恢复10点防御！", View.ShowText.text);
        // Item 1 restores 10, so 22 becomes 30; healing stops at the maximum and the loss resets
        // to 0.
        Run("drag ItemIcon 0 0");
        Assert.Equal((30, 30, 0), (man.battleDef, man.battleDefMax, man.battleDefLoss));
        Assert.Equal((3, "3"), (Model.step, View.StepText.sprite.name));
        Assert.False(icon.gameObject.activeSelf);

        icon = Active<ItemIcon>()[0];
        icon.whichitem = 0;
        // At full defence, item 0 is refused with the no-need popup; the step stays 3 and the icon
        // remains.
        PointAt(man);
        gm.AddItem(icon);
        Assert.Equal(1, Clones("NoNeedShowOBJ"));
        Assert.Equal((3, 30), (Model.step, man.battleDef));
        Assert.True(icon.gameObject.activeSelf);

        icon.whichitem = 6;
        // Item 6 switches the hero's type to Wen while the dictionary entry for hero 0 stays Wu,
        // so the change lives on the player's own definition; it spends a step, 3 to 2.
        Run("drag ItemIcon 0 0");
        Assert.Equal(CharacterType.Wen, man.characterDefine.Type);
        Assert.Equal(CharacterType.Wu, Model.characterDic[0].Type);
        Assert.Equal(2, Model.step);
        Assert.False(icon.gameObject.activeSelf);

        icon = Active<ItemIcon>()[0];
        icon.whichitem = 8;
        PointAt(woman);
        // Item 8 on a woman is refused with the invalid popup; she is not cut and the step stays
        // 2.
        gm.AddItem(icon);
        Assert.Equal(1, Clones("WuXiaoOBJ"));
        Assert.False(woman.isCut);
        Assert.Equal(2, Model.step);
        Assert.True(icon.gameObject.activeSelf);
    }

    [Fact]
    public void ItemRules_PillsCapAtSixHundred_KuiHuaOnlyOnWomen_ScissorsCutAMan_BigHealShowsFull()
    {
        var gm = NewGame();
        var man = Recruit(0);
        var woman = Recruit(HeroOf(CharacterType.Wen, Sex.Woman));
        Run("OpenDaoJuDian");
        var icon = View.itemIcons[0];
        // Each use resets the step count to 5 and reactivates the icon, so every call is judged on
        // its own, not on steps or icons spent by the one before.
        void Use(int item, Player p) { Model.step = 5; icon.gameObject.SetActive(true); icon.whichitem = item; PointAt(p); gm.AddItem(icon); }

        // Item 4 adds 10 attack, 420 to 430, on the player's definition only; the dictionary keeps
        // 420.
        Use(4, man);
        Assert.Equal(430, man.characterDefine.Atk);
        Assert.Equal(420, Model.characterDic[0].Atk);
        man.characterDefine.Atk = 595;
        // From 595 the same pill stops at the 600 cap and shows the full-attribute popup;
        // battleAtk becomes 600/20 = 30.
        Use(4, man);
        Assert.Equal((600, 30), (man.characterDefine.Atk, man.battleAtk));
        Assert.Equal(1, Clones("FullShuXingOBJ"));
        // At the cap the pill is refused with the no-need popup, and the step stays 5.
        Use(4, man);
        Assert.Equal((1, 5), (Clones("NoNeedShowOBJ"), Model.step));
        // Item 5 raises Def to 310 and battleDefMax to 310/10 = 31.
        Use(5, man);
        Assert.Equal((310, 31), (man.characterDefine.Def, man.battleDefMax));

        // Item 9 is refused on a man; on a woman it sets isKuiHua and fixes Atk and Def at 100,
        // giving battleAtk 5 and battleDefMax 10.
        Use(9, man);
        Assert.Equal(1, Clones("WuXiaoOBJ"));
        Assert.False(man.isKuiHua);
        Use(9, woman);
        Assert.True(woman.isKuiHua);
        Assert.Equal((100, 100, 5, 10), (woman.characterDefine.Atk, woman.characterDefine.Def, woman.battleAtk, woman.battleDefMax));

        // Item 8 on a man marks him cut, switches his sex and body sprite to the woman ones, and
        // spends a step, 5 to 4.
        Use(8, man);
        Assert.True(man.isCut);
        Assert.Equal((Sex.Woman, "woman"), (man.characterDefine.CharacterSex, man.BodySp.sprite.name));
        Assert.Equal(4, Model.step);

        man.battleDefLoss = 20;
        man.ReCountDef();
        // Item 3 heals all of a 20-point loss and shows the full-heal popup.
        Use(3, man);
        Assert.Equal((man.battleDefMax, 0), (man.battleDef, man.battleDefLoss));
        Assert.Equal(1, Clones("FullHpShowOBJ"));
    }

    [Fact]
    public void ShopDrops_OnNothingOrWithoutSteps_ChangeNothing_ARefusedDropKeepsTheEquipmentExp()
    {
        var gm = NewGame();
        var wu = Recruit(HeroOf(CharacterType.Wu));
        var wen = Recruit(HeroOf(CharacterType.Wen));
        Run("OpenWuQiDian");
        var icon = View.weaponIcoms[0];
        icon.whichWeapon = 0; // a Wu weapon
        // The pointer sits on a world point where the test expects no hero, so the drop changes
        // nothing and costs nothing.
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0, 4, 0));
        gm.AddWeapon(icon);
        Assert.Equal((4, -1), (Model.step, wu.weaponDefine.ID));
        Assert.True(icon.gameObject.activeSelf);
        // With no steps left, a drop shows the no-step popup and equips nothing.
        Model.step = 0;
        PointAt(wu);
        gm.AddWeapon(icon);
        Assert.Equal(1, Clones("NoStepShowOBJ"));
        Assert.Equal((0, -1), (Model.step, wu.weaponDefine.ID));

        Model.step = 4;
        wen.weaponExp = 150;
        // Both refused drops leave the weapon and cloth exp at 150; the only step spent is the one
        // for opening the cloth shop, 4 to 3.
        Run("drag WeaponIcom 0 1", "OpenFuZhuangDian");
        wu.clothExp = 150;
        View.clothIcoms[0].whichCloth = 1; // a Wen cloth
        Run("drag ClothIcon 0 0");
        Assert.Equal((-1, -1, 3), (wen.weaponDefine.ID, wu.clothDefine.ID, Model.step));
        Assert.Equal((150, 150), (wen.weaponExp, wu.clothExp));
    }

    [Fact]
    public void RefreshAndBack_RerollAndClose_WithoutStepsNoShopOpens()
    {
        var gm = NewGame();
        // Refreshing costs one step (4 to 3) but keeps the weapon shop open and its state.
        Run("OpenWuQiDian", "OnReflashButtonDown");
        Assert.Equal((3, "武器店状态"), (Model.step, Model.gameState));
        Assert.True(View.wuqiPanel.activeSelf);
        // Opening another shop replaces the open panel rather than stacking on it.
        Run("OpenFuZhuangDian");
        Assert.False(View.wuqiPanel.activeSelf);
        Assert.True(View.fuzhuangPanel.activeSelf);
        // Back closes the panel and back button, restores dowmPanel, returns to the normal state
        // and clears the description.
        Run("OnBackButtonDown");
        Assert.False(View.fuzhuangPanel.activeSelf || View.backButton.activeSelf);
        Assert.True(View.dowmPanel.activeSelf);
        Assert.Equal(("普通状态", ""), (Model.gameState, View.ShowText.text));

        Run("OpenMaChang");
        // At zero steps, refresh is refused with the no-step popup.
        Model.step = 0;
        gm.OnReflashButtonDown();
        Assert.Equal(1, Clones("NoStepShowOBJ"));
        Run("OnBackButtonDown");
        // All five openers are refused at zero steps: each shows the no-step popup, no panel opens
        // and the state stays normal.
        gm.OpenJiuGuan(); gm.OpenWuQiDian(); gm.OpenFuZhuangDian(); gm.OpenMaChang(); gm.OpenDaoJuDian();
        Assert.Equal(5, Clones("NoStepShowOBJ"));
        Assert.All(View.panelDic.Values, p => Assert.False(p.activeSelf));
        Assert.Equal((0, "普通状态"), (Model.step, Model.gameState));
        Assert.True(View.dowmPanel.activeSelf);
    }

    [Fact]
    public void Team_TapTwoToSwap_PropertyPanelsOpenAndClose_RemovePlayerDismisses()
    {
        NewGame();
        var a = Recruit(0);
        var b = Recruit(1);
        Vector2 pa = a.transform.position, pb = b.transform.position;
        // The first tap selects the hero and shows the selection line.
        Run("click Player 0");
        Assert.True(View.choseLine.gameObject.activeSelf);
        Assert.Equal(a, Model.currentPlayer);
        // A second tap on another hero swaps their positions, list order and placeInList, then
        // clears the selection.
        Run("click Player 1");
        Assert.Equal((pb, pa), ((Vector2)a.transform.position, (Vector2)b.transform.position));
        Assert.Equal(new[] { b, a }, Model.playerList);
        Assert.Equal((1, 0), (a.placeInList, b.placeInList));
        Assert.False(View.choseLine.gameObject.activeSelf);
        Assert.Null(Model.currentPlayer);

        // The button toggles one property panel per hero; hero 0's Atk 420 shows as 21, and its
        // defence as current/max, 30/30.
        Run("OnShowPropotyButtonDown");
        var panels = Active<PropotyShowPanel>();
        Assert.Equal(2, panels.Count);
        Assert.StartsWith("吕布 Lv0\n攻击:21 防御:30/30", panels.Single(p => p.player == a).text.text);
        Run("OnShowPropotyButtonDown");
        Assert.Empty(Active<PropotyShowPanel>());

        // After removal b stays alone at place 0, hero 0 leaves myCharacter, and only one Player
        // and one CharacterName remain active.
        Run("RemovePlayer 0");
        Assert.Equal(new[] { b }, Model.playerList);
        Assert.Equal(0, b.placeInList);
        Assert.DoesNotContain(0, Model.myCharacter);
        Assert.Single(Active<Player>());
        Assert.Single(Active<CharacterName>());
    }
}
