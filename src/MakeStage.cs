/*
 * Generates definitions for stages 101 to 300 when the component starts and appends each as C#
 * source text to StageData.txt under Application.dataPath. For each index, Difficulty sets the
 * square counts, clear target, turn limit and star thresholds. Make then places the squares on a
 * 5×5 grid through GetXY, tests them against squares already placed, and writes one constructor
 * line per square. A stage where any placement runs out of its 100 tries is thrown away and
 * generated again with fresh random draws.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MakeStage : MonoBehaviour
{
	/// <summary>
	/// Number of squares of each type for the stage being built; Difficulty resets and fills them,
	/// and Make places that many of each.
	/// </summary>
	private int ChangeCount;

	private int MoveCount;

	private int StoneCount;

	private int FreeStoneCount;

	private int FallCount;

	private int ExchangeCount;

	private int DynamiteCount;

	/// <summary>
	/// DELETE_COUNT target written for the stage; Difficulty sets it to 6 + i / 5, capped at 40.
	/// </summary>
	private int deleteNorma = 6;

	private int turnLimit;

	/// <summary>
	/// Three score thresholds that Difficulty computes and Make writes into the stage's int array.
	/// </summary>
	private int[] starPoints = new int[3];

	/// <summary>
	/// Squares placed so far in the current attempt, used to keep cells free and to check
	/// neighbours.
	/// </summary>
	private List<DefaultSquare> squares = new List<DefaultSquare>();

	private void Start()
	{
		Make();
	}

	private int CalcBonus(int leftCount)
	{
		int bonusPerTurn = 10;
		return leftCount * bonusPerTurn;
	}

	private void Difficulty(int i)
	{
		ChangeCount = 0;
		MoveCount = 0;
		StoneCount = 0;
		FreeStoneCount = 0;
		FallCount = 0;
		ExchangeCount = 0;
		DynamiteCount = 0;
		// i / 5 is integer division: i = 100 gives 26, and from i = 170 the cap of 40 holds.
		deleteNorma = 6 + i / 5;
		if (deleteNorma > 40)
		{
			deleteNorma = 40;
		}
		int stage = i;
		// Digits of the index: i = 123 gives hundreds 1, tens 2 and ones 3; tens comes from the
		// full index, before stage is reduced below.
		int hundreds = stage / 100;
		int ones = stage % 10;
		int tens = (stage - hundreds * 100) / 10;
		turnLimit = deleteNorma * 5;
		// For i = 123: deleteNorma is 30, and 150 turns scaled by 0.877 give 131.55, rounded up to
		// 132; baseTurns is then 106.
		turnLimit = Mathf.CeilToInt(turnLimit * (1f - stage / 1000f));
		int baseTurns = Mathf.CeilToInt(turnLimit * 4f / 5f);
		int pointPerDelete = 10 + deleteNorma / 10;
		// Each threshold is rounded down to a multiple of 10 by integer division; for i = 123,
		// with 13 points per delete, the three come to 430, 580 and 710.
		starPoints[0] = Mathf.FloorToInt(CalcBonus(Mathf.FloorToInt(turnLimit - baseTurns * 1.2f)) + deleteNorma * pointPerDelete) / 10 * 10;
		starPoints[1] = Mathf.FloorToInt(CalcBonus(Mathf.FloorToInt(turnLimit - baseTurns * 1.1f + baseTurns * (stage / 10) * 0.003f)) + deleteNorma * pointPerDelete) / 10 * 10;
		starPoints[2] = Mathf.FloorToInt(CalcBonus(Mathf.FloorToInt(turnLimit - baseTurns + baseTurns * (stage / 10) * 0.005f)) + deleteNorma * pointPerDelete) / 10 * 10;
		// A ones digit of 0 counts as 10, so i = 120 adds 10 - 5 = 5 to MoveCount in the 16 to 20
		// branch.
		if (ones == 0)
		{
			ones = 10;
		}
		if (stage >= 100)
		{
			stage -= hundreds * 100;
		}
		FreeStoneCount = hundreds;
		MoveCount = hundreds;
		// Every index from 100 has hundreds of at least 1, so each stage gets a stone, and the
		// change, fall and exchange counts start out summing to 2.
		if (hundreds >= 1)
		{
			StoneCount = 1;
			int change = Random.Range(0, 2);
			int fall = Random.Range(0, 2);
			ChangeCount = change;
			FallCount = fall;
			ExchangeCount = 2 - change - fall;
		}
		// For i = 123, the reduced stage 23 takes the 21 to 25 branch: FallCount gains tens 2 and
		// MoveCount gains ones 3.
		if (stage <= 3)
		{
			ChangeCount += stage;
		}
		else if (stage <= 6)
		{
			MoveCount += stage - 3;
		}
		else if (stage <= 9)
		{
			FallCount += stage - 6;
		}
		else if (stage <= 12)
		{
			ExchangeCount += stage - 9;
		}
		else if (stage <= 15)
		{
			DynamiteCount += stage - 12;
		}
		else if (stage <= 20)
		{
			ChangeCount += tens;
			MoveCount += ones - 5;
		}
		else if (stage <= 25)
		{
			FallCount += tens;
			MoveCount += ones;
		}
		else if (stage <= 30)
		{
			ExchangeCount += tens;
			MoveCount += ones - 5;
		}
		else if (stage <= 35)
		{
			ChangeCount += ones / 3 + 1;
			StoneCount++;
			MoveCount += ones;
		}
		else if (stage <= 40)
		{
			FallCount += ones / 3 + 1;
			StoneCount++;
			MoveCount += ones - 5;
		}
		else if (stage <= 45)
		{
			ExchangeCount += ones / 3 + 1;
			StoneCount++;
			MoveCount += ones;
		}
		else if (stage <= 50)
		{
			DynamiteCount += ones / 3 + 1;
			StoneCount++;
			MoveCount += ones - 5;
		}
		else if (stage <= 70)
		{
			MoveCount += 5;
			// Random.Range with int bounds excludes the upper one, so change and fall are each 0
			// to 2, and the exchange count makes the three add up to 4 more.
			int change = Random.Range(0, 3);
			int fall = Random.Range(0, 3);
			ChangeCount += change;
			FallCount += fall;
			ExchangeCount += 4 - change - fall;
		}
		else if (stage <= 100)
		{
			MoveCount += 5;
			int change = Random.Range(0, 3);
			int fall = Random.Range(0, 3);
			ChangeCount += change;
			FallCount += fall;
			ExchangeCount += 4 - change - fall;
			StoneCount++;
		}
	}

	private int GetNormalScore(int level)
	{
		return level * 10;
	}

	private void Make()
	{
		string text = string.Empty;
		int X = 0;
		int Y = 0;
		int score = 0;
		bool failed = false;
		// i is the zero-based index; the stage label and the value passed to CheckDirect use i +
		// 1.
		for (int i = 100; i < 300; i++)
		{
			// failed covers the whole attempt: one exhausted placement marks the stage for a
			// retry.
			failed = false;
			Difficulty(i);
			score = GetNormalScore(deleteNorma);
			text = "//Stage" + (i + 1) + "\n";
			text += "new NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.DELETE_COUNT, " + deleteNorma + "," + turnLimit + ", new int[] { " + starPoints[0] + "," + starPoints[1] + "," + starPoints[2] + " },\n";
			text += "    new DefaultSquare[] {\n";
			if (ChangeCount > 0)
			{
				for (int j = 0; j < ChangeCount; j++)
				{
					squares.Add(GetXY(ref X, ref Y, DefaultSquare.SQUARE_TYPE.RANDOM_CHANGE));
					text += "        new DefaultSquare(" + X + ", " + Y + ", DefaultSquare.SQUARE_TYPE.RANDOM_CHANGE),\n";
				}
			}
			if (StoneCount > 0)
			{
				for (int k = 0; k < StoneCount; k++)
				{
					// Hardness ranges from deleteNorma to deleteNorma + 9, as does the dynamite
					// fuse below.
					int hardness = Random.Range(0, 10);
					hardness += deleteNorma;
					squares.Add(GetXY(ref X, ref Y, DefaultSquare.SQUARE_TYPE.STONE));
					text += "        new DefaultSquare(" + X + ", " + Y + ", DefaultSquare.SQUARE_TYPE.STONE," + hardness + "),\n";
				}
			}
			if (FreeStoneCount > 0)
			{
				for (int l = 0; l < FreeStoneCount; l++)
				{
					DefaultSquare stoneSquare;
					int tryCount = 0;
					while (true)
					{
						// Kept as NOT_BREAK_STONE in squares, where CheckDirect refuses it as a
						// neighbour, yet written to the text as STONE with hardness 99.
						stoneSquare = GetXY(ref X, ref Y, DefaultSquare.SQUARE_TYPE.NOT_BREAK_STONE);
						if (CheckAroundStone(X, Y))
						{
							break;
						}
						tryCount++;
						if (tryCount >= 100)
						{
							failed = true;
							break;
						}
					}
					if (!failed)
					{
						squares.Add(stoneSquare);
					}
					int hardness = 99;
					text += "        new DefaultSquare(" + X + ", " + Y + ", DefaultSquare.SQUARE_TYPE.STONE," + hardness + "),\n";
				}
			}
			if (ExchangeCount > 0)
			{
				for (int n = 0; n < ExchangeCount; n++)
				{
					DefaultSquare exchangeSquare;
					int tryCount = 0;
					while (true)
					{
						exchangeSquare = GetXY(ref X, ref Y, DefaultSquare.SQUARE_TYPE.EXCHANGE);
						if (CheckAroundExchange(X, Y))
						{
							break;
						}
						tryCount++;
						if (tryCount >= 100)
						{
							failed = true;
							break;
						}
					}
					if (!failed)
					{
						squares.Add(exchangeSquare);
					}
					Random.Range(0, 4);
					text += "        new DefaultSquare(" + X + ", " + Y + ", DefaultSquare.SQUARE_TYPE.EXCHANGE),\n";
				}
			}
			if (DynamiteCount > 0)
			{
				for (int d = 0; d < DynamiteCount; d++)
				{
					int fuse = Random.Range(0, 10);
					fuse += deleteNorma;
					squares.Add(GetXY(ref X, ref Y, DefaultSquare.SQUARE_TYPE.DYNAMITE));
					text += "        new DefaultSquare(" + X + ", " + Y + ", DefaultSquare.SQUARE_TYPE.DYNAMITE," + fuse + "),\n";
				}
			}
			if (FallCount > 0)
			{
				for (int f = 0; f < FallCount; f++)
				{
					DefaultSquare fallSquare;
					int tryCount = 0;
					while (true)
					{
						fallSquare = GetXY(ref X, ref Y, DefaultSquare.SQUARE_TYPE.FALL);
						// Direction 1 tests the neighbour at Y - 1, refusing an exchange, an
						// unbreakable stone or a move square with direction 0 there.
						if (CheckDirect(X, Y, 1, i + 1))
						{
							break;
						}
						tryCount++;
						if (tryCount >= 100)
						{
							failed = true;
							break;
						}
					}
					if (!failed)
					{
						squares.Add(fallSquare);
					}
					text += "        new DefaultSquare(" + X + ", " + Y + ", DefaultSquare.SQUARE_TYPE.FALL),\n";
				}
			}
			if (MoveCount > 0)
			{
				for (int mv = 0; mv < MoveCount; mv++)
				{
					DefaultSquare moveSquare = GetXY(ref X, ref Y, DefaultSquare.SQUARE_TYPE.MOVE);
					int direct = 0;
					int tryCount = 0;
					while (true)
					{
						direct = Random.Range(0, 4);
						// Edge directions flip to the opposite one on the same axis so the target
						// stays on the grid: X = 4 with direction 3 becomes 2.
						if (direct == 0 && Y == 4)
						{
							direct = 1;
						}
						else if (direct == 1 && Y == 0)
						{
							direct = 0;
						}
						else if (direct == 2 && X == 0)
						{
							direct = 3;
						}
						else if (direct == 3 && X == 4)
						{
							direct = 2;
						}
						if (CheckDirect(X, Y, direct, i + 1))
						{
							break;
						}
						tryCount++;
						if (tryCount >= 100)
						{
							failed = true;
							break;
						}
					}
					if (!failed)
					{
						moveSquare.value = direct;
						squares.Add(moveSquare);
					}
					text += "        new DefaultSquare(" + X + ", " + Y + ", DefaultSquare.SQUARE_TYPE.MOVE," + direct + "),\n";
				}
			}
			text += "}, 1)),\n";
			squares.Clear();
			if (failed)
			{
				// Undoing the loop's increment repeats the same stage, and Difficulty runs again
				// with fresh random counts.
				i--;
			}
			else
			{
				textSave(text);
			}
		}
	}

	/// <summary>
	/// Refuses a cell when a neighbouring move square points into it or a fall square sits at Y +
	/// 1; CheckAroundStone applies the same rules.
	/// </summary>
	private bool CheckAroundExchange(int X, int Y)
	{
		DefaultSquare defaultSquare = squares.Find(c => c.X == X + 1 && c.Y == Y);
		if (defaultSquare != null && defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == 2)
		{
			return false;
		}
		defaultSquare = squares.Find(c => c.X == X - 1 && c.Y == Y);
		if (defaultSquare != null && defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == 3)
		{
			return false;
		}
		defaultSquare = squares.Find(c => c.X == X && c.Y == Y + 1);
		if (defaultSquare != null && ((defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == 1) || defaultSquare.type == DefaultSquare.SQUARE_TYPE.FALL))
		{
			return false;
		}
		defaultSquare = squares.Find(c => c.X == X && c.Y == Y - 1);
		if (defaultSquare != null && defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == 0)
		{
			return false;
		}
		return true;
	}

	private bool CheckAroundStone(int X, int Y)
	{
		DefaultSquare defaultSquare = squares.Find(c => c.X == X + 1 && c.Y == Y);
		if (defaultSquare != null && defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == 2)
		{
			return false;
		}
		defaultSquare = squares.Find(c => c.X == X - 1 && c.Y == Y);
		if (defaultSquare != null && defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == 3)
		{
			return false;
		}
		defaultSquare = squares.Find(c => c.X == X && c.Y == Y + 1);
		if (defaultSquare != null && ((defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == 1) || defaultSquare.type == DefaultSquare.SQUARE_TYPE.FALL))
		{
			return false;
		}
		defaultSquare = squares.Find(c => c.X == X && c.Y == Y - 1);
		if (defaultSquare != null && defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Directions 0 to 3 step Y+1, Y-1, X-1 and X+1; two move squares facing each other are
	/// rejected.
	/// </summary>
	private bool CheckDirect(int X, int Y, int direct, int i)
	{
		int stepX = 0;
		int stepY = 0;
		int oppositeDirect = 0;
		switch (direct)
		{
		case 0:
			stepY = 1;
			oppositeDirect = 1;
			break;
		case 1:
			stepY = -1;
			oppositeDirect = 0;
			break;
		case 2:
			stepX = -1;
			oppositeDirect = 3;
			break;
		case 3:
			stepX = 1;
			oppositeDirect = 2;
			break;
		}
		// Refuses an exchange, an unbreakable stone or a move square facing back, plus a fall
		// square for direction 0; an empty or off-grid neighbour passes.
		DefaultSquare defaultSquare = squares.Find(c => c.X == X + stepX && c.Y == Y + stepY);
		if (defaultSquare != null && ((direct == 0 && defaultSquare.type == DefaultSquare.SQUARE_TYPE.FALL) || defaultSquare.type == DefaultSquare.SQUARE_TYPE.EXCHANGE || (defaultSquare.type == DefaultSquare.SQUARE_TYPE.MOVE && defaultSquare.value == oppositeDirect) || defaultSquare.type == DefaultSquare.SQUARE_TYPE.NOT_BREAK_STONE))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Draws random cells until one holds no placed square, and returns a new square of the given
	/// type there with value 0.
	/// </summary>
	private DefaultSquare GetXY(ref int X, ref int Y, DefaultSquare.SQUARE_TYPE type)
	{
		DefaultSquare result = null;
		int size = 5;
		bool free = false;
		X = Random.Range(0, size);
		Y = Random.Range(0, size);
		while (true)
		{
			free = true;
			foreach (DefaultSquare square in squares)
			{
				if (square.X == X && square.Y == Y)
				{
					free = false;
					break;
				}
				// The FALL row test sits inside the loop over placed squares, so it applies once
				// any square is placed; Make places a stone first in every stage.
				if (type == DefaultSquare.SQUARE_TYPE.FALL && Y <= 1)
				{
					free = false;
					break;
				}
			}
			if (free)
			{
				result = new DefaultSquare(X, Y, type, 0, isTarget: false);
				break;
			}
			X = Random.Range(0, size);
			Y = Random.Range(0, size);
		}
		return result;
	}

	/// <summary>
	/// Opens, appends to and closes the file once per stage; WriteLine adds a newline after the
	/// text's own closing one.
	/// </summary>
	public void textSave(string txt)
	{
		StreamWriter streamWriter = new StreamWriter(Application.dataPath + "/StageData.txt", append: true);
		streamWriter.WriteLine(txt);
		streamWriter.Flush();
		streamWriter.Close();
	}
}
