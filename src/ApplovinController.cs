/*
 * Starts the AppLovin SDK when this component wakes, before Start-phase work.
 */
using UnityEngine;

public class ApplovinController : MonoBehaviour
{
    void Awake()
    {
        AppLovin.InitializeSdk();
    }
}
