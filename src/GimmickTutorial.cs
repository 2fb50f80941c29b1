/*
 * Shows a tutorial panel that explains a board gimmick. DispTutorial picks a sprite from
 * gimmickImages by square type, fills the text from GetMessage, and shows the panel. Start hides
 * the panel when the scene begins. The message language follows the device's system language:
 * Japanese when it is Japanese, English for every other language.
 */
using UnityEngine;
using UnityEngine.UI;

public class GimmickTutorial : MonoBehaviour {
    /// <summary>
    /// DispTutorial reads up to index 6, so the array needs at least seven sprites or a DYNAMITE
    /// tutorial throws.
    /// </summary>
    public Sprite[] gimmickImages;   //0...Stone 1..Not break 2...Rand 3...Move 4...Ex 5...Fall 6...Dyna
    public GameObject tutorialPanel;
    public Image img;
    public Text txt;

    // Use this for initialization
    void Start ()
    {
        // The panel stays hidden until DispTutorial opens it; this class never hides it again
        // after Start.
        tutorialPanel.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Each call overwrites the image and the text left by the previous call.
    /// </summary>
    public void DispTutorial(DefaultSquare.SQUARE_TYPE type)
    {
        // Any other type keeps the previous sprite, but the panel still opens.
        switch (type)
        {
            case DefaultSquare.SQUARE_TYPE.DYNAMITE:
                img.sprite = gimmickImages[6];
                break;
            case DefaultSquare.SQUARE_TYPE.EXCHANGE:
                img.sprite = gimmickImages[4];
                break;
            case DefaultSquare.SQUARE_TYPE.FALL:
                img.sprite = gimmickImages[5];
                break;
            case DefaultSquare.SQUARE_TYPE.MOVE:
                img.sprite = gimmickImages[3];
                break;
            case DefaultSquare.SQUARE_TYPE.RANDOM_CHANGE:
                img.sprite = gimmickImages[2];
                break;
            case DefaultSquare.SQUARE_TYPE.STONE:
                img.sprite = gimmickImages[0];
                break;
            case DefaultSquare.SQUARE_TYPE.NOT_BREAK_STONE:
                img.sprite = gimmickImages[1];
                break;
            default:
                break;
        }

        // Types with no message leave the text empty.
        txt.text = GetMessage(type);

        tutorialPanel.SetActive(true);
    }


    private string GetMessage(DefaultSquare.SQUARE_TYPE type)
    {
        // Starts empty so that unmatched types return an empty string.
        string str = string.Empty;

        // Only an exact Japanese system language selects the Japanese text; all others, including
        // unknown, fall to English.
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            switch (type)
            {
                case DefaultSquare.SQUARE_TYPE.DYNAMITE:
                    str = "ダイナマイトを破壊すると周りのパネルが破壊されます。";
                    break;
                case DefaultSquare.SQUARE_TYPE.EXCHANGE:
                    str = "隣のパネルと交換されます。";
                    break;
                case DefaultSquare.SQUARE_TYPE.FALL:
                    str = "床にぶつかるか、他のパネルにぶつかるまで落ちます。";
                    break;
                case DefaultSquare.SQUARE_TYPE.MOVE:
                    str = "矢印の方向に動きます。";
                    break;
                case DefaultSquare.SQUARE_TYPE.RANDOM_CHANGE:
                    str = "ランダムに別の値に変わります。";
                    break;
                case DefaultSquare.SQUARE_TYPE.STONE:
                    str = "隣り合うパネルを消すと、消したパネルの数字分、数が減り、0以下のときに壊れます。";
                    break;
                case DefaultSquare.SQUARE_TYPE.NOT_BREAK_STONE:
                    str = "壊すことも動かすこともできません。";
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Covers the same seven types as the Japanese branch, so both languages give text for
            // the same gimmicks.
            switch (type)
            {
                case DefaultSquare.SQUARE_TYPE.DYNAMITE:
                    str = "When destroying it destroys the panels in all directions.";
                    break;
                case DefaultSquare.SQUARE_TYPE.EXCHANGE:
                    str = "It will be replaced with a panel set next to it.";
                    break;
                case DefaultSquare.SQUARE_TYPE.FALL:
                    str = "Fall until the bottom or hits another panel.";
                    break;
                case DefaultSquare.SQUARE_TYPE.MOVE:
                    str = "It moves in the direction shown.";
                    break;
                case DefaultSquare.SQUARE_TYPE.RANDOM_CHANGE:
                    str = "It will be another number randomly.";
                    break;
                case DefaultSquare.SQUARE_TYPE.STONE:
                    str = "When the adjacent panel is erased, the number decreases, and when it becomes 0 or less, it breaks.";
                    break;
                case DefaultSquare.SQUARE_TYPE.NOT_BREAK_STONE:
                    str = "It does not break and does not move.";
                    break;
                default:
                    break;
            }
        }

        return str;

    }
}
