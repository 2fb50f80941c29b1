/*
 * A square that changes any plain number landing on it after board creation to a new value after a
 * short delay. SetNumber picks the new value, marks the number CHANGING and starts ChangeAnim.
 * ChangeAnim sets the value, plays the animation and sound, and sets the status back to NONE 0.7
 * seconds after it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomChangeSquareController : SquareController {
    SeController seC;

	// Use this for initialization
	void Awake () {
        seC = FindObjectOfType<SeController>();
	}
	

    

    public override void SetNumber(NumberController num, bool fromCreateAll = false, bool move = true)
    {
        if(num != null && !fromCreateAll && num.Type == NumberController.NUMBER_TYPE.NUMBER)
        {
            int changeNum = FindObjectOfType<GameMaster>().GetSetNum();
            // Random.Range with ints excludes the upper bound, so a repeated value gets 1 or 2
            // added; for example, 4 becomes 5 or 6.
            if(changeNum == num.GetNumber())
            {
                changeNum += Random.Range(1, 3);
            }

            StartCoroutine(ChangeAnim(num, changeNum));
            num.status = NumberController.NUMBER_STATUS.CHANGING;
        }

        base.SetNumber(num, fromCreateAll, move);
    }

    IEnumerator ChangeAnim(NumberController num , int changeNum)
    {
        //ちょっと待つ
        yield return new WaitForSeconds(0.3f);

        num.SetNumber(changeNum);
        num.GetComponent<Animator>().SetTrigger("Change");
        seC.PlayChangeSe();

        yield return new WaitForSeconds(0.4f);
        num.status = NumberController.NUMBER_STATUS.NONE;

    }
}
