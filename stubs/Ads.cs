// Stand-ins for the project's ad and Facebook wrappers (GoogleMobileAdManager, FaceBookController):
// each prints what it would show or send.
using System;
using UnityEngine;

public static class GoogleMobileAdManager
{
    public static void ShowInterstitial() => Console.WriteLine("[ads] interstitial shown");
}

public class FaceBookController : MonoBehaviour
{
    public void FBPlayEvent(int stageNo) => Console.WriteLine("[facebook] app event play stage " + stageNo);
}
