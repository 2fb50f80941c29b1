/*
 * Clears plain number panels on the eight squares around a dynamite obstacle when it breaks, then
 * awards points and plays the break animation, a delayed board shake and a sound. Each neighbour
 * is looked up through gm, and a lookup past the board edge may give null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamiteController : ObstacleController {

	// Use this for initialization
	void Awake () {
        seC = FindObjectOfType<SeController>();
	}

    public override void BreakObstacle()
    {
        SquareController[] scs = { gm.GetSquare(this.X + 1, this.Y), gm.GetSquare(this.X - 1, this.Y),
                                      gm.GetSquare(this.X, this.Y + 1), gm.GetSquare(this.X, this.Y - 1),
                                      gm.GetSquare(this.X + 1, this.Y + 1), gm.GetSquare(this.X + 1, this.Y - 1),
                                      gm.GetSquare(this.X - 1, this.Y + 1), gm.GetSquare(this.X - 1, this.Y - 1)};

        foreach (SquareController sc in scs){
            // Only NUMBER-type panels are destroyed; null squares and empty squares are skipped.
            if (sc != null && sc.GetNumber() != null && sc.GetNumber().Type == NumberController.NUMBER_TYPE.NUMBER)
            {
                gm.DestroyNumber(sc.GetNumber(), false);
            }
        }

        gm.GetPoint(this.obstacleBaseNum);
        GetComponent<Animator>().SetTrigger("Break");
        StartCoroutine(Shake());
        seC.PlayDynamiteSe();
    }

    private IEnumerator Shake()
    {
        // The board shakes 0.25 seconds after the "Break" trigger, not at the same moment.
        yield return new WaitForSeconds(0.25f);
        gm.ShakeBoard();
    }

}
