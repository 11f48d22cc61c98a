using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules the game rests on, run in this process on the game's own classes (the props, the
/// statistics and achievements they feed, the road order). One class: its tests run one at a time.
/// </summary>
public class RulesTests
{
    static RulesTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "race-rules-" + Guid.NewGuid().ToString("N")));
    }

    [Fact]
    public void getRandomNumsGivesEachRoadOnceInRandomOrder()
    {
        UnityEngine.Random.seed = 7;
        int[][] orders = Enumerable.Range(0, 20).Select(i => MathUtil.getRandomNums(0, 5, 5)).ToArray();
        foreach (int[] order in orders)
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order.OrderBy(n => n));
        Assert.True(orders.Select(o => string.Join(",", o)).Distinct().Count() > 1);
    }

    [Fact]
    public void usingAShieldCountsTowardSafetyFirstAndEarnsItOnTheTenthUse()
    {
        GameProp prop = new GameObject("GameProp").AddComponent<GameProp>();
        GameData.statistics[(int)STATISTICS_TYPE.USE_SHIELD] = 0;
        GameData.achivements[(int)ACHIVMENT_TYPE.SafetyFirst] = false;
        GameData.ownedItems = new int[GameData.ITEM_TYPE_COUNT];
        prop.init();
        prop.buyProp(GameProp.Type.Hide, 10);
        for (int i = 1; i <= 9; i++)
            prop.useProp(GameProp.Type.Hide);
        Assert.Equal(" (9/10)", AchievementsSystem.getAchievementProgress(ACHIVMENT_TYPE.SafetyFirst));
        Assert.False(GameData.achivements[(int)ACHIVMENT_TYPE.SafetyFirst]);
        prop.useProp(GameProp.Type.Hide);
        Assert.True(GameData.achivements[(int)ACHIVMENT_TYPE.SafetyFirst]);
        Assert.Equal(0, prop.getPropAmounts(GameProp.Type.Hide));
        // None left: the use is refused and counts nothing.
        prop.useProp(GameProp.Type.Hide);
        Assert.Equal(10, (int)GameData.statistics[(int)STATISTICS_TYPE.USE_SHIELD]);
    }

    [Fact]
    public void aSavedRunWhoseFirstScoreTiedAnotherCarsTenthEntersAfterTheTopOnesOnGameOver()
    {
        GameData.currentCar = 1;
        for (int i = 0; i < GameData.SCENE_SCORE_COUNT; i++)
        {
            GameData.scores[i] = 1000 - i * 100;
            GameData.carsScore[i] = 0;
        }
        // The first game over ties the tenth and does not enter; after the save-me it is replaced.
        Assert.False(GameData.insertScore(100));
        Assert.True(GameData.replaceScore(550, 100));
        Assert.Equal(new[] { 1000, 900, 800, 700, 600, 550, 500, 400, 300, 200 }, GameData.scores);
        Assert.Equal(1, GameData.carsScore[5]);
    }
}
