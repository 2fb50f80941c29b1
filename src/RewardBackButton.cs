/*
 * Plays a reward video, then rewinds one turn through GameMaster. The button is hidden unless mode
 * is 0, and it is clickable only while more than one save exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardBackButton : MonoBehaviour
{
    GameMaster gm;
	MovieRewardController mrc;

	Button btn;
	// Start is called before the first frame update
	void Start()
    {
		gm = FindObjectOfType<GameMaster>();
		mrc = FindObjectOfType<MovieRewardController>();
		btn = GetComponent<Button>();
		if(GameMaster.mode != 0)
		{
			gameObject.SetActive(false);
		}
	}

    // Update is called once per frame
    void Update()
    {
		if (gm.GetSaveCount() > 1)
		{
			if (!btn.interactable)
			{
				btn.interactable = true;
			}
		}
		else
		{
			if (btn.interactable)
			{
				btn.interactable = false;
			}
		}
	}

	public void PlayMovie()
	{
		// The callback must be set before playing so that the reward runs TurnBack.
		mrc.rewardExecute = TurnBack;
		mrc.PlayMovie();
	}

	void TurnBack()
	{
		gm.TurnsBack(1);
	}
}
