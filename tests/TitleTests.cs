/*
 * Checks the title scene. The prompt appears about a second after loading, and only then do Space
 * or a tap request scene 1. Escape quits at any time, and the flying decoration uses a random
 * sprite and keeps moving.
 */
using UnityEngine;
using Xunit;

public class TitleTests : Play
{
    [Fact]
    public void PromptShowsAfterOneSecondAndAKeyOrTapAsksForTheChooser()
    {
        Start("start");
        // The prompt appears between 0.9 and 1.1 seconds after loading.
        Assert.DoesNotContain("pasa", Run("wait 0.9", "show"));
        Assert.Contains("pasa start/pasa", Run("wait 0.2", "show"));
        Assert.Contains("scene 1", Run("key Space"));
        Start("start");
        // A tap before the prompt is ignored.
        Assert.DoesNotContain("scene 1", Run("tap 320 568"));
        Assert.Contains("scene 1", Run("wait 1.1", "tap 320 568"));
    }

    [Fact]
    public void EscapeQuitsEvenBeforeThePrompt()
    {
        Start("start");
        Assert.Contains("quit", Run("key Escape"));
        Assert.True(Engine.Quitted);
    }

    [Fact]
    public void TheDecorationsFlyWithARandomSprite()
    {
        Start("start");
        string first = Run("wait 1", "show"), later = Run("wait 1", "show");
        Assert.Matches("SpriteFly start/fly/\\d", first);
        // The decoration's printed line changes over one second.
        Assert.NotEqual(Line(first, "SpriteFly "), Line(later, "SpriteFly "));
    }

    /// <summary>
    /// Returns the first output line that begins with start, or null if no line does.
    /// </summary>
    static string Line(string text, string start)
    {
        foreach (string l in text.Split('\n'))
            if (l.StartsWith(start))
                return l;
        return null;
    }
}
