/*
 * Shows the star totals for the "Normal" map. Start reads the stage clear list that is stored as
 * JSON in PlayerPrefs and finds the entry whose id is "Normal". It then writes an available-star
 * figure and the sum of the stored star counts into two Text fields. With no saved record, or no
 * such entry, it shows 3 and 0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ノーマルモード塔のスターを反映させる
/// </summary>
public class DispStarController : MonoBehaviour
{
    /// <summary>総スター数</summary>
    public Text totalStar;

    /// <summary>獲得済のスター数</summary>
    public Text getStar;

    private void Start()
    {
        MapStageClear mapStageClear = GetClearNo();
        if(mapStageClear == null)
        {
            totalStar.text = "3";
            getStar.text = "0";
            return;
        }
        // The total grows with the recorded clear number, e.g. clearNo 4 gives (4 + 2) * 3 = 18.
        totalStar.text = ((mapStageClear.clearNo + 2) * 3).ToString();
        int getStarCount = 0;
        // Adds up every recorded StageStar, so an empty list yields 0.
        foreach (StageStar starCount in mapStageClear.starCounts)
        {
            getStarCount += starCount.starCount;
        }
        getStar.text = getStarCount.ToString();
    }

    private MapStageClear GetClearNo()
    {
        MapStageClearList mapStageClearList = LoadStageClearList();
        if (mapStageClearList != null)
        {
            return mapStageClearList.mapStageClear.Find(
                c => c.mapStageId == "Normal");
        }
        return null;
    }

    /// <summary>
    /// ステージ記録を読み込み
    /// </summary>
    /// <returns></returns>
    private MapStageClearList LoadStageClearList()
    {
        MapStageClearList mapStageClearList = null;
        string serializeString = PlayerPrefs.GetString(
            Const.prefMapStageClear, System.String.Empty);
        // An absent key returns the empty default, which means nothing has been saved yet; null is
        // then returned and Start falls back to its fixed texts.
        if (serializeString != System.String.Empty)
        {
            mapStageClearList = JsonUtility.FromJson
                <MapStageClearList>(serializeString);
        }
        return mapStageClearList;
    }
}
