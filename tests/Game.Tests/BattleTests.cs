using UnityEngine;
using Xunit;

public class BattleTests : Play
{
    [Fact]
    public void TutorialPausesOnPageOneUntilSkippedAndIsRememberedAfterThat()
    {
        Start(1);
        Run("wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("TutorialPage1").activeSelf);
        Run("click Next");
        Assert.True(Find("TutorialPage2").activeSelf);
        Assert.False(Find("TutorialPage1").activeSelf);
        Run("click Skip");
        Assert.Equal(1, Time.timeScale);
        Run("click Pause 1", "wait 0.5");
        Assert.False(Find("Tutorial").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }
}
