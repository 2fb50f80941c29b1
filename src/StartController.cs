/*
 * Applies the dropdown's board size and loads the "main" scene. GameStart maps options 0, 1 and 2
 * to 4, 5 and 7 columns, and keeps 5 when there is no dropdown or another option. It stores the
 * option index and the current mode in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// スタートで行う処理
/// </summary>
public class StartController : MonoBehaviour
{
    /// <summary>ドロップダウンメニュー</summary>
    public Dropdown dd;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void GameStart()
    {
        int c = 5;
        if (dd)
        {
            switch (dd.value)
            {
                case 0:
                    c = 4;
                    break;
                case 1:
                    c = 5;
                    break;
                case 2:
                    c = 7;
                    break;
            }
            // Saves the option index, not the column count.
            PlayerPrefs.SetInt(Const.prefColCount, dd.value);
        }
        GameMaster.colCount = c;
        PlayerPrefs.SetInt(Const.prefMode, GameMaster.mode);
        SceneManager.LoadScene("main");
    }
}
