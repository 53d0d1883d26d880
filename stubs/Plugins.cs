// Stand-in for the GDT ad SDK (Tencent.GDT, Constants, RewardVideo) and the Android toast plug-in
// (ToastPlugin): a plain replacement so the game's scripts run without the engine. Each call prints one line.
using System;
using UnityEngine;

namespace Tencent.GDT
{
    public static class GDTSDKManager
    {
        public static void Init(string appId) => Console.WriteLine("[GDT] init " + appId);
    }
}

namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string text, bool longDuration) => Console.WriteLine("[Toast] " + text);
    }
}

public static class Constants
{
    public static string appid = "0000000000"; // placeholder, no real ad account
}

public class RewardVideo : MonoBehaviour
{
    public void LoadRewardVideoAd() => Console.WriteLine("[Ad] reward video loaded");
    public void ShowRewardVideoAd() => Console.WriteLine("[Ad] reward video asked for: no ad here");
}
