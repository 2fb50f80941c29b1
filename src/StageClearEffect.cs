/*
 * Runs the stage clear effect through animation events. ClearPlayAnim hands the animator to the
 * game master for the bonus on leftover turns. DispStar shows starCount star objects and plays the
 * star sound once if at least one star is shown.
 */
using UnityEngine;

public class StageClearEffect : MonoBehaviour {
    public Animator anim;

    public int starCount;

    public GameObject[] stars;

    public GameObject finishPanel;


    /// <summary>
    /// Private and only called by name, as an animation event.
    /// </summary>
    private void ClearPlayAnim()
    {
        FindObjectOfType<StageGameMaster>().PlayLeftTurnBonus(anim);
    }

    private void DispStar()
    {
        bool play = false;
        // A starCount of 0 shows no stars and plays no sound.
        for(int c = 1; c <= starCount; c++)
        {
            stars[c - 1].SetActive(true);
            play = true;
            
        }

        if (play)
        {
            FindObjectOfType<SeController>().PlayStarSe();

        }
    }
    
}
