/*
 * Clicking this object hands it, with its characterDefine, to GameManager.ChoseJiuGuanPeople.
 */
using UnityEngine;

/// <summary>
/// 酒馆人物
/// </summary>
public class JiuGuanPeople : MonoBehaviour
{
    public CharacterDefine characterDefine;
    void OnMouseDown()
    {
        GameManager.instance.ChoseJiuGuanPeople(this);
    }
}
