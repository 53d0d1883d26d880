//基础数据定义，由Model从json读取
public enum Sex { Man, Woman }
/// <summary>
/// Wen or Wu. The same enum types characters, weapons and clothes.
/// </summary>
public enum CharacterType { Wen, Wu }
public enum AttackType { Melee, Range, Magic }

//人物
public class CharacterDefine
{
    /// <summary>
    /// Player.Awake gives empty equipment slots an ID of -1.
    /// </summary>
    public int ID;
    public string Name;
    public Sex CharacterSex;
    public CharacterType Type;
    public int Atk;
    public int Def;
}

//武器
public class WeaponDefine
{
    public int ID;
    public string Name;
    public AttackType AttackType;
    public CharacterType Type;
    public int Atk;
    public string ShowWord;
    /// <summary>
    /// The runtime weapon object for this define. Player binds its character field to the wearer.
    /// </summary>
    public Weapon weapon;
}

//衣服
public class ClothDefine
{
    public int ID;
    public string Name;
    public CharacterType Type;
    public int Def;
    public string ShowWord;
    public ClothItem cloth;
}

//坐骑
public class HorseDefine
{
    public int ID;
    public string Name;
    public int Dodge;
    public string ShowWord;
    public Horse horse;
}
