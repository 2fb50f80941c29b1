using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Map screen: one node per stage of the map, released up to the stage after the last clear.
/// </summary>
public class MapStageController : MonoBehaviour
{
    public static int selectedStageNo;
    public static string mapId = "Normal";
    public static int stageLength;

    public GameObject stageNode;
    public Transform content;
    public Sprite nodeSprite;

    void Start()
    {
        Map map = Array.Find(new MapList().maps, c => c.mapId == mapId);
        stageLength = map.stages.Length;
        MapStageClear record = JsonUtility.FromJson<MapStageClearList>(
            PlayerPrefs.GetString(Const.prefMapStageClear, "{}")).mapStageClear.Find(c => c.mapStageId == mapId);

        for (int i = 0; i < stageLength; i++)
        {
            StageNode node = Instantiate(stageNode).GetComponent<StageNode>();
            node.transform.SetParent(content, false);
            // With no record only the first stage is open.
            node.isReleased = record == null ? i == 0 : i <= record.clearNo + 1;
            node.SetStageNo(i, nodeSprite);
            StageStar star = record == null ? null : record.GetStar(i);
            if (star != null)
            {
                node.SetStar(star.starCount);
            }
        }
    }

    public void LoadGame()
    {
        SceneManager.LoadScene("stageMain");
    }
}
