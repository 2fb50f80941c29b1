/*
 * Loads the scene named in sceneName asynchronously behind a LoadingCanvas prefab from Resources,
 * holding activation for half a second. Going to map first clears the saved game key, and leaving
 * main or stageMain shows an interstitial ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public string sceneName;

    private void Start()
    {

    }

    private void Update()
    {

    }

    public void Load()
    {
        if (sceneName == "map")
        {
            if(PlayerPrefs.HasKey(Const.prefSave))
            {
                PlayerPrefs.DeleteKey(Const.prefSave);
            }
        }
        StartLoading();
        if (SceneManager.GetActiveScene().name == "main" || SceneManager.GetActiveScene().name == "stageMain")
        {
            GoogleMobileAdManager.ShowInterstitial();
        }
    }

    private void StartLoading()
    {
        StartCoroutine(Loading());
    }

    private IEnumerator Loading()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

        GameObject loading = Instantiate(Resources.Load<GameObject>("LoadingCanvas"));

        // Activation is held from the same frame the load starts; the canvas belongs to the old
        // scene and is unloaded with it.
        async.allowSceneActivation = false;

        yield return new WaitForSeconds(0.5f);

        async.allowSceneActivation = true;

        yield return async;
    }
}
