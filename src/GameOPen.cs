/*
 * Initializes the GDT SDK with Constants.appid at start, then loads build scene 1 four seconds
 * later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class GameOPen : MonoBehaviour
{
    void Start()
    {
        Tencent.GDT.GDTSDKManager.Init(Constants.appid);
        Invoke("TOGame", 4);
    }
    public void TOGame()
    {
        SceneManager.LoadScene(1);
    }

}
