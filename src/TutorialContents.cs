/*
 * Shows the first-run tutorial text and then hands control to the stage. Start hides the object if
 * the tutorial key exists; otherwise it fills both texts in Japanese or English depending on the
 * system language. Update waits three seconds, after which a click release hides the object and
 * calls StartGameAfterTutorial.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チュートリアルのクリックを待つ
/// </summary>
public class TutorialContents : MonoBehaviour
{
    /// <summary>
    /// チュートリアル内容
    /// </summary>
    public Text tutorialContents;
    /// <summary>
    /// チュートリアル内容２(ミッション用)
    /// </summary>
    public Text tutorialContents2;

    private float timer;

    private void Start()
    {
        if (PlayerPrefs.HasKey(Const.prefTutorial))
        {
            gameObject.SetActive(false);
            return;
        }

        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            tutorialContents.text = "1.隣り合うパネルの数値の合計を目標の数値にしましょう。";
            tutorialContents.fontSize = 15;
            tutorialContents2.text = "2.決められた移動数以内にゴールに到達しましょう！";
            tutorialContents2.fontSize = 15;
        }
        else
        {
            tutorialContents.text = "1.Make the value of total of adjacent panels to the target value.";
            tutorialContents2.text = "2.Reach the goal in a limited number of moves.";
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= 3f)
        {
            // Clicks during the first three seconds are ignored.
            if (Input.GetMouseButtonUp(0))
            {
                gameObject.SetActive(false);
                FindObjectOfType<StageGameMaster>().StartGameAfterTutorial();
            }

            // The key is written once three seconds pass, even without a click, so later launches
            // skip the tutorial.
            if (!PlayerPrefs.HasKey(Const.prefTutorial))
            {
                PlayerPrefs.SetInt(Const.prefTutorial, 1);
            }
        }
    }
}
