/*
 * AdClick logs the visit through a GAManager when one exists in the scene. It then opens an
 * external page chosen by platform, passing Application.identifier as its utm_source value.
 */
using UnityEngine;

public class JalratecHpViewer : MonoBehaviour
{
    void Start()
    {

    }
    public void AdClick()
    {
        var g = FindObjectOfType<GAManager>();
        if (g)
        {
            g.GaJalratecPageLog();
        }
        // Android and iOS get their own page paths; every other platform, the editor included,
        // gets the general one.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("http://www.studio-apps.example/application/android/?utm_source=" + Application.identifier + "&utm_medium=application");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("http://www.studio-apps.example/application/ios/?utm_source=" + Application.identifier + "&utm_medium=application");
        }
        else
        {
            Application.OpenURL("http://www.studio-apps.example/application/?utm_source=" + Application.identifier + "&utm_medium=application");
        }
    }
}
