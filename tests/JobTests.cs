using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>One short test a job, played through the example as a player would.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void FirstLaunchPlaysTheTutorialStageToItsClear()
    {
        Start("init");
        Do("wait 3", "tap");
        Assert.Equal("stageMain", Engine.ActiveScene);
        Assert.True(Find<StageGameMaster>().tutorialPanel.activeSelf);
        Assert.False(Gm.isPlaying);
        Do("wait 2", "tap");
        Assert.True(Gm.isPlaying);
        PlayTutorialStage();
        Assert.True(Find<StageGameMaster>().clearPanel.activeSelf);
        var record = JsonUtility.FromJson<MapStageClearList>(PlayerPrefs.GetString("MapStageClear")).mapStageClear.Single();
        Assert.Equal(3, record.GetStar(0).starCount);
        // Star coins 5 + 10 + 20 and the clear reward 10.
        Assert.Equal(45, PlayerPrefs.GetInt("CoinCount"));
        Assert.Equal(Gm.GetScore(), 21 + 10 * (15 - Gm.GetTurnCount()));
        Assert.Contains("select_content content_type=Stage 0001 item_id=True", Printed);
        Assert.False(PlayerPrefs.HasKey("Save"));
    }

    [Fact]
    public void LaterLaunchGivesTheFirstDesignAndOpensTheTitle()
    {
        PlayerPrefs.SetInt("Tutorial", 1);
        Start("init");
        Do("wait 0.1");
        Assert.Equal("title", Engine.ActiveScene);
        Assert.Equal(0, PlayerPrefs.GetInt("NumberDesign", -1));
        var iM = Find<ItemMaster>();
        Assert.Equal(1, iM.inventory.GetItemCount(iM.GetItem(0)));
    }

    [Fact]
    public void TitleStartsEndlessOnTheChosenBoardSize()
    {
        Endless(2);
        Assert.Equal("main", Engine.ActiveScene);
        Assert.Equal(7, GameMaster.colCount);
        Assert.Equal(2, PlayerPrefs.GetInt("ColCount"));
        Assert.NotNull(Gm.GetSquare(6, 6));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayCount"));
    }

    [Fact]
    public void TitleButtonsRankingStudioLanguage()
    {
        PlayerPrefs.SetInt("Tutorial", 1);
        Start("title");
        Do("press ranking", "press studio", "press language");
        Assert.Contains("[leaderboard] no scores", Printed);
        Assert.Contains("[analytics] RankignVew", Printed);
        Assert.Contains("[browser] open http://www.studio-apps.example/application/?utm_source=local.puzzle&utm_medium=application", Printed);
        Assert.Contains("[analytics] Jalratec_Page", Printed);
        Assert.Equal("title", Engine.ActiveScene);
    }

    [Fact]
    public void HelpAsksThenOpensTheTutorialScene()
    {
        PlayerPrefs.SetInt("Tutorial", 1);
        Start("title");
        Do("press help");
        var rc = Find<RefreshController>();
        Assert.Equal("Move to the tutorial screen. Is it OK ?", rc.messageText.text);
        Do("press cancel", "wait 1");
        Assert.False(rc.gameObject.activeSelf);
        Assert.Equal("Are you sure?", rc.messageText.text);
        Assert.Equal("title", Engine.ActiveScene);
        Do("press help", "press ok", "wait 0.5");
        Assert.Equal("tutorial", Engine.ActiveScene);
        Do("press home", "wait 0.5");
        Assert.Equal("title", Engine.ActiveScene);
    }

    [Fact]
    public void MapShowsReleasedNodesStarsAndOpensAStage()
    {
        Stage(3, 2);
        Assert.Equal("stageMain", Engine.ActiveScene);
        Assert.Equal(2, MapStageController.selectedStageNo);
        Assert.Equal("Level 2", Find<StageGameMaster>().goalText.text);
        Start("map");
        Do("wait 0.1");
        var nodes = Object.FindObjectsOfType<StageNode>();
        Assert.Equal(new[] { true, true, true, true, false, false, false }, nodes.Select(n => n.isReleased));
        Assert.Equal(2, nodes[2].starImg.Count(i => i.sprite == nodes[2].getStarSp));
        var stars = Find<DispStarController>();
        Assert.Equal("12", stars.totalStar.text);
        Assert.Equal("2", stars.getStar.text);
    }

    [Fact]
    public void EndlessErasesALineScoresAndShowsTheNextTarget()
    {
        Endless();
        string next = Gm.normaTexts[1].text;
        Place(0, 0, 3, 0.2f);
        Place(1, 0, 3);
        Assert.Equal(6, Gm.GetScore());
        Assert.Equal("6", Gm.scoreText.text);
        Assert.Equal(0, Num(0, 0) + Num(1, 0));
        Assert.Equal(next, Gm.normaTexts[0].text);
        Assert.Equal(int.Parse(next), Gm.GetNorma());
    }

    [Fact]
    public void EndlessGameOverRecordsScoreCoinsAnalyticsAndLeaderboard()
    {
        PlayerPrefs.SetInt("Tutorial", 1);
        Start("init");
        Do("wait 0.1", "choose boardSize 0", "press start", "wait 1.5");
        // A cross: 19 points and a coin.
        Place(1, 0, 4, 0.6f);
        Place(0, 1, 4, 0.6f);
        Place(0, 0, 2, 3f);
        for (int i = 0; i < 16; i++) Place(i % 4, i / 4, 50, 0.6f);
        Assert.True(Gm.isFinished);
        Assert.True(Gm.finishPanel.activeSelf);
        Assert.Equal(19, PlayerPrefs.GetInt("HighScore0_4"));
        Assert.Equal("19", Gm.resultBestText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("CoinCount"));
        Assert.False(PlayerPrefs.HasKey("Save"));
        Assert.Contains("[analytics] post_score character=0 level=1 score=19", Printed);
        Assert.Contains("[analytics] HighScore", Printed);
        Assert.Contains("[leaderboard] report 19 to ''", Printed);
    }

    [Fact]
    public void ResumeAfterARestartRestoresTheBoard()
    {
        Endless();
        Place(2, 3, 50);
        int[] reserve = Gm.reserveSquare.Select(s => s.GetNumber() ? s.GetNumber().GetNumber() : 0).ToArray();
        Start("init");
        Do("wait 0.1");
        Assert.Equal("main", Engine.ActiveScene);
        Assert.Equal(50, Num(2, 3));
        Assert.Equal(reserve, Gm.reserveSquare.Select(s => s.GetNumber() ? s.GetNumber().GetNumber() : 0));
    }

    [Fact]
    public void UndoChangeAndAddAfterTheRewardedVideo()
    {
        Endless();
        Gm.GetCoin(3);
        Place(0, 0, 50);
        Place(1, 1, 51);
        Do("press undo", "wait 0.1");
        Assert.Equal("3", Gm.coinText.text);
        Assert.Equal(50, Num(0, 0));
        Assert.Equal(0, Num(1, 1));
        Assert.Single(Saves.saves);
        int before = Gm.reserveSquare[1].GetNumber().GetNumber();
        Do("press change1");
        Assert.NotEqual(before, Gm.reserveSquare[1].GetNumber().GetNumber());
        Assert.False(Gm.reserveSquare[0].GetNumber());
        Do("press add0");
        Assert.True(Gm.reserveSquare[0].GetNumber());
        Assert.Equal(3, Printed.Split("[ads] rewarded video shown").Length - 1);
    }

    [Fact]
    public void PauseByButtonOrEscape()
    {
        Endless();
        var pause = Find<PauseController>().pausePanel;
        Do("press pause");
        Assert.True(pause.activeSelf);
        Assert.False(Gm.isPlaying);
        Do("key escape", "wait 0.4");
        Assert.False(pause.activeSelf);
        Assert.True(Gm.isPlaying);
        Do("key escape");
        Assert.True(pause.activeSelf);
    }

    [Fact]
    public void HomeFromAGameAsksThenDropsTheSave()
    {
        Endless();
        Place(0, 0, 50);
        Do("press home", "press cancel", "wait 0.5");
        Assert.Equal("main", Engine.ActiveScene);
        Assert.True(PlayerPrefs.HasKey("Save"));
        Do("press home", "press ok", "wait 0.5");
        Assert.Equal("title", Engine.ActiveScene);
        Assert.False(PlayerPrefs.HasKey("Save"));
        Assert.Contains("[ads] interstitial shown", Printed);
        Assert.True(PlayerPrefs.GetFloat("PlayTime") > 0);
    }

    [Fact]
    public void LevelUpBringsAStoneWithItsTutorialOnce()
    {
        Endless();
        Erase(0, 0);
        Erase(1, 0);
        Erase(2, 0);
        Do("wait 1");
        Assert.Equal(2, Gm.GetLevel());
        var stone = Gm.GetNumbers(NumberController.NUMBER_TYPE.OBSTACLE).Single();
        Assert.InRange(stone.GetNumber(), 2, 3);
        Assert.True(Find<GimmickTutorial>().tutorialPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("GimmickTutorialSTONE"));
        Do("press closeTutorial");
        int score = Gm.GetScore(), norma = Gm.GetNorma();
        var next = Gm.GetSquare(stone.X, stone.Y + 1) ?? Gm.GetSquare(stone.X, stone.Y - 1);
        Erase(next.X, next.Y);
        Assert.False(stone);
        Assert.Equal(score + norma + (int)Field(stone, "obstacleBaseNum"), Gm.GetScore());
    }

    [Fact]
    public void SpeedModeResumedLosesAHeartEachTimeout()
    {
        Endless();
        Place(0, 0, 50);
        var group = Saves;
        group.saves.ForEach(s => s.mode = 1);
        PlayerPrefs.SetString("Save", JsonUtility.ToJson(group));
        Start("init");
        Do("wait 1");
        Assert.Equal(1, GameMaster.mode);
        Assert.True(Gm.lifeSpeedControler.gameObject.activeSelf);
        Do("wait 6");
        Assert.Equal(2, (int)Field(Gm, "speedHitPoint"));
        Do("wait 10");
        Assert.True(Gm.isFinished);
        Assert.Contains("post_score character=1", Printed);
    }

    [Fact]
    public void StageShowsConditionsAndEndsAtTheTurnLimit()
    {
        Stage(1);
        var sgm = Find<StageGameMaster>();
        Assert.Equal("15", sgm.turnLimitTxt.text);
        Assert.Equal(3, sgm.deleteCountContent.childCount);
        for (int i = 0; i < 15; i++) Place(i % 5, i / 5, 50, 0.6f);
        Assert.Equal("0", sgm.turnLimitTxt.text);
        Assert.True(sgm.turnLimitEffect.activeSelf);
        Assert.True(sgm.gameOverPanel.activeSelf);
        Assert.False(sgm.clearPanel.activeSelf);
        Assert.Contains("item_id=False", Printed);
        Assert.Contains("[facebook] app event play stage 1", Printed);
    }

    [Fact]
    public void MakeStageWritesTheStageText()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var cwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(dir);
        try
        {
            Start("MakeStage");
            Do("wait 0.1");
            var text = File.ReadAllText(Path.Combine(dir, "StageData.txt"));
            Assert.Equal(200, text.Split("//Stage").Length - 1);
            Assert.StartsWith("//Stage101\nnew NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.DELETE_COUNT, 26,117, new int[] { ", text);
        }
        finally { Directory.SetCurrentDirectory(cwd); }
    }

    [Fact]
    public void ItemDetailLineAndInventoryCallsWork()
    {
        PlayerPrefs.SetInt("Tutorial", 1);
        Start("init");
        Do("wait 0.1");
        var panel = new GameObject("itemDetailPanel");
        var detail = new GameObject("detail");
        detail.transform.SetParent(panel.transform);
        var idc = detail.AddComponent<ItemDetailController>();
        idc.nameText = detail.AddComponent<UnityEngine.UI.Text>();
        idc.contents = idc.inventoryCount = idc.inventoryCountTitle = new GameObject("t").AddComponent<UnityEngine.UI.Text>();
        idc.image = detail.AddComponent<UnityEngine.UI.Image>();
        idc.SetItemDetail(Find<ItemMaster>().GetItem(0));
        Assert.Equal("DEFAULT", idc.nameText.text);
        Assert.Equal("1", idc.inventoryCount.text);
        idc.Close();
        Assert.False(panel.activeSelf);

        var line = new GameObject("line");
        line.AddComponent<LineRenderer>();
        var lc = line.AddComponent<LineController>();
        lc.startPoint = new GameObject("start");
        lc.endPoint = new GameObject("end");
        lc.SetLine(new Vector2(0, 0), new Vector2(2, 0));
        Do("wait 0.15");
        Assert.InRange(lc.endPoint.transform.position.x, 0.9f, 1.1f);
        Assert.Equal(270, lc.endPoint.transform.localRotation.eulerAngles.z);
        Do("wait 0.3");
        Assert.Equal(2, lc.endPoint.transform.position.x);
    }
}
