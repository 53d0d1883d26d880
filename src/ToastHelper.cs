/*
 * Three small UI behaviours. The first shows a fixed toast through ToastPlugin, and the second
 * sets CanvasScaler width or height matching from the screen ratio. The third is a boss panel that
 * falls back to its own Animation component when none is assigned.
 */
using UnityEngine;

public class ToastExample : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void Toast()
    {
        #region

        ToastPlugin.ToastHelper.ShowToast("This is a Toast", false);

        #endregion

    }	
}

public class CanvasFix : MonoBehaviour
{
    public UnityEngine.UI.CanvasScaler canvas;
    void Awake()
    {
        canvas = GetComponent<UnityEngine.UI.CanvasScaler>();
        
    }
    void Start()
    {
        FixCanvas();
    }
    public float sceamFixed()
    {
        float height = Screen.height;
        float width = Screen.width;
        return height / width;
    }
    void FixCanvas()
    {
        if (canvas == null)
            return;
        float heigh_width = sceamFixed();
        float fixedScreen = 16f / 9f;
        #region
        // A height/width ratio below 16/9 matches height, otherwise width; e.g. a 1920 by 1080
        // landscape screen gives 0.5625, so 1, and a tall 1080 by 2400 portrait gives 2.22, so 0.
        if (heigh_width < fixedScreen)
            canvas.matchWidthOrHeight = 1;
        else
            canvas.matchWidthOrHeight = 0;
        #endregion
    }
}



public class BOSSView : MonoBehaviour
{
    public UnityEngine.UI.Text[] playerNames;
    public UnityEngine.UI.Image BOSSHeadIMG;
    public UnityEngine.UI.Image BOSSNameIMG;
    public Animation bossViewAni;
    void Start()
    {
        if (bossViewAni == null)
            bossViewAni = GetComponent<Animation>();
    }
}
