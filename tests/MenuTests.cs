/*
 * Checks the splash scene and the menu: switches, best record, new game, continue, panels, quit
 * and toast. Tests write PlayerPrefs keys before opening the menu, because the menu reads them
 * when it starts. They then check switch sprites, record texts, visible objects and the active
 * scene number after button names typed through Run. Continue is tested end to end: a game is
 * saved on exit, reloaded from the menu and compared field by field through Team().
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-7: the splash, the menu (switches, best record, new game, continue, panels) and the toast.</summary>
public class MenuTests : GameTest
{
    /// <summary>Opens the menu scene and waits for its fade.</summary>
    static Manu Menu()
    {
        // LoadSceneNow swaps the scene at once; the wait after it lets the fade finish, so objects
        // are in their final state.
        Engine.LoadSceneNow(1);
        Engine.RunUntilIdle(60);
        // Single() fails if the scene holds more or fewer than one Manu.
        return Engine.FindActive<Manu>().Single();
    }

    /// <summary>
    /// Names of the music and sound switch sprites, in that order.
    /// </summary>
    static string[] Sprites(Manu m) => m.soundButtonImg.Select(i => i.sprite.name).ToArray();

    [Fact]
    public void Splash_InitsTheAdSdkAndOpensTheMenuAfterFourSeconds()
    {
        Engine.LoadSceneNow(0);
        // At 3.9 s the splash is still up; the longer wait below crosses the four seconds and
        // lands in the menu.
        Engine.RunUntilIdle(3.9f);
        Assert.Equal(0, Engine.ActiveScene);
        // The ad SDK init line is written during the splash, with Constants.appid.
        Assert.Contains("[GDT] init " + Constants.appid, console.ToString());
        Engine.RunUntilIdle(60);
        Assert.Equal(1, Engine.ActiveScene);
        Assert.Single(Active<Manu>());
    }

    [Fact]
    public void MenuStart_ShowsSwitchesBestRecordAndContinueOnlyWithASave()
    {
        // Both switches stored as off give off sprites and a muted normalAS.
        PlayerPrefs.SetInt("音乐", 0);
        PlayerPrefs.SetInt("音效", 0);
        // A best year of 5 is shown as 4 years. The list's fourth field, 2, gives two rows, each a
        // name plus three gear entries.
        PlayerPrefs.SetInt("ChengJiu", 5);
        PlayerPrefs.SetString("ChengJiuList", "5,困难模式,12,2,吕布,方天画戟,皮甲,赤兔,貂蝉,无,无,无,");
        // Any Data key makes the continue button visible; the short save is never parsed in this
        // test.
        PlayerPrefs.SetString("Data", "2,5,0,1,0,");
        var m = Menu();
        Assert.Equal(new[] { "off", "off" }, Sprites(m));
        Assert.Equal(0f, SoundManager.instance.normalAS.volume);
        Assert.True(m.chengjiuOBJ.activeSelf);
        Assert.Equal(("最佳战绩:4年", "模式:困难模式", "击败:12"), (m.yearText.text, m.modeText.text, m.killText.text));
        var rows = Active<ChengJiuOBJ>().Select(r => string.Join(" ", r.infoText.Select(t => t.text)));
        Assert.Equal(new[] { "吕布 方天画戟 皮甲 赤兔", "貂蝉 无 无 无" }, rows);
        Assert.True(m.LoadGamebutton.activeSelf);
        Assert.False(m.bgshow.activeSelf);

        // With an empty store both switches default on and are written back as 1. No record hides
        // the record panel, and no save hides continue.
        PlayerPrefs.DeleteAll();
        m = Menu();
        Assert.Equal(new[] { "on", "on" }, Sprites(m));
        Assert.Equal(0.8f, SoundManager.instance.normalAS.volume);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("音乐"), PlayerPrefs.GetInt("音效")));
        Assert.False(m.chengjiuOBJ.activeSelf);
        Assert.False(m.LoadGamebutton.activeSelf);
    }

    [Fact]
    public void BestRecord_ShowsTrialCompleteFromYear40_NoRowsWithoutFallen_HiddenWithoutTheList()
    {
        // 42 is past year 40, so the trial-complete text replaces a year count. The fallen count 0
        // gives no rows.
        PlayerPrefs.SetInt("ChengJiu", 42);
        PlayerPrefs.SetString("ChengJiuList", "42,普通模式,80,0,");
        var m = Menu();
        Assert.Equal(("最佳战绩：试玩版通关", "模式:普通模式", "击败:80"), (m.yearText.text, m.modeText.text, m.killText.text));
        Assert.Empty(Active<ChengJiuOBJ>());

        // With ChengJiu still set but the list gone, the record panel stays hidden.
        PlayerPrefs.DeleteKey("ChengJiuList");
        Assert.False(Menu().chengjiuOBJ.activeSelf);
    }

    [Fact]
    public void NewGame_NormalAndHard_StoreLevelAndLoadTheGameAfterTheFade_InYearOneWithFiveSteps()
    {
        // A save and Load = 1 left from before: a new game must ignore both.
        PlayerPrefs.SetString("Data", "9,2,0,1,1,0,0,0,0,0,False,False,0,-1,-1,-1,0,");
        // Runs the same checks for both buttons, each paired with the hard level it must store.
        foreach (var (start, level) in new (Action<Manu>, float)[] { (m => m.InToNormalGame(), 1f), (m => m.InToHardGame(), 1.2f) })
        {
            // Load is set to 1 before each start, so the assert below shows the button writes 0
            // back.
            PlayerPrefs.SetInt("Load", 1);
            start(Menu());
            Assert.Equal(level, PlayerPrefs.GetFloat("HardLevel"));
            Assert.Equal(0, PlayerPrefs.GetInt("Load"));
            // At 0.9 s the fade still runs and scene 1 stays; the game scene loads after it ends.
            Engine.RunUntilIdle(0.9f);
            Assert.Equal(1, Engine.ActiveScene);
            Engine.RunUntilIdle(60);
            Assert.Equal(2, Engine.ActiveScene);
            // A new game starts at year 1 with 5 steps, the two sprites named after those numbers,
            // no heroes and the normal state.
            Assert.Equal((1, 5, "1", "5"), (Model.whichYear, Model.step, View.YearText.sprite.name, View.StepText.sprite.name));
            Assert.Empty(Model.playerList);
            Assert.Equal("普通状态", Model.gameState);
        }
        // The reward video was loaded at some point during the two new games.
        Assert.Contains("[Ad] reward video loaded", console.ToString());
    }

    /// <summary>
    /// Joins every saved hero field with values derived from them (sprites, battle stats, dodge),
    /// so one string compare checks the whole rebuild.
    /// </summary>
    static string Team() => string.Join(" | ", Model.playerList.Select(p =>
        $"{p.characterDefine.ID} {p.characterDefine.CharacterSex} {p.characterDefine.Atk}/{p.characterDefine.Def} {p.placeInList} " +
        $"exp {p.exp} {p.weaponExp} {p.clothExp} {p.horseExp} {p.isCut} {p.isKuiHua} rate {p.horseRate} " +
        $"gear {p.weaponDefine.ID} {p.clothDefine.ID} {p.horseDefine.ID} {p.weaponDefine.weapon.GetType().Name} {p.HorsePanel.activeSelf} " +
        $"sprites {p.BodySp.sprite?.name} {p.WeaponSp.sprite?.name} {p.ClothSp.sprite?.name} {p.HorseSp.sprite?.name} {p.HorseTailSp.sprite?.name} " +
        $"atk {p.battleAtk} def {p.battleDef}/{p.battleDefMax} loss {p.battleDefLoss} dodge {p.HorseDodge()}"));

    [Fact]
    public void Continue_RebuildsTheTeamSavedOnExit_WithGearExpAndDamage()
    {
        // The save writes hard level 1.2. The test checks it still comes back as 1.2 when the
        // decimal mark is the same character as the save's field separator.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma as the decimal mark
        NewGame(1.2f);
        var wu = Recruit(0);
        var wen = Recruit(HeroOf(CharacterType.Wen, Sex.Woman));
        // Fields are set as a run would leave them, and the sprites are set to match, so Team()
        // can compare them after the reload.
        wu.exp = 250; wu.weaponExp = 120; wu.clothExp = 30; wu.horseExp = 510; wu.horseRate = 2;
        wu.weaponDefine = Model.GetWeapon(18);
        wu.WeaponSp.sprite = View.weapenSprites[18];
        wu.clothDefine = Model.GetCloth(6);
        wu.ClothSp.sprite = View.clothSprites[6];
        wu.horseDefine = Model.GetHorse(3);
        wu.HorsePanel.SetActive(true);
        wu.HorseSp.sprite = View.horseSprites[3];
        wu.HorseTailSp.sprite = View.horseTailSprites[1];
        wu.isCut = true;
        // The changed sex must come back with the woman body sprite.
        wu.characterDefine.CharacterSex = Sex.Woman;
        wu.BodySp.sprite = View.womanSprite;
        wu.battleDefLoss = 7;
        wen.isKuiHua = true;
        wen.characterDefine.Atk = wen.characterDefine.Def = 100;
        wen.battleDefLoss = 2;
        // Recounts so battleAtk and battleDef reflect the gear and losses before the snapshot is
        // taken.
        foreach (var p in Model.playerList) { p.ReCountAtk(); p.ReCountDef(); }
        Model.whichYear = 7; Model.step = 3; Model.hasKill = 9;
        string team = Team();

        Run("EixtWithSave");
        Assert.Equal(1, Engine.ActiveScene);
        Assert.True(Active<Manu>()[0].LoadGamebutton.activeSelf);
        // HardLevel is overwritten with 1, so the 1.2 read after loading can only come from the
        // save.
        PlayerPrefs.SetFloat("HardLevel", 1f);
        Run("LoadGame");
        Assert.Equal(2, Engine.ActiveScene);
        Assert.Equal(team, Team());
        Assert.Equal((7, 3, 9, 1.2f), (Model.whichYear, Model.step, Model.hasKill, PlayerPrefs.GetFloat("HardLevel")));
        Assert.Equal(("7", "3"), (View.YearText.sprite.name, View.StepText.sprite.name));
        Assert.Equal("普通状态", Model.gameState);
        Assert.True(View.dowmPanel.activeSelf && View.upPanel.activeSelf);
    }

    [Fact]
    public void MenuSettingsMapContactAndExit_FlipAndStoreSwitches_OpenCloseAndQuit()
    {
        var m = Menu();
        // Each switch flip is stored under 音乐 or 音效 and changes its sprite; sound off mutes
        // normalAS, and on gives 0.8.
        Run("OpComfigPanel");
        Assert.True(m.comfigPanel.activeSelf);
        Run("SetBGM");
        Assert.Equal((0, "off"), (PlayerPrefs.GetInt("音乐"), m.soundButtonImg[0].sprite.name));
        Run("SetSound");
        Assert.Equal((0, "off", 0f), (PlayerPrefs.GetInt("音效"), m.soundButtonImg[1].sprite.name, SoundManager.instance.normalAS.volume));
        Run("SetBGM", "SetSound");
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("音乐"), PlayerPrefs.GetInt("音效")));
        Assert.Equal(new[] { "on", "on" }, Sprites(m));
        Assert.Equal(0.8f, SoundManager.instance.normalAS.volume);
        Run("CloseComfigPanel");
        Assert.False(m.comfigPanel.activeSelf);

        Run("ShowMap");
        Assert.True(m.Map.activeSelf);
        Run("CloseMap", "ShowContect");
        Assert.False(m.Map.activeSelf);
        Assert.True(m.contectPanel.activeSelf);
        Run("HideContect");
        Assert.False(m.contectPanel.activeSelf);

        // QuitRequested stays false until ExitGame, which also writes the Application Quit line.
        Assert.False(Engine.QuitRequested);
        Run("ExitGame");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("[Application] Quit", console.ToString());
    }

    [Fact]
    public void ClearRecord_RemovesItAndClosesPanels_WithoutRecordLeavesThePanelOpen()
    {
        PlayerPrefs.SetInt("ChengJiu", 3);
        PlayerPrefs.SetString("ChengJiuList", "3,普通模式,2,0,");
        PlayerPrefs.SetString("Data", "2,5,0,1,0,");
        var m = Menu();
        // With a record, clearing deletes both record keys and hides the record and settings
        // panels, but keeps the save.
        Run("OpComfigPanel", "ClearChengJiuButtonDown");
        Assert.False(PlayerPrefs.HasKey("ChengJiu") || PlayerPrefs.HasKey("ChengJiuList"));
        Assert.False(m.chengjiuOBJ.activeSelf);
        Assert.False(m.comfigPanel.activeSelf);
        Assert.True(PlayerPrefs.HasKey("Data"));

        m = Menu();
        Assert.False(m.chengjiuOBJ.activeSelf);
        // Without a record, the clear button leaves the settings panel open.
        Run("OpComfigPanel", "ClearChengJiuButtonDown");
        Assert.True(m.comfigPanel.activeSelf);
    }

    [Fact]
    public void Toast_ShowsItsTextThroughThePlugin()
    {
        Menu();
        // The toast goes through the plugin, which writes its text as a console line.
        Run("Toast");
        Assert.Contains("[Toast] This is a Toast", console.ToString());
    }
}
