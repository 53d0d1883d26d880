/*
 * Holds the renderer whose sprite shows a damage number; Fade prints that sprite's name.
 */
using UnityEngine;

//伤害数字
public class HurtNum : MonoBehaviour
{
    public SpriteRenderer num;
}
