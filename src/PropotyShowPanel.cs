/*
 * Shows one player's level, stats and equipment as a text block placed above that player. It is
 * refreshed whenever the player invokes one of its three change actions. player and text must be
 * set before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 属性面板：显示一名玩家的等级、属性和装备，换装备时刷新
/// </summary>
public class PropotyShowPanel : MonoBehaviour
{
    public Player player;
    public Text text;

    void Start()
    {
        // Subscribing needs player to be set by then, or it throws.
        player.OnWeaponChange += Show;
        player.OnClothChange += Show;
        player.OnHorseChange += Show;
    }
    void OnDisable()
    {
        // Removes the same three handlers Start added.
        player.OnWeaponChange -= Show;
        player.OnClothChange -= Show;
        player.OnHorseChange -= Show;
    }

    public void Show()
    {
        // Projects a point 2.5 units above the player into screen coordinates through Camera.main,
        // so a camera must exist when Show runs.
        transform.position = Camera.main.WorldToScreenPoint(player.transform.position + new Vector3(0, 2.5f, 0));
        text.text = string.Format("{0} Lv{1}\n攻击:{2} 防御:{3}/{4} 闪避:{5}\n武器:{6} Lv{7}\n衣服:{8} Lv{9}\n坐骑:{10} Lv{11}",
            player.characterDefine.Name, player.Lv(), player.battleAtk, player.battleDef, player.battleDefMax, player.HorseDodge(),
            player.weaponDefine.Name, player.WeaponLv(), player.clothDefine.Name, player.ClothLv(),
            player.horseDefine.Name, player.HorseLv());
    }
}
