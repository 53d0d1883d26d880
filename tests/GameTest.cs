using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty PlayerPrefs store and the scenes that host/ registers, with a
/// seeded Random; it fails when the game's code threw anywhere along the way.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter console = new StringWriter();
    readonly TextWriter stdout = Console.Out;
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Host.Setup();
        UnityEngine.Random.InitState(7);
        Console.SetOut(console);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        CultureInfo.CurrentCulture = culture;
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Typed lines, as a player gives them to the host.</summary>
    protected void Run(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line, console);
    }

    /// <summary>Opens the game scene as the menu's new game does, and waits for its fade.</summary>
    protected GameManager NewGame(float hardLevel = 1f)
    {
        PlayerPrefs.SetFloat("HardLevel", hardLevel);
        PlayerPrefs.SetInt("Load", 0);
        Engine.LoadSceneNow(2);
        Engine.RunUntilIdle(60);
        return GameManager.instance;
    }

    protected static Model Model => GameManager.instance.model;
    protected static View View => GameManager.instance.view;

    /// <summary>Hero number id joins the team as a recruit does, with the steps left unchanged.</summary>
    protected static Player Recruit(int id)
    {
        Player player = GameManager.instance.AddPlayer(Model.characterDic[id]);
        Engine.RunUntilIdle(60);
        return player;
    }

    /// <summary>The first hero in the table of the given type.</summary>
    protected static int HeroOf(CharacterType type, Sex sex = Sex.Man) =>
        Model.characterDic.First(c => c.Type == type && c.CharacterSex == sex).ID;

    protected static List<T> Active<T>() => Engine.FindActive<T>();

    /// <summary>Active clones of a prefab, e.g. Clones("NoStepShowOBJ").</summary>
    protected static int Clones(string prefab) =>
        Engine.FindActive<Transform>().Count(t => t.gameObject.name == prefab + "(Clone)");
}
