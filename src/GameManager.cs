/*
 * Runs one run of a turn-based team battler as a single scene-wide controller that other scripts
 * reach through the static instance. It reads and writes the shared state on Model and drives the
 * objects on View. Between battles, shop buttons spend "steps" to fill random stock, and gear or
 * items are dropped onto a party member found under the mouse. A battle runs as a chain of
 * coroutines: PrepareBattle, SetPlayer, CallingForEnemy, StartEquipment and ChoseStart. After
 * that, PlayerBeforeAttack and EnemyAttack take turns through ChoseBattle, passing through the
 * hit, crit, win and lose checks. AfterBattle then restores the party, advances the year and
 * refills steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using LitJson;
using UnityEngine.SceneManagement;

/// <summary>
/// Many methods here assume the gameState string is one of the literal values compared below, such
/// as "普通状态", "战斗状态", "选人状态", "无法行动" or one of the five shop states. A new state must use exactly
/// the same spelling in every comparison or the guards will not match it.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and never cleared, so the most recently awakened GameManager is the one that
    /// characters, icons and buttons reach through this field.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// Holds all run state: the player and enemy lists, year, steps, kill count, current
    /// selections, the item tables (characterDic, weaponDic and the rest) and the save data.
    /// </summary>
    public Model model;
    public View view;
    /// <summary>
    /// Used in Start to load an ad and in ShowLosePanel to show it; it has no fallback lookup, so
    /// it has to be assigned in the inspector.
    /// </summary>
    public RewardVideo rewardvideo;

    /// <summary>
    /// Runs before any Start, so other objects can use instance, model and view from their own
    /// Start methods.
    /// </summary>
    private void Awake()
    {
        instance = this;
        // Inspector references take priority; GetComponentInChildren is only a fallback when a
        // field was left empty.
        if (model == null)
        {
            model = GetComponentInChildren<Model>();
        }
        if (view == null)
        {
            view = GetComponentInChildren<View>();
        }
    }

    void Start()
    {
        // Loading starts at scene start so the ad has time to be ready by the time ShowLosePanel
        // asks for it.
        rewardvideo.LoadRewardVideoAd();

        // Fades the full-screen cover image from its current colour to transparent over one
        // second, then deactivates it so it stops blocking input. The exit buttons later fade the
        // same image back to black.
        view.BGSHow.GetComponent<Image>().DOColor(Color.clear, 1).SetEase(Ease.Linear).OnComplete(()=>
        {
            view.BGSHow.SetActive(false);
        });

        int isAudioBGM;

        // A missing "音乐" key counts as music on (1). The value is then written back, so the key
        // always exists after Start.
        if (PlayerPrefs.HasKey("音乐"))
        {
            isAudioBGM = PlayerPrefs.GetInt("音乐");
        }
        else
        {
            isAudioBGM = 1;
        }

        // openClose[0] is the "off" sprite and openClose[1] the "on" sprite. The same pair is used
        // by SetBGM, SetSound and the speed button.
        if (isAudioBGM == 0)
        {
            PlayerPrefs.SetInt("音乐", 0);
            SoundManager.instance.BGMAS.Stop();
            view.soundImg[0].sprite = view.openClose[0];
        }
        else
        {
            PlayerPrefs.SetInt("音乐", 1);
            SoundManager.instance.BGMAS.Play();
            view.soundImg[0].sprite = view.openClose[1];
        }

        // This sound is played through normalAS before that source's volume is set from "音效" a few
        // lines below.
        SoundManager.instance.PlaySound(0);

        int isAudioNormal;

        // Same pattern as the music setting: a missing key means on. Turning sound off mutes
        // normalAS through its volume rather than stopping it, and on restores a volume of 0.8.
        if (PlayerPrefs.HasKey("音效"))
        {
            isAudioNormal = PlayerPrefs.GetInt("音效");
        }
        else
        {
            isAudioNormal = 1;
        }

        if (isAudioNormal == 0)
        {
            PlayerPrefs.SetInt("音效", 0);
            SoundManager.instance.normalAS.volume = 0;
            view.soundImg[1].sprite = view.openClose[0];
        }
        else
        {
            PlayerPrefs.SetInt("音效", 1);
            SoundManager.instance.normalAS.volume = 0.8f;
            view.soundImg[1].sprite = view.openClose[1];
        }

        // Runs last, so the sound settings are applied before a saved party is rebuilt.
        LoadGame();
    }

    /// <summary>
    /// Resumes a saved run only when the "Load" preference is exactly 1. The array from
    /// model.LoadData must be at least 4 long; shorter data returns without changing anything.
    /// </summary>
    public void LoadGame()
    {
        if (PlayerPrefs.HasKey("Load")&&PlayerPrefs.GetInt("Load")==1)
        {
            string[] loaddata = model.LoadData();
            if(loaddata.Length<4)
            {
                return;
            }
            // Run as a coroutine because LoadPlayer waits 0.6 seconds between party members, so
            // each one's teleport-in effect can play.
            StartCoroutine(LoadPlayer(loaddata));
        }
    }

    /// <summary>
    /// Saved data is a flat string array. Index 0 is the year, 1 the steps, 2 the kill count, 3 the
    /// difficulty and 4 the party size. After that, each member has a block of 12 fields starting
    /// at 5 + 12 × i, so member 0 uses indices 5 to 16 and member 1 uses 17 to 28.
    /// </summary>
    public IEnumerator LoadPlayer(string[] loaddata)
    {
        // "战斗状态" makes ChoseCharacter ignore clicks while the party is being rebuilt. The lower
        // and upper panels are hidden until the loop finishes.
        model.gameState = "战斗状态";
        view.dowmPanel.SetActive(false);
        view.upPanel.SetActive(false);
        view.openPanel.SetActive(false);
        model.whichYear = int.Parse(loaddata[0]);
        model.step = int.Parse(loaddata[1]);
        // numSprites is indexed directly by the number, so the year and step values must be
        // smaller than the length of that sprite array.
        view.YearText.sprite = view.numSprites[model.whichYear];
        view.StepText.sprite = view.numSprites[model.step];
        model.hasKill = int.Parse(loaddata[2]);
        // The difficulty is parsed with the invariant culture so a saved "1.2" reads the same on
        // every locale. It goes back into PlayerPrefs, where AddEnemy and AddBoss read it.
        PlayerPrefs.SetFloat("HardLevel", float.Parse(loaddata[3], System.Globalization.CultureInfo.InvariantCulture));
        int playerCount = int.Parse(loaddata[4]);

        for (int i = 0; i < playerCount; i++)
        {
            // Block field 0 is an index into characterDic. AddPlayer copies that definition and
            // places the new player, so the fields after it change the copy.
            int whichC = int.Parse(loaddata[5 + 12 * i]);

            Player player = AddPlayer(model.characterDic[whichC]);
            player.exp = int.Parse(loaddata[6 + 12 * i]);
            player.weaponExp = int.Parse(loaddata[7 + 12 * i]);
            player.clothExp = int.Parse(loaddata[8 + 12 * i]);
            player.horseExp = int.Parse(loaddata[9 + 12 * i]);
            // isCut and isKuiHua record the effects of items 8 and 9 from AddItem. They are
            // applied again here because those items edit the player's character definition, and
            // that definition is rebuilt from characterDic on load.
            player.isCut = bool.Parse(loaddata[10 + 12 * i]);
            player.isKuiHua = bool.Parse(loaddata[11 + 12 * i]);
            if (player.isCut)
            {
                player.characterDefine.CharacterSex = Sex.Woman;
                player.BodySp.sprite = view.womanSprite;
            }

            if (player.isKuiHua)
            {
                // Applies item 9's fixed base stats. ReCountAtk and ReCountDef at the end of the
                // block turn them into battle stats.
                player.characterDefine.Atk = 100;
                player.characterDefine.Def = 100;
            }

            player.horseRate = int.Parse(loaddata[12 + 12 * i]);
            // A value of −1 or lower means no weapon was equipped. Otherwise it is an index shared
            // by model.GetWeapon and view.weapenSprites. The weapon's character link is set so its
            // skill hooks act for this player.
            int weapon = int.Parse(loaddata[13 + 12 * i]);

            if (weapon >= 0)
            {
                player.weaponDefine = model.GetWeapon(weapon);
                player.weaponDefine.weapon.character = player;
                player.WeaponSp.sprite = view.weapenSprites[weapon];
            }

            int cloth = int.Parse(loaddata[14 + 12 * i]);
            if (cloth >= 0)
            {
                player.clothDefine = model.GetCloth(cloth);
                player.clothDefine.cloth.character = player;
                player.ClothSp.sprite = view.clothSprites[cloth];
            }

            int horse = int.Parse(loaddata[15 + 12 * i]);

            // A horse index of 0 or more shows the horse panel, which starts hidden, and sets the
            // horse and its sprites.
            if (horse >= 0)
            {
                player.HorsePanel.SetActive(true);
                player.horseDefine = model.GetHorse(horse);
                player.horseDefine.horse.character = player;
                player.HorseSp.sprite = view.horseSprites[horse];
                // Horses 3 and 7 to 11 have their own tail sprites (tail indices 1 to 6). Every
                // other horse uses tail sprite 0. AddHorse uses the same table.
                switch (horse)
                {
                    case 3:
                        player.HorseTailSp.sprite = view.horseTailSprites[1];
                        break;
                    case 7:
                        player.HorseTailSp.sprite = view.horseTailSprites[2];
                        break;
                    case 8:
                        player.HorseTailSp.sprite = view.horseTailSprites[3];
                        break;
                    case 9:
                        player.HorseTailSp.sprite = view.horseTailSprites[4];
                        break;
                    case 10:
                        player.HorseTailSp.sprite = view.horseTailSprites[5];
                        break;
                    case 11:
                        player.HorseTailSp.sprite = view.horseTailSprites[6];
                        break;
                    default:
                        player.HorseTailSp.sprite = view.horseTailSprites[0];
                        break;
                }
            }

            // Restores damage carried over between battles, then recomputes attack and defence
            // from base stats, gear and experience.
            player.battleDefLoss = int.Parse(loaddata[16 + 12 * i]);
            player.ReCountAtk();
            player.ReCountDef();
            yield return new WaitForSeconds(0.6f);
        }

        // Only after every member is placed is normal play restored, by setting the state to
        // "普通状态" and showing the panels again.
        model.gameState = "普通状态";
        view.dowmPanel.SetActive(true);
        view.upPanel.SetActive(true);

    }

    /// <summary>
    /// Plays the teleport effect at the slot and waits 0.51 seconds. It then moves the last entry
    /// of playerList there and tells it through OnChangePlace, which lets attached UI such as the
    /// name label follow. It always moves the last entry, so it relies on the newest player being
    /// last in the list.
    /// </summary>
    public IEnumerator ShowWithTeleport(Vector2 place)
	{
        GameObject tp = Instantiate(view.teleport);
        SoundManager.instance.PlaySound(9);
        tp.transform.position = place;
        yield return new WaitForSeconds(0.51f);
        Destroy(tp);
        Player player = model.playerList[model.playerList.Count - 1];
        player.transform.position = place;

        if(player.OnChangePlace!=null)
        {
            model.playerList[model.playerList.Count - 1].OnChangePlace();
        }
    }
    /// <summary>
    /// The enemy version of ShowWithTeleport, with a shorter 0.45-second delay. It places the last
    /// entry of enemyList.
    /// </summary>
    public IEnumerator ShowEnemyWithTeleport(Vector2 place)
	{
        GameObject tp = Instantiate(view.teleport);
        SoundManager.instance.PlaySound(9);
        tp.transform.position = place;
        yield return new WaitForSeconds(0.45f);
        Destroy(tp);
        Enemy enemy = model.enemyList[model.enemyList.Count - 1];
        enemy.transform.position = place;

        if (enemy.OnChangePlace != null)
        {
            model.enemyList[model.enemyList.Count - 1].OnChangePlace();
        }
    }
   

    /// <summary>
    /// Refuses a seventh member: the check is Count &gt; 5, so six players are allowed. The ID is
    /// recorded in myCharacter so the tavern and enemy pickers skip characters the player already
    /// owns.
    /// </summary>
    public Player AddPlayer(CharacterDefine characterDefine)
    {
        if (model.playerList.Count > 5) return null;
        model.myCharacter.Add(characterDefine.ID);
        // Refreshes the step display here because OnZhaoMuButtonDown lowers model.step but does
        // not update the sprite itself.
        view.StepText.sprite = view.numSprites[model.step];
        Player player =  Instantiate(view.playerBase, view.playerHolder).GetComponent<Player>();
        // Builds a new CharacterDefine with the template's values copied in, so items that later
        // change Atk, Def, Type or sex alter only this player's copy.
        player.characterDefine = new CharacterDefine();
        player.characterDefine.ID = characterDefine.ID;
        player.characterDefine.Name = characterDefine.Name;
        player.characterDefine.Atk = characterDefine.Atk;
        player.characterDefine.Def = characterDefine.Def;
        player.characterDefine.Type = characterDefine.Type;
        player.characterDefine.CharacterSex = characterDefine.CharacterSex;
        model.usedCharacter.Add(characterDefine.ID);
        // placeInList mirrors the list index and is set before the Add, so the new player's value
        // equals its index. For example, with 2 members it gets 2.
        player.placeInList = model.playerList.Count;
        model.playerList.Add(player);
        // Battle stats use integer division of the base stats. A character with Atk 240 and Def
        // 300 starts with 12 attack and 30 defence, and that defence is also its maximum.
        player.battleAtk = player.characterDefine.Atk/20;
        player.battleDef = player.characterDefine.Def/10;
        player.battleDefMax = player.battleDef;
        player.ShowAtkNum();
        player.ShowDefNum();
        if(player.characterDefine.CharacterSex==Sex.Woman)
        {
            player.BodySp.sprite = view.womanSprite;
        }
        // Creates a name label in the nameMon container. It follows the player through
        // CharacterName with an offset of 1.65 units below, while enemies use 1.65 above.
        var nameobj = Instantiate(view.characterNameText, view.nameMon);
        var text = nameobj.GetComponent<Text>();
        var name = nameobj.GetComponent<CharacterName>();
        name.character = player;
        name.offect = new Vector3(0, -1.65f, 0);
        text.text = player.characterDefine.Name;
        // Lays out the whole row again. The newest player is the last entry, so it teleports in
        // while the others move straight to their slots.
        RePlacePlayerNormal();
        return player;
    }

    /// <summary>
    /// Caps enemies at six (Count &gt; 5). It picks a random character not yet used this battle and
    /// not owned by the player. CallingForEnemy clears usedCharacter before a wave, so the same
    /// character cannot appear twice in one wave.
    /// </summary>
    public void AddEnemy()
    {
        if (model.enemyList.Count > 5) return;
        Enemy enemy = Instantiate(view.enemyBase, view.enemyHolder).GetComponent<Enemy>();
        int whichC;
        while(true)
        {
            whichC = UnityEngine.Random.Range(0, model.characterDic.Length);
            if (model.usedCharacter.Contains(whichC) == false && model.myCharacter.Contains(whichC) == false) break;
        }
        enemy.characterDefine = model.characterDic[whichC];
        model.usedCharacter.Add(whichC);
        enemy.placeInList = model.enemyList.Count;
        model.enemyList.Add(enemy);

        // The difficulty defaults to 1 when it has never been saved.
        float hardlevel = 1;
        if(PlayerPrefs.HasKey("HardLevel"))
        {
            hardlevel = PlayerPrefs.GetFloat("HardLevel");
        }

        // Attack grows by 1/18 per year and defence by 1/12, both scaled by difficulty. For Atk
        // 400 at year 1 with difficulty 1: 400/20 × 18/18 = 20. At year 19: 20 × 36/18 = 40, which
        // is capped to 30. Def is divided by 10 with integer division before the float scaling.
        float baseAtk = enemy.characterDefine.Atk / 20f * ((17f + model.whichYear) / 18f)*(hardlevel);
        float baseDef = enemy.characterDefine.Def/10 * ((11f + model.whichYear) / 12f)*(hardlevel);
       
        if (baseAtk > 30)
        {
            baseAtk = 30;
        }

        if(baseDef>60)
        {
            baseDef = 60;
        }

        // The cast truncates, so an attack of 22.9 becomes 22. The starting defence is also the
        // enemy's maximum.
        enemy.battleAtk = (int)baseAtk;
        enemy.battleDef = (int)baseDef;
        enemy.battleDefMax = enemy.battleDef;

        if (enemy.characterDefine.CharacterSex == Sex.Woman)
        {
            enemy.BodySp.sprite = view.womanSprite;
        }

        var nameobj = Instantiate(view.characterNameText, view.nameMon);
        var text = nameobj.GetComponent<Text>();
        var name = nameobj.GetComponent<CharacterName>();
        name.character = enemy;
        name.offect = new Vector3(0, 1.65f, 0);
        text.text = enemy.characterDefine.Name;

        // Weapon, clothing and horse each use their own roll, so an enemy may get any mix of
        // equipment.
        int random = UnityEngine.Random.Range(0, 100);
        int random1 = UnityEngine.Random.Range(0, 100);
        int random2 = UnityEngine.Random.Range(0, 100);

        // The chance of top-tier gear is (year × 5 − 25)%. It is zero up to year 5 and reaches 25%
        // at year 10. Top-tier weapons are indices 18 and up; standard ones are 0 to 17.
        if (random < -25 + model.whichYear * 5)
        {
            int whichW = UnityEngine.Random.Range(18, model.weaponDic.Length);
            enemy.WeapomName = model.weaponDic[whichW].Name;
            enemy.attackType = model.weaponDic[whichW].AttackType;
            enemy.WeaponSp.sprite = view.weapenSprites[whichW];
        }
        else
        {
            int random3 = UnityEngine.Random.Range(0, 100);
            // Otherwise a second roll gives a standard weapon with chance (50 + 6 × year)%, which
            // is certain from year 9 on. If this roll fails too, the enemy keeps whatever its
            // prefab provides.
            if (random3 < 50+model.whichYear*6)
            {
                int whichW = UnityEngine.Random.Range(0, 18);
                enemy.WeapomName = model.weaponDic[whichW].Name;
                enemy.attackType = model.weaponDic[whichW].AttackType;
                enemy.WeaponSp.sprite = view.weapenSprites[whichW];
            }
        }

        if (random1 < -25 + model.whichYear * 5)
        {
            // Clothing uses the same odds as weapons. Top-tier clothing is index 6 and up,
            // standard is 0 to 5.
            int whichCloth = UnityEngine.Random.Range(6, model.clothDic.Length);
            enemy.ClothName = model.clothDic[whichCloth].Name;
            enemy.ClothSp.sprite = view.clothSprites[whichCloth];
        }
        else
        {
            int random3 = UnityEngine.Random.Range(0, 100);
            if (random3 < 50+model.whichYear*6)
            {
                int whichCloth = UnityEngine.Random.Range(0, 6);
                enemy.ClothName = model.clothDic[whichCloth].Name;
                enemy.ClothSp.sprite = view.clothSprites[whichCloth];
            }
        }

        int horse;

        if (random2 < -25 + model.whichYear*5)
        {
            enemy.HorsePanel.SetActive(true);
            horse = UnityEngine.Random.Range(3, model.horseDic.Length);
            enemy.HorseName = model.horseDic[horse].Name;
            enemy.HorseSp.sprite = view.horseSprites[horse];
        }
        else
        {
            int random3 = UnityEngine.Random.Range(0, 100);
            // Horses use the top-tier roll for indices 3 and up, but the fallback chance is (25 +
            // 6 × year)% instead of 50 + 6 × year. The horse panel is shown only when a horse is
            // given.
            if (random3 < 25+model.whichYear*6)
            {
                enemy.HorsePanel.SetActive(true);
                horse = UnityEngine.Random.Range(0, 3);
                enemy.HorseName = model.horseDic[horse].Name;
                enemy.HorseSp.sprite = view.horseSprites[horse];
            }
        }

        enemy.ShowAtkNum();
        enemy.ShowDefNum();

        // The shield chance is (2 × year − 10)%. It is zero up to year 5 and 10% at year 10.
        int randomshield = UnityEngine.Random.Range(0, 100);
        if (randomshield<(model.whichYear*2-10))
        {
            enemy.AddShield();
        }

        // Integer division means dodge and hit go up by one every six years. At year 12 both are
        // 12.
        enemy.dodge = 10 + model.whichYear / 6;
        enemy.hit = 10 + model.whichYear / 6;
        // The list is rebuilt for each enemy. Later battle code loops over it, so it must not be
        // null even when it stays empty.
        enemy.enemyEquips = new List<EnemyEquip>();

        int ramdom3 = UnityEngine.Random.Range(0, 100);
        // The chance of a special equipment piece is (3 × year − 15)%: zero up to year 5 and 15%
        // at year 10. Range(1, 8) returns 1 to 7, so one of the seven kinds is chosen.
        if (ramdom3 < -15 + model.whichYear * 3)
        {
            EnemyEquip enemyEquip = new EnemyEquip();
            switch (UnityEngine.Random.Range(1,8))
            {
                case 1:
                    enemyEquip = new EnemyEquip01();
                    break;
                case 2:
                    enemyEquip = new EnemyEquip02();
                    break;
                case 3:
                    enemyEquip = new EnemyEquip03();
                    break;
                case 4:
                    enemyEquip = new EnemyEquip04();
                    break;
                case 5:
                    enemyEquip = new EnemyEquip05();
                    break;
                case 6:
                    enemyEquip = new EnemyEquip06();
                    break;
                case 7:
                    enemyEquip = new EnemyEquip07();
                    break;
            }
            enemy.enemyEquips.Add(enemyEquip);
            // The owner link is set after the equipment is added. EnemyAttack sets it again before
            // each attack, along with the current target.
            enemyEquip.character = enemy;
        }

        RePlaceEnemyNormal();
    }

    /// <summary>
    /// Loads the boss prefab from the BOSS resources folder by name. Its attack and defence are
    /// fixed and do not depend on year or difficulty.
    /// </summary>
    public void AddBoss(string BossName)
    {
        Enemy enemy = Instantiate(Resources.Load("BOSS/" + BossName) as GameObject, view.enemyHolder).GetComponent<Enemy>();

        enemy.placeInList = model.enemyList.Count;
        model.enemyList.Add(enemy);

        var nameobj = Instantiate(view.characterNameText, view.nameMon);
        var text = nameobj.GetComponent<Text>();
        var name = nameobj.GetComponent<CharacterName>();
        name.character = enemy;
        name.offect = new Vector3(0, 1.65f, 0);

        // A plain EnemyEquip is used for any boss name other than "BOSS01". Either way the list
        // gets exactly one entry, which the battle hooks go through.
        enemy.enemyEquips = new List<EnemyEquip>();

        // The boss label is larger and bold. Only "BOSS01" sets its text.
        text.fontSize = 50;
        text.fontStyle = FontStyle.Bold;
        EnemyEquip enemyEquip = new EnemyEquip();

        if (BossName == "BOSS01")
        {
            text.text = "BOSS吕布";
            enemyEquip = new BOSS01EQUIP();
        }

        enemy.enemyEquips.Add(enemyEquip);
        enemyEquip.character = enemy;

        float hardlevel = 1;
        if (PlayerPrefs.HasKey("HardLevel"))
        {
            hardlevel = PlayerPrefs.GetFloat("HardLevel");
        }

        enemy.battleAtk = 24;
        enemy.battleDef = 60;
        enemy.battleDefMax = 60;
        enemy.ShowAtkNum();
        enemy.ShowDefNum();
        RePlaceEnemyNormal();
    }

    /// <summary>
    /// Only waits one second and changes nothing.
    /// </summary>
    public IEnumerator ShowBoss()
    {
        yield return new WaitForSeconds(1f);
    }

    #region 角色操作界面

    /// <summary>
    /// Spreads the row evenly around x = 0 with slots 3.8 units apart at y = −2.3. With 3 players
    /// the x values are (0 − 1.5 + 0.5) × 3.8 = −3.8, then 0, then 3.8.
    /// </summary>
    public void RePlacePlayerNormal()
    {
        float slotWidth = 3.8f;
        // The count is kept as a float so playerCount / 2f gives half slots for even counts. With
        // 2 players the x values are −1.9 and 1.9.
        float playerCount = model.playerList.Count;

        for(int i=0;i<playerCount;i++)
        {
            Player player = model.playerList[i];
            var place = new Vector2((i - playerCount / 2f + 0.5f) * slotWidth, -2.3f);

            // Every member except the last moves at once and tells its attachments. The last
            // member arrives through ShowWithTeleport. This is why callers add the new character
            // to the list first.
            if (i < playerCount - 1)
            {
                player.transform.position = place;
                if (player.OnChangePlace != null)
                {
                    model.playerList[i].OnChangePlace();
                }
            }
            else
            {
                StartCoroutine(ShowWithTeleport(place));
            }
        }                   
    }

    /// <summary>
    /// Uses the same slot formula as RePlacePlayerNormal but moves every member at once with no
    /// teleport. It is used after a player is removed during battle.
    /// </summary>
    public void RePlacePlayerBattle()
    {
        float slotWidth = 3.8f;
        float playerCount = model.playerList.Count;

        for (int i = 0; i < playerCount; i++)
        {
            Player player = model.playerList[i];

            var place = new Vector2((i - playerCount / 2f + 0.5f) * slotWidth, -2.3f);
            player.transform.position = place;

            if (player.OnChangePlace != null)
            {
                model.playerList[i].OnChangePlace();
            }
        }
    }

    /// <summary>
    /// Brings the whole team back after a win, including members who fell. playerDieList holds the
    /// team copied at battle start, and playerList is rebuilt from it.
    /// </summary>
    public IEnumerator RePlacePlayerAfterBattle()
    {
        view.lvText.gameObject.SetActive(true);
        model.playerList = new List<Player>();

        float playerDieCount = model.playerDieList.Count;
        for (int i = 0; i < playerDieCount; i++)
        {
            // Parking everyone at x = 30 keeps them out of view. Their placeInList is reset to
            // their index in playerDieList so it matches the rebuilt order.
            model.playerDieList[i].transform.position = new Vector2(30, 0);
            model.playerDieList[i].placeInList = i;
            if (model.playerDieList[i].OnChangePlace!=null)
            {
                model.playerDieList[i].OnChangePlace();
            }
        }

        yield return new WaitForSeconds(0.5f);

        // Adds members back one at a time. Each new member is the last entry, so
        // RePlacePlayerNormal teleports it in, and the 0.6-second wait at the end of the loop
        // paces the teleports.
        for (int i = 0; i < model.playerDieList.Count; i++)
        {
            model.playerList.Add(model.playerDieList[i]);

            RePlacePlayerNormal();

            bool isLvup;
            // BExpToExp is called with the same index i in playerList, which holds the entry just
            // added from playerDieList. When it reports a level up, its returned text and a
            // level-up effect are shown above that player.
            string v = model.playerList[i].BExpToExp(out isLvup);
            if(isLvup)
            {
                view.lvText.text = v;
                Instantiate(view.lvup).transform.position = model.playerList[i].transform.position + Vector3.up;
            }
            else
            {
                view.lvText.text = "";
            }

            // Attack and defence are recomputed after the experience change, so level gains count
            // before the next battle.
            model.playerDieList[i].ReCountAtk();
            model.playerDieList[i].ReCountDef();
            yield return new WaitForSeconds(0.6f);
        }

        model.gameState = "普通状态";
        view.upPanel.SetActive(true);
        view.DownUImon.SetActive(true);
        view.lvText.gameObject.SetActive(false);
        // A new year gives steps equal to year + 4, capped at 12. Moving to year 2 gives 6 steps,
        // and year 8 or later always gives 12.
        model.whichYear++;
        model.step = Mathf.Min(model.whichYear + 4, 12);
        view.YearText.sprite = view.numSprites[model.whichYear];
        view.StepText.sprite = view.numSprites[model.step];

        // The run ends through ShowLosePanel once the year passes 41, after the boss battle that
        // CallingForEnemy stages when the year is over 40.
        if (model.whichYear>41)
        {
            ShowLosePanel();
        }
    }

    #endregion

    #region 敌方布局操作
    /// <summary>
    /// Enemy version of RePlacePlayerNormal: the same 3.8-unit slots, but on the top row at y =
    /// 2.3, with the newest enemy teleporting in.
    /// </summary>
    public void RePlaceEnemyNormal()
    {
        float slotWidth = 3.8f;
        float enemyCount = model.enemyList.Count;

        for (int i = 0; i < enemyCount; i++)
        {
            Enemy enemy = model.enemyList[i];
            var place = new Vector2((i - enemyCount / 2f + 0.5f) * slotWidth, 2.3f);

            if (i < enemyCount - 1)
            {
                enemy.transform.position = place;
                if (enemy.OnChangePlace!=null)
                {
                    model.enemyList[i].OnChangePlace();
                }              
            }
            else
            {
                StartCoroutine(ShowEnemyWithTeleport(place));
            }
        }
    }

    /// <summary>
    /// Lays out the enemy row again with no teleport. RemoveEnemy uses it so the surviving enemies
    /// close up the gap.
    /// </summary>
    public void RePlaceEnemyBattle()
    {
        float slotWidth = 3.8f;
        float enemyCount = model.enemyList.Count;

        for (int i = 0; i < enemyCount; i++)
        {
            Enemy enemy = model.enemyList[i];

            var place = new Vector2((i - enemyCount / 2f + 0.5f) * slotWidth, 2.3f);
            enemy.transform.position = place;
            if (enemy.OnChangePlace != null)
            {
                model.enemyList[i].OnChangePlace();
            }
        }
    }
    #endregion

    #region 角色选中操作与移除操作
    /// <summary>
    /// Clicking is ignored during battle ("战斗状态") and while a tavern recruit is being inspected
    /// ("选人状态"). The first click selects a player, and clicking it again clears the selection.
    /// </summary>
    public void ChoseCharacter(Player player)
    {
        if (model.gameState == "战斗状态" || model.gameState == "选人状态") return;

        if (model.currentPlayer == null)
        {
            view.choseLine.gameObject.SetActive(true);
            model.currentPlayer = player;
            view.choseLine.position = model.currentPlayer.transform.position;
        }
        else
        {
            if (player == model.currentPlayer)
            {
                view.choseLine.gameObject.SetActive(false);
                model.currentPlayer = null;
            }
            else
            {
                // Clicking a second player swaps the two in place. Their positions are exchanged,
                // and their list entries and placeInList values are swapped so both stay equal to
                // the list index. For example, selecting index 0 and then clicking index 2 puts
                // the first player at index 2 and the second at index 0.
                view.choseLine.gameObject.SetActive(false);
                Vector2 temp = player.transform.position;
                player.transform.position = model.currentPlayer.transform.position;
                model.currentPlayer.transform.position = temp;

                int fromIndex = player.placeInList;
                int toIndex = model.currentPlayer.placeInList;
                model.playerList[fromIndex] = model.currentPlayer;
                model.playerList[toIndex] = player;
                model.playerList[fromIndex].placeInList = fromIndex;
                model.playerList[toIndex].placeInList = toIndex;
                model.currentPlayer = null;
                // OnChangePlace is called without a null check here, unlike the other calls in
                // this class.
                model.playerList[fromIndex].OnChangePlace();
                model.playerList[toIndex].OnChangePlace();
            }
        }
    }

    /// <summary>
    /// Clears any selection first, because the selected player could be the one being removed.
    /// Members after the removed slot have their placeInList lowered by one so it still matches the
    /// list index.
    /// </summary>
    public void RemovePlayer(Player player)
    {
        if (model.currentPlayer != null)
        {
            view.choseLine.gameObject.SetActive(false);
            model.currentPlayer = null;
        }

        int placeInList = player.placeInList;

        for (int i = 0; i < model.playerList.Count; i++)
        {
            if (model.playerList[i].placeInList > placeInList)
            {
                model.playerList[i].placeInList -= 1;
            }
        }

        // Takes the ID out of myCharacter so the tavern and enemy pickers may offer that character
        // again. OnPlayerDestory runs before Destroy so attached objects can clean up while the
        // player still exists.
        model.myCharacter.Remove(player.characterDefine.ID);
        model.playerList.Remove(player);
        player.OnPlayerDestory();
        Destroy(player.gameObject);
        RePlacePlayerBattle();
    }

    /// <summary>
    /// Removes a player from playerList without destroying it, so the object stays for
    /// playerDieList and RePlacePlayerAfterBattle. The shift compares the list index i, not the
    /// stored placeInList as RemovePlayer and EnemyRemoveList do, so it relies on the two matching.
    /// </summary>
    public void RemoveList(Player player)
    {
        int placeInList = player.placeInList;

        for (int i = 0; i < model.playerList.Count; i++)
        {
            if (i > placeInList)
            {
                model.playerList[i].placeInList -= 1;
            }
        }
        model.playerList.Remove(player);
    }

    /// <summary>
    /// Moves the player to the x = 30 parking spot, tells attached objects, and lays out the row
    /// again. It does not change any list, so RemoveList is expected to handle that.
    /// </summary>
    public void RemovePlayerBattle(Player player)
    {
        player.transform.position = new Vector3(30, 0, 0);
        if (player.OnChangePlace!=null)
        {
            player.OnChangePlace();
        }
        RePlacePlayerBattle();
    }

    /// <summary>
    /// Removes an enemy from enemyList and lowers placeInList for every enemy after it, the same
    /// way as RemovePlayer.
    /// </summary>
    public void EnemyRemoveList(Enemy enemy)
    {
        int placeInList = enemy.placeInList;

        for (int i = 0; i < model.enemyList.Count; i++)
        {
            if (model.enemyList[i].placeInList > placeInList)
            {
                model.enemyList[i].placeInList -= 1;
            }
        }
        model.enemyList.Remove(enemy);
    }

    /// <summary>
    /// Destroying with a 0.1-second delay lets OnPlayerDestory and the current frame finish first.
    /// The enemy row is laid out again straight away.
    /// </summary>
    public void RemoveEnemy(Enemy enemy)
    {
        enemy.OnPlayerDestory();
        Destroy(enemy.gameObject, 0.1f);
        RePlaceEnemyBattle();
    }
    #endregion

    #region 属性显示按钮，返回按钮
    /// <summary>
    /// Works as a toggle. Turning it on creates one property panel for each current player. Turning
    /// it off destroys every tracked panel and replaces the list. PrepareBattle clears them the
    /// same way.
    /// </summary>
    public void OnShowPropotyButtonDown()
    {
        SoundManager.instance.PlaySound(0);
        if (model.isShowPropoty == false)
        {
            for (int i = 0; i < model.playerList.Count; i++)
            {
                PropotyShowPanel propotyShowPanel = Instantiate(view.propotyShowPanel, view.canvas).GetComponent<PropotyShowPanel>();
                Player player = model.playerList[i];
                propotyShowPanel.player = player;
                model.propotyShowPanels.Add(propotyShowPanel);
                propotyShowPanel.Show();
            }
            model.isShowPropoty = true;
        }
        else
        {
            for (int i = model.propotyShowPanels.Count - 1; i >= 0; i--)
            {
                Destroy(model.propotyShowPanels[i].gameObject);
            }
            model.propotyShowPanels = new List<PropotyShowPanel>();
            model.isShowPropoty = false;
        }
    }

    public void OnBackButtonDown()
    {
        SoundManager.instance.PlaySound(0);
        // While the game is in "无法行动" the button does nothing except play the click sound.
        if (model.gameState == "无法行动") return;
        switch (model.gameState)
        {
            case "酒馆状态":
            case "武器店状态":
            case "服装店状态":
            case "道具店状态":
            case "马场状态":
                GameObject active;
                // In a shop state, that shop's panel comes from panelDic and is hidden. Leaving
                // the tavern also closes its hire panel. Any other state skips straight to
                // resetting to "普通状态".
                view.panelDic.TryGetValue(model.gameState, out active);
                if (active != null)
                {
                    if (model.gameState == "酒馆状态") view.jiuguanBuyPanel.SetActive(false);
                    active.SetActive(false);
                }
                break;
        }
        view.ShowText.text = "";
        model.gameState = "普通状态";
        view.dowmPanel.SetActive(true);
        view.backButton.SetActive(false);
    }

    /// <summary>
    /// Restocks the shop that is open by calling its Open method again. That counts as a new visit
    /// and costs one step. When no steps remain, it shows the no-step notice and stops.
    /// </summary>
    public void OnReflashButtonDown()
    {
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }

        switch (model.gameState)
        {
            case "酒馆状态":
                OpenJiuGuan();
                return;
            case "武器店状态":
                OpenWuQiDian();
                return;
            case "服装店状态":
                OpenFuZhuangDian();
                return;
            case "马场状态":
                OpenMaChang();
                return;
            case "道具店状态":
                OpenDaoJuDian();
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Only shows the confirmation panel. Its confirm button is expected to call PrepareBattle.
    /// </summary>
    public void OpenNextDayPanel()
    {
        SoundManager.instance.PlaySound(0);
        view.NextDayPanel.SetActive(true);
    }

    public void CloseNextDayPanel()
    {
        SoundManager.instance.PlaySound(0);
        view.NextDayPanel.SetActive(false);
    }
    #endregion

    #region 酒馆按钮
    /// <summary>
    /// Each visit costs one step. The check comes before the decrement, so steps never go below
    /// zero here.
    /// </summary>
    public void OpenJiuGuan()
    {
        SoundManager.instance.PlaySound(0);
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }
        model.step--;
        view.StepText.sprite = view.numSprites[model.step];

        ChangePanel("酒馆状态");

        int num = 0;
        // Clearing usedCharacter lets this visit's picks avoid each other. The picker also skips
        // characters already in myCharacter.
        model.usedCharacter.Clear();
        for (int i = 0; i < view.jiuGuanPeoples.Length; i++)
        {
            int random = UnityEngine.Random.Range(0, 100);
            // Each seat is filled with chance (20 + year / 5)%, using integer division. At year 10
            // that is 22%.
            int seatChance = 20+model.whichYear/5;
            if (random < seatChance)
            {
                view.jiuGuanPeoples[i].gameObject.SetActive(true);
                int whichC;
                while(true)
                {
                     whichC = UnityEngine.Random.Range(0, model.characterDic.Length);
                    if (model.usedCharacter.Contains(whichC) == false && model.myCharacter.Contains(whichC) == false) break;
                    
                }
                view.jiuGuanPeoples[i].characterDefine = model.characterDic[whichC];
                model.usedCharacter.Add(whichC);
                num++;
            }
            else
            {
                view.jiuGuanPeoples[i].gameObject.SetActive(false);
            }
        }

        // If no seat was filled, one random seat gets a character, so the tavern never opens
        // empty.
        if (num == 0)
        {
            int i= UnityEngine.Random.Range(0, view.jiuGuanPeoples.Length);
            view.jiuGuanPeoples[i].gameObject.SetActive(true);
            int whichC;
            while (true)
            {
                whichC = UnityEngine.Random.Range(0, model.characterDic.Length);
                if (model.usedCharacter.Contains(whichC) == false && model.myCharacter.Contains(whichC) == false) break;

            }
            view.jiuGuanPeoples[i].characterDefine = model.characterDic[whichC];
        }

        view.dowmPanel.SetActive(false);
        view.backButton.SetActive(true);
    }

    /// <summary>
    /// Leaving a shop for a different shop hides the old panel and clears the info text. Asking for
    /// the shop that is already open returns at once and leaves the panel as it is. From "普通状态"
    /// nothing needs hiding.
    /// </summary>
    public void ChangePanel(string nextState)
    {  
        GameObject active;
        switch (model.gameState)
        {
            case "普通状态":
                break;
            default:
                if (nextState == model.gameState)
                {
                    return;
                }
                else
                {
                    view.panelDic.TryGetValue(model.gameState, out active);
                    if(active != null)
                    {
                        if (model.gameState == "酒馆状态") view.jiuguanBuyPanel.SetActive(false);
                        active.SetActive(false);
                        view.ShowText.text = "";
                    }
                }
                break;
        }

        // Only the five shop states change gameState here. Any other nextState changes nothing.
        switch (nextState)
        {
            case "酒馆状态":
            case "武器店状态":
            case "服装店状态":
            case "道具店状态":
            case "马场状态":
                view.panelDic.TryGetValue(nextState, out active);
                if (active != null)
                {
                    active.SetActive(true);
                }
                model.gameState = nextState;
                break;
        }
    }

    /// <summary>
    /// Puts the game in "选人状态", which blocks ChoseCharacter until the hire is confirmed or
    /// cancelled. The displayed stats use the same Atk/20 and Def/10 as AddPlayer's battle stats.
    /// </summary>
    public void ChoseJiuGuanPeople(JiuGuanPeople jiuGuanPeople)
    {
        model.gameState = "选人状态";
        model.currentJiuGuanPeople = jiuGuanPeople;
        view.jiuguanBuyPanel.SetActive(true);
        int AtkShow = jiuGuanPeople.characterDefine.Atk / 20;
        int DefShow = jiuGuanPeople.characterDefine.Def / 10;
        
        // typeSexSprites is indexed as 0 for man, 1 for woman, 2 for Wen and 3 for Wu. Any type
        // that is not Wen shows as Wu.
        int whichSex;
        string SexN;
        if (jiuGuanPeople.characterDefine.CharacterSex == Sex.Man)
        {
            whichSex = 0;
            SexN = "男";
        }
        else
        {
            whichSex = 1;
            SexN = "女";
        }

        int whichType;
        string TypeN;
        if (jiuGuanPeople.characterDefine.Type == CharacterType.Wen)
        {
            whichType = 2;
            TypeN = "文";
        }
        else
        {
            whichType = 3;
            TypeN = "武";
        }
        view.jiuguanAtk.sprite = view.numSprites[AtkShow];
        view.jiuguanDef.sprite = view.numSprites[DefShow];
        view.jiuguanSex.sprite = view.typeSexSprites[whichSex];
        view.jiuguanType.sprite = view.typeSexSprites[whichType];
        view.jiuguanName.text = jiuGuanPeople.characterDefine.Name;
        view.ShowText.text = string.Format("{0}<{1}><{2}> 攻击:{3} 防御:{4}", jiuGuanPeople.characterDefine.Name,SexN,TypeN,AtkShow,DefShow);
    }

    /// <summary>
    /// Hiring costs one step and needs room in the team. The check (Count &gt; 5) matches
    /// AddPlayer's limit of six.
    /// </summary>
    public void OnZhaoMuButtonDown()
    {
        SoundManager.instance.PlaySound(0);
        if(model.step<1)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }

        if(model.playerList.Count>5)
        {
            Instantiate(view.fullTeamShowOBJ, view.canvas);
            return;
        }

        // Clears the swap selection first, because adding a player changes the layout.
        view.choseLine.gameObject.SetActive(false);
        model.currentPlayer = null;

        model.step--;
        AddPlayer(model.currentJiuGuanPeople.characterDefine);
        model.currentJiuGuanPeople.gameObject.SetActive(false);
        model.currentJiuGuanPeople = null;
        view.jiuguanBuyPanel.SetActive(false);
        view.ShowText.text = "";
        // Returns to the tavern state instead of "普通状态", so the player can keep hiring from the
        // remaining seats.
        model.gameState = "酒馆状态";
    }

    /// <summary>
    /// Cancelling returns to the tavern state without spending a step or hiding the seat.
    /// </summary>
    public void OnQuitZhaoMuButtonDown()
    {
        SoundManager.instance.PlaySound(0);
        model.currentJiuGuanPeople = null;
        view.jiuguanBuyPanel.SetActive(false);
        model.gameState = "酒馆状态";
    }
    #endregion

    #region 武器店按钮
    /// <summary>
    /// Entering the weapon shop costs one step, and every icon is shown and filled again.
    /// </summary>
    public void OpenWuQiDian()
    {
        SoundManager.instance.PlaySound(0);
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }
        model.step--;
        view.StepText.sprite = view.numSprites[model.step];

        ChangePanel("武器店状态");

        for (int i = 0; i < view.weaponIcoms.Length; i++)
        {
            view.weaponIcoms[i].gameObject.SetActive(true);
            bool isBlueWeapen = false;
            // The chance of a top-tier weapon is year / 3.5 percent, compared as a float. At year
            // 7 the roll must be below 2, so 2%.
            if (UnityEngine.Random.Range(0, 100) < model.whichYear / 3.5f)
            {
                isBlueWeapen = true;
            }

            int randomweapen;
            if (isBlueWeapen)
            {
                randomweapen = UnityEngine.Random.Range(18, view.weapenIconSprites.Count);
            }
            else
            {
                // Otherwise there is a 60% chance of indices 0 to 5, 32% of 6 to 11 and 8% of 12
                // to 17. The index sets both the shop icon and, once equipped, the world sprite.
                int random = UnityEngine.Random.Range(0, 100);
                if (random < 60)
                {
                    randomweapen = UnityEngine.Random.Range(0, 6);
                }
                else if (random < 92)
                {
                    randomweapen = UnityEngine.Random.Range(6, 12);
                }
                else
                {
                    randomweapen = UnityEngine.Random.Range(12, 18);
                }
            }

            view.weaponIcoms[i].whichWeapon = randomweapen;
            view.weaponIcoms[i].wpSprite.sprite = view.weapenIconSprites[randomweapen];
        }

        view.dowmPanel.SetActive(false);
        view.backButton.SetActive(true);
    }

    /// <summary>
    /// The shop text shows attack as Atk/20 and the maximum as twice that. Atk 60 reads as 3, with
    /// a maximum of 6.
    /// </summary>
    public void ShowWeapon(WeaponIcom weaponIcom)
    {
        view.ShowText.gameObject.SetActive(true);
        WeaponDefine weaponDefine = model.weaponDic[weaponIcom.whichWeapon];

        string s;
        if (weaponDefine.Type == CharacterType.Wen)
        {
            s = "文";
        }
        else
        {
            s = "武";
        }

        view.ShowText.text = string.Format("{0}，<<color=red>{1}</color>>攻击<color=blue>{2}</color>(满级<color=blue>{3}</color>) {4}", weaponDefine.Name, s, weaponDefine.Atk / 20f, (weaponDefine.Atk / 20f*2), weaponDefine.ShowWord);
    }

    /// <summary>
    /// Called when a dragged weapon icon is dropped. It finds a Player collider under the mouse,
    /// and only the first one found is handled. A drop that hits no player costs nothing.
    /// </summary>
    public void AddWeapon(WeaponIcom weaponIcom)
    {
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }

        Collider2D[] col = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].GetComponent<Player>())
            {
                Player player = col[i].GetComponent<Player>();
                // The weapon index mod 6 decides who may use it. Remainders 0 to 2 are for Wu
                // characters and 3 to 5 for Wen characters. Weapon 8 gives 2, so it is Wu-only.
                int whichType = weaponIcom.whichWeapon % 6;

                if (player.characterDefine.Type == CharacterType.Wu && whichType < 3)
                {
                    player.weaponDefine = model.GetWeapon(weaponIcom.whichWeapon);
                    player.weaponDefine.weapon.character = player;
                    player.WeaponSp.sprite = view.weapenSprites[weaponIcom.whichWeapon];
                    weaponIcom.gameObject.SetActive(false);
                    SoundManager.instance.PlaySound(10);
                }
                else if (player.characterDefine.Type == CharacterType.Wen && whichType >= 3)
                {
                    player.weaponDefine = model.GetWeapon(weaponIcom.whichWeapon);
                    player.weaponDefine.weapon.character = player;
                    player.WeaponSp.sprite = view.weapenSprites[weaponIcom.whichWeapon];
                    weaponIcom.gameObject.SetActive(false);
                    SoundManager.instance.PlaySound(10);
                }
                else
                {
                    // A type mismatch plays the reject sound and returns without spending a step
                    // or changing gear.
                    SoundManager.instance.PlaySound(11);
                    return;
                }

                // Weapon experience starts again with the new weapon; a rejected drop keeps it.
                player.weaponExp = 0;
                view.ShowText.text = "";

                // Attack is recomputed for the new weapon. OnWeaponChange lets listeners update,
                // and only then is the step spent and its display refreshed.
                player.ReCountAtk();
                if (player.OnWeaponChange!=null)
                {
                    player.OnWeaponChange();
                }
                model.step--;
                view.StepText.sprite = view.numSprites[model.step];
                return;
            }
        }
    }
    #endregion

    #region 服装店按钮
    /// <summary>
    /// Clothing shop entry. It follows the same step cost and restock pattern as OpenWuQiDian.
    /// </summary>
    public void OpenFuZhuangDian()
    {
        SoundManager.instance.PlaySound(0);
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }
        model.step--;
        view.StepText.sprite = view.numSprites[model.step];

        ChangePanel("服装店状态");


        for (int i = 0; i < view.clothIcoms.Length; i++)
        {
            view.clothIcoms[i].gameObject.SetActive(true);

            bool isBlueCloth = false;
            // Uses the same year / 3.5 percent chance of top-tier items (indices 6 and up) as
            // weapons. Otherwise it is 60% indices 0–1, 32% 2–3 and 8% 4–5.
            if (UnityEngine.Random.Range(0, 100) < model.whichYear / 3.5f)
            {
                isBlueCloth = true;
            }
            int randomCloth;
            if (isBlueCloth)
            {
                randomCloth = UnityEngine.Random.Range(6, view.clothIconSprites.Count);
            }
            else
            {
                int random = UnityEngine.Random.Range(0, 100);
                if (random < 60)
                {
                    randomCloth = UnityEngine.Random.Range(0, 2);
                }
                else if (random < 92)
                {
                    randomCloth = UnityEngine.Random.Range(2, 4);
                }
                else
                {
                    randomCloth = UnityEngine.Random.Range(4, 6);
                }
            }

            view.clothIcoms[i].whichCloth = randomCloth;
            view.clothIcoms[i].wpSprite.sprite = view.clothIconSprites[randomCloth];
        }

        view.dowmPanel.SetActive(false);
        view.backButton.SetActive(true);
    }

    /// <summary>
    /// Shows defence as Def/10 and the maximum as twice that. Def 50 reads as 5, with a maximum of
    /// 10.
    /// </summary>
    public void ShowChoth(ClothIcon clothIcon)
    {
        view.ShowText.gameObject.SetActive(true);
        ClothDefine clothDefine = model.clothDic[clothIcon.whichCloth];

        string s;
        if(clothDefine.Type==CharacterType.Wen)
        {
            s = "文";
        }
        else
        {
            s = "武";
        }

        view.ShowText.text = string.Format("{0}，<<color=red>{1}</color>>防御<color=blue>{2}</color>(满级<color=blue>{3}</color>) {4}", clothDefine.Name, s, clothDefine.Def/10f, (clothDefine.Def / 10f*2), clothDefine.ShowWord);
    }

    public void AddCloth(ClothIcon clothIcon)
    {
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }

        Collider2D[] col = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].GetComponent<Player>())
            {
                Player player = col[i].GetComponent<Player>();
                // Clothing type comes from whether the index is even or odd. Even indices are for
                // Wu characters and odd ones for Wen. Cloth 3 gives 1, so it is Wen-only.
                int whichType = clothIcon.whichCloth % 2;
                if (player.characterDefine.Type == CharacterType.Wu && whichType < 1)
                {
                    player.clothDefine = model.GetCloth(clothIcon.whichCloth);
                    player.clothDefine.cloth.character = player;
                    player.ClothSp.sprite = view.clothSprites[clothIcon.whichCloth];
                    clothIcon.gameObject.SetActive(false);
                    SoundManager.instance.PlaySound(10);
                }
                else if (player.characterDefine.Type == CharacterType.Wen && whichType >= 1)
                {
                    player.clothDefine = model.GetCloth(clothIcon.whichCloth);
                    player.clothDefine.cloth.character = player;
                    player.ClothSp.sprite = view.clothSprites[clothIcon.whichCloth];
                    clothIcon.gameObject.SetActive(false);
                    SoundManager.instance.PlaySound(10);
                }
                else
                {
                    SoundManager.instance.PlaySound(11);
                    return;
                }

                // A successful change resets clothing experience, recomputes defence, notifies
                // OnClothChange listeners and spends one step.
                player.clothExp = 0;
                view.ShowText.text = "";
                player.ReCountDef();
                if (player.OnClothChange!=null)
                {
                    player.OnClothChange();
                }
                model.step--;
                view.StepText.sprite = view.numSprites[model.step];
                return;
            }
        }
    }
    #endregion

    #region 马厂按钮
    /// <summary>
    /// Horse shop entry. Unlike weapons and clothing, each stall is shown only if a random roll
    /// succeeds.
    /// </summary>
    public void OpenMaChang()
    {
        SoundManager.instance.PlaySound(0);
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }
        model.step--;
        view.StepText.sprite = view.numSprites[model.step];

        ChangePanel("马场状态");

        int num = 0;

        for (int i = 0; i < view.horseIcon.Length; i++)
        {
            int random = UnityEngine.Random.Range(0, 100);
            // Each stall shows a horse with chance (35 + year)%. The top-tier chance uses integer
            // division by 5, so it is 0% until year 5 and 2% at year 12.
            int chance = 35 + model.whichYear;
            if (random < chance)
            {
                view.horseIcon[i].gameObject.SetActive(true);
                bool isBlueHorse = false;
                if (UnityEngine.Random.Range(0, 100) < model.whichYear / 5)
                {
                    isBlueHorse = true;
                }

                int randomHorse;
                if (isBlueHorse)
                {
                    randomHorse = UnityEngine.Random.Range(3, view.horseIconSprites.Count);
                }
                else
                {
                    // Ordinary horses are 0 with 60% chance, 1 with 32% and 2 with 8%. Top-tier
                    // horses are index 3 and up.
                    int randomRate = UnityEngine.Random.Range(0, 100);
                    if (randomRate < 60)
                    {
                        randomHorse = 0;
                    }
                    else if (randomRate < 92)
                    {
                        randomHorse = 1;
                    }
                    else
                    {
                        randomHorse = 2;
                    }
                }

               
                view.horseIcon[i].whichhorse = randomHorse;
                view.horseIcon[i].wpSprite.sprite = view.horseIconSprites[randomHorse];
                // The grade is 0 to 3. ShowHorse turns it into a grade label and adds 2 dodge per
                // grade, and AddHorse stores it on the player.
                view.horseIcon[i].rate = UnityEngine.Random.Range(0, 4);
                num++;

            }
            else
            {
                view.horseIcon[i].gameObject.SetActive(false);
            }
        }

        // If no stall was filled, one random stall gets a horse using the same rolls, so the shop
        // is never empty.
        if(num==0)
        {
            int i = UnityEngine.Random.Range(0, view.horseIcon.Length);
            view.horseIcon[i].gameObject.SetActive(true);
            bool isBlueHorse = false;
            if (UnityEngine.Random.Range(0, 100) < model.whichYear / 5)
            {
                isBlueHorse = true;
            }

            int randomHorse;
            if (isBlueHorse)
            {
                randomHorse = UnityEngine.Random.Range(3, view.horseIconSprites.Count);
            }
            else
            {
                int randomRate = UnityEngine.Random.Range(0, 100);
                if (randomRate < 60)
                {
                    randomHorse = 0;
                }
                else if (randomRate < 92)
                {
                    randomHorse = 1;
                }
                else
                {
                    randomHorse = 2;
                }
            }


            view.horseIcon[i].whichhorse = randomHorse;
            view.horseIcon[i].wpSprite.sprite = view.horseIconSprites[randomHorse];
            view.horseIcon[i].rate = UnityEngine.Random.Range(0, 4);
        }



        view.dowmPanel.SetActive(false);
        view.backButton.SetActive(true);
    }

    /// <summary>
    /// Grades 0 to 2 have their own labels, and 3 or higher uses the top label. Dodge is shown as
    /// Dodge + 2 × grade, and the maximum adds Player.MaxEquipLv. With base Dodge 5 and grade 2, it
    /// shows 9.
    /// </summary>
    public void ShowHorse(HorseIcon horseIcon)
    {
        view.ShowText.gameObject.SetActive(true);
        string s;
        switch (horseIcon.rate)
        {
            case 0:
                s = "下品";
                break;
            case 1:
                s = "中品";
                break;
            case 2:
                s = "上品";
                break;
            default:
                s = "极品";
                break;
        }
        HorseDefine horseDefine = model.horseDic[horseIcon.whichhorse];
        view.ShowText.text = string.Format("{4}{0}，闪避<color=blue>{1}</color>(满级<color=blue>{2}</color>) {3}", horseDefine.Name, horseDefine.Dodge+horseIcon.rate*2,horseDefine.Dodge+Player.MaxEquipLv+horseIcon.rate*2,horseDefine.ShowWord,s);
    }

    /// <summary>
    /// Any party member can ride any horse; there is no type check. Horse experience is reset and
    /// the horse panel is shown the first time.
    /// </summary>
    public void AddHorse(HorseIcon horseIcon)
    {
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }

        Collider2D[] col = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].GetComponent<Player>())
            {
                Player player = col[i].GetComponent<Player>();
                player.horseExp = 0;
                if(player.HorsePanel.activeSelf==false)
                {
                    player.HorsePanel.SetActive(true);
                }
                player.horseRate = horseIcon.rate;
                player.horseDefine = model.GetHorse(horseIcon.whichhorse);
                player.horseDefine.horse.character = player;
                player.HorseSp.sprite = view.horseSprites[horseIcon.whichhorse];
                // Uses the same tail-sprite table as LoadPlayer. Horses 3 and 7 to 11 use tail
                // indices 1 to 6, and every other horse uses 0.
                switch (horseIcon.whichhorse)
                {
                    case 3:
                        player.HorseTailSp.sprite = view.horseTailSprites[1];
                        break;
                    case 7:
                        player.HorseTailSp.sprite = view.horseTailSprites[2];
                        break;
                    case 8:
                        player.HorseTailSp.sprite = view.horseTailSprites[3];
                        break;
                    case 9:
                        player.HorseTailSp.sprite = view.horseTailSprites[4];
                        break;
                    case 10:
                        player.HorseTailSp.sprite = view.horseTailSprites[5];
                        break;
                    case 11:
                        player.HorseTailSp.sprite = view.horseTailSprites[6];
                        break;
                    default:
                        player.HorseTailSp.sprite = view.horseTailSprites[0];
                        break;
                }
                horseIcon.gameObject.SetActive(false);
                view.ShowText.text = "";
                if (player.OnHorseChange!=null)
                {
                    player.OnHorseChange();
                }
                // The horse is equipped before the step is spent. OnHorseChange is called before
                // the step count changes.
                model.step--;
                SoundManager.instance.PlaySound(10);
                view.StepText.sprite = view.numSprites[model.step];
                return;
            }
        }
    }
    #endregion

    #region 道具店按钮
    public void OpenDaoJuDian()
    {
        SoundManager.instance.PlaySound(0);
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }
        model.step--;
        view.StepText.sprite = view.numSprites[model.step];

        ChangePanel("道具店状态");

        // Each slot has a 90% chance of a healing item: 0 with 50%, 1 with 30%, 2 with 15% and 3
        // with 5%. It has a 6% chance of items 4 to 7 and 4% of items 8 or 9.
        for (int i = 0; i < view.itemIcons.Length; i++)
        {
            view.itemIcons[i].gameObject.SetActive(true);
            int random = UnityEngine.Random.Range(0, 100);
            int randomItem;
            
            if (random<90)
            {
                int random1 = UnityEngine.Random.Range(0, 100);
                if(random1<50)
                {
                    randomItem = 0;
                }
                else if(random1 <80)
                {
                    randomItem = 1;
                }
                else if(random1 < 95)
                {
                    randomItem = 2;
                }
                else
                {
                    randomItem = 3;
                }
            }
            else if(random<96)
            {
                randomItem = UnityEngine.Random.Range(4, 8);
            }
            else
            {
                randomItem = UnityEngine.Random.Range(8, 10);
            }

            view.itemIcons[i].whichitem = randomItem;
            view.itemIcons[i].wpSprite.sprite = view.itemSprites[randomItem];
        }

        view.dowmPanel.SetActive(false);
        view.backButton.SetActive(true);
    }

    /// <summary>
    /// Item texts match the effects in AddItem. Any unknown index falls back to item 0's text.
    /// </summary>
    public void ShowItem(ItemIcon itemIcon)
    {
        view.ShowText.gameObject.SetActive(true);
        switch (itemIcon.whichitem)
        {
            case 0:
                view.ShowText.text = "小金疮药，可恢复5点防御！";
                break;
            case 1:
                view.ShowText.text = "中金疮药，可恢复10点防御！";
                break;
            case 2:
                view.ShowText.text = "大金疮药，可恢复15点防御！";
                break;
            case 3:
                view.ShowText.text = "来自异世界的饮料，恢复全部防御！";
                break;
            case 4:
                view.ShowText.text = "阿伟的药片，角色基础攻击+0.5。";
                break;
            case 5:
                view.ShowText.text = "印度神丸，角色基础防御+1。";
                break;
            case 6:
                view.ShowText.text = "黑猫淘气八千文，角色变为<文>。";
                break;
            case 7:
                view.ShowText.text = "阿诺的哑铃，角色变为<武>。";
                break;
            case 8:
                view.ShowText.text = "一把小剪刀，这个用来做什么的呢？";
                break;
            case 9:
                view.ShowText.text = "咦？这是什么？";
                break;
            default:
                view.ShowText.text = "小金疮药，可恢复5点防御！";
                break;
        }
    }

    /// <summary>
    /// Like the other drops, this acts on the first Player under the mouse. useItem records whether
    /// the item took effect. Only then is the icon used up and a step spent. A refused use plays
    /// the reject sound and keeps the icon.
    /// </summary>
    public void AddItem(ItemIcon itemIcon)
    {
        if (model.step <= 0)
        {
            Instantiate(view.NoStepShowOBJ, view.canvas);
            return;
        }

        Collider2D[] col = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].GetComponent<Player>())
            {
                Player player = col[i].GetComponent<Player>();
                bool useItem = true;
                switch (itemIcon.whichitem)
                {
                    case 0:
                        // Healing items 0 to 3 are refused when defence is already full. When a
                        // heal fills it, the full-health notice is shown. Item 3's Heal(99)
                        // restores everything.
                        if(player.ChickFullHp())
                        {
                            useItem = false;
                            Instantiate(view.NoNeedShowOBJ, view.canvas);
                        }
                        else
                        {
                            player.Heal(5);
                            if(player.ChickFullHp())
                            {
                                Instantiate(view.FullHpShowOBJ, view.canvas);
                            }
                        }
                        break;
                    case 1:
                        if (player.ChickFullHp())
                        {
                            useItem = false;
                            Instantiate(view.NoNeedShowOBJ, view.canvas);
                        }
                        else
                        {
                            player.Heal(10);
                            if (player.ChickFullHp())
                            {
                                Instantiate(view.FullHpShowOBJ, view.canvas);
                            }
                        }
                        break;
                    case 2:
                        if (player.ChickFullHp())
                        {
                            useItem = false;
                            Instantiate(view.NoNeedShowOBJ, view.canvas);
                        }
                        else
                        {
                            player.Heal(15);
                            if (player.ChickFullHp())
                            {
                                Instantiate(view.FullHpShowOBJ, view.canvas);
                            }
                        }
                        break;
                    case 3:
                        if (player.ChickFullHp())
                        {
                            useItem = false;
                            Instantiate(view.NoNeedShowOBJ, view.canvas);
                        }
                        else
                        {
                            player.Heal(99);
                            if (player.ChickFullHp())
                            {
                                Instantiate(view.FullHpShowOBJ, view.canvas);
                            }
                        }
                        break;
                    case 4:
                        // Item 4 adds 10 to base Atk, which shows as +0.5 under the Atk/20
                        // display, and item 5 adds 10 to base Def, shown as +1 under Def/10. Each
                        // is refused once ChickDefineAtk or ChickDefineDef reports the cap.
                        if(player.ChickDefineAtk())
                        {
                            useItem = false;
                            Instantiate(view.NoNeedShowOBJ, view.canvas);
                        }
                        else
                        {
                            player.characterDefine.Atk += 10;
                            player.ChickAtk();
                            if (player.ChickDefineAtk())
                            {
                                Instantiate(view.FullShuXingOBJ, view.canvas);
                            }
                        }
                        break;
                    case 5:
                        if(player.ChickDefineDef())
                        {
                            useItem = false;
                            Instantiate(view.NoNeedShowOBJ, view.canvas);
                        }
                        else
                        {
                            player.characterDefine.Def += 10;
                            player.ChickDef();
                            if (player.ChickDefineDef())
                            {
                                Instantiate(view.FullShuXingOBJ, view.canvas);
                            }
                        }
                        break;
                    case 6:
                        // Items 6 and 7 set the character type to Wen or Wu. They are refused when
                        // the type already matches, and they do not unequip gear chosen under the
                        // old type.
                        if(player.characterDefine.Type == CharacterType.Wen)
                        {
                            useItem = false;
                            Instantiate(view.WuXiaoOBJ, view.canvas);
                        }
                        else
                        {
                            player.characterDefine.Type = CharacterType.Wen;
                        }
                        break;
                    case 7:
                        if (player.characterDefine.Type == CharacterType.Wu)
                        {
                            useItem = false;
                            Instantiate(view.WuXiaoOBJ, view.canvas);
                        }
                        else
                        {
                            player.characterDefine.Type = CharacterType.Wu;
                        }
                        break;
                    case 8:
                        // Item 8 works only on men. It sets isCut, which LoadPlayer reapplies,
                        // changes the character to a woman and swaps the sprite.
                        if(player.characterDefine.CharacterSex== Sex.Woman)
                        {
                            useItem = false;
                            Instantiate(view.WuXiaoOBJ, view.canvas);
                        }
                        else
                        {
                            player.isCut = true;
                            player.characterDefine.CharacterSex = Sex.Woman;
                            player.BodySp.sprite = view.womanSprite;
                        }
                        break;
                    case 9:
                        // Item 9 works only on women. It fixes base Atk and Def at 100, which is 5
                        // attack and 10 defence in battle, and sets isKuiHua for saves.
                        if(player.characterDefine.CharacterSex == Sex.Man)
                        {
                            useItem = false;
                            Instantiate(view.WuXiaoOBJ, view.canvas);
                        }
                        else
                        {
                            player.isKuiHua = true;
                            player.characterDefine.Atk = 100;
                            player.characterDefine.Def = 100;
                            player.ReCountAtk();
                            player.ReCountDef();
                        }
                        break;
                    default:
                        if (player.ChickFullHp())
                        {
                            useItem = false;
                            Instantiate(view.NoNeedShowOBJ, view.canvas);
                        }
                        else
                        {
                            player.Heal(5);
                            if (player.ChickFullHp())
                            {
                                Instantiate(view.FullHpShowOBJ, view.canvas);
                            }
                        }
                        break;
                }

                if (useItem)
                {
                    
                    itemIcon.gameObject.SetActive(false);
                    model.step--;
                    view.StepText.sprite = view.numSprites[model.step];
                    SoundManager.instance.PlaySound(10);
                }
                else
                {
                    SoundManager.instance.PlaySound(11);
                }

                // The info text is cleared whether or not the item was used. The method then
                // returns so only the first player hit is handled.
                view.ShowText.text = "";
                return;
            }
        }
    }
    #endregion

    #region 战斗过程
    /// <summary>
    /// With no party, the run ends when a battle could not be avoided anyway (step ≤ 1). Otherwise
    /// a warning is shown, the confirm panel is closed and no battle starts.
    /// </summary>
    public void PrepareBattle()
    {
        if (model.playerList.Count == 0)
        {
            if (model.step <= 1)
            {
                ShowLosePanel();
            }
            else
            {
                Instantiate(view.NoplayerWarn);
                CloseNextDayPanel();
            }
            return;
        }

        // "战斗状态" blocks selection clicks. Open property panels and any selection are cleared
        // because the layout changes during battle.
        model.gameState = "战斗状态";
        view.NextDayPanel.SetActive(false);
        if (model.isShowPropoty)
        {
            for (int i = model.propotyShowPanels.Count - 1; i >= 0; i--)
            {
                Destroy(model.propotyShowPanels[i].gameObject);
            }
            model.propotyShowPanels = new List<PropotyShowPanel>();
            model.isShowPropoty = false;
        }

        if (model.currentPlayer != null)
        {
            model.currentPlayer = null;
            view.choseLine.gameObject.SetActive(false);
        }

        view.DownUImon.SetActive(false);
        view.upPanel.SetActive(false);
        // Both turn cursors start at the last index. The first increment in PlayerBeforeAttack or
        // EnemyAttack wraps it to 0, so the first attacker is at index 0.
        model.whichPlayerAttack = model.playerList.Count - 1;
        model.whichEnemyAttack = model.enemyList.Count - 1;

        // Copies the team that starts the battle. Players removed from playerList during the fight
        // stay here, and RePlacePlayerAfterBattle brings them all back after a win.
        model.playerDieList = new List<Player>();

        for (int i = 0; i < model.playerList.Count; i++)
		{
            model.playerDieList.Add(model.playerList[i]);
		}

        SetPlayer();
    }

    /// <summary>
    /// Calls IntoBattle on each player before any enemy appears, then starts enemy creation.
    /// </summary>
    public void SetPlayer()
    {
        for (int i = 0; i < model.playerList.Count; i++)
        {
            model.playerList[i].IntoBattle();
        }

        StartCoroutine(CallingForEnemy());
    }

    /// <summary>
    /// The enemy count is min(1 + (year − 1) / 2, 6) with integer division. Year 1 gives 1, year 5
    /// gives 3 and year 11 or later gives 6. Each enemy waits 0.51 seconds so its teleport-in
    /// finishes before the next starts.
    /// </summary>
    public IEnumerator CallingForEnemy()
    {
        //先生成敌人
        if(model.whichYear>40)
        {
            // After year 40 the wave is the single boss instead. A warning plays for 2.05 seconds,
            // then a boss intro, then AddBoss. A boss view then lists up to its label count of
            // player names for 3.15 seconds.
            GameObject warm = Resources.Load("BOSS/BOSSWarm") as GameObject;
            GameObject warmShow = Instantiate(warm);
            yield return new WaitForSeconds(2.05f);
            Destroy(warmShow);

            GameObject show = Resources.Load("BOSS/BOSS01SHOW") as GameObject;
            GameObject bossShow =  Instantiate(show);
            yield return new WaitForSeconds(1f);

            AddBoss("BOSS01");

            yield return new WaitForSeconds(0.5f);
            Destroy(bossShow);

            view.bossView.gameObject.SetActive(true);
            for (int i = 0; i < view.bossView.playerNames.Length; i++)
            {
                if(i<model.playerList.Count)
                {
                    view.bossView.playerNames[i].gameObject.SetActive(true);
                    view.bossView.playerNames[i].text = model.playerList[i].characterDefine.Name;
                }
                else
                {
                    view.bossView.playerNames[i].gameObject.SetActive(false);
                }

            }

            yield return new WaitForSeconds(3.15f);

            view.bossView.gameObject.SetActive(false);

        }
        else
        {
            int enemyCount = Mathf.Min(1 + (model.whichYear - 1) / 2, 6);
            model.usedCharacter.Clear();
            for (int i = 0; i < enemyCount; i++)
            {
                AddEnemy();
                yield return new WaitForSeconds(0.51f);
            }
        }

        // The battle-start effect plays for 1.1 seconds before the start-of-battle gear effects
        // begin.
        Instantiate(view.ShowStartBattle);
        yield return new WaitForSeconds(1.1f);

        //敌人战前状态
        StartCoroutine(StartEquipment());
    }

    /// <summary>
    /// Runs every start-of-battle hook in order, first each enemy's equipment and then each
    /// player's weapon, clothing and horse. Each hook returns whether it showed something and which
    /// effect type to draw. The 0.51-second pause is taken only when the hook reports a visible
    /// effect.
    /// </summary>
    public IEnumerator StartEquipment()
    {
        for (int i = 0; i < model.enemyList.Count; i++)
        {
            for (int j = 0; j < model.enemyList[i].enemyEquips.Count; j++)
            {
                int whichshow;
                bool isshow = model.enemyList[i].enemyEquips[j].OnStartBattle(out whichshow);
                ShowEnemyBuff(model.enemyList[i],null,whichshow);
                if (isshow)
                {
                    yield return new WaitForSeconds(0.51f);
                }
            }
        }

        //每个人的战前状态
        for (int i = 0; i < model.playerList.Count; i++)
        {
            // Each player gets one random enemy, which is given to the weapon. The clothing and
            // horse hooks share it through ShowBuff. Every player is expected to have weapon,
            // clothing and horse definitions here, because they are used without null checks.
            Enemy enemy = model.enemyList[UnityEngine.Random.Range(0, model.enemyList.Count)];
            model.playerList[i].weaponDefine.weapon.enemy = enemy;
            int whichshow;
            bool isshow = model.playerList[i].weaponDefine.weapon.OnStartBattle(out whichshow);
            ShowBuff(model.playerList[i], enemy, whichshow);
            if (isshow) yield return new WaitForSeconds(0.51f);
            int whichshow1;
            bool isshow1 = model.playerList[i].clothDefine.cloth.OnStartBattle(out whichshow1);
            ShowBuff(model.playerList[i], enemy, whichshow1);
            if (isshow1) yield return new WaitForSeconds(0.51f);
            int whichshow2;
            bool isshow2 = model.playerList[i].horseDefine.horse.OnStartBattle(out whichshow2);
            ShowBuff(model.playerList[i], enemy, whichshow2);
            if (isshow2) yield return new WaitForSeconds(0.51f);

        }

        ChoseStart();
    }

    /// <summary>
    /// A coin flip decides which side attacks first. After that, ChoseBattle alternates using
    /// isPlayerAttack.
    /// </summary>
    public void ChoseStart()
    {
        if(UnityEngine.Random.Range(0,2)==1)
        {
            StartCoroutine(PlayerBeforeAttack());
        }
        else
        {
            StartCoroutine(EnemyAttack());
        }
    }

    public void ChoseBattle()
    {
        if(model.isPlayerAttack)
        {
            StartCoroutine(PlayerBeforeAttack());
        }
        else
        {
            StartCoroutine(EnemyAttack());
        }
    }

    /// <summary>
    /// Sets isPlayerAttack to false first, so the next ChoseBattle gives the enemies a turn. The
    /// attacker cursor moves forward and wraps to 0 after the last player. The target is a random
    /// enemy.
    /// </summary>
    public IEnumerator PlayerBeforeAttack()
    {
        model.isPlayerAttack = false;
        model.whichPlayerAttack++;
        if (model.whichPlayerAttack > model.playerList.Count - 1)
        {
            model.whichPlayerAttack = 0;
        }

        Player player = model.playerList[model.whichPlayerAttack];
        model.whichEnemyInBattle = UnityEngine.Random.Range(0, model.enemyList.Count);
        Enemy enemy = model.enemyList[model.whichEnemyInBattle];
        player.weaponDefine.weapon.enemy = enemy;
        // bAtk is the damage for this swing. It starts as the base battle attack, and the crit or
        // weak checks in JudgeCrit may replace it.
        model.bAtk = player.battleAtk;

        int whichshow;
        bool isshow = player.weaponDefine.weapon.OnStartAttack(out whichshow);
        ShowBuff(player, enemy, whichshow);
        if (isshow) yield return new WaitForSeconds(0.51f);
        int whichshow1;
        bool isshow1 = player.clothDefine.cloth.OnStartAttack(out whichshow1);
        ShowBuff(player, enemy, whichshow1);
        if (isshow1) yield return new WaitForSeconds(0.51f);
        int whichshow2;
        bool isshow2 = player.horseDefine.horse.OnStartAttack(out whichshow2);
        ShowBuff(player, enemy, whichshow2);
        if (isshow2) yield return new WaitForSeconds(0.51f);

        // Each item's OnUseSkill returns how long its skill animation lasts and whether it
        // replaces the normal attack. Any of them reporting isOFF skips the normal swing, and the
        // turn goes straight to ChickWin.
        bool isOFF01;
        float wait = player.weaponDefine.weapon.OnUseSkill(out isOFF01);
        if(wait>0)
        {
            yield return new WaitForSeconds(wait);
        }
        bool isOFF02;
        float wait1 = player.clothDefine.cloth.OnUseSkill(out isOFF02);
        if (wait1 > 0)
        {
            yield return new WaitForSeconds(wait1);
        }
        bool isOFF03;
        float wait2 = player.horseDefine.horse.OnUseSkill(out isOFF03);
        if (wait2 > 0)
        {
            yield return new WaitForSeconds(wait2);
        }

        if(!isOFF01&&!isOFF02&&!isOFF03)
        {
            // The weapon's attack type chooses the animation, and melee is also used for any
            // unlisted type. The 0.4-second wait lets the swing land before the hit check.
            switch (player.weaponDefine.AttackType)
            {
                case AttackType.Melee:
                    player.AttackAction = () => { player.MeleeAttack(enemy); };
                    break;
                case AttackType.Range:
                    player.AttackAction = () => { player.RangedAttack(enemy); };
                    break;
                case AttackType.Magic:
                    player.AttackAction = () => { player.MagicAttack(enemy); };
                    break;
                default:
                    player.AttackAction = () => { player.MeleeAttack(enemy); };
                    break;
            }
            player.AttackAction();

            yield return new WaitForSeconds(0.4f);
            StartCoroutine(JudgeHit(player, enemy));
        }
        else
        {
            ChickWin(player);
        }       
    }

    /// <summary>
    /// The enemy dodges when the roll is at or below dodge − hit. With dodge 12 and hit 10, rolls
    /// of 0 to 2 dodge (3%) and 3 to 99 hit. When hit exceeds dodge, the enemy can never dodge.
    /// </summary>
    public IEnumerator JudgeHit(Player player, Enemy enemy)
    {
        int random = UnityEngine.Random.Range(0, 100);
        if ((enemy.dodge - player.hit) < random)
        {
            StartCoroutine(JudgeCrit(player, enemy));
        }
        else
        {
            enemy.Dodge();
            yield return new WaitForSeconds(1f);
            StartCoroutine(PlayerAfterAttack(player));
        }
    }

    /// <summary>
    /// A shield absorbs the whole hit. It is removed and no damage or on-hit hooks run, so a
    /// shielded enemy always takes two hits to damage.
    /// </summary>
    public IEnumerator JudgeCrit(Player player, Enemy enemy)
    {
        //敌人的战斗状态
        if (enemy.isShield)
        {
            enemy.RemoveShield();
            yield return new WaitForSeconds(1f);
            StartCoroutine(PlayerAfterAttack(player));
        }
        else
        {
            // The enemy's OnBeHit hooks run before the crit roll, so they can react to the attack
            // before damage is worked out.
            for (int i = 0; i < enemy.enemyEquips.Count; i++)
            {
                int whichshow;
                bool isshow = enemy.enemyEquips[i].OnBeHit(player, out whichshow);
                ShowEnemyBuff(enemy, player, whichshow);
                if (isshow)
                {
                    yield return new WaitForSeconds(0.51f);
                }
            }

            int random = UnityEngine.Random.Range(0, 100);
            // A crit happens when a roll from 0 to 99 is below player.crit. It deals battleAtk ×
            // (1.5 + critadd), truncated. With battleAtk 10 and critadd 0.2 that is 17. The
            // weapon, clothing and horse OnCrit hooks follow.
            if (random < player.crit)
            {
                model.bAtk = (int)(player.battleAtk * (1.5f + player.critadd));
                int whichshow1;
                bool isshow1 = player.weaponDefine.weapon.OnCrit(out whichshow1);
                ShowBuff(player, enemy, whichshow1);
                if (isshow1)
                {
                    yield return new WaitForSeconds(0.51f);
                }
                int whichshow2;
                bool isshow2 = player.clothDefine.cloth.OnCrit(out whichshow2);
                ShowBuff(player, enemy, whichshow2);
                if (isshow2)
                {
                    yield return new WaitForSeconds(0.51f);
                }
                int whichshow3;
                bool isshow3 = player.horseDefine.horse.OnCrit(out whichshow3);
                ShowBuff(player, enemy, whichshow3);
                if (isshow3)
                {
                    yield return new WaitForSeconds(0.51f);
                }
                Vector3 cb = new Vector3(-1, 1, 0);

                Instantiate(view.BAOJiNum).transform.position = enemy.transform.position + cb;
            }

            // A weak enemy always takes battleAtk × 1.5. This replaces bAtk, so it also replaces a
            // larger crit value from the check above.
            if (enemy.isWeek)
            {
                model.bAtk = (int)(player.battleAtk * 1.5f);
            }

            // Hurt returns whether the hit killed the enemy. The on-hit hooks run afterwards
            // either way, and the kill hooks only on a kill.
            bool iskill = enemy.Hurt(model.bAtk);
            int whichshow4;
            bool isshow4 = player.weaponDefine.weapon.OnHit(out whichshow4);
            ShowBuff(player, enemy, whichshow4);
            if (isshow4)
            {
                yield return new WaitForSeconds(0.51f);
            }
            int whichshow5;
            bool isshow5 = player.clothDefine.cloth.OnHit(out whichshow5);
            ShowBuff(player, enemy, whichshow5);
            if (isshow5)
            {
                yield return new WaitForSeconds(0.51f);
            }
            int whichshow6;
            bool isshow6 = player.horseDefine.horse.OnHit(out whichshow6);
            ShowBuff(player, enemy, whichshow6);
            if (isshow6)
            {
                yield return new WaitForSeconds(0.51f);
            }
            if(iskill)
            {
                int whichshow7;
                bool isshow7 = player.weaponDefine.weapon.OnKill(out whichshow7);
                ShowBuff(player, enemy, whichshow7);
                if (isshow7)
                {
                    yield return new WaitForSeconds(0.51f);
                }
                int whichshow8;
                bool isshow8 = player.clothDefine.cloth.OnKill(out whichshow8);
                ShowBuff(player, enemy, whichshow8);
                if (isshow8)
                {
                    yield return new WaitForSeconds(0.51f);
                }
                int whichshow9;
                bool isshow9 = player.horseDefine.horse.OnKill(out whichshow9);
                ShowBuff(player, enemy, whichshow9);
                if (isshow9)
                {
                    yield return new WaitForSeconds(0.51f);
                }
                // A kill triggers OnPeopleDie on every party member's gear and then the dead
                // enemy's own OnDie hooks, before the kill count goes up.
                for (int i = 0; i < model.playerList.Count; i++)
                {
                    int whichshow10;
                    bool isshow10 = model.playerList[i].weaponDefine.weapon.OnPeopleDie(out whichshow10);
                    ShowBuff(model.playerList[i], null, whichshow10);
                    if (isshow10) yield return new WaitForSeconds(0.51f);
                    int whichshow11;
                    bool isshow11 = model.playerList[i].clothDefine.cloth.OnPeopleDie(out whichshow11);
                    ShowBuff(model.playerList[i], null,whichshow11);
                    if (isshow11) yield return new WaitForSeconds(0.51f);
                    int whichshow12;
                    bool isshow12 = model.playerList[i].horseDefine.horse.OnPeopleDie(out whichshow12);
                    ShowBuff(model.playerList[i], null, whichshow12);
                    if (isshow12) yield return new WaitForSeconds(0.51f);
                }

                for (int i = 0; i < enemy.enemyEquips.Count; i++)
                {
                    int whichshow13;
                    bool isshow13 = enemy.enemyEquips[i].OnDie(out whichshow13);
                    ShowEnemyBuff(enemy, player, whichshow13);
                    if (isshow13)
                    {
                        yield return new WaitForSeconds(0.51f);
                    }
                }

                model.hasKill++;
            }

            yield return new WaitForSeconds(0.1f);

            // The short pause lets a killed enemy leave enemyList before ChickWin checks whether
            // any are left.
            ChickWin(player);
        }
    }

    /// <summary>
    /// Runs after-attack hooks and then a fixed 0.65-second pause. The attacker then gains general
    /// experience from 5 to 14, weapon experience from 10 to 24 and horse experience from 5 to 14;
    /// Range excludes its upper bound. The turn passes through ChoseBattle.
    /// </summary>
    public IEnumerator PlayerAfterAttack(Player player)
    {
        int whichshow;
        bool isshow = player.weaponDefine.weapon.OnAfterAttack(out whichshow);
        ShowBuff(player, null, whichshow);
        if (isshow) yield return new WaitForSeconds(0.51f);
        int whichshow1;
        bool isshow1 = player.clothDefine.cloth.OnAfterAttack(out whichshow1);
        ShowBuff(player, null,whichshow1);
        if (isshow1) yield return new WaitForSeconds(0.51f);
        int whichshow2;
        bool isshow2 = player.horseDefine.horse.OnAfterAttack(out whichshow2);
        ShowBuff(player, null,whichshow2);
        if (isshow2) yield return new WaitForSeconds(0.51f);
        yield return new WaitForSeconds(0.65f);
        player.AddExp(UnityEngine.Random.Range(5, 15));
        player.AddWeaponExp(UnityEngine.Random.Range(10, 25));
        player.AddHorseExp(UnityEngine.Random.Range(5, 15));
        ChoseBattle();
    }

    /// <summary>
    /// When no enemy is left, the win sequence starts. Otherwise the attacker's after-attack step
    /// runs and the battle goes on.
    /// </summary>
    public void ChickWin(Player player)
    {
        if (model.enemyList.Count == 0)
        {
            model.gameState = "普通状态";
            StartCoroutine(AfterBattle());
        }
        else
        {
            StartCoroutine(PlayerAfterAttack(player));
        }
    }

    /// <summary>
    /// Sets isPlayerAttack to true so the next ChoseBattle hands the turn back to the players. The
    /// enemy cursor wraps like the player one, and the target is a random player.
    /// </summary>
    public IEnumerator EnemyAttack()
    {
        yield return new WaitForSeconds(0.15f);
        model.isPlayerAttack = true;
        model.whichEnemyAttack++;
        if (model.whichEnemyAttack > model.enemyList.Count - 1)
        {
            model.whichEnemyAttack = 0;
        }

        Enemy enemy = model.enemyList[model.whichEnemyAttack];
        model.whichPlayerInBattle = UnityEngine.Random.Range(0, model.playerList.Count);
        Player player = model.playerList[model.whichPlayerInBattle];

        for (int i = 0; i < enemy.enemyEquips.Count; i++)
        {
            // The owner and current target are set on every equipment piece before its hooks run,
            // so the hooks see this turn's target.
            enemy.enemyEquips[i].character = enemy;
            enemy.enemyEquips[i].enemy = player;
            int whichshow;
            bool isshow = enemy.enemyEquips[i].OnStartAttack(out whichshow);
            ShowEnemyBuff(enemy, player, whichshow);
            if (isshow) yield return new WaitForSeconds(0.51f);
        }

        bool iscut = false;

        for (int i = 0; i < enemy.enemyEquips.Count; i++)
        {
            bool isOFF;
            float wait = enemy.enemyEquips[i].OnUseSkill(out isOFF);
            if (wait > 0)
            {
                yield return new WaitForSeconds(wait);
            }
            // If any equipment skill reports isOFF, the normal attack is skipped. ChickLose then
            // decides whether the battle continues, since a skill may have removed players.
            if (isOFF)
            {
                iscut = true;
            }
        }

        if (iscut)
        {
            ChickLose();
            yield break;
        }

        switch (enemy.attackType)
        {
            case AttackType.Melee:
                enemy.AttackAction = () => {  enemy.MeleeAttack(player); };
                break;
            case AttackType.Range:
                enemy.AttackAction = () => { enemy.RangedAttack(player); };
                break;
            case AttackType.Magic:
                enemy.AttackAction = () => { enemy.MagicAttack(player); };
                break;
            default:
                enemy.AttackAction = () => { enemy.MeleeAttack(enemy); };
                break;
        }
        enemy.AttackAction();

        // The target gains experience whether the attack lands or not: general from 5 to 14,
        // clothing from 10 to 24 and horse from 5 to 14.
        player.AddExp(UnityEngine.Random.Range(5, 15));
        player.AddClothExp(UnityEngine.Random.Range(10, 25));
        player.AddHorseExp(UnityEngine.Random.Range(5, 15));

        yield return new WaitForSeconds(0.6f);
        int random = UnityEngine.Random.Range(0, 100);
        // The player dodges when the roll is below player.dodge − enemy.hit. A value of 0 or less
        // never dodges. With a difference of 8, rolls of 0 to 7 dodge (8%). The player's OnDodge
        // hooks follow.
        if ((player.dodge - enemy.hit) > random)
        {
            player.Dodge();
            yield return new WaitForSeconds(1f);

            int whichshow;
            bool isshow = player.weaponDefine.weapon.OnDodge(out whichshow);
            ShowBuff(player, enemy, whichshow);
            if (isshow) yield return new WaitForSeconds(0.51f);
            int whichshow1;
            bool isshow1 = player.clothDefine.cloth.OnDodge(out whichshow1);
            ShowBuff(player, enemy, whichshow1);
            if (isshow1) yield return new WaitForSeconds(0.51f);
            int whichshow2;
            bool isshow2 = player.horseDefine.horse.OnDodge(out whichshow2);
            ShowBuff(player, enemy, whichshow2);
            if (isshow2) yield return new WaitForSeconds(0.51f);

            for (int i = 0; i < enemy.enemyEquips.Count; i++)
            {
                int whichshow3;
                bool isshow3 = enemy.enemyEquips[i].OnAfterAttack(out whichshow3);
                ShowEnemyBuff(enemy, player, whichshow3);
                if (isshow3) yield return new WaitForSeconds(0.51f);
            }

            ChoseBattle();
        }
        else
        {
            // The player's shield absorbs the hit the same way an enemy's does. The shield is
            // removed and the turn passes with no damage and no after-attack hooks.
            if (player.isShield)
            {
                yield return new WaitForSeconds(0.6f);
                player.RemoveShield();
                ChoseBattle();
            }
            else
            {
                model.bAtk = enemy.battleAtk;
                // An enemy crits when roll + beCrit is below 10, which is a 10% chance when beCrit
                // is 0. A positive beCrit lowers the chance and a negative one raises it. A crit
                // deals 1.5 × battleAtk, truncated.
                if (UnityEngine.Random.Range(0, 100) + player.beCrit<10)
                {
                    model.bAtk = (int)(enemy.battleAtk * 1.5f);
                    Vector3 cb = new Vector3(-1, 1, 0);

                    Instantiate(view.BAOJiNum).transform.position = player.transform.position + cb;
                }
                int whichshow;
                bool isshow = player.weaponDefine.weapon.OnBeHit(enemy, out whichshow);
                ShowBuff(player, enemy, whichshow);
                if (isshow) yield return new WaitForSeconds(0.51f);
                int whichshow1;
                bool isshow1 = player.clothDefine.cloth.OnBeHit(enemy, out whichshow1);
                ShowBuff(player, enemy, whichshow1);
                if (isshow1) yield return new WaitForSeconds(0.51f);
                int whichshow2;
                bool isshow2 = player.horseDefine.horse.OnBeHit(enemy, out whichshow2);
                ShowBuff(player, enemy, whichshow2);
                if (isshow2) yield return new WaitForSeconds(0.51f);

                // Hurt returns true when the player dies. The dead player's gear OnDie hooks run
                // first.
                if(player.Hurt(model.bAtk))
                {
                    int whichshow3;
                    bool isshow3 = player.weaponDefine.weapon.OnDie(out whichshow3);
                    ShowBuff(player, null, whichshow3);
                    if (isshow3) yield return new WaitForSeconds(0.51f);
                    int whichshow4;
                    bool isshow4 = player.clothDefine.cloth.OnDie(out whichshow4);
                    ShowBuff(player, null, whichshow4);
                    if (isshow4) yield return new WaitForSeconds(0.51f);
                    int whichshow5;
                    bool isshow5 = player.horseDefine.horse.OnDie(out whichshow5);
                    ShowBuff(player, null, whichshow5);
                    if (isshow5) yield return new WaitForSeconds(0.51f);

                    // If the fallen player's index is below the current attacker's, the attacker
                    // cursor moves back one. Once the fallen player leaves playerList, the next
                    // increment then lands on the player who would have attacked next.
                    if (model.whichPlayerInBattle < model.whichPlayerAttack)
                    {
                        model.whichPlayerAttack--;
                    }
                }

                yield return new WaitForSeconds(0.6f);

                for (int i = 0; i < enemy.enemyEquips.Count; i++)
                {
                    int whichshow3;
                    bool isshow3 = enemy.enemyEquips[i].OnAfterAttack(out whichshow3);
                    ShowEnemyBuff(enemy, player, whichshow3);
                    if (isshow3) yield return new WaitForSeconds(0.51f);
                }

                ChickLose();
            }
        }
    }

    /// <summary>
    /// An empty playerList ends the run through ShowLosePanel. There is no separate defeat screen.
    /// </summary>
    public void ChickLose()
    {
        if (model.playerList.Count == 0)
        {
            ShowLosePanel();
        }
        else
        {
            ChoseBattle();
        }
    }

    /// <summary>
    /// Runs every surviving player's end-of-battle hooks, then plays the win effect and resets the
    /// camera to the origin. Players removed during the fight are not in playerList, so their gear
    /// hooks are skipped.
    /// </summary>
    public IEnumerator AfterBattle()
    {
        for (int i = 0; i < model.playerList.Count; i++)
        {
            int whichshow2;
            bool isv =  model.playerList[i].weaponDefine.weapon.OnEndBattle(out whichshow2);
            ShowBuff(model.playerList[i], null,whichshow2);
            if (isv)
            {
                yield return new WaitForSeconds(0.51f);
                Debug.Log(1);
            }

            int whichshow3;
            bool isv1 = model.playerList[i].clothDefine.cloth.OnEndBattle(out whichshow3);
            ShowBuff(model.playerList[i], null, whichshow3);
            if (isv1)
            {
                yield return new WaitForSeconds(0.51f);
                Debug.Log(2);
            }

            int whichshow7;
            bool isv2 = model.playerList[i].horseDefine.horse.OnEndBattle(out whichshow7);
            ShowBuff(model.playerList[i], null, whichshow7);
            if (isv2)
            {
                yield return new WaitForSeconds(0.51f);
                Debug.Log(3);
            }
        }

        Instantiate(view.ShowWinBattle);
        Camera.main.transform.position = new Vector3(0, 0, -10);
        yield return new WaitForSeconds(2f);

        ResetAfterBattle();
    }

    /// <summary>
    /// Removes leftover shields from every player who started the battle, fallen ones included,
    /// before they are brought back.
    /// </summary>
    public void ResetAfterBattle()
    {
        for (int i = 0; i < model.playerDieList.Count; i++)
        {
            model.playerDieList[i].RemoveShield();
        }

        StartCoroutine(RePlacePlayerAfterBattle());
    }

    /// <summary>
    /// Draws what an effect code asks for on the player side. 1 is a buff on the acting character,
    /// 2 a buff on every player, 3 a debuff on the target, 4 a debuff on every enemy, and 5 both a
    /// buff and a debuff. Code 0 or any other value draws nothing, which is how hooks with no
    /// effect are handled.
    /// </summary>
    public void ShowBuff(Character player,Character ememy,int type)
    {
        switch(type)
        {
            case 1:
                if(player!=null)
                {
                    SoundManager.instance.PlaySound(7);
                    Instantiate(view.buff).transform.position = player.transform.position;
                }
                break;
            case 2:
                for (int i = 0; i < model.playerList.Count; i++)
                {
                    SoundManager.instance.PlaySound(7);
                    Instantiate(view.buff).transform.position = model.playerList[i].transform.position;
                }
                break;
            case 3:
                if (ememy != null)
                {
                    SoundManager.instance.PlaySound(8);
                    Instantiate(view.neff).transform.position = ememy.transform.position;
                }
                break;
            case 4:
                for (int i = 0; i < model.enemyList.Count; i++)
                {
                    SoundManager.instance.PlaySound(8);
                    Instantiate(view.neff).transform.position = model.enemyList[i].transform.position;
                }
                break;
            case 5:
                if(player!=null)
                {
                    Instantiate(view.buff).transform.position = player.transform.position;
                }
                if(ememy!=null)
                {
                    Instantiate(view.neff).transform.position = ememy.transform.position;
                }
                SoundManager.instance.PlaySound(7);
                break;
        }
    }

    /// <summary>
    /// Effect codes for enemy equipment. 2 and 4 are mirrored: 2 buffs every enemy and 4 debuffs
    /// every player. There is no code 5 here.
    /// </summary>
    public void ShowEnemyBuff(Character player, Character ememy, int type)
    {
        switch (type)
        {
            case 1:
                if(player!=null)
                {
                    SoundManager.instance.PlaySound(7);
                    Instantiate(view.buff).transform.position = player.transform.position;
                }
                break;
            case 2:
                for (int i = 0; i < model.enemyList.Count; i++)
                {
                    SoundManager.instance.PlaySound(7);
                    Instantiate(view.buff).transform.position = model.enemyList[i].transform.position;
                }
                break;
            case 3:
                if (ememy != null)
                {
                    SoundManager.instance.PlaySound(8);
                    Instantiate(view.neff).transform.position = ememy.transform.position;
                }
                break;
            case 4:
                for (int i = 0; i < model.playerList.Count; i++)
                {
                    SoundManager.instance.PlaySound(8);
                    Instantiate(view.neff).transform.position = model.playerList[i].transform.position;
                }
                break;
        }
    }
    #endregion

    #region 各技能实现

    public void CallDragon(Character player)
    {
        StartCoroutine(CallForDragon(player));
    }

    /// <summary>
    /// Moves the caster to the centre, plays the summon effect, spawns the Dragon resource and
    /// returns the caster to its place. After 8 seconds every enemy either loses its shield or
    /// takes 99 damage.
    /// </summary>
    public IEnumerator CallForDragon(Character player)
    {
        Vector3 pplace = player.transform.position;

        player.transform.DOMove(Vector3.zero, 0.3f);

        yield return new WaitForSeconds(0.3f);

        Instantiate(view.ZhaoHuan);

        yield return new WaitForSeconds(1f);

        Instantiate(Resources.Load("Dragon"));

        player.transform.position = pplace;

        yield return new WaitForSeconds(8f);

        // Iterating from the end keeps the loop valid if Hurt removes an enemy from enemyList.
        for (int i = model.enemyList.Count - 1; i >= 0; i--)
        {
            if (model.enemyList[i].isShield)
            {
                model.enemyList[i].RemoveShield();
            }

            else model.enemyList[i].Hurt(99);
        }
    }

    public void CallFire(Character player)
    {
        StartCoroutine(CallForFire(player));

    }

    /// <summary>
    /// Puts a fire effect on every enemy. After 0.8 seconds each one either loses its shield or
    /// takes the caster's battle attack plus a random −2 to +2, since Range excludes 3.
    /// </summary>
    public IEnumerator CallForFire(Character player)
    {
        Vector3 pplace = player.transform.position;

        player.transform.DOMove(Vector3.zero, 0.3f);

        yield return new WaitForSeconds(0.3f);
        for (int i = model.enemyList.Count - 1; i >= 0; i--)
        {
            Instantiate(view.fireSkill).transform.position = model.enemyList[i].transform.position;
        }

        SoundManager.instance.PlaySound(3);
        player.transform.position = pplace;

        yield return new WaitForSeconds(0.8f);

        for (int i = model.enemyList.Count - 1; i >= 0; i--)
        {
            if (model.enemyList[i].isShield)
            {
                model.enemyList[i].RemoveShield();
            }

            else model.enemyList[i].Hurt(player.battleAtk + UnityEngine.Random.Range(-2,3));
        }
    }
    #endregion

    #region 按钮功能

    public void OpenComfig()
    {
        SoundManager.instance.PlaySound(0);
        view.ComfigPanel.SetActive(true);
    }

    public void CloseComfig()
    {
        SoundManager.instance.PlaySound(0);
        view.ComfigPanel.SetActive(false);
    }

    /// <summary>
    /// Toggles music. A missing key counts as on, so the first press turns it off. The setting is
    /// written at once, so Start picks it up next time.
    /// </summary>
    public void SetBGM()
    {
        SoundManager.instance.PlaySound(0);
        int isAudioBGM ;

        if (PlayerPrefs.HasKey("音乐"))
        {
            isAudioBGM = PlayerPrefs.GetInt("音乐");
        }
        else
        {
            isAudioBGM = 1;
        }

        if (isAudioBGM ==1)
        {
            PlayerPrefs.SetInt("音乐", 0);
            SoundManager.instance.BGMAS.Stop();
            view.soundImg[0].sprite = view.openClose[0];
        }
        else
        {
            PlayerPrefs.SetInt("音乐", 1);
            SoundManager.instance.BGMAS.Play();
            view.soundImg[0].sprite = view.openClose[1];
        }
    }

    /// <summary>
    /// Toggles effects by setting normalAS volume to 0 or 0.8, with the same missing-key default as
    /// the music setting.
    /// </summary>
    public void SetSound()
    {
        SoundManager.instance.PlaySound(0);
        int isAudioNormal ;


        if (PlayerPrefs.HasKey("音效"))
        {
            isAudioNormal = PlayerPrefs.GetInt("音效");
        }
        else
        {
            isAudioNormal = 1;
        }

        if (isAudioNormal ==1)
        {
            PlayerPrefs.SetInt("音效", 0);
            SoundManager.instance.normalAS.volume = 0;
            view.soundImg[1].sprite = view.openClose[0];
        }
        else
        {
            PlayerPrefs.SetInt("音效", 1);
            SoundManager.instance.normalAS.volume = 0.8f;
            view.soundImg[1].sprite = view.openClose[1];
        }
    }

    public void OpenMap()
    {
        SoundManager.instance.PlaySound(0);
        view.MapPanel.SetActive(true);
    }

    public void CloseMap()
    {
        SoundManager.instance.PlaySound(0);
        view.MapPanel.SetActive(false);
    }

    /// <summary>
    /// Shows the years survived as whichYear − 1 along with the total kills. The rating goes up in
    /// five-year bands up to year 30, then covers 30 to 39, and year 40 or later gets the final
    /// message.
    /// </summary>
    public void ShowLosePanel()
    {
        view.losePanel.SetActive(true);
        view.LiShiText.text = string.Format("历时{0}年,共击败{1}个敌人。", model.whichYear-1,model.hasKill);
        if (model.whichYear < 5)
        {
            view.PingJiaText.text = "评分:<color=blue>少年，你这也太短了吧！</color>";
        }
        else if (model.whichYear < 10)
        {
            view.PingJiaText.text = "评分:<color=blue>不行啊，少年！</color>";
        }
        else if (model.whichYear < 15)
        {
            view.PingJiaText.text = "评分:<color=blue>哎！还是稍微短了点！</color>";
        }
        else if (model.whichYear < 20)
        {
            view.PingJiaText.text = "评分:<color=blue>大多数人都是倒在这个地方！</color>";
        }
        else if (model.whichYear < 25)
        {
            view.PingJiaText.text = "评分:<color=blue>已经很不错了，再加把油！</color>";
        }
        else if (model.whichYear < 30)
        {
            view.PingJiaText.text = "评分:<color=blue>在坚持一下下就胜利啦！</color>";
        }
        else if (model.whichYear < 40)
        {
            view.PingJiaText.text = "评分:<color=blue>大吉大利，晚上吃鸡！</color>";
        }
        else
        {
            view.PingJiaText.text = "<color=blue>恭喜你顺利通关！请等待开发者更新！</color>";
        }
        // The save is cleared before the achievement update and the reward ad, so a finished run
        // can no longer be resumed through LoadGame.
        model.ClearData();
        model.SetChengJiu();

        rewardvideo.ShowRewardVideoAd();
    }

    /// <summary>
    /// Fades the cover image to black over one second and then loads scene 1. The run is not saved.
    /// </summary>
    public void EixtGameButton()
    {
        SoundManager.instance.PlaySound(0);
        view.BGSHow.GetComponent<Image>().DOColor(Color.black,1).SetEase(Ease.Linear).OnComplete(() =>
        {
            SceneManager.LoadScene(1);
        });       
    }

    /// <summary>
    /// Saves before the fade, so the "Load" path in LoadGame can resume the run later.
    /// </summary>
    public void EixtWithSave()
    {
        SoundManager.instance.PlaySound(0);
        model.SaveData();
        view.BGSHow.GetComponent<Image>().DOColor(Color.black, 1).SetEase(Ease.Linear).OnComplete(() =>
        {
            SceneManager.LoadScene(1);
        });
    }

    /// <summary>
    /// Loads scene 2 after the same black fade.
    /// </summary>
    public void ReplayerButton()
    {
        SoundManager.instance.PlaySound(0);
        view.BGSHow.GetComponent<Image>().DOColor(Color.black, 1).SetEase(Ease.Linear).OnComplete(() =>
        {
            SceneManager.LoadScene(2);
        });
    }

    /// <summary>
    /// Switches the global time scale between 1 and 1.65. This speeds up every WaitForSeconds in
    /// the battle coroutines and every tween.
    /// </summary>
    public void AddSpeedButtonDown()
    {
        SoundManager.instance.PlaySound(0);
        if (model.isAddSpeed)
        {
            Time.timeScale = 1;
            view.addSpeddButtonImg.sprite = view.openClose[0];
            model.isAddSpeed = false;
        }
        else
        {
            Time.timeScale = 1.65f;
            view.addSpeddButtonImg.sprite = view.openClose[1];
            model.isAddSpeed = true;
        }
    }
    #endregion

    #region 典韦技能
    public void FenLie(Character player, Character enemy)
    {
        StartCoroutine(IEFenLie(player, enemy));
    }

    /// <summary>
    /// Moves the attacker onto its target over 0.4 seconds, returns it after 0.45 seconds, then
    /// hits the target slot and its neighbours in playerList. Target slot 0 hits 0 and 1; slot 2 in
    /// a team of 4 hits 1, 2 and 3.
    /// </summary>
    public IEnumerator IEFenLie(Character player, Character enemy)
    {
        Vector3 pplace = player.transform.position;
        player.transform.DOMove(enemy.transform.position, 0.4f);

        yield return new WaitForSeconds(0.45f);
        SoundManager.instance.PlaySound(3);
        player.transform.position = pplace;

        int ep = enemy.placeInList;
        List<int> targets = new List<int>();
        if (ep - 1 >= 0)
        {
            targets.Add(ep - 1);
        }
        targets.Add(ep);

        if (ep + 1 < model.playerList.Count)
        {
            targets.Add(ep + 1);
        }

        // Each target either loses its shield or takes the attacker's battle attack ±2. Going from
        // the last target down keeps the smaller indices valid if Hurt removes a player.
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            if (model.playerList[targets[i]].isShield)
            {
                model.playerList[targets[i]].RemoveShield();
            }

            else model.playerList[targets[i]].Hurt(player.battleAtk + UnityEngine.Random.Range(-2,3));
        }
    }
    #endregion
    #region boss2技能
    /// <summary>
    /// Creates the wing prefab as a child of the character at the character's position, so it moves
    /// with the character. The caller gets the object to keep or destroy.
    /// </summary>
    public GameObject AddWing(Character character)
    {
       GameObject wing = Instantiate(Resources.Load("BOSS/Wing") as GameObject, character.transform);
        wing.transform.position = character.transform.position;

        return wing;
    }
    #endregion


}
