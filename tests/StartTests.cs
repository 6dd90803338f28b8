using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesMainMenuWithCreatePlayerOpen()
    {
        var run = new GameRun().Do("wait 20");
        Assert.Equal("mainmenu", UnityEngine.Application.loadedLevelName);
        Assert.True(Main.main);
        Assert.Equal("English (United States)", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.True(Main.main.SaveData.CustomCursor);
        Assert.Equal(-1, Main.main.SaveData.ActivePlayerIndex);
        Assert.Empty(Main.main.SaveData.playerList);
        Assert.Contains(MainMenu.instance.formCreatePlayer, Utils.ModalDialogs);
        Assert.Contains("scene: publishersplash\nscene: splash\nscene: mainmenu\n", run.Log.Replace("\r", ""));
        Assert.Contains("  btCancel: button\n", run.Screen() + "\n");
    }
}
