/*
 * Empty Equipment subclass that every Cloth effect class here derives from.
 */
using UnityEngine;

public class ClothItem : Equipment
{
}
