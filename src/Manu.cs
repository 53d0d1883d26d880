/*
 * Drives the title screen: on start it restores the music and sound-effect toggles from
 * PlayerPrefs, fills the best-record panel if a record is stored, fades the cover image out, and
 * shows the load button when a save exists. The public methods open and close panels, flip the two
 * toggles, or write the HardLevel and Load keys before fading to black and loading scene 2.
 * GetChengJiu parses the comma list that Model.SetChengJiu writes, so both must keep the same
 * field order.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using LitJson;
using System.Text;
public class Manu : MonoBehaviour
{
    public GameObject Map;//地图
    public GameObject bgshow;
    public GameObject comfigPanel;//设置面板
    /// <summary>
    /// Index 0 is the music toggle icon and index 1 the sound-effect icon; in both, openClose[0] is
    /// shown for off and openClose[1] for on.
    /// </summary>
    public Image[] soundButtonImg;//开关图像
    public Sprite[] openClose;
    public GameObject LoadGamebutton;//读取存档按钮
    public GameObject contectPanel;
    public GameObject chengjiuOBJ;
    public Transform chengjiumon;
    /// <summary>
    /// These three texts are filled by GetChengJiu from the stored record.
    /// </summary>
    public Text modeText;
    public Text yearText;
    public Text killText;
    void Start()
    {
        //初始化开关
        int soundCanUse = 0;
        if (PlayerPrefs.HasKey("音乐"))
        {
            soundCanUse = PlayerPrefs.GetInt("音乐");
        }
        else
        {
            soundCanUse = 1;
        }
        // A missing key counts as on, and the value is written back so any nonzero stored value is
        // normalized to 1; for example a stored 3 is treated as on and rewritten as 1.
        if (soundCanUse == 0)
        {
            PlayerPrefs.SetInt("音乐", 0);
            // For music only the stored flag and the icon are set here.
            soundButtonImg[0].sprite = openClose[0];
        }
        else
        {
            PlayerPrefs.SetInt("音乐", 1);
            soundButtonImg[0].sprite = openClose[1];
        }

        int soundNormalCanUse = 0;
        if (PlayerPrefs.HasKey("音效"))
        {
            soundNormalCanUse = PlayerPrefs.GetInt("音效");
        }
        else
        {
            soundNormalCanUse = 1;
        }
        if (soundNormalCanUse == 0)
        {
            PlayerPrefs.SetInt("音效", 0);
            // Muting sets the effect source volume to 0 on top of PlaySound's own check of the 音效
            // key; turning it on restores 0.8.
            SoundManager.instance.normalAS.volume = 0;
            soundButtonImg[1].sprite = openClose[0];
        }
        else
        {
            PlayerPrefs.SetInt("音效", 1);
            SoundManager.instance.normalAS.volume = 0.8f;
            soundButtonImg[1].sprite = openClose[1];
        }
        //成就
        GetChengJiu();
        //动画
        bgshow.GetComponent<Image>().DOColor(Color.clear, 1).SetEase(Ease.Linear).OnComplete(() => {
            bgshow.SetActive(false);
        });
        // The button appears only when a save exists under the Data key; Start never hides it.
        if (PlayerPrefs.HasKey("Data"))
        {
            LoadGamebutton.SetActive(true);
        }
    }

    public void ShowContect()
    {
        contectPanel.SetActive(true);
    }
    public void HideContect()
    {
        contectPanel.SetActive(false);
    }
    public void ShowMap()//打开地图
    {
        SoundManager.instance.PlaySound(0);
        Map.SetActive(true);
    }

    public void CloseMap()//关闭界面
    {
        SoundManager.instance.PlaySound(0);
        Map.SetActive(false);
    }

    public void InToNormalGame()
    {
        SoundManager.instance.PlaySound(0);
        // Normal mode stores a multiplier of 1; Model.SetChengJiu labels a record as normal only
        // when this value is exactly 1.
        PlayerPrefs.SetFloat("HardLevel", 1f);
        // Load 0 marks a new game for the next scene; LoadGame sets it to 1 instead.
        PlayerPrefs.SetInt("Load", 0);
        bgshow.SetActive(true);
        // The cover is reactivated and faded to black over one second, and scene 2 loads only when
        // the tween completes.
        bgshow.GetComponent<Image>().DOColor(Color.black, 1).SetEase(Ease.Linear).OnComplete(() => {
            SceneManager.LoadScene(2);
        });
    }

    public void InToHardGame()
    {
        SoundManager.instance.PlaySound(0);
        // Any value other than 1 makes Model.SetChengJiu label the record as hard mode.
        PlayerPrefs.SetFloat("HardLevel", 1.2f);
        PlayerPrefs.SetInt("Load", 0);
        bgshow.SetActive(true);
        bgshow.GetComponent<Image>().DOColor(Color.black, 1).SetEase(Ease.Linear).OnComplete(() => {
            SceneManager.LoadScene(2);
        });
    }

    public void LoadGame()
    {
        SoundManager.instance.PlaySound(0);
        // HardLevel is left unchanged here; the level of the saved run is also written into the
        // Data string by Model.SaveData.
        PlayerPrefs.SetInt("Load", 1);
        bgshow.SetActive(true);
        bgshow.GetComponent<Image>().DOColor(Color.black, 1).SetEase(Ease.Linear).OnComplete(() => {
            SceneManager.LoadScene(2);
        });
    }

    public void ExitGame()
    {
        SoundManager.instance.PlaySound(0);
        Application.Quit();
    }

    public void OpComfigPanel()//打开设置
    {
        SoundManager.instance.PlaySound(0);
        comfigPanel.SetActive(true);
    }

    public void CloseComfigPanel()//关闭设置
    {
        SoundManager.instance.PlaySound(0);
        comfigPanel.SetActive(false);
    }

    public void SetBGM()
    {
        SoundManager.instance.PlaySound(0);
        int soundCanUse = 0;
        if (PlayerPrefs.HasKey("音乐"))
        {
            soundCanUse = PlayerPrefs.GetInt("音乐");
        }
        else
        {
            soundCanUse = 1;
        }
        // Exactly 1, or a missing key, turns music off; any other stored value turns it on.
        if (soundCanUse == 1)
        {
            PlayerPrefs.SetInt("音乐", 0);
            soundButtonImg[0].sprite = openClose[0];
        }
        else
        {
            PlayerPrefs.SetInt("音乐", 1);
            soundButtonImg[0].sprite = openClose[1];
        }
    }

    public void SetSound()
    {
        SoundManager.instance.PlaySound(0);
        int soundCanUse = 0;
        if (PlayerPrefs.HasKey("音效"))
        {
            soundCanUse = PlayerPrefs.GetInt("音效");
        }
        else
        {
            soundCanUse = 1;
        }
        // Same flip as SetBGM, but the effect source volume is also set, to 0 for off and 0.8 for
        // on.
        if (soundCanUse == 1)
        {
            PlayerPrefs.SetInt("音效", 0);
            SoundManager.instance.normalAS.volume = 0;
            soundButtonImg[1].sprite = openClose[0];
        }
        else
        {
            PlayerPrefs.SetInt("音效", 1);
            SoundManager.instance.normalAS.volume = 0.8f;
            soundButtonImg[1].sprite = openClose[1];
        }
    }

    public void ClearChengJiuButtonDown()
    {
        // Does nothing when no record exists; otherwise it hides the record panel, deletes both
        // record keys and closes the settings panel.
        if (!PlayerPrefs.HasKey("ChengJiu"))
        {
            return;
        }
        chengjiuOBJ.SetActive(false);
        PlayerPrefs.DeleteKey("ChengJiu");
        PlayerPrefs.DeleteKey("ChengJiuList");
        comfigPanel.SetActive(false);
    }

    public void GetChengJiu()
    {
        // Both keys must exist: ChengJiu holds the best year and ChengJiuList the record details.
        if (!PlayerPrefs.HasKey("ChengJiu"))
        {
            return;
        }
        if (!PlayerPrefs.HasKey("ChengJiuList"))
        {
            return;
        }
        chengjiuOBJ.SetActive(true);
        // Fields are year, mode label, kills, entry count N, then four names per entry; for
        // example "5,M,3,1,a,b,c,d," splits into eight fields plus a trailing empty one.
        string[] cStrings = PlayerPrefs.GetString("ChengJiuList").Split(',');
        int whichYear = int.Parse(cStrings[0]);
        string hardLevel = cStrings[1]; int killed = int.Parse(cStrings[2]);
        if (whichYear < 40)
        {
            // Shows one less than the stored year, so a record of 5 displays 4; from 40 on, a
            // fixed completion text replaces the number.
            yearText.text = "最佳战绩:" + (whichYear - 1) + "年";
        }
        else
        {
            yearText.text = "最佳战绩：试玩版通关";
        }
        
        modeText.text = "模式:" + hardLevel;
        killText.text = "击败:" + killed;
        int diePeopleCount = int.Parse(cStrings[3]);
        // One instance of this prefab is created under chengjiumon for each entry.
        GameObject c = Resources.Load("Else/ChengJiuOBJ") as GameObject;
        for (int i=0;i<diePeopleCount;i++)
        {
            // Entry i starts at field 4 + 4i: with i = 1 the four names are fields 8 to 11.
            string characterName = cStrings[4 + 4 * i]; string weaponName = cStrings[5 + 4 * i];
            string clothName = cStrings[6 + 4 * i]; string horseName = cStrings[7 + 4 * i];
            ChengJiuOBJ cObj = Instantiate(c, chengjiumon).GetComponent<ChengJiuOBJ>();
            cObj.infoText[0].text = characterName;
            cObj.infoText[1].text = weaponName;
            cObj.infoText[2].text = clothName;
            cObj.infoText[3].text = horseName;
        }
    }
}
