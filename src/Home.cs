/*
 * Returns to the Title scene, going through the rc object with LoadTitle as its refreshEvent when
 * one is set. Leaving clears the saved game key, saves play time and, from the main or stageMain
 * scenes, shows an interstitial ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Home : MonoBehaviour
{
    public RefreshController rc;

    void Start()
    {

    }

    void Update()
    {

    }

    public void LoadHome()
    {
        if (rc)
        {
            rc.refreshEvent = LoadTitle;
            rc.gameObject.SetActive(true);
        }
        else
        {
            LoadTitle();
        }
    }

    private void LoadTitle()
    {
        // The coroutine only begins its 0.3 second wait here, so the steps below finish before the
        // scene loads.
        StartCoroutine(WaitExecute());
        if (PlayerPrefs.HasKey(Const.prefSave))
            PlayerPrefs.DeleteKey(Const.prefSave);

        var gameMaster = FindObjectOfType<GameMaster>();
        if (gameMaster)
            gameMaster.SaveTotalPlayTime();

        //広告の呼び出し
        if (SceneManager.GetActiveScene().name == "main" || SceneManager.GetActiveScene().name == "stageMain")
        {
            GoogleMobileAdManager.ShowInterstitial();
        }
    }

    private IEnumerator WaitExecute()
    {
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene("Title");
    }
}
