/*
 * Draggable item button: pressing it calls GameManager.ShowItem, dragging follows the cursor, and
 * releasing snaps it back to its Awake position and calls AddItem with this icon.
 */
using UnityEngine;

/// <summary>
/// 道具按钮
/// </summary>
public class ItemIcon : MonoBehaviour
{
    public int whichitem;
    public SpriteRenderer wpSprite;//图片
    //初始位置
    public Vector2 originPlace;

    void Awake()
    {
        // Captured once in Awake, so moving the icon in the scene later does not change where it
        // returns.
        originPlace = transform.position;
        wpSprite = this.GetComponent<SpriteRenderer>();
    }


    private void OnMouseDown()
    {
        GameManager.instance.ShowItem(this);
    }
    private void OnMouseDrag()
    {
        //先将屏幕坐标转换为世界坐标
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0.0f, 0.0f, 10.0f);
    }

    private void OnMouseUp()
    {
        transform.position = originPlace;
        GameManager.instance.AddItem(this);

    }
}
