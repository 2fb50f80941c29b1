/*
 * A board cell that holds at most one tile. SetNumber links both ways through the tile's SetSquare
 * and then reparents it. Update clears a tile's MOVING status once its slide has finished.
 */
using UnityEngine;

public class SquareController : MonoBehaviour
{
    public int X;
    public int Y;

    protected NumberController number;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
		if(number && number.status == NumberController.NUMBER_STATUS.MOVING && !number.movingToSc)
		{
			number.status = NumberController.NUMBER_STATUS.NONE;
		}
    }

	public virtual void SetNumber(NumberController num, bool fromCreateAll = false, bool changePos = true)
	{
		number = num;
		if (num)
		{
			num.SetSquare(this);
			// changePos snaps the tile to the cell centre. Otherwise SetParent keeps its world
			// position, so the slide starts from where it was.
			if (changePos)
			{
				num.transform.SetParent(transform, false);
				num.transform.localPosition = Vector2.zero;
			}
			else
			{
				num.transform.SetParent(transform);
			}
		}
	}

	public NumberController GetNumber()
	{
		return number;
	}
}
