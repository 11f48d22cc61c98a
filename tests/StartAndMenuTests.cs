/*
 * Covers start-up and the main menu: the loading wait, the seven menu buttons, screens opened from
 * the menu and left with Escape, options that still hold in a session built from the first, and
 * the debug overlay drawn as gui lines. Each test feeds HostSession a command script and checks
 * the blocks that HostSession.shows splits out.
 */
using System.Linq;
using Xunit;

/// <summary>The start, the main menu, the options, data kept, the debug overlay.</summary>
public class StartAndMenuTests
{
    /// <summary>
    /// assertMainMenu requires each of these as a whole line ending in a newline, so none of them
    /// may be disabled or labelled.
    /// </summary>
    static readonly string[] mainMenu = { "btPlay", "btStore", "btOptions", "btScores", "btAchievements", "btRate", "btMoreGames" };

    static void assertMainMenu(string block)
    {
        foreach (string bt in mainMenu)
            Assert.Contains("button: " + bt + "\n", block);
    }

    [Fact]
    public void startWaitsForTheLoadingThenShowsTheMainMenuWithItsSevenButtons()
    {
        // After 3 s loading is still under way and btPlay is absent; by 6 s the menu is up.
        string[] shows = HostSession.shows(new HostSession().run("wait 3", "show", "wait 3", "show"));
        Assert.DoesNotContain("button: btPlay", shows[0]);
        assertMainMenu(shows[1]);
        Assert.Contains("state: UI", shows[1]);
    }

    [Fact]
    public void mainMenuOpensEachScreenCallsTheActivityAndBackQuits()
    {
        // btRate and btMoreGames only call their activity methods and leave the menu in place, so
        // btPlay still opens the car screen afterwards.
        string output = new HostSession().run("wait 6", "tap btRate", "tap btMoreGames", "tap btPlay", "wait 2", "show",
            "tap btBack", "wait 2", "tap btScores", "wait 2", "show", "key Escape", "wait 2", "key Escape", "wait 1", "show");
        string[] shows = HostSession.shows(output);
        Assert.Contains("activity: internalDirectToMarket()", output);
        Assert.Contains("activity: internalMoreGames()", output);
        Assert.Contains("button: btPlay_Select_Buy [Play]", shows[0]);
        // A fresh session has no scores, so score9 reads 0.
        Assert.Contains("text: score9 0", shows[1]);
        // The back key on the main menu quits: the last show never comes.
        Assert.Equal(2, shows.Length);
    }

    [Fact]
    public void escapeOnScoresOptionsAndAchievementsReturnsToTheMainMenu()
    {
        string[] shows = HostSession.shows(new HostSession().run("wait 6",
            "tap btScores", "wait 2", "key Escape", "wait 2", "show",
            "tap btOptions", "wait 2", "key Escape", "wait 2", "show",
            "tap btAchievements", "wait 2", "key Escape", "wait 2", "show"));
        // Exactly three blocks means none of the Escapes quit the app.
        Assert.Equal(3, shows.Length);
        foreach (string block in shows)
            assertMainMenu(block);
    }

    [Fact]
    public void anOptionToggledIsStillSetAfterANewLaunch()
    {
        var first = new HostSession();
        // Sound reads On before the taps; btSound, btControl and btHand each flip one option.
        string before = HostSession.shows(first.run("wait 6", "tap btOptions", "wait 2", "show", "tap btSound", "tap btControl", "tap btHand", "wait 1"))[0];
        Assert.Contains("text: soundText Sound: On", before);
        string after = HostSession.shows(new HostSession(first).run("wait 6", "tap btOptions", "wait 2", "show"))[0];
        Assert.Contains("text: soundText Sound: Off", after);
        // Music is never tapped, so it must still be On.
        Assert.Contains("text: musicText Music: On", after);
        Assert.Contains("text: controlText Control: Expert", after);
        Assert.Contains("text: handText Hand: Left", after);
    }

    [Fact]
    public void theDebugButtonAtTheBottomOpensTheSlidersWhichTakeATouchAndTypedText()
    {
        // Tapping 400 25 flips the debug button from False to True and reveals Scale and the FPS
        // text. The tap at x 190 lies 150 along the slider's 200-wide track (0.75), giving −500 +
        // 0.75 × 1000 = 250.
        string[] shows = HostSession.shows(new HostSession().run("wait 6", "show", "tap 400 25", "wait 1", "show",
            "tap 20 270", "tap 190 270", "show", "tap 270 270", "type 123", "wait 0.2", "show", "type -", "wait 0.034", "show"));
        Assert.Contains("gui: Button 'False'", shows[0]);
        Assert.DoesNotContain("'Scale'", shows[0]);
        Assert.Contains("gui: Button 'True'", shows[1]);
        Assert.Contains("gui: Button 'Scale'", shows[1]);
        Assert.Contains("text: FPS", shows[1]);
        // minS: -500..500 on a track 40..240 wide; three quarters along is 250.
        Assert.Contains("gui: HorizontalSlider 250 (40,200,200,20)\n", shows[2]);
        // The text field sits at x 240, the track's right end, and echoes the slider's value.
        Assert.Contains("gui: TextField '250' (240,200,60,20)\n", shows[2]);
        // Tapping the field at x 270 and typing 123 moves the slider to 123 within 0.2 s.
        Assert.Contains("gui: HorizontalSlider 123 ", shows[3]);
        // A lone minus is not a number yet: the value stays and the rest of the overlay is drawn.
        Assert.Contains("gui: HorizontalSlider 123 ", shows[4]);
        // maxS being drawn shows the overlay carried on past the field's half-typed text.
        Assert.Contains("gui: Button 'maxS'", shows[4]);
    }
}
