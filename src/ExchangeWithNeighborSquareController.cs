/*
 * A square that swaps its number with a number on another square. ExchangeNumber only records the
 * incoming number in toNc. The swap itself runs in a later Update once that number's status is
 * NONE: both numbers are marked MOVING, the turn switches to number movement, and each number is
 * placed on the other's square.
 */
using UnityEngine;

public class ExchangeWithNeighborSquareController : SquareController {

    StageGameMaster gm;
    NumberController toNc;
    SeController seC;
    

    // Use this for initialization
    void Awake()
    {
        gm = FindObjectOfType<StageGameMaster>();
        seC = FindObjectOfType<SeController>();

    }

    // Update is called once per frame
    void Update()
    {
        // Any status other than NONE puts the swap off to a later frame.
        if (toNc != null && toNc.status == NumberController.NUMBER_STATUS.NONE)
        {
            ExchangeExecute();
        }

        // A number that is MOVING but not headed to a square is settled back to NONE here.
        if (number != null && number.status == NumberController.NUMBER_STATUS.MOVING && number.movingToSc == false)
        {
            number.status = NumberController.NUMBER_STATUS.NONE;
        }


    }

    //この1Sqに別のSqが交換を行う process Sqが自分のもの
    public bool ExchangeNumber(NumberController nc)
    {
        // Returns false unless this square holds a number and both numbers are plain NUMBER type.
        if (number == null || number.Type != NumberController.NUMBER_TYPE.NUMBER || nc.Type != NumberController.NUMBER_TYPE.NUMBER) return false;

        if (nc.status == NumberController.NUMBER_STATUS.MOVING)
        {
            nc.status = NumberController.NUMBER_STATUS.NONE;

        }

        this.toNc = nc;
        return true;
    }

    private void ExchangeExecute()
    {
        seC.PlayExchangeSe();

        toNc.movingToSc = true;
        toNc.status = NumberController.NUMBER_STATUS.MOVING;
        number.movingToSc = true;
        number.status = NumberController.NUMBER_STATUS.MOVING;

        if(gm.turnStatus != GameMaster.TURN_STATUS.MOVEING_NUMBER)
        {
            gm.turnStatus = GameMaster.TURN_STATUS.MOVEING_NUMBER;
        }




        // toNc.GetSquare() is read before the second call gives toNc to this square, so this
        // square's number goes to the partner square first.
        toNc.GetSquare().SetNumber(this.number, false, false);
        this.SetNumber(toNc, false, true);

        // Clearing toNc stops Update from running the swap again on the next frame.
        toNc = null;
    }
}
