using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void ColumnsEraseAndACrossCountsOnceWithItsBonus()
    {
        Endless();
        Place(1, 0, 4, 0.6f);
        Place(0, 1, 4, 0.6f);
        // A lone 4 matches no line, so both panels stay and sum to 8.
        Assert.Equal(8, Num(1, 0) + Num(0, 1));
        // A 2 at (0,0) completes 2+4 across and 2+4 down at once. This one erase gives two lines
        // and one cross.
        Place(0, 0, 2, 3f);
        Assert.Equal(0, Num(0, 0) + Num(1, 0) + Num(0, 1));
        // Two lines of 6, and the cross bonus 7; a single wave is no combo.
        Assert.Equal(19, Gm.GetScore());
        Assert.Equal("1X", Gm.crossCountText.text);
        Assert.Equal("1", Gm.coinText.text);
    }

    [Fact]
    public void ASecondWaveIsAComboWithItsBonus()
    {
        Endless();
        // The panel at (4,4) must not match the opening norma. It should match only the norma that
        // follows the first erase, so it goes in a second wave.
        int next = Gm.GetNorma() == 6 ? int.Parse(Gm.normaTexts[1].text) : 0;
        Assert.NotEqual(6, next);
        Place(4, 4, next, 0.6f);
        Place(0, 0, 3, 0.6f);
        Place(1, 0, 3, 3.5f);
        Assert.Equal(0, Num(4, 4));
        Assert.Equal(6 + next + 20, Gm.GetScore());
        Assert.Equal("2X", Gm.comboCountText.text);
        Assert.Equal("2", Gm.coinText.text);
    }

    [Fact]
    public void SaveHistoryKeepsTwoAndUndoGoesBackOne()
    {
        Endless();
        Place(0, 0, 50);
        Place(1, 1, 51);
        Place(2, 2, 52);
        // Three placements still leave only two stored saves.
        Assert.Equal(2, Saves.saves.Count);
        Assert.Equal(2, Gm.GetSaveCount());
        Gm.TurnsBack(1);
        Do("wait 0.1");
        // One turn back removes only the last placement. The other two panels and one save remain.
        Assert.Equal(new[] { 50, 51, 0 }, new[] { Num(0, 0), Num(1, 1), Num(2, 2) });
        Assert.Single(Saves.saves);
    }

    [Fact]
    public void StoneTakesTheErasedPanelsValueAndThe99StoneNone()
    {
        Stage(6);
        int norma = Gm.GetNorma();
        Place(0, 2, norma - 2, 0.6f);
        Place(1, 2, 2);
        Assert.Equal(1, Num(2, 2));
        Assert.False(Find<StageGameMaster>().clearPanel.activeSelf);
        Stage(7);
        Erase(1, 2);
        Assert.Equal(0, Num(1, 2));
        Assert.Equal(99, Num(2, 2));
    }

    [Fact]
    public void RandomChangeNeverKeepsTheSameValue()
    {
        Stage(2);
        // The seed whose first pick equals the panel: the change must still differ.
        int seed = Enumerable.Range(0, 100).First(s => new System.Random(s).Next(1, 4) == 2);
        Random.InitState(seed);
        Place(2, 2, 2);
        // The range 3..4 leaves out the panel's own value of 2.
        Assert.InRange(Num(2, 2), 3, 4);
        Assert.Equal(1, PlayerPrefs.GetInt("GimmickTutorialRANDOM_CHANGE"));
        // The tutorial flag is already set, so a second visit shows no tutorial.
        Stage(2);
        Assert.False(Find<GimmickTutorial>().tutorialPanel.activeSelf);
    }

    [Fact]
    public void MoveStepsOnAndStopsAtAPanel()
    {
        Stage(3);
        Place(2, 4, 50);
        Assert.Equal(new[] { 0, 50 }, new[] { Num(2, 4), Num(1, 4) });
        Place(0, 3, 51);
        Place(0, 2, 52);
        Assert.Equal(new[] { 52, 51 }, new[] { Num(0, 2), Num(0, 3) });
    }

    [Fact]
    public void FallStopsAtTheFloorOrAPanel()
    {
        Stage(4);
        Place(1, 4, 50);
        Place(1, 4, 51);
        Assert.Equal(new[] { 50, 51, 0 }, new[] { Num(1, 0), Num(1, 1), Num(1, 4) });
    }

    [Fact]
    public void ExchangeSwapsOnlyPlainPanels()
    {
        Stage(5);
        Place(1, 2, 50);
        Assert.Equal(new[] { 1, 50 }, new[] { Num(1, 2), Num(2, 2) });
        Place(3, 4, 51);
        Assert.Equal(new[] { 51, 9 }, new[] { Num(3, 4), Num(4, 4) });
    }

    [Fact]
    public void DynamiteClearsOnlyPlainNeighbours()
    {
        Stage(6);
        int norma = Gm.GetNorma();
        Erase(3, 4);
        Do("wait 1");
        Assert.Equal(0, Num(4, 4));
        Assert.Equal(0, Num(3, 3));
        Assert.Equal(5, Num(4, 3));
        Assert.Equal(norma + 3, Gm.GetScore());
    }

    [Fact]
    public void JudgeClearsEachType()
    {
        Stage(3);
        Erase(1, 1);
        Erase(3, 3);
        Erase(1, 3);
        Assert.True(Find<StageGameMaster>().clearPanel.activeSelf);

        Stage(4);
        Place(0, 0, 2, 0.6f);
        Place(0, 1, 4);
        Assert.True(Find<StageGameMaster>().clearPanel.activeSelf);

        Stage(5);
        Place(0, 1, 3);
        Assert.Equal("1", Find<StageGameMaster>().targetCountText.text);
        Assert.False(Find<StageGameMaster>().clearPanel.activeSelf);
        Place(4, 1, Gm.GetNorma() - 3);
        Assert.True(Find<StageGameMaster>().clearPanel.activeSelf);

        Stage(6);
        Erase(2, 1);
        Assert.Equal(0, Num(2, 2));
        Assert.True(Find<StageGameMaster>().clearPanel.activeSelf);
    }

    [Fact]
    public void StarsPayCoinsOnceAndSavedStarsAreNotPaidAgain()
    {
        Stage(7);
        var sgm = Find<StageGameMaster>();
        // 30 points earn the first star and 5 coins. 5 more earn nothing, and 25 more (60 in all)
        // earn a second star worth 10.
        sgm.GetPoint(30);
        Assert.Equal("5", sgm.coinText.text);
        sgm.GetPoint(5);
        Assert.Equal("5", sgm.coinText.text);
        sgm.GetPoint(25);
        Assert.Equal("15", sgm.coinText.text);
        Assert.Equal(2, sgm.starSrs.Count(i => i.sprite == sgm.starSprite));

        // This stage already has two saved stars, so reaching 60 pays nothing. Reaching 90 pays 20
        // for the new star only.
        Stage(7, 2);
        sgm = Find<StageGameMaster>();
        sgm.GetPoint(60);
        Assert.Equal("0", sgm.coinText.text);
        sgm.GetPoint(30);
        Assert.Equal("20", sgm.coinText.text);
    }

    [Fact]
    public void AReplayRaisesTheSavedStarsWithoutTheClearReward()
    {
        Stage(1, 1);
        PlayTutorialStage();
        var record = JsonUtility.FromJson<MapStageClearList>(PlayerPrefs.GetString("MapStageClear")).mapStageClear.Single();
        Assert.Equal(3, record.GetStar(0).starCount);
        // A replay leaves the clear count at 0, and the coins stay at 30.
        Assert.Equal(0, record.clearNo);
        Assert.Equal(30, PlayerPrefs.GetInt("CoinCount"));
    }

    [Fact]
    public void AStageResumesWhereItWasLeft()
    {
        Stage(3);
        Place(1, 1, 50);
        Start("init");
        Do("wait 0.1");
        Assert.Equal("stageMain", Engine.ActiveScene);
        Assert.Equal(2, MapStageController.selectedStageNo);
        Assert.Equal(50, Num(1, 1));
        // One placement has used one turn, and the resumed stage shows that.
        Assert.Equal("29", Find<StageGameMaster>().turnLimitTxt.text);
    }

    [Fact]
    public void InventoryKeepsCountsAndRefusesToGoBelowZero()
    {
        var item = new Item(3, Item.ITEM_TYPE.USE_ITEM, Item.ITEM_EFFECT.TURN_BACK, "a", "a", "", "", 10);
        var inventory = new InventoryController(new List<Item> { item });
        inventory.IncreaseItem(item, 2);
        inventory.TakeFromWarehouse(3, 1);
        // 2 added and 1 taken from the warehouse gives 3, so taking 4 is refused.
        Assert.False(inventory.DecreaseItem(item, 4));
        Assert.True(inventory.CheckUseItem(item, 3));
        Assert.True(inventory.DecreaseItem(item, 3));
        Assert.False(inventory.CheckUseItem(item, 1));
        // A new controller over the same item reads the stored count of 0.
        var reloaded = new InventoryController(new List<Item> { item });
        Assert.Equal(0, reloaded.GetItemCount(item));
        // An item at zero drops out of the typed list, yet the full list still holds it.
        Assert.Empty(reloaded.GetList(Item.ITEM_TYPE.USE_ITEM));
        Assert.Single(reloaded.GetList());
    }

    [Fact]
    public void SetStarReplacesTheStagesEntry()
    {
        var clear = new MapStageClear("Normal", 0, 0);
        Assert.Null(clear.GetStar(1));
        clear.SetStar(1, 2);
        clear.SetStar(1, 1);
        Assert.Equal(1, clear.starCounts.Single().starCount);
    }

    [Fact]
    public void ProbabilityPicksByWeight()
    {
        Random.InitState(7);
        var weights = new Dictionary<string, int> { { "a", 1 }, { "b", 3 }, { "none", 0 } };
        var picks = Enumerable.Range(0, 4000).Select(_ => ProbabilityCalclator.DetermineFromDict(weights)).ToList();
        // Weight 1 out of a total of 4 gives about 0.25. Weight 0 is never picked.
        Assert.InRange(picks.Count(p => p == "a") / 4000f, 0.22f, 0.28f);
        Assert.DoesNotContain("none", picks);
        Assert.InRange(Enumerable.Range(0, 4000).Count(_ => ProbabilityCalclator.DetectFromPercent(12.5f)) / 4000f, 0.11f, 0.14f);
        // 50 out of 100 leaves half the draws to no key, which returns null.
        var missing = Enumerable.Range(0, 4000).Select(_ => ProbabilityCalclator.DetermineFromDictIncludeMissing(new Dictionary<string, float> { { "a", 50 } }, 100)).ToList();
        Assert.Contains(null, missing);
        Assert.Contains("a", missing);
    }
}
