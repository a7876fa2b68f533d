using Xunit;

public class StartTests
{
    [Fact]
    public void MainUiOpensWithServerMenuAndTheMenuButtonShowsThe2DMenu()
    {
        Scene scene = new Scene();
        string screen = scene.Do("show Canvas");
        Assert.Contains("LeftMenuManger", screen);
        Assert.Contains("\"家具\"", screen);
        Assert.DoesNotContain("menu2dPanel", scene.Do("show Canvas/RightBottomPanel"));
        scene.Do("click Canvas/RightBottomPanel/menuBtn");
        Assert.Contains("menu2dPanel", scene.Do("show Canvas/RightBottomPanel"));
    }
}
