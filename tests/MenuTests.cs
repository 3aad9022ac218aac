/*
 * Drives the game chooser scene through host commands: swiping between pages, opening a page's
 * detail window, the start button, Escape and the sound toggle. Each test calls Start("menu") on a
 * fresh PlayerPrefs file. Do splits a '|'-joined script into the separate commands that Run sends,
 * and returns what they printed. Assertions look for "name sprite" lines from show and read the
 * shared StaticData.
 */
using System.IO;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Swipe drags left from x 500 to 100, which moves to the next game (gameindex 0 to 1).
    /// SwipeBack drags right to go back one. Open taps the screen centre.
    /// </summary>
    const string Swipe = "down 500 568|move 100 568|up 100 568|wait 0.5";
    const string SwipeBack = "down 100 568|move 500 568|up 500 568|wait 0.5";
    const string Open = "tap 320 568|wait 0.5";

    string Do(string commands) { return Run(commands.Split('|')); }

    [Fact]
    public void SwipesMoveBetweenGamesWithTheirDotAndSavedBest()
    {
        // The saved best for game 1 should appear as digit images once that page is reached.
        File.WriteAllText(prefs, "game1=1234\n");
        Start("menu");
        // Swiping back on the first page keeps the dot on page 0.
        Assert.Contains("point0 menu/point_on", Do(SwipeBack + "|show"));
        string shown = Do(Swipe + "|show");
        Assert.Contains("point1 menu/point_on", shown);
        Assert.Contains("nums1 digit/1", shown);
        Assert.Contains("nums4 digit/4", shown);
        Assert.Equal(1, StaticData.GetData().gameindex);
        // Six more swipes from index 1 would pass 7, but gameindex stops at 5, the last game.
        // Swiping back from there lights dot 4.
        for (int i = 0; i < 6; i++)
            Do(Swipe);
        Assert.Equal(5, StaticData.GetData().gameindex);
        Assert.Contains("point4 menu/point_on", Do(SwipeBack + "|show"));
    }

    [Fact]
    public void TapOnTheCentredPageOpensItsDetailAndBackClosesIt()
    {
        Start("menu");
        // A tap with no picture clicked, or after clicking pic1 while page 0 is centred, opens no
        // window.
        Assert.DoesNotContain("window", Do(Open + "|show"));
        Assert.DoesNotContain("window", Do("click pic1|" + Open + "|show"));
        Do(Swipe);
        string detail = Do("click pic1|" + Open + "|show");
        Assert.Contains("gamename menu/gamename/1", detail);
        Assert.Contains("info menu/info/1", detail);
        Assert.Contains("show menu/show/1/0", detail);
        // After another 0.8 seconds the preview image moves from frame 0 to frame 1.
        Assert.Contains("show menu/show/1/1", Do("wait 0.8|show"));
        string closed = Do("click back|wait 0.5|show");
        Assert.DoesNotContain("window", closed);
        Assert.Contains("button pic1", closed);
    }

    [Fact]
    public void StartLoadsTheChosenGame()
    {
        Start("menu");
        // The start button only exists while a detail window is open.
        Assert.Contains("error no button start", Do("click start"));
        Assert.Contains("scene 2 ", Do("click pic0|" + Open + "|click start"));
    }

    [Fact]
    public void EscapeClosesTheDetailOrReturnsToTheTitle()
    {
        Start("menu");
        // Escape with the window open closes it and stays in the menu. A second Escape loads scene
        // 0.
        string closed = Do("click pic0|" + Open + "|key Escape|wait 0.5|show");
        Assert.DoesNotContain("scene 0", closed);
        Assert.DoesNotContain("window", closed);
        Assert.Contains("scene 0 start", Do("key Escape"));
    }

    [Fact]
    public void SoundButtonFlipsBothSavesAndSurvivesARestart()
    {
        Start("menu");
        Assert.Contains("sound menu/sound_off", Do("click sound|show"));
        Assert.False(StaticData.GetData().Se);
        // Starting again keeps sound off, because it is read back from the prefs file.
        Start("menu");
        Assert.Contains("sound menu/sound_off", Do("show"));
        Assert.Contains("sound menu/sound_on", Do("click sound|show"));
    }
}
