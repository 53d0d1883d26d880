/*
 * Holds the music and effect audio sources behind a static instance, and plays effect clips by
 * index only while the 音效 flag is 1 or unset.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource BGMAS;
    public AudioSource normalAS;
    public static SoundManager instance;
    public AudioClip[] Clips;

    private void Awake()
    {
        // Set in Awake so Start methods in the same scene find it assigned.
        instance = this;
    }
    //0按钮，1升级，2人物离开，3战斗，4逃跑，5增加体力，6进入走棋，7危险，8战斗按钮，9穿装备，10突然战斗，11战斗赢
    public void PlaySound(int whichOne)
    {
        int soundCanUse = 0;
        if (PlayerPrefs.HasKey("音效"))
        {
            soundCanUse = PlayerPrefs.GetInt("音效");
        }
        else
        {
            soundCanUse = 1;
        }
        if (soundCanUse == 1)
        {
            normalAS.PlayOneShot(Clips[whichOne]);
        }
    }
}
