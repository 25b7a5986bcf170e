using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void Mission1_Starts()
    {
        StartMission(1);
        Assert.Equal(1, GameManager.Day);
        Restart();
        StartSandbox("Builder");
    }
}
