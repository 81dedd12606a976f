/*
 * Drives the Player with text scripts and checks the lines it prints: host calls prefixed "java:",
 * screens, text fields, progress fills, sounds, logs and boards. Status builds the host's
 * game-status message and PlayToEnd builds a script that clears a level without reading the board.
 * Each test runs a script through PlayerRun.Run and reads the output through PlayerRun's Lines,
 * Text and Boards helpers. Index compares the positions of lines, so a test can check the order of
 * host calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

/// <summary>
/// Start, loading, the host's game status and the level start (issues 2, 4 and 5), through the Player.
/// </summary>
public class LoadingTests
{
    /// <summary>
    /// A status line (120 coins and the given fields), then time for the level start.
    /// </summary>
    private static string Status(string fields = "", int level = 1, int colours = 4)
    {
        // The fields are appended right after coin_value inside the braces, so a non-empty value
        // must start with a comma. For example, Status(",\"is_new_ui\":true") gives
        // {"highest_level":1,"color_count_type":4,"coin_value":120,"is_new_ui":true}.
        return "send OnGetGameStatusSuccessEvent {\"highest_level\":" + level + ",\"color_count_type\":" + colours
            + ",\"coin_value\":120" + fields + "}\nwait 2\n";
    }

    /// <summary>
    /// Plays a level to its end without knowing the board: no bombs, and every tile tapped bottom-up,
    /// three passes (seed 1 ends in the third); a tap on a lone piece does nothing.
    /// </summary>
    private static string PlayToEnd(string sets, string status)
    {
        // The set lines come before the status, so the settings are already in place when that
        // status starts the level.
        StringBuilder script = new StringBuilder("set getBombCondition 100\n" + sets + status);
        for (int pass = 0; pass < 3; pass++)
        {
            // Each pass taps all 10 rows by 10 columns, so three passes give 300 taps, and the 0.3
            // waits add 90 seconds of script time.
            for (int row = 9; row >= 0; row--)
            {
                for (int col = 0; col < 10; col++)
                {
                    script.Append("tap " + row + " " + col + "\nwait 0.3\n");
                }
            }
        }
        // The last wait lets the end of the level finish before show prints the final state.
        return script.Append("wait 3\nshow\n").ToString();
    }

    private static int[] Ids(int[,] board)
    {
        // Cast flattens the two-dimensional board row by row, and Distinct with the sort leaves
        // the set of ids in ascending order. A four-colour board, for example, gives {1,2,3,4}.
        return board.Cast<int>().Distinct().OrderBy(id => id).ToArray();
    }

    private static int Index(string output, string line)
    {
        // This returns -1 when the line is missing. That is why each order check first asserts >=
        // 0: otherwise a missing earlier line would pass the less-than test.
        return Array.IndexOf(PlayerRun.Lines(output), line);
    }

    [Fact]
    public void StartCallsTheHostAndShowsItsLoadingTip()
    {
        string output = PlayerRun.Run("wait 0.5\nshow\nwait 5\nshow\n");
        Assert.True(Index(output, "java: onUnityInitFinished()") >= 0);
        Assert.True(Index(output, "java: onUnityInitFinished()") < Index(output, "java: onStartLoading()"));
        Assert.Equal("Loading tip", PlayerRun.Text(output, "Tip_txt"));
        Assert.Contains("shown: Loading", PlayerRun.Lines(output));
        // The bar eases toward 0.98 and never fills.
        string[] fills = PlayerRun.Lines(output).Where(line => line.StartsWith("fill: Progress ")).ToArray();
        // The offset 15 skips "fill: Progress ". InvariantCulture makes the decimal point parse
        // the same way on every machine locale.
        float early = float.Parse(fills[0].Substring(15), System.Globalization.CultureInfo.InvariantCulture);
        // At the first show (0.5 seconds) the bar is only part of the way. By the second show,
        // five seconds later, it must sit at exactly 0.98.
        Assert.InRange(early, 0.3f, 0.97f);
        Assert.Equal("fill: Progress 0.98", fills[1]);
    }

    [Fact]
    public void SameSeedGivesSameBoard()
    {
        string script = Status() + "show\n";
        int[,] first = PlayerRun.Boards(PlayerRun.Run(script))[0];
        Assert.Equal(first, PlayerRun.Boards(PlayerRun.Run(script))[0]);
        // A second seed must give a different board, so the board depends on the seed and not only
        // on the level.
        Assert.NotEqual(first, PlayerRun.Boards(PlayerRun.Run(script, seed: 2))[0]);
    }

    [Fact]
    public void StatusEndsLoadingAndStartsOldUiLevel()
    {
        string output = PlayerRun.Run(Status() + "show\n");
        Assert.True(Index(output, "java: onLoadingFinished()") >= 0);
        // The host must hear that loading finished before it hears that the game started.
        Assert.True(Index(output, "java: onLoadingFinished()") < Index(output, "java: onStartGame(False)"));
        Assert.Equal(new[] { 1, 2, 3, 4 }, Ids(PlayerRun.Boards(output).Single()));
        Assert.Equal("1", PlayerRun.Text(output, "CurLevel_Text"));
        Assert.Equal("800", PlayerRun.Text(output, "CurLevelTargetScore_txt"));
        Assert.Equal("0/800", PlayerRun.Text(output, "Progress_txt"));
        Assert.Equal("120", PlayerRun.Text(output, "Coin_Text"));
        Assert.Contains("shown: Game", PlayerRun.Lines(output));
    }

    /// <summary>
    /// The new UI's stars: with the host's 20,40,60 the level (1410 points for seed 1) ends on three stars
    /// (Wonderful); a bad answer is logged and the 1000/2000/3000 fallback gives fewer (Congratulations).
    /// </summary>
    [Fact]
    public void NewUiStarsComeFromHostAndBadAnswerFallsBack()
    {
        string status = Status(",\"is_new_ui\":true");
        string good = PlayerRun.Run(PlayToEnd("set getStarTargetScoreValueList 20,40,60\n", status));
        Assert.Contains("java: getStarTargetScoreValueList(1)", PlayerRun.Lines(good));
        Assert.DoesNotContain(PlayerRun.Lines(good), line => line.StartsWith("log:"));
        Assert.Contains("sound: enWonderful", PlayerRun.Lines(good));
        Assert.Equal("1", PlayerRun.Text(good, "NewCurrentLevel_txt"));
        Assert.Null(PlayerRun.Text(good, "CurLevel_Text"));
        string score = PlayerRun.Text(good, "NewCurrentScore_txt");
        // The score shown in the new UI must be the same score reported to the host when the level
        // ends.
        Assert.Contains("java: upgradeLevel(1, " + score + ")", PlayerRun.Lines(good));

        string bad = PlayerRun.Run(PlayToEnd("set getStarTargetScoreValueList x\n", status));
        string[] lines = PlayerRun.Lines(bad);
        Assert.Single(lines, line => line.StartsWith("log:"));
        // A value that cannot be parsed is logged exactly once under InitLevelData. The same
        // message is also reported to the host as a crash, and the level still finishes.
        Assert.StartsWith("log: InitLevelData error msg = The input string 'x'", lines.First(line => line.StartsWith("log:")));
        Assert.Contains(lines, line => line.StartsWith("java: onUnityCrash(condition:InitLevelData error msg = "));
        Assert.Contains("sound: enCongratulations", lines);
        // The score matches the good run because the seed and the taps are the same; only the star
        // thresholds differ.
        Assert.Contains("java: upgradeLevel(1, " + score + ")", lines);
    }

    [Fact]
    public void StatusFailureStopsLoadingUntilShowLoading()
    {
        // The status is sent after the failure event, so it falls inside the stalled stretch that
        // the assertions below check.
        string output = PlayerRun.Run("send OnGetGameStatusFailureEvent x\n" + Status() + "show\nsend OnShowLoadingEvent x\nwait 2\nshow\n");
        string[] lines = PlayerRun.Lines(output);
        // LastIndexOf finds the onStartLoading that follows OnShowLoadingEvent. It must come after
        // the first one, which means loading really restarted.
        int restart = Array.LastIndexOf(lines, "java: onStartLoading()");
        Assert.True(restart > Index(output, "java: onStartLoading()"));
        // Before the restart, the status sent after the failure is ignored: there is no board and
        // no loading-finished call, the tip stays up, and the bar is never filled.
        string before = string.Join("\n", lines.Take(restart));
        Assert.DoesNotContain("java: onLoadingFinished()", before);
        Assert.Empty(PlayerRun.Boards(before));
        Assert.Contains("Tip_txt: Loading tip", before);
        Assert.DoesNotContain("fill: Progress", before);
        string after = string.Join("\n", lines.Skip(restart));
        Assert.True(Index(after, "java: onLoadingFinished()") < Index(after, "java: onStartGame(False)"));
        Assert.Single(PlayerRun.Boards(after));
    }

    [Fact]
    public void HeadImageIsDownloadedFromStatusUrl()
    {
        // Binding to port 0 lets the system pick a free port. The listener is stopped right away
        // so that HttpListener can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // The server answers only one request, with 321 zero bytes, so the logged size shows the
        // Player used this body.
        server.GetContextAsync().ContinueWith(task =>
        {
            task.Result.Response.OutputStream.Write(new byte[321], 0, 321);
            task.Result.Response.Close();
        });
        string output;
        try
        {
            output = PlayerRun.Run(Status(",\"head_image_url\":\"http://127.0.0.1:" + port + "/head.png\"") + "show\n");
        }
        finally
        {
            // The server is closed in finally so that it does not outlive a run that throws.
            server.Close();
        }
        Assert.Contains("image: HeadImg 321 bytes", PlayerRun.Lines(output));

        // Nothing serves port 1 here, so the download fails. The failure must produce no image
        // line and no log, and the level must still start.
        string failed = PlayerRun.Run(Status(",\"head_image_url\":\"http://127.0.0.1:1/x\"") + "show\n");
        Assert.DoesNotContain(PlayerRun.Lines(failed), line => line.StartsWith("image:") || line.StartsWith("log:"));
        Assert.Single(PlayerRun.Boards(failed));
    }

    [Fact]
    public void FirstGuideLevelStartsWithoutError()
    {
        string output = PlayerRun.Run(Status(",\"is_game_guide_level\":true") + "show\n");
        Assert.DoesNotContain(PlayerRun.Lines(output), line => line.StartsWith("log:"));
        Assert.Contains("java: onStartGame(False)", PlayerRun.Lines(output));
        Assert.Equal(new[] { 1, 2, 3, 4 }, Ids(PlayerRun.Boards(output).Single()));
    }

    [Fact]
    public void ClearAndLevelEndPlaySounds()
    {
        string on = PlayerRun.Run(PlayToEnd("", Status()));
        string[] lines = PlayerRun.Lines(on);
        int clear = Array.FindIndex(lines, line => line.StartsWith("java: onClickDisappear("));
        // The offset 23 skips "java: onClickDisappear(" and TrimEnd drops the closing bracket. The
        // pieces cleared in that first clear must equal the destroy sounds played before it.
        int count = int.Parse(lines[clear].Substring(23).TrimEnd(')'));
        Assert.Equal(count, lines.Take(clear).Count(line => line == "sound: enDestroy"));
        int end = Array.FindIndex(lines, line => line.StartsWith("java: upgradeLevel(1, "));
        Assert.True(Index(on, "sound: enPerfect_clearance") >= 0);
        // The perfect-clearance sound must play before the level end is reported to the host.
        Assert.True(Index(on, "sound: enPerfect_clearance") < end);

        // With sound effects off, the level still ends but the clearance sound does not play.
        string off = PlayerRun.Run(PlayToEnd("set hasSoundEffect false\n", Status()));
        Assert.Contains(PlayerRun.Lines(off), line => line.StartsWith("java: upgradeLevel(1, "));
        Assert.DoesNotContain("sound: enPerfect_clearance", PlayerRun.Lines(off));
    }

    [Fact]
    public void TargetScoreFollowsLevel()
    {
        Dictionary<int, string> targets = new Dictionary<int, string>
        {
            { 1, "800" }, { 10, "10250" }, { 25, "35000" }, { 26, "37000" }, { 27, "39020" }
        };
        foreach (KeyValuePair<int, string> target in targets)
        {
            string output = PlayerRun.Run(Status(level: target.Key) + "show\n");
            Assert.Equal(target.Value, PlayerRun.Text(output, "CurLevelTargetScore_txt"));
        }
    }

    /// <summary>
    /// Five colours use the five-colour set; a count with no set (3) falls back to the four-colour set.
    /// The four-colour case is StatusEndsLoadingAndStartsOldUiLevel.
    /// </summary>
    [Fact]
    public void ColourCountChoosesLevelSet()
    {
        string five = PlayerRun.Run(Status(colours: 5) + "show\n");
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Ids(PlayerRun.Boards(five).Single()));

        string three = PlayerRun.Run(Status(colours: 3) + "show\n");
        Assert.DoesNotContain(PlayerRun.Lines(three), line => line.StartsWith("log:"));
        // With three colours the board must still be filled from a level set: no zero ids appear,
        // and nothing is logged.
        Assert.DoesNotContain(0, Ids(PlayerRun.Boards(three).Single()));
    }
}
