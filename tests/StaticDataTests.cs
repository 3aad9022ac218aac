/*
 * Checks StaticData's sound flags and per-game highscores against the PlayerPrefs file that Play
 * provides, including what a restart reads back.
 */
using System.IO;
using Xunit;

public class StaticDataTests : Play
{
    [Fact]
    public void SoundIsOnByDefaultAndSetSoundFlipsAndSavesBoth()
    {
        StaticData data = StaticData.GetData();
        Assert.True(data.Bgm);
        Assert.True(data.Se);
        // One call clears both flags and writes both keys as 0.
        data.SetSound();
        Assert.False(data.Bgm);
        Assert.False(data.Se);
        string saved = File.ReadAllText(prefs);
        Assert.Contains("background_music=0", saved);
        Assert.Contains("sound_effect=0", saved);
    }

    [Fact]
    public void HighscoreIsSavedForTheCurrentGameAndCappedAndReadByANewStart()
    {
        StaticData data = StaticData.GetData();
        data.gameindex = 3;
        data.SetHighscore(250);
        Assert.Contains("game3=250", File.ReadAllText(prefs));
        data.gameindex = 4;
        // 100001 is stored as 99999.
        data.SetHighscore(100001);
        Assert.Equal(99999, data.CurHighScore());
        data.SetSound();

        // Restart clears StaticData.data, so GetData builds a new object that loads the saved
        // scores and sound setting.
        Restart();
        StaticData again = StaticData.GetData();
        Assert.NotSame(data, again);
        Assert.Equal(250, again.score[3]);
        Assert.Equal(99999, again.score[4]);
        Assert.False(again.Bgm);
    }
}
