/*
 * Serializable save data for map progress. Each MapStageClear holds one map entry's cleared and
 * current stage numbers and its per-stage star counts. MapStageClearList wraps the list of entries
 * so they serialize as one object. GetStar and SetStar look up stars by stage number, and SetStar
 * creates the list and the entry on first use.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class StageStar
{
    public int stageNo;
    public int starCount;

    public StageStar(int stageNo, int starCount = 0)
    {
        this.stageNo = stageNo;
        this.starCount = starCount;
    }
}

[System.Serializable]
public class MapStageClear {

    public string mapStageId;   //MapからStageに行ったときのIDを保持する（MapIdこれがちゃんと保存されていないとダメ）Mapで生成するプレハブ単位で付与する
    public int clearNo;  //クリアしたステージ番号(次はclearNo + 1)
    public int nowNo;    //進行中ステージ番号
    public List<StageStar> starCounts;

    public MapStageClear(string id, int clearNo, int nowNo)
    {
        this.mapStageId = id;
        this.clearNo = clearNo;
        this.nowNo = nowNo;
    }

    public StageStar GetStar(int stageNo)
    {
        // Returns null when the list is missing or empty, and Find also gives null when stageNo
        // has no entry.
        if (starCounts == null || starCounts.Count == 0)
        {
            return null;
        }
        return starCounts.Find(c => c.stageNo == stageNo);
    }

    public void SetStar(int stageNo, int count)
    {
        if(starCounts == null)
        {
            starCounts = new List<StageStar>();
        }

        StageStar star = starCounts.Find(c => c.stageNo == stageNo);

        if (star == null)
        {
            starCounts.Add(new StageStar(stageNo, count));
        }
        else
        {
            // An existing entry is overwritten even by a lower count; for example, 3 stars
            // followed by SetStar(n, 1) leaves 1.
            star.starCount = count;
        }
    }

}

[System.Serializable]
public class MapStageClearList
{
    public List<MapStageClear> mapStageClear = new List<MapStageClear>();
}
