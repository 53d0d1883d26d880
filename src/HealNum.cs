/*
 * Holds the renderer whose sprite shows a heal number; Fade prints that sprite's name.
 */
using UnityEngine;

//回复数字
public class HealNum : MonoBehaviour
{
    public SpriteRenderer num;
}
