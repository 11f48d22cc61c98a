using System.Linq;
using Xunit;

/// <summary>Jobs 1 and 2: the start (the loading wait, saved data, the main menu) and the main menu.</summary>
public class StartAndMenuTests
{
    [Fact]
    public void startWaitsForTheLoadingThenShowsTheMainMenuWithItsSevenButtons()
    {
        string[] shows = HostSession.shows(new HostSession().run("wait 3", "show", "wait 3", "show"));
        Assert.DoesNotContain("button: btPlay", shows[0]);
        foreach (string bt in new[] { "btPlay", "btStore", "btOptions", "btScores", "btAchievements", "btRate", "btMoreGames" })
            Assert.Contains("button: " + bt + "\n", shows[1] + "\n");
        Assert.Contains("state: UI", shows[1]);
    }
}
