/*
 * Reward-video button for one square. The add variant shows on an empty square and creates a
 * reserve number there. The change variant shows on an occupied square and replaces its value.
 * Both save and then hide themselves, and they stay non-interactable while a turn runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardChangeButton : MonoBehaviour
{
	public SquareController sc;
	GameMaster gm;
	MovieRewardController mrc;

	Button btn;
	Image img;

	public bool addButton;
	NumberController number;
	// Start is called before the first frame update
	void Start()
	{
		gm = FindObjectOfType<GameMaster>();
		mrc = FindObjectOfType<MovieRewardController>();
		btn = GetComponent<Button>();
		img = GetComponent<Image>();
		CheckDisp();
	}

	// Update is called once per frame
	void Update()
	{
		// Visibility is recomputed only when the square's tile reference changes from the cached
		// one.
		if (sc.GetNumber() != number)
		{
			CheckDisp();
			number = sc.GetNumber();
		}
		if (gm.turnStatus != GameMaster.TURN_STATUS.NONE)
		{
			if (btn.interactable)
			{
				btn.interactable = false;
			}
		}
		else
		{
			if (!btn.interactable)
			{
				btn.interactable = true;
			}
		}
	}

	private void CheckDisp()
	{
		if (sc.GetNumber())
		{
			if (addButton)
			{
				if (btn.enabled)
				{
					Enabled(false);
				}
			}
			else
			{
				if (!btn.enabled)
				{
					Enabled(true);
				}
			}

		}
		else
		{
			if (!addButton)
			{
				if (btn.enabled)
				{
					Enabled(false);
				}
			}
			else
			{
				if (!btn.enabled)
				{
					Enabled(true);
				}
			}

		}
	}

	public void PlayMovie()
	{
		if (addButton)
		{
			mrc.rewardExecute = AddNumber;
		}
		else
		{
			mrc.rewardExecute = ChangeNumber;
		}
		mrc.PlayMovie();
	}

	void ChangeNumber()
	{
		int setNum = FindObjectOfType<GameMaster>().GetSetNum();
		// Random.Range with ints excludes its maximum, so a repeated value rises by 1 or 2 and the
		// number always changes.
		if(setNum == sc.GetNumber().GetNumber())
		{
			setNum += Random.Range(1, 3);
		}
		sc.GetNumber().SetNumber(setNum);
		sc.GetNumber().GetComponent<Animator>().SetTrigger("Change");
		gm.SaveData(true);
		Enabled(false);
	}

	void AddNumber()
	{
		gm.CreateReserveNumber(sc);
		gm.SaveData(true);
		Enabled(false);
	}

	/// <summary>
	/// A disabled button turns gray, with alpha 0 unless disp is true, which hides it.
	/// </summary>
	void Enabled(bool b,bool disp=false)
	{
		btn.enabled = b;
		if (b)
		{
			img.color = Color.white;
		}
		else
		{
			Color color = Color.gray;
			if (!disp)
			{
				color.a = 0;
			}
			img.color = color;
		}
	}
}
