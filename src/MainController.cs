using System;
using UnityEngine;

/// <summary>
/// Runs the scene's Escape key handler.
/// </summary>
public class MainController : MonoBehaviour
{
    public static bool insteOK;

    public Action escapeEvent;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && escapeEvent != null)
        {
            escapeEvent();
        }
    }
}
