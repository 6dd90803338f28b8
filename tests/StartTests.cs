/*
 * Checks the game's start-up: the splash scenes in order, the fresh-save defaults, the
 * create-player dialog, skipping a splash with a key, and a welcome text that follows the saved
 * language.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesMainMenuWithCreatePlayerOpen()
    {
        // A run with no arguments starts from a fresh save. The scene log shows publishersplash,
        // splash, then mainmenu.
        var run = new GameRun().Do("wait 20");
        Assert.Equal("mainmenu", UnityEngine.Application.loadedLevelName);
        Assert.True(Main.main);
        Assert.Equal("English (United States)", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.True(Main.main.SaveData.CustomCursor);
        // A fresh save has no players, so ActivePlayerIndex is -1 and the create-player form is
        // open as a modal dialog.
        Assert.Equal(-1, Main.main.SaveData.ActivePlayerIndex);
        Assert.Empty(Main.main.SaveData.playerList);
        Assert.Contains(MainMenu.instance.formCreatePlayer, Utils.ModalDialogs);
        Assert.Contains("scene: publishersplash\nscene: splash\nscene: mainmenu\n", run.Log.Replace("\r", ""));
        Assert.Contains("  btCancel: button\n", run.Screen() + "\n");
    }

    [Fact]
    public void KeyEndsThePublisherSplashOnceShownASecond()
    {
        // A key at 0.5 s is ignored and the publisher splash is still up at 3.7 s. A key at 2.5 s
        // reaches splash by 3.8 s, so the key only counts after the splash has shown a while.
        new GameRun().Do("wait 0.5", "key Space", "wait 3.2");
        Assert.Equal("publishersplash", UnityEngine.Application.loadedLevelName);
        new GameRun().Do("wait 2.5", "key Space", "wait 1.3");
        Assert.Equal("splash", UnityEngine.Application.loadedLevelName);
    }

    [Fact]
    public void WelcomeFollowsTheSavedLanguage()
    {
        var run = new GameRun("mainmenu", GameRun.SaveWith(d => d.GameLanguage = "Portuguese (Brazil)")).Do("wait 3");
        Assert.True(run.Shows("edWelcome: Bem-vindo, Ann!"));
        run = new GameRun("mainmenu", GameRun.SaveWith()).Do("wait 3");
        Assert.True(run.Shows("edWelcome: Welcome, Ann!"));
    }
}
