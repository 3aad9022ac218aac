/*
 * Plays the four mini-games 01 to 04, the level select and pause by sending Play's scripted Run
 * commands and reading the text that "show" returns. Helpers turn a board dump into Shown animals
 * filtered by position and values, then build the taps, flings and swipes a case needs. Each test
 * calls Start for its scene first and waits past the ready-go intro before playing. Tests then
 * assert on sounds, scores, combo digits, loaded scenes and the absence of "error" lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class CuGameTests : Play
{
    /// <summary>
    /// The drop column sits at x 263; an animal counts only while it falls with a colour in
    /// "falling" and is not already flying.
    /// </summary>
    static List<Shown> Falling01(string board)
    {
        return Sprites(board, "animal").Where(a => a.x == 263 && a.values["falling"] > 0 && a.values["fallingToFly"] == 0).ToList();
    }

    /// <summary>
    /// A settled animal carries its colour in "normal" and a falling one in "falling", so either
    /// can be compared with the other.
    /// </summary>
    static int Colour01(Shown a)
    {
        return a.values["normal"] > 0 ? a.values["normal"] : a.values["falling"];
    }

    /// <summary>
    /// Waits for a falling animal that can reach a stacked one chosen by pick (given the stack
    /// bottom up and the falling colour), and flings it into that stack just above it.
    /// Returns the touched animal and what was shown a second after the landing.
    /// </summary>
    Tuple<Shown, string> Land01(Func<List<Shown>, int, int, bool> pick, int tries = 450)
    {
        // Each try advances 0.1 s before scanning, so the default 450 tries give the faller about
        // 45 s of game time; null means no landing was found.
        for (; tries > 0; tries--)
        {
            string board = Run("wait 0.1", "show");
            // The side stacks stand at x 34 and 606, and falling animals are tried from the
            // smallest y up.
            foreach (Shown falling in Falling01(board).OrderBy(a => a.y))
                foreach (int side in new[] { 34, 606 })
                {
                    List<Shown> stack = Sprites(board, "animal").Where(a => a.x == side && (a.values["normal"] > 0 || a.values["fallingToFly"] > 0)).OrderBy(a => a.y).ToList();
                    // k runs from 1 to Count-2 so stack[k-1] and stack[k+1] both exist. The target
                    // must be above y 100 and at least 60 px below the faller. Its neighbours must
                    // sit 114±2 px away, so the stack has settled. The default of -1 means no
                    // animal in this stack qualifies.
                    int i = Enumerable.Range(1, stack.Count - 2).FirstOrDefault(k => pick(stack, falling.values["falling"], k)
                        && stack[k].y > 100 && stack[k].y + 60 < falling.y && Math.Abs(stack[k + 1].y - stack[k].y - 114) <= 2 && Math.Abs(stack[k].y - stack[k - 1].y - 114) <= 2, -1);
                    if (i < 0)
                        continue;
                    // A fall of 5.68 px per frame is assumed, stopping 20 px short. For example, a
                    // faller at 700 over a target at 400 gives (300-20)/5.68 = 49 frames, a wait
                    // of about 0.817 s. InvariantCulture keeps the decimal point a dot.
                    int frames = (int)((falling.y - stack[i].y - 20) / 5.68f);
                    if (frames > 0)
                        Run("wait " + (frames / 60f).ToString(CultureInfo.InvariantCulture));
                    // The board is read again, and the faller nearest the target's height is used,
                    // since the wait only approximates the fall.
                    Shown now = Falling01(Run("show")).OrderBy(a => Math.Abs(a.y - stack[i].y)).First();
                    // A 10 px drag toward the chosen side (left when x < 320) flings the animal
                    // into that stack at its current height.
                    int to = now.x + (side < 320 ? -10 : 10);
                    string landed = Run("down " + now.At, "move " + to + " " + now.y, "up " + to + " " + now.y, "wait 1", "show");
                    return Tuple.Create(stack[i], landed);
                }
        }
        return null;
    }

    [Fact]
    public void Game01ThreeOfAColourInAStackClearAndScore()
    {
        Start("01");
        Run("wait 2.5");
        Tuple<Shown, string> landing;
        // A landing next to two of the same colour is tried for 50 polls. When none comes, a
        // faller is landed on a single match to build such a pair, and the search repeats.
        while ((landing = Land01((stack, colour, i) => Colour01(stack[i]) == colour && Colour01(stack[i - 1]) == colour, 50)) == null)
            Land01((stack, colour, i) => Colour01(stack[i]) == colour);
        Assert.Contains("sound 01/falling", landing.Item2);
        Assert.True(Score(landing.Item2) >= 50);
    }

    [Fact]
    public void Game01AnimalLandsAboveTheOneItTouchedAndPushesTheRestUp()
    {
        Start("01");
        Run("wait 2.5");
        // Neither the touched animal nor the one above matches the faller. The one above also
        // differs from the one two higher, or from the touched one at the top, so no three of a
        // colour can form.
        Tuple<Shown, string> landing = Land01((stack, colour, i) =>
            Colour01(stack[i]) != colour && Colour01(stack[i + 1]) != colour && Colour01(stack[i + 1]) != Colour01(stack[i + 2 < stack.Count ? i + 2 : i]));
        Shown touched = landing.Item1;
        List<Shown> stack = Sprites(landing.Item2, "animal").Where(a => a.x == touched.x).ToList();
        // The flung animal is expected 114 px above the one it touched and flying up, while the
        // touched one keeps its colour and place.
        Assert.Contains(stack, a => a.values["fallingToFly"] == 1 && Math.Abs(a.y - touched.y - 114) <= 2);
        Assert.Contains(stack, a => a.values["normal"] == touched.values["normal"] && Math.Abs(a.y - touched.y) <= 2);
        Assert.DoesNotContain("sound 01/falling", landing.Item2);
        Assert.Equal(0, Score(landing.Item2));
    }

    /// <summary>Waits for an animal of game 02 at the hit line that wanted accepts, and taps it.</summary>
    string Tap02(Func<int, bool> wanted)
    {
        // Up to 300 polls 0.05 s apart give about 15 s. The hit line is the band 150 < y < 240,
        // and an animalState of 0 means no animal to tap.
        for (int i = 0; i < 300; i++)
        {
            Shown hit = Sprites(Run("show"), "animal").FirstOrDefault(a => a.y > 150 && a.y < 240 && a.values["animalState"] > 0 && wanted(a.values["animalState"]));
            if (hit != null)
                return Run("tap " + hit.At, "wait 0.5", "show");
            Run("wait 0.05");
        }
        throw new Exception("no such animal came");
    }

    [Fact]
    public void Game02TapAtTheHitLineScoresAndGrowsTheCombo()
    {
        Start("02");
        Run("wait 2.3");
        // The tests treat state 4 as the black animal. The first right tap scores 5, the second
        // brings the total to 10, and the combo display shows 2.
        string first = Tap02(c => c != 4);
        Assert.Contains("sound 02/right", first);
        Assert.Equal(5, Score(first));
        string second = Tap02(c => c != 4);
        Assert.Equal(10, Score(second));
        Assert.Contains("o_one digit/2", second);
    }

    [Fact]
    public void Game02BlackAnimalCostsPointsAndAMissResetsTheCombo()
    {
        Start("02");
        Run("wait 2.3");
        for (int i = 0; i < 3; i++)
            Tap02(c => c != 4);
        // After three right taps, a black tap leaves the score at 5 and hides the combo. The next
        // right tap restarts the combo at 1.
        string black = Tap02(c => c == 4);
        Assert.Contains("sound 02/black", black);
        Assert.Equal(5, Score(black));
        Assert.DoesNotContain("o_one", black);
        Assert.Contains("o_one digit/1", Tap02(c => c != 4));
        // With no tap for 3 s, the combo display goes away.
        Assert.DoesNotContain("o_one", Run("wait 3", "show"));
    }

    static List<Shown> Column03(string board, int x)
    {
        return Sprites(board, "animal").Where(a => a.x == x).OrderBy(a => a.y).ToList();
    }

    static int Colour03(Shown a)
    {
        int changed;
        // When a "changeColor" value is present, it replaces "type" as the tile's colour.
        return a.values.TryGetValue("changeColor", out changed) ? changed : a.values["type"];
    }

    [Fact]
    public void Game03TappingEveryMatchOfTheBottomTileClearsTheSetAndScoresBySize()
    {
        Start("03");
        // Animals appear only once the start button at 320 213 is tapped.
        Assert.Empty(Sprites(Run("wait 3", "show"), "animal"));
        string board = Run("tap 320 213", "wait 4", "show");
        List<Shown> column = Column03(board, 57);
        Assert.Equal(7, column.Count);
        // The set is every tile above the bottom one in the column at x 57 that shares the bottom
        // tile's colour.
        List<Shown> set = column.Skip(1).Where(a => Colour03(a) == Colour03(column[0])).ToList();
        string cleared = Run(set.Select(a => "tap " + a.At).Concat(new[] { "wait 2", "show" }).ToArray());
        // Scores climb 20 per tile, from 20 for one tile up to 120 for six. The sound's suffix is
        // the set size minus one, and the column refills to seven.
        Assert.Equal(new[] { 20, 40, 60, 80, 100, 120 }[set.Count - 1], Score(cleared));
        Assert.Contains("sound 03/right" + (set.Count - 1), cleared);
        Assert.Equal(7, Column03(cleared, 57).Count);
    }

    [Fact]
    public void Game03AWrongTileBlocksTheSetUntilItIsDeselected()
    {
        Start("03");
        string board = Run("tap 320 213", "wait 4", "show");
        // The first of the five column positions is taken where some tile above the bottom differs
        // in colour. First throws when no column has one.
        int x = new[] { 57, 185, 313, 441, 569 }.First(c => Column03(board, c).Skip(1).Any(a => Colour03(a) != Colour03(Column03(board, c)[0])));
        List<Shown> column = Column03(board, x);
        Shown wrong = column.Skip(1).First(a => Colour03(a) != Colour03(column[0]));
        string[] set = column.Skip(1).Where(a => Colour03(a) == Colour03(column[0])).Select(a => "tap " + a.At).ToArray();
        // The wrong tile is tapped before the set, so nothing scores, and it stays pushed as the
        // only tile marked so at its spot.
        string blocked = Run(new[] { "tap " + wrong.At }.Concat(set).Concat(new[] { "wait 1", "show" }).ToArray());
        Assert.Equal(0, Score(blocked));
        Assert.Equal(1, Sprites(blocked, "animal").Count(a => a.values.ContainsKey("isPushed") && a.values["isPushed"] == 1 && a.At == wrong.At));
        // Tapping the wrong tile again releases it, letting the chosen set clear for at least 20.
        Assert.True(Score(Run("tap " + wrong.At, "wait 2", "show")) >= 20);
    }

    /// <summary>The swipes that bring each column's animal of its model's face to the middle.</summary>
    static string[] Match04(string board)
    {
        List<Shown> animals = Sprites(board, "animal");
        List<string> swipes = new List<string>();
        // Models are the animals below y 800 on screen, one per column, and each column above them
        // holds the ring of faces.
        foreach (Shown model in animals.Where(a => a.y > 800))
        {
            List<string> column = animals.Where(a => a.x == model.x && a.y < 800).OrderBy(a => a.y).Select(a => a.sprite).ToList();
            // Each swipe down the column, from 498 to 540, moves every face one place further, so
            // (7 - index) % 5 swipes bring the face to index 2. For example, index 0 takes 2
            // swipes, and index 3 takes 4.
            for (int i = (7 - column.IndexOf(model.sprite)) % 5; i > 0; i--)
                swipes.AddRange(new[] { "down " + model.x + " 498", "up " + model.x + " 540", "wait 0.3" });
        }
        return swipes.ToArray();
    }

    [Fact]
    public void Game04RollingTheModelsFaceToTheMiddleRingsAndScores()
    {
        Start("04");
        string board = Run("wait 3", "show");
        string played = Run(Match04(board).Concat(new[] { "wait 1", "show" }).ToArray());
        Assert.Contains("sound 04/right", played);
        Assert.Equal(20, Score(played));
        // After a match, a model is still shown below y 800.
        Assert.Contains(Sprites(played, "animal"), a => a.y > 800);
    }

    static List<string> Ring04(string board)
    {
        return Sprites(board, "animal").Where(a => a.y < 800).OrderBy(a => a.y).Select(a => a.sprite).ToList();
    }

    [Fact]
    public void Game04ASwipeWrapsTheEndAnimalRoundTheRing()
    {
        Start("04");
        string board = Run("wait 3", "show");
        List<string> before = Ring04(board);
        // If the model's face is at index 1, one swipe toward 540 would bring it to the middle and
        // score. The first swipe therefore goes toward 450 in that case.
        bool up = before[1] != Sprites(board, "animal").Single(a => a.y > 800).sprite;
        // A swipe toward 540 moves the last face to the front, and a swipe toward 450 moves the
        // first face to the end.
        List<string> rolled = up ? before.Skip(4).Concat(before.Take(4)).ToList() : before.Skip(1).Concat(before.Take(1)).ToList();
        Assert.Equal(rolled, Ring04(Run("down 320 498", "up 320 " + (up ? 540 : 450), "wait 1", "show")));
        // The opposite swipe restores the ring as it was before.
        Assert.Equal(before, Ring04(Run("down 320 498", "up 320 " + (up ? 450 : 540), "wait 1", "show")));
    }

    [Fact]
    public void LevelSelectOpensTheGamesAndQuickTapsOnBackReopenTheTitle()
    {
        // The four level tiles, in the order they are shown, load scenes 6 to 9 named 01 to 04.
        string[] scenes = { "scene 6 01", "scene 7 02", "scene 8 03", "scene 9 04" };
        for (int i = 0; i < 4; i++)
        {
            Start("empty");
            List<Shown> tiles = Sprites(Run("wait 0.1", "show"), "Level");
            Assert.Contains(scenes[i], Run("tap " + tiles[i].At, "wait 0.1"));
        }
        Start("empty");
        string shown = Run("wait 3", "show");
        Assert.Contains("digit0 digit/0", shown);
        Assert.Contains("digit4 digit/0", shown);
        // The x angle of t1 changing within 0.1 s shows it keeps spinning.
        Transform spun = GameObject.Find("t1").transform;
        float angle = spun.eulerAngles.x;
        Run("wait 0.1");
        Assert.NotEqual(angle, spun.eulerAngles.x);
        // The first three taps on 320 170, spread over 3 s, do not load the title. Only the next
        // tap, made soon after, loads scene 0.
        Assert.DoesNotContain("scene 0", Run("tap 320 170", "wait 2.5", "tap 320 170", "wait 0.5", "tap 320 170", "wait 0.5"));
        Assert.Contains("scene 0 start", Run("tap 320 170", "wait 0.1"));
    }

    [Fact]
    public void PauseInTheLevelGamesContinuesOrGoesToTheirMenu()
    {
        Start("04");
        string paused = Run("wait 3", "click pause", "show");
        // Pausing offers exactly two buttons, continue and menu, in that order.
        Assert.Equal(new[] { "button continue", "button menu" }, paused.Split('\n').Where(l => l.StartsWith("button")));
        // After continuing, 61 s of play reaches the end panel.
        Assert.Contains("endpanel", Run("click continue", "wait 61", "show"));
        Start("03");
        Run("tap 320 213", "wait 3");
        // Escape opens the same pause buttons in game 03.
        Assert.Contains("button menu", Run("key Escape", "show"));
        Assert.DoesNotContain("button menu", Run("click continue", "show"));
        // Menu leaves for scene 10, the level select named "empty".
        Assert.Contains("scene 10 empty", Run("click pause", "click menu", "wait 0.1"));
    }

    [Fact]
    public void Game01FlightAtTheTopAndItsTimeUpTouchNoButton()
    {
        Start("01");
        // A drag at the top of the drop column 3.35 s in sets the animal flying, and the 64 s that
        // follow through time-up print no error.
        string flown = Run("wait 3.35", "down 263 1074", "move 303 1074", "up 303 1074", "show");
        Assert.Contains("fallingToFly=1", flown);
        Assert.DoesNotContain("error", flown + Run("wait 64", "show"));
    }

    [Fact]
    public void Game03FromTheLevelSelectEndsWithItsPanelAndTheSpot()
    {
        Start("empty");
        Run("tap 184 523", "wait 0.1");
        // 03 has reseeded from the clock; this seed asks for the spot at the end.
        UnityEngine.Random.seed = 7;
        string end = Run("tap 320 213", "wait 64", "show");
        Assert.Contains("android showSpot", end);
        Assert.Contains("endpanel", end);
        Assert.DoesNotContain("error", end);
    }
}
