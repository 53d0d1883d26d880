/*
 * Draggable horse icon: pressing it asks GameManager to show this horse, dragging makes it follow
 * the cursor, and releasing returns it to the position saved in Awake before passing it to
 * AddHorse.
 */
using UnityEngine;

public class HorseIcon : MonoBehaviour
{
    public int whichhorse;
    public SpriteRenderer wpSprite;//图片
    public int rate;

    public Vector2 originPlace;

    void Awake()
    {
        originPlace = transform.position;
        wpSprite = this.GetComponent<SpriteRenderer>();
    }


    private void OnMouseDown()
    {
        GameManager.instance.ShowHorse(this);
    }
    private void OnMouseDrag()
    {
        //先将屏幕坐标转换为世界坐标
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0.0f, 0.0f, 10.0f);
    }

    private void OnMouseUp()
    {
        // Snapping back first leaves the icon at its home spot whatever AddHorse decides.
        transform.position = originPlace;
        GameManager.instance.AddHorse(this);


    }
}
