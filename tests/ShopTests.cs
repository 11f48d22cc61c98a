/*
 * Tests the car shop, the item shop and the more-coins window. Each test launches HostSession with
 * a preset coin total and earned flags, then scripts taps on named buttons, keys and waits. The
 * show blocks are checked for the car shown, its price and stat pips, button labels and disabled
 * flags, coin totals, item counts and activity calls. Purchases are followed into the run, and one
 * test builds a second session from the first to see that bought items remain.
 */
using Xunit;

/// <summary>The car shop, the item shop and the more-coins window.</summary>
public class ShopTests
{
    /// <summary>
    /// With 15100 coins, seven taps on btNextCar run off the end of the list. Three btLastCar taps
    /// then reach Rose Flame at 15000. The first Buy leaves 15100 − 15000 = 100 coins, the second
    /// tap selects the car and the third starts the run.
    /// </summary>
    [Fact]
    public void theCarShopBrowsesToTheLastCarBuysALockedOneWithCoinsAndTheRunDrivesIt()
    {
        // The bonuses for buying Rose Flame, spending 5,000 and switching car are earned already.
        string[] shows = HostSession.shows(new HostSession("first_in_game=0", "gold_amounts=15100",
            "achivments_32=1", "achivments_38=1", "achivments_28=1").run("seed 1", "wait 6", "tap btPlay", "wait 2",
            "tap btNextCar", "tap btNextCar", "tap btNextCar", "tap btNextCar", "tap btNextCar", "tap btNextCar",
            "tap btNextCar", "show", "tap btLastCar", "tap btLastCar", "tap btLastCar", "show",
            "tap btPlay_Select_Buy", "show", "tap btPlay_Select_Buy", "show", "tap btPlay_Select_Buy", "wait 3", "show"));
        // The seventh tap hits the disabled arrow: the last car stays.
        Assert.Contains("image: carName [Dark Knight]", shows[0]);
        Assert.Contains("button: btNextCar (disabled)", shows[0]);
        Assert.Contains("text: carPrice 150000", shows[0]);
        // Each stat is drawn as numbered pip images set to PipOn or PipOff, so a stat's level is
        // how many of its pips are on.
        Assert.Contains("image: Life3 [PipOn]", shows[0]);
        Assert.Contains("image: Acceleration3 [PipOff]", shows[0]);
        Assert.Contains("image: carName [Rose Flame]", shows[1]);
        Assert.Contains("text: carPrice 15000", shows[1]);
        Assert.Contains("button: btPlay_Select_Buy [Buy]\n", shows[1]);
        // Life2 on and Life3 off give Rose Flame a life stat of two pips, the same as the two
        // lives checked in the run.
        Assert.Contains("image: Life2 [PipOn]\nimage: Life3 [PipOff]", shows[1]);
        Assert.Contains("image: Deceleration3 [PipOn]", shows[1]);
        // Bought: the coins go, the price goes, the button offers Select; selected, it offers Play.
        Assert.Contains("text: coinsNum 100", shows[2]);
        Assert.Contains("button: btPlay_Select_Buy [Select]\n", shows[2]);
        Assert.DoesNotContain("carPrice", shows[2]);
        Assert.Contains("button: btPlay_Select_Buy [Play]\n", shows[3]);
        Assert.Contains("image: carSelectFlag", shows[3]);
        // Rose Flame has two lives, Tiny Bee one.
        Assert.Contains("state: Play", shows[4]);
        // The spaces around the match stop 'lives 2' from matching inside a longer number.
        Assert.Contains(" lives 2 ", shows[4]);
    }

    [Fact]
    public void tooFewCoinsForACarBringUpTheDialogThatEscapeAndNoCloseAndYesTurnsIntoMoreCoins()
    {
        // With 100 coins the next car cannot be bought, so Buy opens the yes/no dialog. Escape and
        // No each dismiss it. Yes opens the more-coins window after 0.1 s, and btExitMoreCoins
        // returns to the car.
        string[] shows = HostSession.shows(new HostSession("first_in_game=0", "gold_amounts=100").run("wait 6",
            "tap btPlay", "wait 2", "tap btNextCar", "tap btPlay_Select_Buy", "show", "key Escape", "show",
            "tap btPlay_Select_Buy", "tap btNo", "show", "tap btPlay_Select_Buy", "tap btYes", "wait 0.1", "show",
            "tap btExitMoreCoins", "show"));
        // btYes directly followed by btNo, both enabled, marks the dialog as open, while Back and
        // Buy behind it are disabled and CanNotBuy plays.
        Assert.Contains("button: btYes\nbutton: btNo\n", shows[0]);
        Assert.Contains("button: btBack (disabled)", shows[0]);
        Assert.Contains("button: btPlay_Select_Buy [Buy] (disabled)", shows[0]);
        Assert.Contains("sound: CanNotBuy", shows[0]);
        // Escape and No close the dialog only: the shop stays on the car, its buttons back on.
        foreach (string block in new[] { shows[1], shows[2], shows[4] })
        {
            Assert.DoesNotContain("btYes", block);
            Assert.DoesNotContain("btPurchase0", block);
            Assert.Contains("image: carName [Blue Bird]", block);
            Assert.Contains("button: btBack\n", block);
            Assert.Contains("button: btPlay_Select_Buy [Buy]\n", block);
            Assert.Contains("text: coinsNum 100", block);
        }
        Assert.Contains("button: btPurchase0\n", shows[3]);
        // The more-coins window lists its first pack at 10000 coins, and Back stays disabled while
        // the window is up.
        Assert.Contains("text: goldNum0 10000", shows[3]);
        Assert.Contains("button: btBack (disabled)", shows[3]);
        Assert.DoesNotContain("btYes", shows[3]);
    }

    [Fact]
    public void theItemShopSellsFogLampAndShieldWhenSelectingAlsoTheLifeBeforePlayAndKeepsThem()
    {
        // Starting from 4100 coins, the two store items cost 1500 together (4100 to 2600) and the
        // life costs 2500 (2600 to 100). That leaves too little for the fog lamp asked for next.
        var first = new HostSession("first_in_game=0", "gold_amounts=4100");
        string[] shows = HostSession.shows(first.run("seed 1", "wait 6", "tap btStore", "wait 2",
            "tap btItemsBuyList_Select0", "tap btItemsBuyList_Select1", "show", "tap btBack", "wait 2",
            "tap btPlay", "wait 2", "tap btItems", "tap btItemsBuyList_Play2", "tap btItemsBuyList_Play0", "show",
            "tap btNo", "tap btItemsPlay", "wait 3", "show"));
        // The store's Select list holds only two items; the life is offered only in the Play list
        // reached from the car screen.
        Assert.Contains("text: itemsCount_Select0 1\ntext: itemsCount_Select1 1\n", shows[0]);
        Assert.Contains("text: coinsNum 2600", shows[0]);
        Assert.DoesNotContain("btItemsBuyList_Select2", shows[0]);
        // The life is bought; then 100 coins are too few for a fog lamp: the dialog holds every tab.
        Assert.Contains("text: itemsCount_Play0 1\ntext: itemsCount_Play1 1\ntext: itemsCount_Play2 1\n", shows[1]);
        Assert.Contains("text: coinsNum 100", shows[1]);
        Assert.Contains("button: btYes", shows[1]);
        // The dialog disables even the car tab, so no tab can be switched until it is answered.
        Assert.Contains("button: btCars_Play (disabled)", shows[1]);
        Assert.Contains("state: Play", shows[2]);
        Assert.Contains("text: fogLampCount 1", shows[2]);
        Assert.Contains("text: shieldCount 1", shows[2]);

        // A session built from first, opened at the item tab, must show the same three counts and
        // 100 coins; the items are kept and not used up by the earlier run.
        string after = HostSession.shows(new HostSession(first).run("wait 6", "tap btPlay", "wait 2", "tap btItems", "show"))[0];
        Assert.Contains("text: itemsCount_Play0 1\ntext: itemsCount_Play1 1\ntext: itemsCount_Play2 1\n", after);
        Assert.Contains("text: coinsNum 100", after);
    }

    [Fact]
    public void aMoreCoinsPurchaseAnswersUnpaidAndTheWindowUnfreezesAndGoesBackToTheItems()
    {
        // With 100 coins, the store's more-coins window is opened and the sixth pack, listed at
        // 800000, is tapped. The purchase comes back unpaid, so the coins stay at 100, and Escape
        // then closes the window.
        string output = new HostSession("first_in_game=0", "gold_amounts=100").run("wait 6", "tap btStore", "wait 2",
            "tap btMoreCoins", "wait 0.1", "show", "tap btPurchase5", "show", "key Escape", "show");
        string[] shows = HostSession.shows(output);
        Assert.Contains("text: goldNum5 800000", shows[0]);
        // While the window is open, the item list behind it is disabled.
        Assert.Contains("button: btItemsBuyList_Select0 (disabled)", shows[0]);
        // Frozen while the purchase is asked (the ad hidden), unfrozen on its answer.
        Assert.Contains("activity: internalHideFeatureView()\nactivity: internalShowFeatureView()",
            output.Split("--- show\n")[1].Split("\n---\n")[1]);
        Assert.Contains("button: btPurchase5\n", shows[1]);
        Assert.Contains("button: btExitMoreCoins\n", shows[1]);
        // Once the answer has come, no waitHint remains and both of the window's buttons are
        // enabled again.
        Assert.DoesNotContain("waitHint", shows[1]);
        Assert.Contains("text: coinsNum 100", shows[1]);
        // Escape closes the window back to the store's item list, whose first button is enabled
        // again.
        Assert.DoesNotContain("btPurchase0", shows[2]);
        Assert.Contains("button: btItemsBuyList_Select0\n", shows[2]);
    }
}
