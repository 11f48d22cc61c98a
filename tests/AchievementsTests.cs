using Xunit;

/// <summary>Job 13: achievements, earned from play and shop events, and their list.</summary>
public class AchievementsTests
{
    [Fact]
    public void theListShowsAnEarnedAchievementAsEarnedAndACountedOneWithItsProgress()
    {
        string block = HostSession.shows(new HostSession("achivments_0=1", "statistics_2=7")
            .run("wait 6", "tap btAchievements", "wait 2", "show"))[0].Replace("\r", "");
        Assert.Contains("text: Name Very First\ntext: Describe Finish one game\ntext: Bonus Bonus: 50\ntext: Earned Earned\n", block);
        Assert.Contains("text: Name Safety First (7/10)\ntext: Describe Use 10 shields in total\ntext: Bonus Bonus: 500\ntext: Earned Not earned\n", block);
    }
}
