/*
 * A square whose number falls straight down to the lowest empty square below it. SetNumber marks
 * any number placed outside initial board creation as MOVING. Update then finds the target with
 * GetDistination and checks it with CheckPath. Move hands the number to that square; with no
 * target the number settles to NONE. gm is also looked up in SetNumber in case that call comes
 * while gm is still null.
 */
using UnityEngine;

//下に落ちていくギミックを担うマスクラス
public class FallSquareController : SquareController
{
    StageGameMaster gm;
    SquareController dist;
    public Transform moveImage;
    bool notMove;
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
        //移動中のnumberがいれば 移動先取得
        if (number != null && number.status == NumberController.NUMBER_STATUS.MOVING && !number.movingToSc)
        {
            dist = GetDistination(); //これが，AをBに代入している
            // A failed CheckPath also cancels the fall, so the number stays on this square.
            if (!number.CheckPath(dist))
            {//その先に何もない or 前のマスがこのNumberを呼んでいる
                dist = null;
            }
            if (dist != null)
            {

                // Setting movingToSc first keeps this block from firing again for the same number.
                number.movingToSc = true; //これで，移動しなくする
                Move(dist, number);
                seC.PlayFallSe();

            }
            else
            {
                number.status = NumberController.NUMBER_STATUS.NONE; //今いるマスにずっと留まる Next turnしてる
            }
        }
    }

    public override void SetNumber(NumberController num, bool fromCreateAll = false, bool changePos = true)
    {
        if (gm == null)
        {
            gm = FindObjectOfType<StageGameMaster>();
        }

        base.SetNumber(num, fromCreateAll, changePos);

        if (num != null && !fromCreateAll)
        {
            number.status = NumberController.NUMBER_STATUS.MOVING;

            if (gm.turnStatus != GameMaster.TURN_STATUS.MOVEING_NUMBER)
            {
                gm.turnStatus = GameMaster.TURN_STATUS.MOVEING_NUMBER;
            }
        }

    }

    //移動先取得
    public SquareController GetDistination()
    {
        SquareController res = null;
        // Scans down from the row just below and stops at the first occupied square. For example,
        // at Y=5 with the only number at Y=1, res ends at Y=2. If the square directly below is
        // occupied, res stays null.
        for (int y = this.Y - 1; y >= 0; y--)
        {
            if (gm.GetSquare(this.X, y).GetNumber() != null)
            {
                break;
            }
            else
            {

                res = gm.GetSquare(this.X, y);
            }
        }
        return res;

    }

    //移動実行
    private void Move(SquareController distination, NumberController num)
    {
        num.status = NumberController.NUMBER_STATUS.MOVING;
        // The number leaves this square before the destination's SetNumber takes it; that call
        // marks it MOVING again.
        SetNumber(null, false, true);
        distination.SetNumber(num, false, false);
        if (gm.turnStatus != GameMaster.TURN_STATUS.MOVEING_NUMBER)
        {
            gm.turnStatus = GameMaster.TURN_STATUS.MOVEING_NUMBER;
        }

        num.SetMovePath(distination);

    }



}
