/*
 * Each test starts its own host process with a fresh data folder and the saved keys it needs,
 * sends commands, and reads back show blocks. startRun seeds the run and goes from the menu into
 * it. driveUntil holds the finger in half-second steps until a given state appears. run cuts a
 * block down to the lines that move, so that two blocks can be compared for a freeze. Tests that
 * check saved data start a second HostSession on the same folder and read what the first one left.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The count-in and the HUD, pause, crash and game over, save-me, the score table, achievements
/// with their hint, data kept.
/// </summary>
public class RunEndTests
{
    [Fact]
    public void aRunCountsInThenPauseFreezesResumeGoesOnRetryStartsAtZeroAndMainMenuLeaves()
    {
        using var s = new HostSession("first_in_game=0");
        // The 0.5 s wait lands inside the count-in: Ready shows at 0.5 s, Go at 1.5 s and Play at
        // 2.5 s after the buy tap.
        s.send("seed 1", "wait 6", "tap btPlay", "wait 2", "tap btPlay_Select_Buy", "wait 0.5");
        Assert.Contains("text: UIReadyGo Ready", s.show());
        s.send("wait 1");
        Assert.Contains("text: UIReadyGo Go", s.show());
        s.send("wait 1");
        string play = s.show();
        Assert.Contains("state: Play\n", play);
        Assert.DoesNotContain("UIReadyGo", play);
        s.send("hold", "wait 1");
        string driving = s.show();
        Assert.True(HostSession.score(driving) > HostSession.score(play));

        s.send("tap btPause");
        string paused = s.show();
        Assert.Contains("state: Pause\n", paused);
        Assert.Contains("button: btPause (disabled)\n", paused);
        s.send("wait 2");
        // Only the moving lines are compared, so two seconds of pause must leave the score, car,
        // road, traffic and coins exactly as they were, whatever the other lines show.
        Assert.Equal(run(paused), run(s.show()));

        // The score must climb again from its paused value once the run goes on.
        s.send("tap btResume", "hold", "wait 0.5");
        string resumed = s.show();
        Assert.Contains("state: Play\n", resumed);
        Assert.DoesNotContain("btResume", resumed);
        Assert.True(HostSession.score(resumed) > HostSession.score(paused));

        // The back key pauses, and resumes from the pause screen.
        s.send("key Escape");
        string backPaused = s.show();
        Assert.Contains("state: Pause\n", backPaused);
        Assert.Contains("button: btResume\n", backPaused);
        s.send("key Escape", "hold", "wait 0.5");
        string backResumed = s.show();
        Assert.Contains("state: Play\n", backResumed);
        Assert.True(HostSession.score(backResumed) > HostSession.score(backPaused));

        // Retry goes back through the count-in (Prepare, Ready) with the score reset to 0 and the
        // pause screen gone.
        s.send("tap btPause", "tap btRetry", "wait 0.5");
        string retried = s.show();
        Assert.Contains("state: Prepare\n", retried);
        Assert.Contains("text: UIReadyGo Ready", retried);
        Assert.Equal(0, HostSession.score(retried));
        Assert.DoesNotContain("btResume", retried);

        // The 0.5 s already waited plus 2 s gives 2.5 s, the end of the count-in traced above, so
        // the pause button can be tapped.
        s.send("wait 2", "tap btPause", "tap btMainMenu", "wait 1");
        string menu = s.show();
        Assert.Contains("state: UI\n", menu);
        Assert.Contains("button: btPlay\n", menu);
        Assert.DoesNotContain("btPause", menu);
        // The car's last speed change is not applied behind the menu: no engine sound there.
        Assert.DoesNotContain("sound: Car_", menu);
    }

    [Fact]
    public void aCrashCostsALifeThenGameOverShowsTheRunSharesBuysALifeAndOpensTheStore()
    {
        // Car 3 is unlocked and selected, with 2500 coins, so the first crash leaves one life and
        // the run can go on to a game over.
        using var s = new HostSession("first_in_game=0", "current_car=3", "car_lock_3=0", "gold_amounts=2500");
        startRun(s);
        Assert.Contains(" lives 1 ", driveUntil(s, "Crash"));
        string recovered = driveUntil(s, "Play");
        Assert.Contains(" lives 1 ", recovered);

        string over = driveUntil(s, "Over");
        // On this first game over the table score matches the HUD and is also the best score,
        // because nothing was saved before it.
        int first = HostSession.number(over, "text: numScore");
        Assert.True(first > HostSession.score(recovered));
        Assert.Equal(HostSession.score(over), first);
        Assert.Equal(first, HostSession.number(over, "text: numBestScore"));
        // number finds the first " distance N" in the block, which is the road's own distance
        // line, and the game-over text must show the same value.
        Assert.Equal(HostSession.number(over, " distance"), HostSession.number(over, "text: numDistance"));
        Assert.Equal(HostSession.value(over, "text: coinsText"), HostSession.value(over, "text: numCoins"));
        // 2500 coins buy the fog lamp, the shield and the life, not the next car (3000).
        Assert.Equal("3", HostSession.value(over, "text: numCanBuyItemsCount"));
        Assert.Contains("image: newBest", over);
        Assert.Contains("button: btSaveMe\n", over);

        s.send("tap btFacebook");
        s.show();
        string output;
        // output is appended on the reader thread, so it is read under the same lock. The show
        // before it makes sure the host has handled the tap.
        lock (s.output)
            output = s.output.ToString();
        // The hint may have been printed in an earlier block, so the whole output is searched, not
        // just one block.
        Assert.Contains("text: AchievementHint Very First / +50", output);
        Assert.Contains("activity: internalShareFacebook(infinite," + first + ")", output);

        // No life in the pack: the buy window, with the Very First bonus among the coins.
        s.send("tap btSaveMe");
        string buy = s.show();
        Assert.Contains("button: btRetry (disabled)\n", buy);
        // At least 2500 saved plus the 50 bonus; coins picked up can only add to it.
        Assert.True(HostSession.number(buy, "You have") >= 2550);
        // Buying the life revives the car in Recover with two lives, and the score goes on from
        // the game-over score.
        s.send("tap btBuy");
        string revived = s.show();
        Assert.Contains("state: Recover\n", revived);
        Assert.Contains(" lives 2 ", revived);
        Assert.DoesNotContain("numScore", revived);
        Assert.Equal(first, HostSession.score(revived));

        over = driveUntil(s, "Over");
        // Save-me is offered once per run, so the second game over has no button for it.
        Assert.DoesNotContain("btSaveMe", over);
        // 2500 paid: what is left (bonuses, coins picked up) no longer buys all three items.
        Assert.True(HostSession.number(over, "text: numCanBuyItemsCount") < 3);

        s.send("tap btStore", "wait 1");
        string store = s.show();
        Assert.Contains("state: UI\n", store);
        // Leaving for the store returns to the UI state with the buy button labelled Play.
        Assert.Contains("button: btPlay_Select_Buy [Play]", store);
    }

    [Fact]
    public void saveMeWithALifeRevivesOnceAndTheTableKeepsTheRunOnceAcrossAStart()
    {
        // item_2=1 is the one item the save-me window counts. The saved table has 100000 in place
        // 0 and 1 in place 1, each with its own car index.
        using var s = new HostSession("first_in_game=0", "item_2=1", "score_0=100000", "score_car_0=5", "score_1=1", "score_car_1=2");
        startRun(s);
        string over = driveUntil(s, "Over");
        int first = HostSession.number(over, "text: numScore");
        // The saved 100000 stays the best, so the newBest image is not shown.
        Assert.Equal("100000", HostSession.value(over, "text: numBestScore"));
        Assert.DoesNotContain("newBest", over);

        s.send("tap btSaveMe");
        Assert.Contains("text: yeahWindowDescribe You have 1 item(s)", s.show());
        // Yeah spends the owned item instead of coins; the revived run shows the pause button and
        // no game-over score.
        s.send("tap btYeah", "wait 1");
        string revived = s.show();
        Assert.DoesNotContain("numScore", revived);
        Assert.Contains("button: btPause\n", revived);

        over = driveUntil(s, "Over");
        int last = HostSession.number(over, "text: numScore");
        // The revived run goes on from the first score, so its final score is higher.
        Assert.True(last > first);
        Assert.DoesNotContain("btSaveMe", over);

        s.send("tap btMainMenu", "wait 2");
        Assert.Contains("button: btPlay\n", s.show());
        // run with no commands only sends quit and returns all output, so the hint is searched
        // across the whole session.
        Assert.Contains("text: AchievementHint Holy Light / +500", s.run());

        // The relaunch reads the saved table: the revived run fills place 1 once, the saved 1
        // moves down to place 2, and place 3 is still empty at 0. Each name comes from the car
        // index saved with that score.
        string table = HostSession.shows(new HostSession(s).run("wait 6", "tap btScores", "wait 1", "show"))[0];
        Assert.Contains("text: score0 100000\ntext: name0 Hot Sand\n", table);
        Assert.Contains("text: score1 " + last + "\ntext: name1 Tiny Bee\n", table);
        Assert.Contains("text: score2 1\ntext: name2 Snow White\n", table);
        Assert.Contains("text: score3 0\n", table);
    }

    [Fact]
    public void saveMeWithoutCoinsOffersMoreCoinsAndGivingUpLeavesTheGameOverToRetry()
    {
        // No saved gold, so every buy in this test fails.
        using var s = new HostSession("first_in_game=0");
        startRun(s);
        driveUntil(s, "Over");
        // Buy with no coins opens a yes/no dialog that disables Buy underneath it.
        s.send("tap btSaveMe", "tap btBuy");
        string dialog = s.show();
        Assert.Contains("button: btBuy (disabled)\n", dialog);
        Assert.Contains("button: btYes\n", dialog);
        s.send("tap btNo");
        string buy = s.show();
        Assert.Contains("button: btBuy\n", buy);
        Assert.DoesNotContain("btYes", buy);

        // Yes opens the more-coins screen, which disables the buy window's exit until it is
        // closed.
        s.send("tap btBuy", "tap btYes");
        string moreCoins = s.show();
        Assert.Contains("button: btPurchase0\n", moreCoins);
        Assert.Contains("button: btExit_Buy (disabled)\n", moreCoins);
        s.send("tap btExitMoreCoins");
        buy = s.show();
        Assert.DoesNotContain("btPurchase0", buy);
        Assert.Contains("button: btExit_Buy\n", buy);

        // Leaving the buy window returns to the game over with Retry enabled and no Buy.
        s.send("tap btExit_Buy");
        string over = s.show();
        Assert.Contains("state: Over\n", over);
        Assert.Contains("button: btRetry\n", over);
        Assert.DoesNotContain("btBuy", over);

        s.send("tap btRetry", "wait 0.5");
        string retried = s.show();
        Assert.Contains("state: Prepare\n", retried);
        Assert.Equal(0, HostSession.score(retried));
        Assert.DoesNotContain("numScore", retried);
    }

    [Fact]
    public void shopEventsEarnAchievementsWithTheirHintAndBonusKeptOnLeavingTheApp()
    {
        // 3000 coins pay for the next car (3000) and its achievement adds 500, so 500 is left.
        // Playing with it adds 250 more, giving 750. Three seconds later the hint is gone, and
        // background then quit ends the first launch.
        using var s = new HostSession("gold_amounts=3000");
        string[] shows = HostSession.shows(s.run("wait 6", "tap btStore", "wait 2", "tap btCars_Select", "tap btNextCar",
            "tap btPlay_Select_Buy", "wait 0.5", "show", "tap btPlay_Select_Buy", "wait 3", "show", "wait 3", "show", "background"));
        Assert.Contains("text: AchievementHint Blue Bird / +500\n", shows[0]);
        Assert.Contains("text: coinsNum 500\n", shows[0]);
        Assert.Contains("text: AchievementHint For a Change / +250\n", shows[1]);
        Assert.Contains("text: coinsNum 750\n", shows[1]);
        Assert.DoesNotContain("AchievementHint", shows[2]);

        // The second launch must find the 750 coins and the bought car, which now offers Select
        // instead of a price.
        string store = HostSession.shows(new HostSession(s).run("wait 6", "tap btStore", "wait 2", "tap btCars_Select", "show"))[0];
        Assert.Contains("text: coinsNum 750\n", store);
        Assert.Contains("image: carName [Blue Bird]", store);
        Assert.Contains("button: btPlay_Select_Buy [Select]", store);
    }

    static void startRun(HostSession s)
    {
        // Seed 1 makes the traffic repeat from run to run, so the crashes and game overs come the
        // same way each time.
        s.send("seed 1");
        s.send(HostSession.toRun);
    }

    /// <summary>Holds the finger on (driving into the traffic) until the screen is in that state.</summary>
    static string driveUntil(HostSession s, string state)
    {
        // 120 steps of 0.5 s is the 60 s of game time named in the exception. hold is sent again
        // at each step so the car keeps speeding into traffic after a crash or revive.
        for (int i = 0; i < 120; i++)
        {
            s.send("hold", "wait 0.5");
            string block = s.show();
            // The trailing newline keeps a state name from matching a longer one that starts with
            // it.
            if (block.Contains("state: " + state + "\n"))
                return block;
        }
        throw new Xunit.Sdk.XunitException("no " + state + " within 60 s");
    }

    /// <summary>What moves in a run: the score, the car, the road, the traffic.</summary>
    static string run(string block)
    {
        // Only lines starting with these prefixes are kept; buttons, texts and sounds are dropped,
        // so screen changes during a pause do not affect the comparison.
        return string.Join("\n", block.Split('\n').Where(l => l.StartsWith("digits: Score") || l.StartsWith("car:")
            || l.StartsWith("road:") || l.StartsWith("traffic:") || l.StartsWith("coin:")));
    }
}
