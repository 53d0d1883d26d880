// This program plays Unity's part for the game in src/: it builds the three scenes in code, runs frames and
// turns typed lines into the clicks and drags Unity would deliver. It is a stand-in, not the game.
// This file: the scene build functions (registered by build index in Host.Setup) and the prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the part of a prefab's animation: in Unity these effects and messages animate briefly and then
/// remove themselves, so here they write one console line as they appear (the prefab's name, and the
/// number a hurtNum or healNum shows) and go away after 1.5 s of game time.
/// </summary>
public class Fade : MonoBehaviour
{
    /// <summary>
    /// Runs in Start, not Awake, so the line shows num.sprite as it stands when the clone first
    /// updates, not at the moment it was cloned.
    /// </summary>
    void Start()
    {
        var hurt = GetComponent<HurtNum>();
        var heal = GetComponent<HealNum>();
        // HurtNum is checked before HealNum, so an object with both reports the hurt number. With
        // neither, num stays null and only the name prints. For example, a hurtNum clone whose num
        // sprite is the one Sprites("", 61) named "12" prints "[hurtNum 12]".
        var num = hurt != null ? hurt.num : heal != null ? heal.num : null;
        // Clone names end in "(Clone)". Removing it lets every copy of a prefab print the prefab's
        // own name.
        Console.WriteLine("[" + name.Replace("(Clone)", "") + (num != null && num.sprite != null ? " " + num.sprite.name : "") + "]");
        // The delay is in game time, so a "wait" of 1.5 s or more clears the effect, while a zero
        // timeScale keeps it.
        Destroy(gameObject, 1.5f);
    }
}

/// <summary>
/// Keeps the prefabs between MakePrefabs and the scene builds. Game() copies the static fields and
/// blanks entries into View, so MakePrefabs has to run before any game scene is built. Each scene
/// function makes new objects on every call.
/// </summary>
public static class Scenes
{
    // Prefabs, made once by MakePrefabs and kept out of the scene (assets).
    static GameObject playerBase, enemyBase, nameText, propotyPanel, healNum, hurtNum;
    /// <summary>
    /// Prefab lookup by name. Game() reads it by the same literal keys, so a name missing here
    /// throws KeyNotFoundException when the game scene is built.
    /// </summary>
    static readonly Dictionary<string, GameObject> blanks = new Dictionary<string, GameObject>();

    #region helpers
    /// <summary>
    /// Parents the object first and then sets localPosition, so x and y are relative to the parent,
    /// or world coordinates when there is none. z is always 0.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, bool active = true, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // With false the local transform is kept as given, instead of being adjusted to hold the
        // world position.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Deactivation comes last, after the object is parented and placed, so an inactive object
        // still has its final place.
        if (!active) go.SetActive(false);
        return go;
    }
    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();
    /// <summary>
    /// The sprite carries only a name. Look and Fade print sprite names, so the name is all that
    /// shows.
    /// </summary>
    static Sprite Sp(string name) => new Sprite { name = name };
    /// <summary>
    /// Names are prefix plus index: Sprites("weapon", 3) gives weapon0, weapon1 and weapon2, and
    /// Sprites("", 61) gives "0" through "60".
    /// </summary>
    static Sprite[] Sprites(string prefix, int n)
    {
        var a = new Sprite[n];
        for (int i = 0; i < n; i++) a[i] = Sp(prefix + i);
        return a;
    }
    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Add<Text>(Make(name, parent, active));
        t.text = text;
        return t;
    }
    static Image Img(string name, Transform parent, Sprite sprite = null)
    {
        var i = Add<Image>(Make(name, parent));
        i.sprite = sprite;
        return i;
    }
    static SpriteRenderer Sr(string name, Transform parent, Sprite sprite = null, float x = 0, float y = 0)
    {
        var r = Add<SpriteRenderer>(Make(name, parent, true, x, y));
        r.sprite = sprite;
        return r;
    }
    /// <summary>
    /// The camera sits at z = -10, so objects at z = 0 are 10 units in front of it. WeaponIcom's
    /// drag adds 10 to z after ScreenToWorldPoint, and Host.MouseOn projects through this camera.
    /// </summary>
    static void MainCamera() => Add<Camera>(Make("Main Camera")).transform.position = new Vector3(0, 0, -10);
    /// <summary>
    /// The canvas root gets CanvasScaler and CanvasFix before any UI child is added under it.
    /// </summary>
    static Transform Canvas()
    {
        var c = Make("Canvas");
        Add<CanvasScaler>(c);
        Add<CanvasFix>(c);
        return c.transform;
    }
    /// <summary>
    /// SoundManager's two AudioSources sit on child objects named BGM and Normal.
    /// </summary>
    static void Sound()
    {
        var go = Make("SoundManager");
        var s = Add<SoundManager>(go);
        s.BGMAS = Add<AudioSource>(Make("BGM", go.transform));
        s.normalAS = Add<AudioSource>(Make("Normal", go.transform));
        // Twelve clips, named clip0 to clip11, so clip indexes 0..11 are valid.
        s.Clips = new AudioClip[12];
        for (int i = 0; i < 12; i++) s.Clips[i] = new AudioClip { name = "clip" + i };
    }
    #endregion

    #region prefabs
    // A prefab root is built inactive (so nothing wakes while it is put together), then taken out of the
    // scene as an asset (or a Resources entry) and switched on, so its clones start active.
    static GameObject Keep(GameObject root, string resourcePath = null)
    {
        // A null path makes an asset. Any other path registers the root under that Resources path
        // instead.
        if (resourcePath == null) Engine.MakeAsset(root);
        else Engine.RegisterResource(resourcePath, root);
        // The root is switched on only after it has been registered, which is why its clones start
        // active.
        root.SetActive(true);
        return root;
    }
    /// <summary>
    /// An inactive root with no components except an optional Fade. Without Fade it neither prints
    /// nor removes itself.
    /// </summary>
    static GameObject Blank(string name, bool fade)
    {
        var go = Make(name, null, false);
        if (fade) Add<Fade>(go);
        return go;
    }
    /// <summary>
    /// Built inactive so the character's Awake (Player.Awake sets up the empty equipment slots)
    /// does not run while the children are still being attached.
    /// </summary>
    static GameObject Fighter<T>(string name) where T : Character
    {
        var go = Make(name, null, false);
        var c = Add<T>(go);
        // A 2 by 3 collider is what lets clicks and drags reach the character, for example
        // Player.OnMouseDown.
        Add<Collider2D>(go).size = new Vector2(2, 3);
        var t = go.transform;
        c.BodySp = Sr("BodySp", t, Sp("man"));
        c.ClothSp = Sr("ClothSp", t);
        // The weapon is drawn 0.6 to the right of the body. The tail sits 0.8 to the left, inside
        // HorsePanel.
        c.WeaponSp = Sr("WeaponSp", t, null, 0.6f, 0);
        // HorsePanel starts hidden, and HorseSp and HorseTailSp are its children, so showing or
        // hiding the panel shows or hides both.
        c.HorsePanel = Make("HorsePanel", t, false);
        c.HorseSp = Sr("HorseSp", c.HorsePanel.transform);
        c.HorseTailSp = Sr("HorseTailSp", c.HorsePanel.transform, null, -0.8f, 0);
        // The attack and defence number renderers sit below the body at x = -0.7 and x = 0.7.
        c.AtkSp = Sr("AtkSp", t, null, -0.7f, -1.2f);
        c.DefSp = Sr("DefSp", t, null, 0.7f, -1.2f);
        c.shieldMon = Make("shieldMon", t).transform;
        return go;
    }

    /// <summary>Makes every prefab and Resources entry; Host.Setup calls it after Engine.Reset.</summary>
    public static void MakePrefabs()
    {
        playerBase = Keep(Fighter<Player>("playerBase"));
        enemyBase = Keep(Fighter<Enemy>("enemyBase"));

        var n = Make("characterNameText", null, false);
        Add<Text>(n);
        Add<CharacterName>(n);
        nameText = Keep(n);

        var p = Make("propotyShowPanel", null, false);
        // The panel's text field points at the Text on the same object, which
        // PropotyShowPanel.Show writes.
        Add<PropotyShowPanel>(p).text = Add<Text>(p);
        propotyPanel = Keep(p);

        // The heal and hurt numbers get Fade plus a child renderer "num" whose sprite Fade prints.
        var h = Blank("healNum", true);
        Add<HealNum>(h).num = Sr("num", h.transform);
        healNum = Keep(h);
        h = Blank("hurtNum", true);
        Add<HurtNum>(h).num = Sr("num", h.transform);
        hurtNum = Keep(h);

        // Clears entries left by an earlier MakePrefabs call before the new prefabs are stored.
        blanks.Clear();
        // Each of these gets Fade, so it prints its name once and removes itself after 1.5 s.
        foreach (var name in new[] { "killNum", "Ghost", "DodgeNum", "rangedAttack", "magicAttack", "meleeAttack", "lvup",
                     "buff", "neff", "BAOJiNum", "ZhaoHuan", "fireSkill", "ShowStartBattle", "ShowWinBattle", "NoplayerWarn",
                     "NoStepShowOBJ", "NoNeedShowOBJ", "FullHpShowOBJ", "FullShuXingOBJ", "WuXiaoOBJ", "fullTeamShowOBJ" })
            blanks[name] = Keep(Blank(name, true));
        // The game's own code destroys these.
        blanks["shield"] = Keep(Blank("shield", false));
        // Like shield, teleport has no Fade, so it stays until the game removes it.
        blanks["teleport"] = Keep(Blank("teleport", false));

        // Resources/
        Keep(Blank("ReBackShow", true), "ReBackShow");
        // Only ReBackShow and Dragon among the Resources entries get Fade. The BOSS entries below
        // do not.
        Keep(Blank("Dragon", true), "Dragon");
        // infoText has the order Name, Weapon, Cloth, Horse, which is indexes 0 to 3.
        var cj = Make("ChengJiuOBJ", null, false);
        Add<ChengJiuOBJ>(cj).infoText = new[] { Label("Name", cj.transform), Label("Weapon", cj.transform),
            Label("Cloth", cj.transform), Label("Horse", cj.transform) };
        Keep(cj, "Else/ChengJiuOBJ");
        // BOSS01 is built like enemyBase but stored under a Resources path instead of as an asset.
        Keep(Fighter<Enemy>("BOSS01"), "BOSS/BOSS01");
        Keep(Blank("BOSSWarm", false), "BOSS/BOSSWarm");
        Keep(Blank("BOSS01SHOW", false), "BOSS/BOSS01SHOW");
        Keep(Blank("Wing", false), "BOSS/Wing");
    }
    #endregion

    #region scenes
    /// <summary>Build index 0: the splash, which loads the menu after 4 s.</summary>
    public static void Splash()
    {
        // The splash scene holds only a camera and GameOPen.
        MainCamera();
        Add<GameOPen>(Make("GameOPen"));
    }

    /// <summary>Build index 1: the menu.</summary>
    public static void Menu()
    {
        MainCamera();
        Sound();
        var canvas = Canvas();
        Add<ToastExample>(Make("ToastExample"));

        var m = Add<Manu>(Make("Manu"));
        // openClose index 0 is "off" and index 1 is "on".
        m.openClose = new[] { Sp("off"), Sp("on") };
        var buttons = Make("MenuButtons", canvas).transform;
        // The load button starts hidden under MenuButtons.
        m.LoadGamebutton = Make("LoadGameButton", buttons, false);
        m.Map = Make("Map", canvas, false);
        m.contectPanel = Make("ContectPanel", canvas, false);
        m.comfigPanel = Make("ComfigPanel", canvas, false);
        // soundButtonImg index 0 is the BGM button and index 1 is the sound button, both inside
        // the hidden config panel.
        m.soundButtonImg = new[] { Img("BGMButton", m.comfigPanel.transform), Img("SoundButton", m.comfigPanel.transform) };
        m.chengjiuOBJ = Make("ChengJiu", canvas, false);
        var cj = m.chengjiuOBJ.transform;
        m.modeText = Label("ModeText", cj);
        m.yearText = Label("YearText", cj);
        m.killText = Label("KillText", cj);
        m.chengjiumon = Make("ChengJiuMon", cj).transform;
        // A black image added last to the canvas, and active from the start.
        var bg = Img("BGShow", canvas);
        bg.color = Color.black;
        m.bgshow = bg.gameObject;
    }

    /// <summary>Build index 2: the game (GameManager with its Model and View).</summary>
    public static void Game()
    {
        MainCamera();
        Sound();
        var canvas = Canvas();
        var gmo = Make("GameManager");
        var gm = Add<GameManager>(gmo);
        // Model and View are children of the GameManager object and are assigned to its fields.
        var model = gm.model = Add<Model>(Make("Model", gmo.transform));
        var v = gm.view = Add<View>(Make("View", gmo.transform));
        gm.rewardvideo = Add<RewardVideo>(Make("RewardVideo"));
        // A Unity scene serializes these lists as empty ones; Model.Awake does not make them.
        model.enemyList = new List<Enemy>();
        // Like enemyList, this list is set right after Model is added and before any other setup.
        model.propotyShowPanels = new List<PropotyShowPanel>();

        // Sprites
        v.numSprites = Sprites("", 61);
        v.openClose = new[] { Sp("off"), Sp("on") };
        // The order matters: 0 sexMan, 1 sexWoman, 2 typeWen, 3 typeWu.
        v.typeSexSprites = new[] { Sp("sexMan"), Sp("sexWoman"), Sp("typeWen"), Sp("typeWu") };
        // Each body sprite set and its icon list have the same count (42 weapons, 18 cloths, 12
        // horses), so one index picks a matching pair.
        v.weapenSprites = Sprites("weapon", 42);
        v.weapenIconSprites = new List<Sprite>(Sprites("weaponIcon", 42));
        v.clothSprites = Sprites("cloth", 18);
        v.clothIconSprites = new List<Sprite>(Sprites("clothIcon", 18));
        v.horseSprites = Sprites("horse", 12);
        v.horseIconSprites = new List<Sprite>(Sprites("horseIcon", 12));
        v.horseTailSprites = Sprites("tail", 7);
        v.itemSprites = Sprites("item", 10);
        v.womanSprite = Sp("woman");

        // Prefabs
        v.playerBase = playerBase;
        v.enemyBase = enemyBase;
        v.characterNameText = nameText;
        v.propotyShowPanel = propotyPanel;
        v.healNum = healNum;
        v.hurtNum = hurtNum;
        // The blanks keys must match the names in MakePrefabs exactly.
        v.teleport = blanks["teleport"];
        v.shield = blanks["shield"];
        v.killNum = blanks["killNum"];
        v.Ghost = blanks["Ghost"];
        v.DodgeNum = blanks["DodgeNum"];
        v.rangedAttack = blanks["rangedAttack"];
        v.magicAttack = blanks["magicAttack"];
        v.meleeAttack = blanks["meleeAttack"];
        v.lvup = blanks["lvup"];
        v.buff = blanks["buff"];
        v.neff = blanks["neff"];
        v.BAOJiNum = blanks["BAOJiNum"];
        v.ZhaoHuan = blanks["ZhaoHuan"];
        v.fireSkill = blanks["fireSkill"];
        v.ShowStartBattle = blanks["ShowStartBattle"];
        v.ShowWinBattle = blanks["ShowWinBattle"];
        v.NoplayerWarn = blanks["NoplayerWarn"];
        v.NoStepShowOBJ = blanks["NoStepShowOBJ"];
        v.NoNeedShowOBJ = blanks["NoNeedShowOBJ"];
        v.FullHpShowOBJ = blanks["FullHpShowOBJ"];
        v.FullShuXingOBJ = blanks["FullShuXingOBJ"];
        v.WuXiaoOBJ = blanks["WuXiaoOBJ"];
        v.fullTeamShowOBJ = blanks["fullTeamShowOBJ"];

        // World: holders, the selection line and the five shops (items in a row above the team)
        v.playerHolder = Make("PlayerHolder").transform;
        v.enemyHolder = Make("EnemyHolder").transform;
        // The selection line has no parent and is hidden until the game shows it.
        v.choseLine = Sr("ChoseLine", null, Sp("choseLine")).transform;
        v.choseLine.gameObject.SetActive(false);
        // The tavern panel starts hidden, with five seats at x = -4, -2, 0, 2 and 4 and y = 1.5.
        // Each seat is created inactive and has a collider for clicks.
        v.jiuguanPanel = Make("JiuGuanPanel", null, false);
        v.jiuGuanPeoples = new JiuGuanPeople[5];
        for (int i = 0; i < 5; i++)
        {
            var seat = Make("Seat" + i, v.jiuguanPanel.transform, false, -4 + 2 * i, 1.5f);
            Add<Collider2D>(seat);
            v.jiuGuanPeoples[i] = Add<JiuGuanPeople>(seat);
        }
        // Each of the four shops gets four items from Icons in a panel that starts hidden.
        v.wuqiPanel = Make("WuQiPanel", null, false);
        v.weaponIcoms = Icons<WeaponIcom>(v.wuqiPanel, "Weapon");
        v.fuzhuangPanel = Make("FuZhuangPanel", null, false);
        v.clothIcoms = Icons<ClothIcon>(v.fuzhuangPanel, "Cloth");
        v.machangPanel = Make("MaChangPanel", null, false);
        v.horseIcon = Icons<HorseIcon>(v.machangPanel, "Horse");
        v.daojuPanel = Make("DaoJuPanel", null, false);
        v.itemIcons = Icons<ItemIcon>(v.daojuPanel, "Item");

        // UI
        v.canvas = canvas;
        v.nameMon = Make("NameMon", canvas).transform;
        v.upPanel = Make("UpPanel", canvas);
        v.YearText = Img("YearText", v.upPanel.transform, v.numSprites[model.whichYear]);
        v.StepText = Img("StepText", v.upPanel.transform, v.numSprites[model.step]);
        // The speed button starts on the "off" sprite.
        v.addSpeddButtonImg = Img("AddSpeedButton", v.upPanel.transform, v.openClose[0]);
        v.openPanel = Make("OpenPanel", canvas);
        v.DownUImon = Make("DownUImon", canvas);
        v.dowmPanel = Make("DowmPanel", v.DownUImon.transform);
        v.backButton = Make("BackButton", v.DownUImon.transform, false);
        v.ShowText = Label("ShowText", canvas);
        v.lvText = Label("LvText", canvas, "", false);
        v.jiuguanBuyPanel = Make("JiuGuanBuyPanel", canvas, false);
        var buy = v.jiuguanBuyPanel.transform;
        v.jiuguanName = Label("JiuGuanName", buy);
        v.jiuguanAtk = Img("JiuGuanAtk", buy);
        v.jiuguanDef = Img("JiuGuanDef", buy);
        v.jiuguanSex = Img("JiuGuanSex", buy);
        v.jiuguanType = Img("JiuGuanType", buy);
        v.NextDayPanel = Make("NextDayPanel", canvas, false);
        v.ComfigPanel = Make("ComfigPanel", canvas, false);
        // soundImg index 0 is the BGM button and index 1 is the sound button.
        v.soundImg = new[] { Img("BGMButton", v.ComfigPanel.transform), Img("SoundButton", v.ComfigPanel.transform) };
        v.MapPanel = Make("MapPanel", canvas, false);
        v.losePanel = Make("LosePanel", canvas, false);
        v.LiShiText = Label("LiShiText", v.losePanel.transform);
        v.PingJiaText = Label("PingJiaText", v.losePanel.transform);
        var bv = Make("BOSSView", canvas, false);
        v.bossView = Add<BOSSView>(bv);
        // Six name labels, so BOSSView.playerNames accepts indexes 0..5.
        v.bossView.playerNames = new Text[6];
        for (int i = 0; i < 6; i++) v.bossView.playerNames[i] = Label("PlayerName" + i, bv.transform);
        v.bossView.BOSSHeadIMG = Img("BOSSHead", bv.transform, Sp("bossHead"));
        v.bossView.BOSSNameIMG = Img("BOSSName", bv.transform, Sp("bossName"));
        v.bossView.bossViewAni = Add<Animation>(bv);
        // The black BGSHow image is the canvas's last child, active at start.
        var bg = Img("BGSHow", canvas);
        bg.color = Color.black;
        v.BGSHow = bg.gameObject;
    }

    // Four shop items in a row, each with its SpriteRenderer (the icon sets wpSprite from it) and a collider.
    static T[] Icons<T>(GameObject panel, string name) where T : Component
    {
        // Items sit at x = -3, -1, 1 and 3 and y = 1.5. The position, SpriteRenderer and collider
        // are all in place before T is added, so T's Awake finds them: WeaponIcom.Awake reads the
        // position as originPlace and the SpriteRenderer as wpSprite.
        var a = new T[4];
        for (int i = 0; i < 4; i++)
        {
            var go = Make(name + i, panel.transform, true, -3 + 2 * i, 1.5f);
            Add<SpriteRenderer>(go);
            Add<Collider2D>(go);
            a[i] = Add<T>(go);
        }
        return a;
    }
    #endregion
}
