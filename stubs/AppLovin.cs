// Stand-in for the AppLovin ad SDK: no ad is fetched; a rewarded video is reported watched.
using System;

public static class AppLovin
{
    public static void InitializeSdk() => Console.WriteLine("[ads] AppLovin SDK initialized");

    /// <summary>Shows a rewarded video; the callback hears whether it was watched to the end.</summary>
    public static void ShowRewardedInterstitial(Action<bool> watched)
    {
        Console.WriteLine("[ads] rewarded video shown");
        watched(true);
    }
}
