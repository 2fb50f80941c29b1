/*
 * Sends the player to the tutorial scene. When rc is set, it first shows the rc object with a
 * localized prompt and LoadTutorial as its refreshEvent; otherwise it loads at once. The scene
 * change waits 0.3 seconds in a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HelpController : MonoBehaviour
{
    public RefreshController rc;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Help()
    {
        var gameMaster = FindObjectOfType<GameMaster>();
        // Play time is saved only while a game is running.
        if (gameMaster && gameMaster.isPlaying)
            gameMaster.SaveTotalPlayTime();

        if (rc)
        {
            rc.refreshEvent = LoadTutorial;
            var s = "Tutorial画面に遷移します。よろしいですか？";
            if (Application.systemLanguage != SystemLanguage.Japanese)
                s = "Move to the tutorial screen. Is it OK ?";
            rc.SetTempMessage(s);
            rc.gameObject.SetActive(true);
        }
        else
        {
            LoadTutorial();
        }
    }

    private void LoadTutorial()
    {
        StartCoroutine(WaitExecute());
    }

    private IEnumerator WaitExecute()
    {
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene("tutorial");
    }
}
