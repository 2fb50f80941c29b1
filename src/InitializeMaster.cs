/*
 * Chooses the first scene at startup. Without the tutorial key, play goes straight to stage 0 of
 * the "Normal" map. Otherwise it grants the first number design once, starts social sign-in, and
 * then resumes the scene of the newest save or opens the title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class InitializeMaster : MonoBehaviour
{
    // Start is called before the first frame update
    void Awake()
    {
		if (!PlayerPrefs.HasKey(Const.prefTutorial))
		{
			SceneManager.LoadScene("stageMain");
			// LoadScene loads the new scene on the next frame, so static fields set right after it
			// are already in place when that scene starts.
			MapStageController.selectedStageNo = 0;
			MapStageController.mapId = "Normal";
			return;
		}

		if (!PlayerPrefs.HasKey(Const.prefNumberDesign))
		{
			var iM = FindObjectOfType<ItemMaster>();
			// Gives the first NUMBER_DESIGN item from ItemMaster's list and stores its id under
			// the pref key, so later launches skip this grant.
			Item item = iM.GetItemList(Item.ITEM_TYPE.NUMBER_DESIGN)[0];
			iM.inventory.IncreaseItem(item, 1);
			PlayerPrefs.SetInt(Const.prefNumberDesign, item.id);
		}

		Social.localUser.Authenticate((success) =>
		{
			Debug.Log("Auth Success: " + success);
		});

		if (PlayerPrefs.HasKey(Const.prefSave))
		{
			Save save = LoadData();
			SceneManager.LoadScene(save.sceneName);
			GameMaster.colCount = save.colCount;
			if (save.sceneName == "stageMain")
			{
				MapStageController.selectedStageNo = save.selectedStageNo;
				MapStageController.mapId = save.selectedMapId;
			}
		}
		else
		{
			SceneManager.LoadScene("title");
		}
	}

	protected Save LoadData()
	{
		return LoadData(0);
	}

	protected Save LoadData(int preCount)
	{
		SaveGroup saveGroup = LoadGroupData();
		// preCount counts back from the newest save and is clamped to the oldest one. With 5 saves
		// and preCount 7, it becomes 4 and saves[0] is returned.
		if(saveGroup != null && saveGroup.saves.Count != 0 && preCount >= saveGroup.saves.Count)
		{
			preCount = saveGroup.saves.Count - 1;
		}
		return saveGroup.saves[saveGroup.saves.Count - 1 - preCount];

	}

    protected virtual SaveGroup LoadGroupData()
	{
		SaveGroup saveGroup = null;
		// An empty stored string means no save exists, and null is returned.
		string jsonString = PlayerPrefs.GetString(Const.prefSave, string.Empty);
		if (jsonString != string.Empty)
		{
			saveGroup = JsonUtility.FromJson<SaveGroup>(jsonString);
		}
		return saveGroup;
	}

	protected void ChangeFPS(int fps)
	{
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = fps;
	}
}
