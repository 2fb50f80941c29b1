/*
 * Serializable snapshots for JsonUtility. Save holds one turn's state, SaveNumber records one
 * tile's grid position, value, type and target flag, and SaveGroup lists saves with the newest
 * last, as LoadData reads them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Save
{
	[SerializeField]
	public string sceneName;
	public int colCount;
	public int mode;
	public int score;
	public int comboCount;
	public bool isHighScore;
	[SerializeField]
	public int[] normas;
	public int deleteCount;
	public int levelUpCountDown;
	public int level;
	public int salvationCountDown;
	public float playTime;
	public int crossCount;
	public int allEraseCount;
	public int turnCount;
	public int coin;
	public int selectedStageNo;
	public string selectedMapId;

	public int hitpoint;

	public List<SaveNumber> numbersInBoard = new List<SaveNumber>();
	[SerializeField]
	public SaveNumber[] numbersInReserveSc = new SaveNumber[3];

}

[System.Serializable]
public class SaveNumber
{
	public int X;
	public int Y;
	public int number;
	public NumberController.NUMBER_TYPE Type;
	public bool isTarget;

	public SaveNumber(int x, int y, int n, NumberController.NUMBER_TYPE t, bool it)
	{
		X = x;
		Y = y;
		number = n;
		Type = t;
		isTarget = it;
	}
}

[System.Serializable]
public class SaveGroup
{
	[SerializeField]
	public List<Save> saves = new List<Save>();
}
