/*
 * A tile variant for obstacles. The first value set is kept as the base for scoring. Damage lowers
 * the value until zero makes GameMaster remove the tile, and 99 marks it unbreakable with its own
 * sprite and blank text.
 */
using UnityEngine;
using TMPro;

public class ObstacleController : NumberController
{
	protected int obstacleBaseNum; // 障害物の最初の数値
	protected SeController seC;
	public Sprite notBreakSp;
	void Awake()
	{
		seC = FindObjectOfType<SeController>();
	}
	public override void SetNumber(int num)
	{
		// number is still 0 on the first call, so only the initial value becomes the base.
		if(number == 0)
		{
			obstacleBaseNum = num;
		}

		base.SetNumber(num);
		if (num >= 99)
		{
			sr.sprite = notBreakSp;
			numberText.text = System.String.Empty;
		}
	}
	public virtual void BreakObstacle()
	{
		gm.GetPoint(obstacleBaseNum);
		GetComponent<Animator>()
			.SetTrigger("Break");
		seC.PlayBreakobstSe();
	}
	public void Damage(int damage)
	{
		if(number == 99)
		{
			return;
		}
		SetNumber(number - damage);
		if (number <= 0)
		{
			gm.DestroyNumber(this);
		}
	}
}
