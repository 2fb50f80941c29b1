/*
 * A square that pushes its number one step in a fixed direction each time a number lands on it.
 * SetDirect stores the direction and turns the arrow image. SetNumber marks numbers placed outside
 * board creation as MOVING. Update then asks GetDistination for the neighbouring square in that
 * direction, checks it with CheckPath, and hands the number over with Move. With no valid target
 * the number settles to NONE on this square.
 */
using UnityEngine;

public class MoveSquareController : SquareController {
    /// <summary>
    /// The SetDirect input values map in this order: 0 UP, 1 DOWN, 2 LEFT, 3 RIGHT.
    /// </summary>
    public enum DIRECT{
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    StageGameMaster gm;
    SquareController dist;
    public Transform moveImage;
    bool notMove;
    SeController seC;    

    DIRECT direct;

	// Use this for initialization
	void Awake () {
        gm = FindObjectOfType<StageGameMaster>();
        seC = FindObjectOfType<SeController>();
    }
	
	// Update is called once per frame
	void Update () {

        //移動中のnumberがいれば 移動先取得
        if(number != null && number.status == NumberController.NUMBER_STATUS.MOVING && !number.movingToSc)
        {
            dist = GetDistination(); //これが，AをBに代入している
            if (!number.CheckPath(dist))
            {//その先に何もない or 前のマスがこのNumberを呼んでいる
                dist = null;
            }
            if (dist != null)
            {
                
                // Setting movingToSc first keeps this block from handling the same number twice.
                number.movingToSc = true; //これで，移動しなくする
                Move(dist, number);
                seC.PlayMoveSe();
                
            }else
            {
                number.status = NumberController.NUMBER_STATUS.NONE; //今いるマスにずっと留まる Next turnしてる
            }
        }
    }



    public void SetDirect(int dir)
    {

        // Values outside 0 to 3 leave direct at its current value, UP by default, and do not
        // rotate the arrow.
        switch (dir)
        {
            case 0:
                // Rotate turns the image relative to its current angle, so calling SetDirect twice
                // on one square adds the two turns together.
                direct = DIRECT.UP;                
                break;
            case 1:
                direct = DIRECT.DOWN;
                moveImage.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
                break;
            case 2:
                direct = DIRECT.LEFT;
                moveImage.Rotate(new Vector3(0.0f, 0.0f, 90.0f));
                break;
            case 3:
                direct = DIRECT.RIGHT;
                moveImage.Rotate(new Vector3(0.0f, 0.0f, -90.0f));
                break;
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
        switch (direct)
        {
            case DIRECT.UP:
                res = gm.GetSquare(this.X, this.Y + 1);
                break;
            case DIRECT.DOWN:                                
                res = gm.GetSquare(this.X, this.Y - 1);
                break;
            case DIRECT.RIGHT:
                res = gm.GetSquare(this.X + 1, this.Y);
                break;
            case DIRECT.LEFT:
                res = gm.GetSquare(this.X - 1, this.Y);
                break;
            default:
                break;
        }
        // Only an empty neighbour counts as a target; an occupied neighbour or an off-board null
        // gives null. For example, RIGHT at X=3 checks square (4, Y).
        if(res != null && res.GetNumber() != null)
        {
            return null;
        }

        return res;
        
    }

    //移動実行
    private void Move(SquareController distination, NumberController num)
    {
        // The destination's SetNumber marks the number MOVING again, so a moving destination
        // square can pass it on in its own Update.
        num.status = NumberController.NUMBER_STATUS.MOVING;
        SetNumber(null, false, true);
        distination.SetNumber(num, false, false);
        if(gm.turnStatus != GameMaster.TURN_STATUS.MOVEING_NUMBER)
        {
            gm.turnStatus = GameMaster.TURN_STATUS.MOVEING_NUMBER;
        }

        num.SetMovePath(distination);

    }

}
