/*
 * Starts the host with one achievement saved as earned and a saved counter at 7, opens the
 * achievements list, and compares the show blocks printed before and after a drag.
 */
using Xunit;

/// <summary>The achievements list (earned from play and shop events: RunEndTests, RulesTests).</summary>
public class AchievementsTests
{
    [Fact]
    public void theListShowsAnEarnedAchievementAsEarnedAndACountedOneWithItsProgressAndADragScrollsIt()
    {
        // shows[0] is printed before the drag and shows[1] after it.
        string[] shows = HostSession.shows(new HostSession("achivments_0=1", "statistics_2=7")
            .run("wait 6", "tap btAchievements", "wait 2", "show", "drag 400 100 400 400", "wait 1", "show"));
        Assert.Contains("text: Name Very First\ntext: Describe Finish one game\ntext: Bonus Bonus: 50\ntext: Earned Earned\n", shows[0]);
        // The saved counter value 7 appears as the progress against the goal of 10.
        Assert.Contains("text: Name Safety First (7/10)\ntext: Describe Use 10 shields in total\ntext: Bonus Bonus: 500\ntext: Earned Not earned\n", shows[0]);
        Assert.DoesNotContain("text: Name Driver Novice", shows[0]);
        Assert.DoesNotContain("text: Name Very First", shows[1]);
        Assert.Contains("text: Name Driver Novice", shows[1]);
    }
}
