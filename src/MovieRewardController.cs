using System;
using UnityEngine;

/// <summary>
/// Shows a rewarded video and runs rewardExecute once it was watched.
/// </summary>
public class MovieRewardController : MonoBehaviour
{
    public Action rewardExecute;

    public void PlayMovie()
    {
        AppLovin.ShowRewardedInterstitial(watched =>
        {
            // No reward for a video closed early.
            if (watched && rewardExecute != null)
            {
                rewardExecute();
            }
        });
    }
}
