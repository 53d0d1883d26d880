/*
 * Drives the game scene and checks battles, their endings and the scene's buttons. The checks read
 * the model's fields, the view's sprites and texts, the PlayerPrefs store and the console lines
 * the host writes. Each test opens a game with NewGame and bends the model or a hero's stats to
 * force one outcome. It then calls a GameManager method directly or types a button name through
 * Run. Engine.RunUntilIdle advances the frames so coroutines and delayed calls finish before the
 * asserts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 15-20: the battle, its end (win, loss, boss) and the buttons of the game scene.</summary>
public class BattleTests : GameTest
{
    [Fact]
    public void PrepareBattle_WinsAndMovesOnAYear_OrWarnsOrLosesWithAnEmptyTeam()
    {
        var gm = NewGame();
        // With no heroes and step 3, PrepareBattle only shows one NoplayerWarn clone, and the lose
        // panel stays hidden.
        Model.step = 3;
        gm.PrepareBattle();
        Assert.Equal(1, Clones("NoplayerWarn"));
        Run("wait 0"); // the host's console line for a message on screen
        Assert.Contains("[NoplayerWarn]", console.ToString());
        Assert.False(View.losePanel.activeSelf);
        // The same empty team at step 1 opens the lose panel instead of warning.
        Model.step = 1;
        gm.PrepareBattle();
        Assert.True(View.losePanel.activeSelf);

        NewGame();
        var p = Recruit(0); // 吕布, strong enough for year 1
        (p.characterDefine.Atk, p.characterDefine.Def) = (600, 600);
        p.battleExp = 100; // a level is sure to come
        Run("PrepareBattle");
        // A win empties the enemy list and adds one year. It moves the battle experience into exp,
        // so battleExp is back to 0 and exp is at least 100.
        Assert.Empty(Model.enemyList);
        Assert.Equal(2, Model.whichYear);
        Assert.Equal(6, Model.step); // Min(2 + 4, 12)
        Assert.Equal("2", View.YearText.sprite.name);
        Assert.Equal("6", View.StepText.sprite.name);
        Assert.Equal(0, p.battleExp);
        Assert.True(p.exp >= 100);
        // The level line is built from the hero's name and Lv(), read after the experience was
        // moved.
        Assert.Equal($"吕布升到{p.Lv()}级！", View.lvText.text);
        Assert.Equal("普通状态", Model.gameState);
        Assert.Contains(p, Model.playerList);
        Assert.False(View.losePanel.activeSelf);
        // The console lines must come in this order: start, at least one attack of any of the
        // three kinds, a damage number, then the win.
        Assert.Matches(@"\[ShowStartBattle\][\s\S]*\[(melee|ranged|magic)Attack\][\s\S]*\[hurtNum \d+\][\s\S]*\[ShowWinBattle\]", console.ToString());
    }

    [Fact]
    public void Loss_ShowsYearsKillsAndRating_KeepsTheRecordAndClearsTheSave()
    {
        NewGame();
        var p = Recruit(0);
        p.characterDefine.Atk = 0; // can never hurt anyone
        p.characterDefine.Def = 0; // falls at the first blow
        // whichYear 12 is shown as 11 years (whichYear minus one), while the best record under
        // ChengJiu keeps the raw 12.
        Model.whichYear = 12;
        Model.hasKill = 5;
        // Saving first means the Data check below shows that the loss deletes the save.
        Model.SaveData();
        Run("PrepareBattle");
        Assert.True(View.losePanel.activeSelf);
        Assert.Empty(Model.playerList);
        Assert.Equal("历时11年,共击败5个敌人。", View.LiShiText.text);
        Assert.Equal("评分:<color=blue>哎！还是稍微短了点！</color>", View.PingJiaText.text);
        Assert.Equal(12, PlayerPrefs.GetInt("ChengJiu"));
        // Year, mode and kills, then 1 as the count of fallen heroes, then each fallen hero's name
        // and three gear slots, every field followed by a comma.
        Assert.Equal("12,普通模式,5,1,吕布,无,无,无,", PlayerPrefs.GetString("ChengJiuList"));
        Assert.False(PlayerPrefs.HasKey("Data"));
        // The loss asks for a reward video; the console line shows none was served.
        Assert.Contains("[Ad] reward video asked for: no ad here", console.ToString());
    }

    [Fact]
    public void Year41_BringsTheBossWithItsEquipmentAndWings()
    {
        var gm = NewGame();
        Recruit(0);
        Model.whichYear = 41;
        gm.PrepareBattle();
        // warning 2.05 s, boss 1 s, view 0.5 + 3.15 s, start 1.1 s: then the equipment's start
        Engine.RunUntilIdle(8.3f);
        var boss = Assert.Single(Model.enemyList);
        Assert.Equal("BOSS01(Clone)", boss.name);
        // The boss carries exactly one piece of equipment, of type BOSS01EQUIP, and its name label
        // reads BOSS吕布.
        Assert.IsType<BOSS01EQUIP>(Assert.Single(boss.enemyEquips));
        Assert.Contains(Active<CharacterName>(), n => n.character == boss && n.GetComponent<Text>().text == "BOSS吕布");
        Assert.Equal(60, boss.battleDef);
        Assert.Equal(60, boss.battleDefMax);
        Assert.Equal(24, boss.battleAtk);
        // The boss equipment's start hook adds one Wing clone, as the equipment test in RuleTests
        // also checks.
        Assert.Equal(1, Clones("Wing"));
        // Plays out the rest of the fight, so any exception thrown in it lands in Engine.Errors,
        // which Dispose checks.
        Engine.RunUntilIdle(600);
    }

    [Fact]
    public void ExitReplayAndSaveExit_LoadTheirScenes_OnlySaveExitWritesTheSave()
    {
        NewGame();
        Recruit(0);
        // Exit without saving loads menu scene 1 and leaves no Data key.
        Run("EixtGameButton");
        Assert.Equal(1, Engine.ActiveScene);
        Assert.False(PlayerPrefs.HasKey("Data"));

        NewGame();
        // Replay loads game scene 2 again, also without writing a save.
        Run("ReplayerButton");
        Assert.Equal(2, Engine.ActiveScene);
        Assert.False(PlayerPrefs.HasKey("Data"));

        Recruit(3);
        Run("EixtWithSave");
        Assert.Equal(1, Engine.ActiveScene);
        // Year 1, step 5, 0 kills, hard level 1, one hero, hero id 3, exp 0; the rest of that
        // hero's fields are not checked here.
        Assert.StartsWith("1,5,0,1,1,3,0,", PlayerPrefs.GetString("Data"));
    }

    [Fact]
    public void AddSpeedButton_SwitchesTimeScaleAndSprite()
    {
        NewGame();
        Run("AddSpeedButtonDown");
        // The first press sets timeScale to 1.65 with the on sprite; the second goes back to 1 and
        // off.
        Assert.Equal(1.65f, Time.timeScale);
        Assert.Equal("on", View.addSpeddButtonImg.sprite.name);
        Run("AddSpeedButtonDown");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("off", View.addSpeddButtonImg.sprite.name);
    }

    [Fact]
    public void InGameSettingsAndMap_ToggleMusicAndSound_OpenAndClosePanels()
    {
        NewGame();
        var sound = SoundManager.instance;
        // Music plays at start because an empty store defaults it to on.
        Assert.True(sound.BGMAS.isPlaying);
        Run("OpenComfig");
        Assert.True(View.ComfigPanel.activeSelf);
        Run("SetBGM");
        Assert.False(sound.BGMAS.isPlaying);
        Assert.Equal("off", View.soundImg[0].sprite.name);
        Run("SetBGM");
        Assert.True(sound.BGMAS.isPlaying);
        // Music back on stores 1 under 音乐; sound off stores 0 under 音效 and mutes normalAS, and
        // turning it on again restores 0.8.
        Assert.Equal(1, PlayerPrefs.GetInt("音乐"));
        Run("SetSound");
        Assert.Equal(0f, sound.normalAS.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("音效"));
        Run("SetSound");
        Assert.Equal(0.8f, sound.normalAS.volume);
        // Run takes several lines and sends them to the host in order.
        Run("CloseComfig", "OpenMap");
        Assert.False(View.ComfigPanel.activeSelf);
        Assert.True(View.MapPanel.activeSelf);
        Run("CloseMap");
        Assert.False(View.MapPanel.activeSelf);
    }
}
