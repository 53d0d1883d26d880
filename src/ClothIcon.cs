/*
 * Draggable cloth icon: pressing shows it through ShowChoth and dragging makes it follow the
 * mouse. On release it snaps back to its Awake position before AddCloth decides what to do with
 * it.
 */
using UnityEngine;

public class ClothIcon : MonoBehaviour
{
    public int whichCloth;
    public SpriteRenderer wpSprite;
    public Vector2 originPlace;

    void Awake()
    {
        originPlace = transform.position;
        wpSprite = GetComponent<SpriteRenderer>();

    }
    void OnMouseDown()
    {
        GameManager.instance.ShowChoth(this);
    }
    void OnMouseDrag()
    {
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition)+new Vector3(0,0,10);
    }
    void OnMouseUp()
    {
        transform.position = originPlace;
        GameManager.instance.AddCloth(this);
    }
}
