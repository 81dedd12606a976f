/*
 * Drives the game through text scripts given to PlayerRun.Run (set, wait, show, tap, click, send)
 * and checks what comes back: boards printed by show, java: call lines, UI texts and the prefs
 * file. Each expected board is computed from the board before the turn: Group gives the tapped
 * group, After clears it and settles the board, and Square gives a bomb's blast. A cell holds 0
 * when empty and 101 for a bomb. A clear of n pieces scores 5·n², and a blast adds 100 per bomb
 * plus 5·k² for the k other pieces it takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Every script opens with this prefix, the same one First is read from, so a tap chosen on
    /// First lands on the board that a test's run starts with.
    /// </summary>
    const string Start = PlayerRun.Status + "\nwait 2\n";

    static int[,] m_First;

    // The first board of seed 1, for choosing taps before a run.
    static int[,] First
    {
        get
        {
            if (m_First == null)
            {
                m_First = PlayerRun.Boards(PlayerRun.Run(Start + "show\n"))[0];
            }
            return m_First;
        }
    }

    // The board after a turn: the cleared tiles empty (a new bomb on its tile), pieces fall, empty
    // columns close to the left.
    static int[,] After(int[,] board, IEnumerable<(int row, int col)> cleared, (int row, int col)? bomb = null)
    {
        // After works on a copy and never changes the caller's board, which PlayToEnd relies on
        // when it stores each board before the next turn.
        int[,] next = (int[,])board.Clone();
        foreach (var (row, col) in cleared)
        {
            next[row, col] = 0;
        }
        if (bomb.HasValue)
        {
            // The bomb is written after the clear, so a bomb on a cleared tile survives as 101 and
            // falls like any other piece.
            next[bomb.Value.row, bomb.Value.col] = 101;
        }
        // Each column is read bottom-up and its pieces are stacked from row 9 upward, so gaps
        // close. to moves on only when the column received a piece (row < 9), so an empty column
        // is dropped and the later columns shift left. For example, with column 2 empty, column
        // 3's pieces land in result column 2.
        int[,] result = new int[10, 10];
        int to = 0;
        for (int col = 0; col < 10; col++)
        {
            int row = 9;
            for (int from = 9; from >= 0; from--)
            {
                if (next[from, col] != 0)
                {
                    result[row--, to] = next[from, col];
                }
            }
            to += row < 9 ? 1 : 0;
        }
        return result;
    }

    /// <summary>
    /// Gives the non-empty cells of the square that reaches offset cells each way, clipped at the
    /// board edge, with the centre included. For example, offset 1 at the corner (9, 0) covers rows
    /// 8–9 and columns 0–1, at most 4 cells.
    /// </summary>
    static List<(int row, int col)> Square(int[,] board, int row, int col, int offset)
    {
        List<(int, int)> cells = new List<(int, int)>();
        for (int r = Math.Max(0, row - offset); r <= Math.Min(9, row + offset); r++)
        {
            for (int c = Math.Max(0, col - offset); c <= Math.Min(9, col + offset); c++)
            {
                if (board[r, c] != 0)
                {
                    cells.Add((r, c));
                }
            }
        }
        return cells;
    }

    static IEnumerable<(int row, int col)> Tiles()
    {
        // Tiles runs along row 9 first, left to right, then moves upward, so i = 10 gives (8, 0);
        // First(...) on it picks the lowest, leftmost match.
        return Enumerable.Range(0, 100).Select(i => (9 - i / 10, i % 10));
    }

    static List<(int row, int col)> Bombs(int[,] board)
    {
        return Tiles().Where(t => board[t.row, t.col] == 101).ToList();
    }

    static int Count(string output, string line)
    {
        return PlayerRun.Lines(output).Count(l => l == line);
    }

    static int Pieces(int[,] board)
    {
        return board.Cast<int>().Count(id => id != 0);
    }

    [Fact]
    public void TapClearsGroupAndIgnoresLoneAndBusyTaps()
    {
        var a = PlayerRun.FindGroup(First);
        var groupA = PlayerRun.Group(First, a.row, a.col);
        // b is another group of two or more, tapped right after a with no wait; the asserts below
        // check that this tap does nothing while a's clear runs.
        var b = Tiles().First(t => PlayerRun.Group(First, t.row, t.col).Count > 1 && !groupA.Contains(t));
        int[,] cleared = After(First, groupA);
        // lone is a piece with no same-id neighbour on the board left after a's clear.
        var lone = Tiles().First(t => cleared[t.row, t.col] != 0 && PlayerRun.Group(cleared, t.row, t.col).Count == 1);

        string output = PlayerRun.Run(Start + $"show\ntap {a.row} {a.col}\ntap {b.row} {b.col}\nwait 2\nshow\ntap {lone.row} {lone.col}\nwait 2\nshow\n");

        List<int[,]> boards = PlayerRun.Boards(output);
        int n = groupA.Count;
        // Exactly one clear is reported, and it is a's group of n pieces.
        Assert.Equal(1, PlayerRun.Lines(output).Count(l => l.StartsWith("java: onClickDisappear(")));
        Assert.Equal(1, Count(output, $"java: onClickDisappear({n})"));
        // One clear scores 5·n², so n = 4 gives 80/800.
        Assert.Equal($"{5 * n * n}/800", PlayerRun.Text(output, "Progress_txt"));
        Assert.Equal(After(boards[0], groupA), boards[1]);
        Assert.Equal(boards[1], boards[2]);
    }

    [Fact]
    public void BombFromBigClearBlastsSquare()
    {
        // The second argument, 3, matches getBombCondition 3 in the script, and the asserts below
        // expect this clear to leave a bomb at a.
        var a = PlayerRun.FindGroup(First, 3);
        var group = PlayerRun.Group(First, a.row, a.col);
        string prefs = PlayerRun.NewPrefs();

        // The first tap on the bomb closes the area guide.
        string output = PlayerRun.Run("set getBombCondition 3\n" + Start + $"show\ntap {a.row} {a.col}\nwait 2\nshow\ntap {a.row} {a.col}\nwait 1\ntap {a.row} {a.col}\nwait 2\nshow\n", 1, prefs);

        List<int[,]> boards = PlayerRun.Boards(output);
        Assert.Equal(After(boards[0], group, a), boards[1]);
        Assert.Equal(101, boards[1][a.row, a.col]);
        Assert.Equal(1, Count(output, "java: onBombCreate()"));
        Assert.Equal(1, Count(output, "java: onBombGuideShow()"));
        Assert.Contains("\"ShowAreaGuide\":1", File.ReadAllText(prefs));
        // A blast with offset 1 takes the 3 x 3 square around the bomb, the bomb included.
        var square = Square(boards[1], a.row, a.col, 1);
        Assert.Equal(After(boards[1], square), boards[2]);
        Assert.Equal(1, Count(output, "java: onBombClick(0)"));
        Assert.Equal(1, Count(output, $"java: onClickDisappear({square.Count})"));
        // k leaves out the bomb tile. For example, a group of 3 and a full square of 9 give 45 +
        // 100 + 5·64 = 465/800.
        int k = square.Count - 1;
        Assert.Equal($"{5 * group.Count * group.Count + 100 + 5 * k * k}/800", PlayerRun.Text(output, "Progress_txt"));
    }

    [Fact]
    public void BigRangeBlastSetsOffBombInside()
    {
        // A second bomb made within the 5 x 5 square of the first: both blow, two blasts scored.
        var a = PlayerRun.FindGroup(First, 3);
        int n = PlayerRun.Group(First, a.row, a.col).Count;
        int[,] one = After(First, PlayerRun.Group(First, a.row, a.col), a);
        // second(t) is the board after tapping t's group on one, with the new bomb made at t.
        Func<(int row, int col), int[,]> second = t => After(one, PlayerRun.Group(one, t.row, t.col), t);
        // b is a plain piece (neither empty nor a bomb) in a group of 3 or more whose new bomb
        // ends at most two rows and two columns from the first bomb, which puts it inside the
        // first bomb's 5 x 5 square.
        var b = Tiles().First(t => one[t.row, t.col] is > 0 and < 101 && PlayerRun.Group(one, t.row, t.col).Count >= 3
            && Bombs(second(t)) is var s && Math.Max(Math.Abs(s[0].row - s[1].row), Math.Abs(s[0].col - s[1].col)) <= 2);
        int m = PlayerRun.Group(one, b.row, b.col).Count;
        // x and y are the two bombs in Tiles order, and the script taps x.
        var (x, y) = (Bombs(second(b))[0], Bombs(second(b))[1]);

        // The tap on the first bomb closes the area guide.
        string output = PlayerRun.Run("set getBombCondition 3\nset getBombRange 5\n" + Start + $"tap {a.row} {a.col}\nwait 2\ntap {a.row} {a.col}\nwait 1\ntap {b.row} {b.col}\nwait 2\nshow\ntap {x.row} {x.col}\nwait 3\nshow\n");

        List<int[,]> boards = PlayerRun.Boards(output);
        // The script's first show comes after both bombs are made, so boards[0] is the board with
        // two bombs.
        Assert.Equal(second(b), boards[0]);
        // Union counts a cell shared by the two squares only once.
        var blown = Square(boards[0], x.row, x.col, 2).Union(Square(boards[0], y.row, y.col, 2)).ToList();
        Assert.Equal(After(boards[0], blown), boards[1]);
        Assert.Equal(1, Count(output, $"java: onClickDisappear({blown.Count})"));
        // k leaves out both bomb tiles, and the 200 is 100 per bomb.
        int k = blown.Count - 2;
        Assert.Equal($"{5 * (n * n + m * m + k * k) + 200}/800", PlayerRun.Text(output, "Progress_txt"));
    }

    // Taps the first group from the bottom until none is left; returns the script, the score,
    // the pieces left and the board shown before each tap.
    static (string script, int score, int left, List<int[,]> boards) PlayToEnd()
    {
        // With getBombCondition 100, After without a bomb serves as the model of every turn.
        StringBuilder script = new StringBuilder("set getBombCondition 100\n" + Start);
        List<int[,]> boards = new List<int[,]>();
        int[,] board = First;
        int score = 0;
        while (Tiles().Any(t => board[t.row, t.col] != 0 && PlayerRun.Group(board, t.row, t.col).Count > 1))
        {
            var t = PlayerRun.FindGroup(board);
            var group = PlayerRun.Group(board, t.row, t.col);
            score += 5 * group.Count * group.Count;
            boards.Add(board);
            board = After(board, group);
            // Each tap follows a two-second wait and a show, so boards[i] lines up with the i-th
            // printed board.
            script.Append($"wait 2\nshow\ntap {t.row} {t.col}\n");
        }
        return (script.ToString(), score, Pieces(board), boards);
    }

    [Fact]
    public void LevelEndsWhenNoGroupIsLeft()
    {
        var (script, score, left, boards) = PlayToEnd();
        string prefs = PlayerRun.NewPrefs();

        string output = PlayerRun.Run(script + "wait 6\n", 1, prefs);

        // Every turn's fall and left shift, as computed from the board before.
        Assert.Equal(boards, PlayerRun.Boards(output));
        Assert.Equal(1, Count(output, $"java: onGameClickDisappearFinished({left})"));
        Assert.Equal(1, Count(output, $"java: upgradeLevel(1, {score})"));
        // Finishing level 1 saves MaxLevel 2 and stores the played score as AllCore.
        Assert.Equal($"{{\"MaxLevel\":2,\"AllCore\":{score},\"ShowAreaGuide\":0}}", File.ReadAllText(prefs).Trim());
    }

    [Fact]
    public void LevelEndAddsLastPiecesReward()
    {
        var (script, score, left, _) = PlayToEnd();

        // Thirty steps of wait 0.2 and show add up to the same six seconds after the last tap as
        // the other test.
        string output = PlayerRun.Run("set isLastChessRewardEnable true\n" + script + string.Concat(Enumerable.Repeat("wait 0.2\nshow\n", 30)));

        Assert.Equal(1, Count(output, $"java: upgradeLevel(1, {score + 100})"));
        Assert.Equal("奖励100分", PlayerRun.Text(output, "GameEndScoreText"));
        Assert.Equal($"剩余{left}个棋子", PlayerRun.Text(output, "GameEndNumText"));
    }

    [Fact]
    public void NextLevelStartsNewBoard()
    {
        string output = PlayerRun.Run(PlayToEnd().script + "wait 6\nsend OnLoadNextLevelEvent {\"highest_level\":2,\"color_count_type\":4}\nwait 0.1\nshow\nwait 2.5\nshow\n");

        List<int[,]> boards = PlayerRun.Boards(output);
        // LastIndexOf searches backward from its start index, so starting one position before the
        // last camera: finds the one before it. first is therefore the output before the two shows
        // that follow the send.
        string first = output.Substring(0, output.LastIndexOf("camera:", output.LastIndexOf("camera:") - 1));
        Assert.Equal("2", PlayerRun.Text(first, "CurLevel_Text"));
        Assert.Equal("2", PlayerRun.Text(first, "AllLevel_txt"));
        Assert.Equal(1, Count(first, "java: onStartGame(False)"));
        // One start inside first and two in the whole output place the second start after the
        // send.
        Assert.Equal(2, Count(output, "java: onStartGame(False)"));
        Assert.Equal(0, Pieces(boards[^2]));
        Assert.Equal(100, Pieces(boards[^1]));
    }

    [Fact]
    public void IdleReportsRepeatAndRestartAfterTap()
    {
        var t = PlayerRun.FindGroup(First);

        string output = PlayerRun.Run(Start + $"tap {t.row} {t.col}\nwait 4.9\nshow\nwait 0.2\nshow\nwait 5.1\nshow\n");

        string[] parts = output.Split("camera:");
        // parts[0] ends 4.9 s after the tap, parts[1] at 5.1 s and parts[2] at 10.2 s. No report
        // comes before 5 s, although the game began two seconds before the tap, so the idle timer
        // restarts at the tap and then reports once every five seconds.
        Assert.Equal(new[] { 0, 1, 1 }, parts.Take(3).Select(p => Count(p, "java: noTouchActionLittleSecond()")).ToArray());
    }

    [Fact]
    public void ClearGoesColumnByColumnFromTheBottomUp()
    {
        (int row, int col) tile = Tiles().OrderByDescending(t => PlayerRun.Group(First, t.row, t.col).Count).First();
        // The expected clear order goes through the columns left to right, each from the bottom
        // row up.
        List<(int row, int col)> order = PlayerRun.Group(First, tile.row, tile.col).OrderBy(t => t.col).ThenByDescending(t => t.row).ToList();
        StringBuilder script = new StringBuilder("set getBombCondition 100\n" + Start + "tap " + tile.row + " " + tile.col + "\nshow\n");
        // Insert with a count adds the step order.Count − 1 times, giving one show per cleared
        // piece, 0.066 s apart, with the first show right after the tap.
        script.Insert(script.Length, "wait 0.066\nshow\n", order.Count - 1);
        List<int[,]> boards = PlayerRun.Boards(PlayerRun.Run(script.ToString()));
        for (int i = 0; i < order.Count; i++)
        {
            // boards[i] must have exactly the first i + 1 pieces of order empty; sorting lets the
            // two be compared as sets.
            Assert.Equal(order.Take(i + 1).OrderBy(t => t), Tiles().Where(t => boards[i][t.row, t.col] == 0).OrderBy(t => t));
        }
    }

    // The group that the hints play on: CheckEnd's tile, the first in guid order (from the top left)
    // with a same-id neighbour, as `show` prints it.
    static string Hint(int[,] board)
    {
        (int row, int col) tile = Enumerable.Range(0, 100).Select(i => (i / 10, i % 10))
            .First(t => board[t.Item1, t.Item2] != 0 && PlayerRun.Group(board, t.Item1, t.Item2).Count > 1);
        // The scan starts at row 0, the top, unlike Tiles; the group's cells are printed as "
        // row,col", sorted by row and then by column.
        return "tips:" + string.Concat(PlayerRun.Group(board, tile.row, tile.col).OrderBy(t => t).Select(t => " " + t.row + "," + t.col));
    }

    [Fact]
    public void HintsPlayAfterThreeSecondsOfEveryTurn()
    {
        string hint = Hint(First);
        string[] tile = hint.Split(' ')[1].Split(',');
        string output = PlayerRun.Run("set getBombCondition 100\n" + Start + "wait 0.5\nshow\nwait 2\nshow\ntap " + tile[0] + " " + tile[1] + "\nwait 4\nshow\n");
        string[] tips = PlayerRun.Lines(output).Where(line => line.StartsWith("tips:")).ToArray();
        // At 2.5 s the tips line is empty, and at 4.5 s it shows the hint for First.
        Assert.Equal("tips:", tips[0]);
        Assert.Equal(hint, tips[1]);
        int[,] before = PlayerRun.Boards(output)[1];
        // Four seconds after the tap, the hint is for the board that the tap leaves.
        Assert.Equal(Hint(After(before, PlayerRun.Group(before, int.Parse(tile[0]), int.Parse(tile[1])))), tips[2]);
    }

    [Fact]
    public void RestartFromReconnectionBuildsNewBoard()
    {
        string prefs = PlayerRun.NewPrefs();
        // With this saved progress, the first show must list the Game Reconnection screen.
        File.WriteAllText(prefs, "{\"MaxLevel\":3,\"AllCore\":50,\"ShowAreaGuide\":0}");

        string output = PlayerRun.Run(Start + "show\nclick RestartBtn\nwait 2\nshow\n", 1, prefs);

        string[] parts = output.Split("camera:");
        Assert.Contains("shown: Game Reconnection", parts[0]);
        Assert.Equal(1, Count(parts[1], "java: onClickRestartGame()"));
        Assert.Equal(1, Count(parts[1], "java: onStartGame(True)"));
        Assert.Equal(100, Pieces(PlayerRun.Boards(output)[1]));
    }
}
