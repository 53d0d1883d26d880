/*
 * Holds the shared game state and the item tables for a run. Awake loads four JSON files from
 * Resources: characters become CharacterDefine entries, while the weapon, cloth and horse data is
 * parsed into arrays and also kept raw, so GetWeapon, GetCloth and GetHorse can build fresh items
 * with behavior objects by array position. Fields track the year, step, kills, the player, enemy
 * and fallen lists and the current battle selection. SetChengJiu writes the best record to the
 * ChengJiu keys in the layout Manu.GetChengJiu parses, and SaveData writes the run to the Data
 * key, which LoadData returns as raw comma-separated fields.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Text;
//我的数据模型
//包含角色数据,
public class Model : MonoBehaviour
{
    /// <summary>
    /// Written first in both the saved run and the best record; SetChengJiu compares it against the
    /// stored best.
    /// </summary>
    public int whichYear=1;
    public int step=5;
    public int hasKill;//杀的人数
    public bool isAddSpeed;//加速旗帜
    public CharacterDefine[] characterDic;
    public WeaponDefine[] weaponDic;
    public ClothDefine[] clothDic;
    public HorseDefine[] horseDic;
    public Player currentPlayer;//当前操控人员
    public List<Player> playerList;//玩家列表
    /// <summary>
    /// SetChengJiu writes each entry's character, weapon, cloth and horse names into the record.
    /// </summary>
    public List<Player> playerDieList;//玩家返回列表
    public List<Enemy> enemyList;//敌人列表
    public List<int> usedCharacter;//AI使用过的人物
    public List<int> myCharacter;//玩家使用过的人物
    public bool isShowPropoty;

    public List<PropotyShowPanel> propotyShowPanels;

    public JiuGuanPeople currentJiuGuanPeople;//当前酒馆侠士

    //战斗设置
    public int whichPlayerAttack;
    public int whichEnemyAttack;
    public bool isPlayerAttack = false;
    public int whichPlayerInBattle;
    public int whichEnemyInBattle;
    public int bAtk;//备用攻击力

    public string gameState = "普通状态";//状态介绍

    /// <summary>
    /// Parsed arrays kept after ReadJson so the factory methods can build items by array position;
    /// each stays null if its file is not found.
    /// </summary>
    public JsonData weaponJsonData;
    public JsonData clothJsonData;
    public JsonData horseJsonData;



    private void Awake()
    {
        //载入json基础数据，角色，武器，衣服，坐骑
        ReadJson();
        // The lists are created after ReadJson returns, so an early return there does not skip
        // them; any contents set in the Inspector are replaced by empty lists.
        playerList = new List<Player>();
        playerDieList = new List<Player>();
        usedCharacter = new List<int>();
        myCharacter = new List<int>();
    }
    private void ReadJson()
    {
        //读取角色json
        //这里从Resources获取TextAsset
        var jsonAsset = Resources.Load("SanGuo") as TextAsset;
        // A missing file stops loading, so every later table stays unloaded; for example without
        // WeaopnText the cloth and horse files are not read either.
        if (!jsonAsset)
        {
            return;
        }

        //JsonMapper.ToObject用来反序列化JsonData
        var bag = JsonMapper.ToObject(jsonAsset.text);
        //json转换CharacterDefine
        characterDic = new CharacterDefine[bag.Count];
        // Entries are stored by array position, so characterDic[i] is the i-th JSON object
        // whatever its ID.
        for (int i = 0; i < bag.Count; i++)
        {
            CharacterDefine item = new CharacterDefine();
            // The (int) casts need JSON integers, and each Sex and Type string must parse as a
            // member of its enum, or loading throws.
            item.ID = (int)bag[i]["ID"];
            item.Name = bag[i]["Name"].ToString();
            item.CharacterSex =
                (Sex)System.Enum.Parse(typeof(Sex), bag[i]["Sex"].ToString());
            item.Type =
                (CharacterType)System.Enum.Parse(typeof(CharacterType), bag[i]["Type"].ToString());
            item.Atk = (int)bag[i]["Atk"];
            item.Def = (int)bag[i]["Def"];

            characterDic[i] = item;
        }
        //读取武器Json
        var wJsonAsset = Resources.Load("WeaopnText") as TextAsset;
        if (!wJsonAsset)
        {
            return;
        }
        // Unlike the character data, the parsed weapon array is kept in a field; the entries built
        // here leave their behavior object unset.
        weaponJsonData = JsonMapper.ToObject(wJsonAsset.text);
        weaponDic = new WeaponDefine[weaponJsonData.Count];
        for (int i = 0; i < weaponJsonData.Count; i++)
        {
            WeaponDefine item = new WeaponDefine();
            item.ID = (int)weaponJsonData[i]["ID"];
            item.Name = weaponJsonData[i]["Name"].ToString();
            item.AttackType =
                (AttackType)System.Enum.Parse(typeof(AttackType), weaponJsonData[i]["AttackType"].ToString());
            item.Type =
                (CharacterType)System.Enum.Parse(typeof(CharacterType), weaponJsonData[i]["Type"].ToString());
            item.Atk = (int)weaponJsonData[i]["Atk"];
            item.ShowWord = weaponJsonData[i]["ShowWord"].ToString();

            weaponDic[i] = item;
        }
        //读取衣服json
        var cJsonAsset = Resources.Load("ClothText") as TextAsset;
        if (!cJsonAsset)
        {
            return;
        }
        clothJsonData = JsonMapper.ToObject(cJsonAsset.text);
        clothDic = new ClothDefine[clothJsonData.Count];
        for (int i = 0; i < clothJsonData.Count; i++)
        {
            ClothDefine item = new ClothDefine();
            item.ID = (int)clothJsonData[i]["ID"];
            item.Name = clothJsonData[i]["Name"].ToString();
            item.Type =
                (CharacterType)System.Enum.Parse(typeof(CharacterType), clothJsonData[i]["Type"].ToString());
            item.Def = (int)clothJsonData[i]["Def"];
            item.ShowWord = clothJsonData[i]["ShowWord"].ToString();

            clothDic[i] = item;
        }
        //读取坐骑json
        var hJsonAsset = Resources.Load("HorseText") as TextAsset;
        if (!hJsonAsset)
        {
            return;
        }
        horseJsonData = JsonMapper.ToObject(hJsonAsset.text);
        horseDic = new HorseDefine[horseJsonData.Count];
        for (int i = 0; i < horseJsonData.Count; i++)
        {
            HorseDefine item = new HorseDefine();
            item.ID = (int)horseJsonData[i]["ID"];
            item.Name = horseJsonData[i]["Name"].ToString();
            // Horse entries carry Dodge instead of an attack or defence value.
            item.Dodge = (int)horseJsonData[i]["Dodge"];
            item.ShowWord = horseJsonData[i]["ShowWord"].ToString();

            horseDic[i] = item;
        }

    }

    //武器工厂
    public WeaponDefine GetWeapon(int whichone)
    {
        // whichone is a position in weaponJsonData, not an ID, and must be a valid index into that
        // array.
        WeaponDefine item = new WeaponDefine();
        item.ID = (int)weaponJsonData[whichone]["ID"];
        item.Name = weaponJsonData[whichone]["Name"].ToString();
        item.AttackType =
            (AttackType)System.Enum.Parse(typeof(AttackType), weaponJsonData[whichone]["AttackType"].ToString());
        item.Type =
            (CharacterType)System.Enum.Parse(typeof(CharacterType), weaponJsonData[whichone]["Type"].ToString());
        item.Atk = (int)weaponJsonData[whichone]["Atk"];
        item.ShowWord = weaponJsonData[whichone]["ShowWord"].ToString();

        // Positions 18 to 41 each get their own behavior class, Weapon01 to Weapon24 in order, so
        // position 25 yields Weapon08; every other position gets the base Weapon.
        switch (whichone)
        {
            case 18:
                item.weapon = new Weapon01();
                break;
            case 19:
                item.weapon = new Weapon02();
                break;
            case 20:
                item.weapon = new Weapon03();
                break;
            case 21:
                item.weapon = new Weapon04();
                break;
            case 22:
                item.weapon = new Weapon05();
                break;
            case 23:
                item.weapon = new Weapon06();
                break;
            case 24:
                item.weapon = new Weapon07();
                break;
            case 25:
                item.weapon = new Weapon08();
                break;
            case 26:
                item.weapon = new Weapon09();
                break;
            case 27:
                item.weapon = new Weapon10();
                break;
            case 28:
                item.weapon = new Weapon11();
                break;
            case 29:
                item.weapon = new Weapon12();
                break;
            case 30:
                item.weapon = new Weapon13();
                break;
            case 31:
                item.weapon = new Weapon14();
                break;
            case 32:
                item.weapon = new Weapon15();
                break;
            case 33:
                item.weapon = new Weapon16();
                break;
            case 34:
                item.weapon = new Weapon17();
                break;
            case 35:
                item.weapon = new Weapon18();
                break;
            case 36:
                item.weapon = new Weapon19();
                break;
            case 37:
                item.weapon = new Weapon20();
                break;
            case 38:
                item.weapon = new Weapon21();
                break;
            case 39:
                item.weapon = new Weapon22();
                break;
            case 40:
                item.weapon = new Weapon23();
                break;
            case 41:
                item.weapon = new Weapon24();
                break;
            default:
                item.weapon = new Weapon();
                break;
        }
        // Each call builds a new define and a new behavior object, so holders of the same item do
        // not share one.
        return item;
    }
    //衣服工厂
    public ClothDefine GetCloth(int whichone)
    {
        ClothDefine item = new ClothDefine();
        item.ID = (int)clothJsonData[whichone]["ID"];
        item.Name = clothJsonData[whichone]["Name"].ToString();
        item.Type =
            (CharacterType)System.Enum.Parse(typeof(CharacterType), clothJsonData[whichone]["Type"].ToString());
        item.Def = (int)clothJsonData[whichone]["Def"];
        item.ShowWord = clothJsonData[whichone]["ShowWord"].ToString();
        // Positions 6 to 17 map to Cloth01 to Cloth12 in order, so position 10 yields Cloth05;
        // every other position gets ClothItem.
        switch (whichone)
        {
            case 6:
                item.cloth = new Cloth01();
                break;
            case 7:
                item.cloth = new Cloth02();
                break;
            case 8:
                item.cloth = new Cloth03();
                break;
            case 9:
                item.cloth = new Cloth04();
                break;
            case 10:
                item.cloth = new Cloth05();
                break;
            case 11:
                item.cloth = new Cloth06();
                break;
            case 12:
                item.cloth = new Cloth07();
                break;
            case 13:
                item.cloth = new Cloth08();
                break;
            case 14:
                item.cloth = new Cloth09();
                break;
            case 15:
                item.cloth = new Cloth10();
                break;
            case 16:
                item.cloth = new Cloth11();
                break;
            case 17:
                item.cloth = new Cloth12();
                break;
            default:
                item.cloth = new ClothItem();//赋予默认脚本
                break;
        }

        return item;
    }

    //坐骑工厂
    public HorseDefine GetHorse(int whichone)
    {
        HorseDefine item = new HorseDefine();
        item.ID = (int)horseJsonData[whichone]["ID"];
        item.Name = horseJsonData[whichone]["Name"].ToString();
        item.Dodge = (int)horseJsonData[whichone]["Dodge"];
        item.ShowWord = horseJsonData[whichone]["ShowWord"].ToString();
        // Positions 3 to 11 map to Horse01 to Horse09 in order, so position 7 yields Horse05;
        // every other position gets the base Horse.
        switch (whichone)
        {
            case 3:
                item.horse = new Horse01();
                break;
            case 4:
                item.horse = new Horse02();
                break;
            case 5:
                item.horse = new Horse03();
                break;
            case 6:
                item.horse = new Horse04();
                break;
            case 7:
                item.horse = new Horse05();
                break;
            case 8:
                item.horse = new Horse06();
                break;
            case 9:
                item.horse = new Horse07();
                break;
            case 10:
                item.horse = new Horse08();
                break;
            case 11:
                item.horse = new Horse09();
                break;
            default:
                item.horse = new Horse();
                break;
        }
        return item;
    }
    //设置成就
    //记录年数和死亡列表等信息
    public void SetChengJiu()
    {
        int hasDone = 0;
        //判断存档
        if (PlayerPrefs.HasKey("ChengJiu"))
        {
            hasDone = PlayerPrefs.GetInt("ChengJiu");
        }
        // With no record the best counts as 0. Only a strictly later year replaces it: with a
        // stored best of 7, reaching year 7 again writes nothing.
        if (whichYear > hasDone)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(whichYear + ",");
            // A missing HardLevel counts as 1.
            float hardLevel = 1;
            if (PlayerPrefs.HasKey("HardLevel"))
            {
                hardLevel = PlayerPrefs.GetFloat("HardLevel");
            }
            // Exact comparison: 1 gives the normal label and any other value, such as 1.2, the
            // hard one; Manu shows the stored label text as it is.
            if (hardLevel == 1)
            {
                sb.Append("普通模式,");

            }
            else
            {
                sb.Append("困难模式,");
            }
            sb.Append(hasKill + ",");
            //增加参加战斗的人数
            sb.Append(playerDieList.Count + ",");

            for (int i = 0; i < playerDieList.Count; i++)
            {
                sb.Append(playerDieList[i].characterDefine.Name + ",");
                sb.Append(playerDieList[i].weaponDefine.Name + ",");
                sb.Append(playerDieList[i].clothDefine.Name + ",");
                sb.Append(playerDieList[i].horseDefine.Name + ",");
            }
            // The year is also stored on its own so the next call can compare it without parsing
            // the list.
            PlayerPrefs.SetInt("ChengJiu", whichYear);
            PlayerPrefs.SetString("ChengJiuList", sb.ToString());
        }
    }

    //存储数据
    public void SaveData()
    {
        //存储数据 whichYear    playerlist列表的人物信息
        StringBuilder sb = new StringBuilder();
        // Layout is year, step, kills, HardLevel, player count N, then twelve fields per player in
        // the order below; two players give 29 fields plus a trailing empty one after Split.
        sb.Append(whichYear + ",");
        sb.Append(step + ",");
        sb.Append(hasKill + ",");
        float hardLevel = 1;
        if (PlayerPrefs.HasKey("HardLevel"))
        {
            hardLevel = PlayerPrefs.GetFloat("HardLevel");
        }
        // The invariant culture keeps a dot as the decimal mark, so 1.2 stays one field.
        sb.Append(hardLevel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",");
        //存储玩家属性
        sb.Append(playerList.Count + ",");
        for (int i = 0; i < playerList.Count; i++)
        {
            sb.Append(playerList[i].characterDefine.ID + ",");
            sb.Append(playerList[i].exp + ",");
            sb.Append(playerList[i].weaponExp + ",");
            sb.Append(playerList[i].clothExp + ",");
            sb.Append(playerList[i].horseExp + ",");
            // bool.ToString writes True or False, so a reader must parse those words.
            sb.Append(playerList[i].isCut.ToString() + ",");
            sb.Append(playerList[i].isKuiHua.ToString() + ",");
            sb.Append(playerList[i].horseRate + ",");
            // Items are saved by their define ID, while the factory methods take an array
            // position.
            sb.Append(playerList[i].weaponDefine.ID + ",");
            sb.Append(playerList[i].clothDefine.ID + ",");
            sb.Append(playerList[i].horseDefine.ID + ",");
            sb.Append(playerList[i].battleDefLoss + ",");
        }
        //保存
        PlayerPrefs.SetString("Data", sb.ToString());
    }

    public string[] LoadData()
    {
        // Returns the fields in SaveData's order, including the trailing empty one; with no save
        // GetString returns an empty string, so the result is a single empty field.
        return PlayerPrefs.GetString("Data").Split(',');
    }

    public void ClearData()
    {
        if (!PlayerPrefs.HasKey("Data"))
        {
            return;
        }
        // Once the key is gone, the title screen no longer shows its load button the next time it
        // starts.
        PlayerPrefs.DeleteKey("Data");
    }
}
