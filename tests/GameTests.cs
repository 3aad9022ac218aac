/*
 * Plays the chooser games llk, pye, ppl and bulb by sending Play's Run commands and reading their
 * "show" dumps. Cubes, tiles and lit bulbs are found there by sprite name and position. Board
 * reseeds a scene until its first board suits the test, while other tests play from the default
 * start. Assertions cover scores, sounds, rising rows, combos, the end screen, the best score
 * saved to the prefs file, and pause, exit and replay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameTests : Play
{
    /// <summary>Starts scene on the first seed whose board, after ready-go, has what the test needs.</summary>
    string Board(string scene, Func<string, bool> wanted, params string[] before)
    {
        // Seeds are tried from 1 upward. Each seed restarts the scene and runs the before commands
        // ahead of the 3 s ready-go wait.
        for (int seed = 1; ; seed++)
        {
            Start(scene, seed);
            Run(before);
            string board = Run("wait 3", "show");
            if (wanted(board))
                return board;
        }
    }

    static IEnumerable<Shown[]> LlkPairs(string board)
    {
        // Only the row at y 61 is searched. Each unordered pair of equal sprites is yielded once,
        // left cube first.
        List<Shown> row = Sprites(board, "Cube").Where(c => c.y == 61).ToList();
        return from a in row from b in row where a.x < b.x && a.sprite == b.sprite select new[] { a, b };
    }

    [Fact]
    public void LlkLinkingTwoBlocksOfOneKindScores()
    {
        string board = Board("llk", b => true);
        Shown[] pair = LlkPairs(board).First();
        string linked = Run("tap " + pair[0].At, "tap " + pair[1].At, "wait 0.5", "show");
        Assert.Contains("sound llk/score", linked);
        Assert.Equal(10, Score(linked));
        Assert.DoesNotContain(Sprites(linked, "Cube"), c => c.At == pair[0].At || c.At == pair[1].At);
    }

    [Fact]
    public void LlkPathOfTwoTurnsOverTheRowIsDrawnAndClears()
    {
        // The two cubes must be more than 130 px apart so they are not neighbours and the link has
        // to pass over the row.
        string board = Board("llk", b => LlkPairs(b).Any(p => p[1].x - p[0].x > 130));
        Shown[] pair = LlkPairs(board).First(p => p[1].x - p[0].x > 130);
        string drawn = Run("tap " + pair[0].At, "tap " + pair[1].At, "show");
        Assert.Contains("LLK/Sprite/LinkLight/", drawn);
        Assert.Equal(10, Score(Run("wait 0.5", "show")));
    }

    [Fact]
    public void LlkRowsRiseEveryThreeSecondsOrOnASwipeUntilTheTopEndsIt()
    {
        Start("llk");
        int first = Sprites(Run("wait 2.3", "show"), "Cube").Count;
        // Each new row adds five cubes: one row comes after 3 s, and one right away on an upward
        // swipe.
        Assert.Equal(first + 5, Sprites(Run("wait 3", "show"), "Cube").Count);
        Assert.Equal(first + 10, Sprites(Run("down 320 300", "up 320 600", "show"), "Cube").Count);
        // The rising rows reach the top about 21.5 s later, and the exit button follows 1.5 s
        // after game over.
        Assert.Contains("gameover", Run("wait 21.5", "show"));
        Assert.Contains("ExitButton", Run("wait 1.5", "show"));
    }

    /// <summary>The drag that draws a chain of three matching the targets, forwards or backwards.</summary>
    static string[] PyeChain(string board, bool backwards)
    {
        List<Shown> cubes = Sprites(board, "Cube");
        // Targets are the cubes below y 650 on screen, read left to right, and backwards reverses
        // them.
        List<string> target = cubes.Where(c => c.y > 650).OrderBy(c => c.x).Select(c => c.Kind).ToList();
        if (backwards)
            target.Reverse();
        List<Shown> grid = cubes.Where(c => c.y < 650).ToList();
        // Grid neighbours are 118 px apart, so a Manhattan distance under 130 admits only the four
        // straight neighbours and rules out diagonals.
        Func<Shown, Shown, bool> next = (a, b) => Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) < 130 && a != b;
        // c != a stops the chain from stepping back onto its first cube, and null means no chain
        // exists on this board.
        return (from a in grid where a.Kind == target[0]
                from b in grid where b.Kind == target[1] && next(a, b)
                from c in grid where c.Kind == target[2] && next(b, c) && c != a
                select new[] { "down " + a.At, "move " + b.At, "move " + c.At, "up " + c.At }).FirstOrDefault();
    }

    [Fact]
    public void PyeChainMatchingTheTargetsScoresAndDrawsNewTargets()
    {
        string board = Board("pye", b => PyeChain(b, false) != null);
        string played = Run(PyeChain(board, false).Concat(new[] { "wait 1", "show" }).ToArray());
        Assert.Contains("sound pye/true", played);
        // A matched chain of three scores 35 and starts the combo at 1.
        Assert.Equal(35, Score(played));
        Assert.Contains("o_one digit/1", played);
    }

    [Fact]
    public void PyeChainDrawnBackwardsCountsAndAWrongOneResetsTheCombo()
    {
        // The backwards chain must start on a different cube than the forward one, so the reversed
        // order is what gets tested. The null-conditional covers a board with no forward chain.
        string board = Board("pye", b => PyeChain(b, true) != null && PyeChain(b, true)[0] != PyeChain(b, false)?[0]);
        string played = Run(PyeChain(board, true).Concat(new[] { "wait 1", "show" }).ToArray());
        Assert.Equal(35, Score(played));
        Shown far = Sprites(played, "Cube").First(c => c.y < 650);
        // A straight drag over three cubes rarely matches the targets, and when it happens to
        // match, the wrong-chain checks are skipped.
        string wrong = Run("down " + far.At, "move " + (far.x + 118) + " " + far.y, "move " + (far.x + 236) + " " + far.y, "up " + (far.x + 236) + " " + far.y, "show");
        if (!wrong.Contains("sound pye/true"))
        {
            Assert.Contains("sound pye/false", wrong);
            Assert.DoesNotContain("o_one", wrong);
        }
    }

    [Fact]
    public void PyeDragTwoStepsStraightUpOrOntoAnotherThirdTileSelectsThatPath()
    {
        Start("pye");
        string up = Run("wait 3", "down 557 83", "move 557 320", "show", "up 557 320");
        Assert.DoesNotContain("error", up);
        // Tiles whose sprite ends in "/3" mark the selected path. A two-step drag straight up
        // selects the middle tile that was skipped.
        Assert.Equal(new[] { "557 83", "557 202", "557 320" }, Sprites(up, "Cube").Where(c => c.sprite.EndsWith("/3")).Select(c => c.At));
        string bent = Run("down 83 83", "move 202 83", "move 320 83", "move 202 202", "show", "up 202 202");
        // Moving from the third tile onto another tile next to the second swaps that tile in as
        // the path's end.
        Assert.Equal(new[] { "83 83", "202 83", "202 202" }, Sprites(bent, "Cube").Where(c => c.sprite.EndsWith("/3")).Select(c => c.At));
    }

    static List<Shown> PplGrid(string board)
    {
        // The shooter's row (y ≤ 100) and tiles shown with a "/3" sprite are left out of the grid.
        return Sprites(board, "PPL_Cube").Where(c => c.y > 100 && c.y < 640 && !c.sprite.EndsWith("/3")).ToList();
    }

    /// <summary>Shoots into the column whose lowest cube is of the shooter's kind, or the first.</summary>
    string PplShot(string board, string wait = "wait 2")
    {
        string kind = Sprites(board, "PPL_Cube").First(c => c.y < 100).Kind;
        // For each column, the cube with the smallest y is checked, and the first of its kind is
        // aimed at. With no match, x 80 is used.
        Shown target = PplGrid(board).GroupBy(c => c.x).Select(g => g.OrderBy(c => c.y).First()).FirstOrDefault(c => c.Kind == kind);
        int x = target == null ? 80 : target.x;
        return Run("down " + x + " 300", "up " + x + " 300", wait, "show");
    }

    [Fact]
    public void PplStartsOnTheStarButtonAndAShotClearsItsKind()
    {
        Start("ppl");
        Assert.Empty(Sprites(Run("wait 3", "show"), "PPL_Cube"));
        string board = Run("tap 320 213", "wait 3", "show");
        // The board starts with 14 cubes in the grid.
        Assert.Equal(14, PplGrid(board).Count);
        string shot = board;
        // Up to ten shots are fired until one scores.
        for (int i = 0; i < 10 && Score(shot) == 0; i++)
            shot = PplShot(shot);
        Assert.Contains("sound ppl/shotdown", shot);
        Assert.True(Score(shot) >= 23);
    }

    [Fact]
    public void PplChainedClearsScoreThreeMoreForEachCube()
    {
        Start("ppl");
        string board = Run("tap 320 213", "wait 3", "show");
        for (int i = 0; i < 6; i++)
        {
            string shot = PplShot(board, "wait 0.6");
            // The shot cube joins the grid, hence the +1. For n > 1 cleared, cube k scores 10 +
            // 3k; for example, 3 cleared give 10 + 13 + 16 = 39. A single cube scores nothing.
            int cleared = PplGrid(board).Count + 1 - PplGrid(shot).Count;
            int expected = Enumerable.Range(0, cleared > 1 ? cleared : 0).Sum(k => 10 + 3 * k);
            Assert.Equal(Score(board) + expected, Score(shot));
            board = shot;
        }
        Assert.True(Score(board) > 0);
    }

    static List<string> Lit(string board)
    {
        // Each line "tagN Bulb/sprite/D/" yields D, the bulb to press, in the order the row is
        // shown.
        return Regex.Matches(board, "^tag\\d Bulb/sprite/(\\d)/", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
    }

    [Fact]
    public void BulbPressedInTheirOrderScoresAndLengthensTheRow()
    {
        Start("bulb");
        string board = Run("wait 3", "show");
        List<string> row = Lit(board);
        Assert.Equal(3, row.Count);
        Assert.DoesNotContain("button bulb0", board);
        // A correct row of three scores 60 and the next row has four bulbs.
        string played = Run(new[] { "wait 0.5" }.Concat(row.Select(k => "click bulb" + k)).Concat(new[] { "wait 1", "show" }).ToArray());
        Assert.Contains("sound bulb/right", played);
        Assert.Equal(60, Score(played));
        Assert.Equal(4, Lit(played).Count);
    }

    [Fact]
    public void BulbWrongPressStartsANewRowOfThree()
    {
        Start("bulb");
        List<string> row = Lit(Run("wait 3", "show"));
        Run(new[] { "wait 0.5" }.Concat(row.Select(k => "click bulb" + k)).Concat(new[] { "wait 1.3" }).ToArray());
        // The wrong bulb is the first of 0 to 3 that differs from the first bulb of the new row.
        string wrong = "0123".First(c => c.ToString() != Lit(Run("show"))[0]).ToString();
        string played = Run("wait 1.2", "click bulb" + wrong, "wait 1", "show");
        Assert.Contains("sound bulb/wrong", played);
        // A wrong press costs no points; the score stays 60 and a row of three starts.
        Assert.Equal(60, Score(played));
        Assert.Equal(3, Lit(played).Count);
    }

    [Fact]
    public void TimeUpShowsTheEndScreenAndSavesTheBestForTheChooser()
    {
        Assert.Contains("scene 3 pye", FromChooser(1));
        string board = Run("wait 3", "show");
        Assert.Contains("sound go", board);
        string[] chain = PyeChain(board, false) ?? PyeChain(board, true);
        Run(chain);
        int score = Score(Run("wait 1", "show"));
        // A score from 1 to 49 keeps the tens digit single, so end6 alone holds it.
        Assert.InRange(score, 1, 49);
        string end = Run("wait 59", "show");
        Assert.Contains("timeup", end);
        end = Run("wait 2", "show");
        Assert.Contains("android showSpot", end);
        Assert.Contains("end0 digit/" + score % 10, end);
        Assert.Contains("end5 digit/" + score % 10, end);
        Assert.Contains("end6 digit/" + score / 10, end);
        // The best score is saved as game1 in the prefs file and shown as nums4 once back in the
        // chooser menu.
        Assert.Contains("game1=" + score, File.ReadAllText(prefs));
        string menu = Run("tap 320 355", "wait 0.5", "show");
        Assert.Contains("scene 1 menu", menu);
        Assert.Contains("nums4 digit/" + score % 10, menu);
    }

    [Fact]
    public void PauseStopsTheClockResumeGoesOnAndExitLeavesForTheChooser()
    {
        Start("pye");
        Run("wait 3");
        // The button at 586 1083 pauses, and 70 s of paused waiting do not reach time-up. 320 675
        // resumes, Escape toggles the pause, and 320 461 exits.
        string paused = Run("tap 586 1083", "wait 70", "show");
        Assert.Contains("pausepanel", paused);
        Assert.DoesNotContain("timeup", paused);
        Assert.DoesNotContain("pausepanel", Run("tap 320 675", "show"));
        Assert.Contains("pausepanel", Run("key Escape", "show"));
        Assert.DoesNotContain("pausepanel", Run("key Escape", "show"));
        Assert.Contains("scene 1 menu", Run("tap 586 1083", "tap 320 461", "wait 0.1"));
    }

    [Fact]
    public void ExitFromPauseLeavesTheChooserRunning()
    {
        Start("ppl");
        Run("tap 320 213", "wait 3", "tap 586 1083", "tap 320 461", "wait 0.1");
        // After exit, the chooser still answers a swipe: dragging from 500 to 100 moves picture 1
        // to world position (0, 100).
        Assert.Contains("pic menu/pic/1 world (0.00, 100.00)", Run("down 500 568", "move 100 568", "up 100 568", "wait 1", "show"));
    }

    [Fact]
    public void ReplayAfterTheEndOrMidGameStartsAFreshRound()
    {
        Start("bulb");
        // The round ends after 65 s. Escape, replay and the tap at 320 675 then bring back a row
        // of three.
        string row = Run("wait 65", "key Escape", "click replay", "tap 320 675", "wait 0.3", "show");
        Assert.Equal(3, Lit(row).Count);
        string played = Run(new[] { "wait 1" }.Concat(Lit(row).Select(k => "click bulb" + k)).Concat(new[] { "wait 1", "show" }).ToArray());
        Assert.Equal(60, Score(played));
        Start("ppl");
        string replayed = Run("tap 320 213", "wait 8", "tap 586 1083", "click replay", "tap 320 675", "wait 0.5", "show");
        // Replaying ppl mid-game refills the grid to between 12 and 15 cubes.
        Assert.InRange(PplGrid(replayed).Count, 12, 15);
    }

    [Fact]
    public void ReplayRestartsTheBoardAndTheScore()
    {
        string board = Board("pye", b => PyeChain(b, false) != null);
        Run(PyeChain(board, false));
        string replayed = Run("wait 1", "tap 586 1083", "click replay", "tap 320 675", "wait 1", "show");
        Assert.Equal(0, Score(replayed));
        Assert.NotEqual(Sprites(board, "Cube").Select(c => c.sprite), Sprites(replayed, "Cube").Select(c => c.sprite));
    }
}
