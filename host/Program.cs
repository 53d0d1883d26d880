// This program plays Unity's part for the game in src/: it builds the three scenes in code, runs frames and
// turns typed lines into the clicks and drags Unity would deliver. It is a stand-in, not the game.
// This file: the typed commands and the main loop.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const string Help = "commands: NAME [n] (press a button: public method NAME, e.g. InToNormalGame, OpenJiuGuan, RemovePlayer 0)"
        + " | click TYPE n | drag TYPE n p (icon n onto Player p) | wait s | look";

    /// <summary>A typed line that cannot be carried out (bad command or argument).</summary>
    class BadLine : Exception { public BadLine(string m) : base(m) { } }

    /// <summary>Drops everything, registers the three scenes by build index and makes the prefabs.</summary>
    public static void Setup()
    {
        Engine.Reset();
        Engine.RegisterScene(0, Scenes.Splash);
        Engine.RegisterScene(1, Scenes.Menu);
        Engine.RegisterScene(2, Scenes.Game);
        Scenes.MakePrefabs();
    }

    /// <summary>Carries out one typed line, then runs frames until nothing is pending (at most 600 s of game time).</summary>
    public static void Run(string line, TextWriter output)
    {
        var w = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            Do(w, output);
        }
        catch (BadLine e)
        {
            output.WriteLine(e.Message);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            // The game's code threw during a press or a click: report it as Unity's console would.
            Engine.Report(e);
        }
        Engine.RunUntilIdle(600);
    }

    static void Do(string[] w, TextWriter o)
    {
        switch (w[0])
        {
            case "help":
                o.WriteLine(Help);
                return;
            case "look":
                foreach (var root in Engine.Roots) Look(root.transform, 0, o);
                return;
            case "wait":
                float end = Time.time + Arg<float>(w, 1);
                while (Time.time < end && Time.timeScale > 0 && !Engine.QuitRequested) Engine.Step(0.02f);
                return;
            case "click":
                var c = Nth(TypeOf(w), Arg<int>(w, 2));
                MouseOn(c);
                Engine.Send(c.gameObject, "OnMouseDown");
                Engine.Send(c.gameObject, "OnMouseUp");
                return;
            case "drag":
                var icon = Nth(TypeOf(w), Arg<int>(w, 2));
                var player = Nth(typeof(Player), Arg<int>(w, 3));
                MouseOn(icon);
                Engine.Send(icon.gameObject, "OnMouseDown");
                MouseOn(player);
                Engine.Send(icon.gameObject, "OnMouseDrag");
                Engine.Send(icon.gameObject, "OnMouseUp");
                return;
            default:
                Press(w);
                return;
        }
    }

    /// <summary>A button press: the public method w[0] on the first active behaviour that has it (GameManager/Manu first).</summary>
    static void Press(string[] w)
    {
        var found = Engine.FindActive<MonoBehaviour>()
            .OrderBy(b => b is GameManager || b is Manu ? 0 : 1)
            .Select(b => (b, m: b.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m =>
                m.Name == w[0] && !m.IsSpecialName && m.GetParameters().Length <= 1
                && m.DeclaringType != typeof(MonoBehaviour) && typeof(MonoBehaviour).IsAssignableFrom(m.DeclaringType))))
            .FirstOrDefault(x => x.m != null);
        if (found.m == null) throw new BadLine($"unknown command '{w[0]}'. {Help}");
        var ps = found.m.GetParameters();
        var args = new object[ps.Length];
        if (ps.Length == 1)
        {
            var t = ps[0].ParameterType;
            args[0] = typeof(Component).IsAssignableFrom(t) ? Nth(t, w.Length > 1 ? Arg<int>(w, 1) : 0) : Arg(w, 1, t);
        }
        found.m.Invoke(found.b, args);
    }

    static void MouseOn(Component c)
    {
        var cam = Camera.main;
        if (cam == null) throw new BadLine("no camera in the scene");
        Input.mousePosition = cam.WorldToScreenPoint(c.transform.position);
    }

    static Type TypeOf(string[] w)
    {
        if (w.Length < 2) throw new BadLine($"usage: {w[0]} TYPE n{(w[0] == "drag" ? " p" : "")}");
        var t = new[] { typeof(GameManager).Assembly, typeof(Camera).Assembly }.SelectMany(a => a.GetTypes())
            .FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && string.Equals(x.Name, w[1], StringComparison.OrdinalIgnoreCase));
        return t ?? throw new BadLine($"no component type '{w[1]}' (e.g. JiuGuanPeople, Player, WeaponIcom, ClothIcon, HorseIcon, ItemIcon)");
    }

    static Component Nth(Type t, int n)
    {
        var list = Engine.FindActive(t);
        if (n < 0 || n >= list.Count) throw new BadLine($"no active {t.Name} number {n} ({list.Count} active)");
        return list[n];
    }

    static T Arg<T>(string[] w, int i) => (T)Arg(w, i, typeof(T));
    static object Arg(string[] w, int i, Type t)
    {
        if (i >= w.Length) throw new BadLine($"{w[0]}: missing argument {i}. {Help}");
        try { return Convert.ChangeType(w[i], t, CultureInfo.InvariantCulture); }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            throw new BadLine($"{w[0]}: '{w[i]}' is not {(t == typeof(int) ? "a whole number" : t == typeof(float) ? "a number" : "a " + t.Name)}");
        }
    }

    /// <summary>Prints an active object and its active children, 2 spaces a level, with its text or sprite name.</summary>
    static void Look(Transform t, int depth, TextWriter o)
    {
        var go = t.gameObject;
        if (!go.activeSelf) return;
        var line = new string(' ', 2 * depth) + go.name;
        var text = go.GetComponent<Text>();
        var sr = go.GetComponent<SpriteRenderer>();
        var img = go.GetComponent<Image>();
        var sprite = sr != null ? sr.sprite : img != null ? img.sprite : null;
        if (text != null) line += " \"" + (text.text ?? "").Replace("\n", " | ") + "\"";
        else if (sprite != null) line += " [" + sprite.name + "]";
        o.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Look(t.GetChild(i), depth + 1, o);
    }

    public static void Main()
    {
        Setup();
        Engine.LoadSceneNow(0);
        Engine.RunUntilIdle(600);
        Console.WriteLine(Help);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Run(line, Console.Out);
        }
    }
}
