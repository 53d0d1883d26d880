/*
 * Holds references to the game scene's panels, texts, images, sprite sets, prefabs and shop items,
 * which are all assigned from outside. Its only logic is Awake, which maps five shop state names
 * to their panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 界面：场景中的面板、文字、图片和预制体
/// </summary>
public class View : MonoBehaviour
{
    //面板
    public GameObject BGSHow;
    public GameObject dowmPanel;
    public GameObject upPanel;
    public GameObject openPanel;
    public GameObject DownUImon;
    public GameObject backButton;
    public GameObject NextDayPanel;
    public GameObject ComfigPanel;
    public GameObject MapPanel;
    public GameObject losePanel;
    /// <summary>
    /// The tavern purchase panel. jiuguanName, Atk, Def, Sex and Type are its children.
    /// </summary>
    public GameObject jiuguanBuyPanel;
    //商店面板
    public GameObject jiuguanPanel;
    public GameObject wuqiPanel;
    public GameObject fuzhuangPanel;
    public GameObject daojuPanel;
    public GameObject machangPanel;
    //预制体
    public GameObject playerBase;
    public GameObject enemyBase;
    public GameObject characterNameText;
    public GameObject propotyShowPanel;
    public GameObject teleport;
    public GameObject healNum;
    public GameObject hurtNum;
    public GameObject killNum;
    public GameObject Ghost;
    public GameObject DodgeNum;
    public GameObject rangedAttack;
    public GameObject magicAttack;
    public GameObject meleeAttack;
    public GameObject shield;
    public GameObject lvup;
    public GameObject buff;
    public GameObject neff;
    public GameObject BAOJiNum;
    public GameObject ZhaoHuan;
    public GameObject fireSkill;
    public GameObject ShowStartBattle;
    public GameObject ShowWinBattle;
    public GameObject NoplayerWarn;
    public GameObject NoStepShowOBJ;
    public GameObject NoNeedShowOBJ;
    public GameObject FullHpShowOBJ;
    public GameObject FullShuXingOBJ;
    public GameObject WuXiaoOBJ;
    public GameObject fullTeamShowOBJ;
    //位置
    public Transform canvas;
    public Transform nameMon;
    public Transform playerHolder;
    public Transform enemyHolder;
    /// <summary>
    /// The selection line's Transform. Its object is created hidden.
    /// </summary>
    public Transform choseLine;
    //文字
    public Text ShowText;
    public Text lvText;
    public Text LiShiText;
    public Text PingJiaText;
    public Text jiuguanName;
    //图片
    public Image YearText;
    public Image StepText;
    public Image addSpeddButtonImg;
    public Image jiuguanAtk;
    public Image jiuguanDef;
    public Image jiuguanSex;
    public Image jiuguanType;
    /// <summary>
    /// Index 0 is the BGM button and index 1 is the sound button.
    /// </summary>
    public Image[] soundImg;
    //图集
    public Sprite womanSprite;
    /// <summary>
    /// Number sprites. Index n shows the number named n.
    /// </summary>
    public Sprite[] numSprites;
    public Sprite[] openClose;
    /// <summary>
    /// The order is sex Man, sex Woman, type Wen, type Wu.
    /// </summary>
    public Sprite[] typeSexSprites;
    public Sprite[] weapenSprites;
    public Sprite[] clothSprites;
    public Sprite[] horseSprites;
    public Sprite[] horseTailSprites;
    public Sprite[] itemSprites;
    /// <summary>
    /// The icon lists have the same length as weapenSprites, clothSprites and horseSprites, so one
    /// index picks both the icon and the worn sprite.
    /// </summary>
    public List<Sprite> weapenIconSprites;
    public List<Sprite> clothIconSprites;
    public List<Sprite> horseIconSprites;
    //商店物品
    public JiuGuanPeople[] jiuGuanPeoples;
    public WeaponIcom[] weaponIcoms;
    public ClothIcon[] clothIcoms;
    public HorseIcon[] horseIcon;
    public ItemIcon[] itemIcons;
    public BOSSView bossView;

    //状态对应的商店面板
    public Dictionary<string, GameObject> panelDic;

    private void Awake()
    {
        // Reads the five panel fields as they are when Awake runs. The dictionary keeps those
        // references, so a field assigned later is not seen through panelDic. Each key is added
        // once, since Add throws on a duplicate.
        panelDic = new Dictionary<string, GameObject>();
        panelDic.Add("酒馆状态", jiuguanPanel);
        panelDic.Add("武器店状态", wuqiPanel);
        panelDic.Add("服装店状态", fuzhuangPanel);
        panelDic.Add("道具店状态", daojuPanel);
        panelDic.Add("马场状态", machangPanel);
    }
}
