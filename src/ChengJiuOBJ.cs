/*
 * Holds an array of UI Text fields for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChengJiuOBJ : MonoBehaviour
{
    public Text[] infoText;
}
