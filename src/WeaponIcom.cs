using UnityEngine;

/// <summary>
/// A draggable weapon icon; on release it returns to its start point and is handed to
/// GameManager.
/// </summary>
public class WeaponIcom : MonoBehaviour
{
    public int whichWeapon;
    public SpriteRenderer wpSprite;
    public Vector2 originPlace;

    void Awake()
    {
        originPlace = transform.position;
        wpSprite = GetComponent<SpriteRenderer>();
    }
    void OnMouseDown()
    {
        GameManager.instance.ShowWeapon(this);
    }
    void OnMouseDrag()
    {
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 0, 10);
    }
    void OnMouseUp()
    {
        transform.position = originPlace;
        GameManager.instance.AddWeapon(this);
    }
}
