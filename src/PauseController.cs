/*
 * Opens and closes the pause panel through MainController's escapeEvent, swapping it between Pause
 * and Close, and sets GameMaster.isPlaying to match; closing waits 0.3 seconds before resuming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PauseController : MonoBehaviour
{
    public GameObject pausePanel;

    void Start()
    {
        FindObjectOfType<MainController>().escapeEvent = Pause;
        pausePanel.SetActive(false);
    }

    public void Pause()
    {
        // Cancels a pending close, so pausing within that delay keeps the panel open.
        StopAllCoroutines();
        FindObjectOfType<MainController>().escapeEvent = Close;
        pausePanel.SetActive(true);
        FindObjectOfType<GameMaster>().isPlaying = false;
    }

    public void Close()
    {
        FindObjectOfType<MainController>().escapeEvent = Pause;
        StartCoroutine(WaitExecute());
    }

    private IEnumerator WaitExecute()
    {
        yield return new WaitForSeconds(0.3f);
        pausePanel.SetActive(false);
        FindObjectOfType<GameMaster>().isPlaying = true;
    }
}
