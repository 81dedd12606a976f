/*
 * Drives the Player through text scripts and checks how guide overlays, the reconnection panel and
 * the success hint decide which taps reach the board. Every script starts with Started and adds
 * tap, click, send, set and wait lines, with a show line wherever a snapshot is needed.
 * PlayerRun.Shows splits the output at those shows, so parts[i] holds what was printed since the
 * previous snapshot, up to and including the i-th one. Host calls are read as "java: " lines,
 * visible objects through PlayerRun.Shown, and boards through PlayerRun.Boards. Most tests tap
 * every other cell first to show that the overlay swallows those taps, and then tap the one target
 * it allows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class GuideTests
{
    /// <summary>
    /// Tests that need a status flag add it by replacing the closing "120}" of this text, so that
    /// text must stay in PlayerRun.Status.
    /// </summary>
    private const string Started = PlayerRun.Status + "\nwait 2\n";

    /// <summary>
    /// A plain start with no saved score (seed 1, default screen), shared by the tests that read it.
    /// </summary>
    private static readonly Lazy<string> m_Start = new Lazy<string>(() => PlayerRun.Run(Started + "show\n"));

    /// <summary>
    /// Writes one tap line for each cell of the 10 x 10 board, counting cells 0 to 99 row by row as
    /// row guid / 10 and column guid % 10, and skips the cells named in except. For example, guid
    /// 37 becomes "tap 3 7". With no arguments every cell is tapped.
    /// </summary>
    private static string TapAll(params (int row, int col)[] except)
    {
        StringBuilder lines = new StringBuilder();
        for (int guid = 0; guid < 100; guid++)
        {
            if (!except.Contains((guid / 10, guid % 10)))
            {
                lines.Append($"tap {guid / 10} {guid % 10}\n");
            }
        }
        return lines.ToString();
    }

    [Fact]
    public void ReconnectionPanelHoldsTheBoardUntilContinue()
    {
        string start = m_Start.Value;
        Assert.DoesNotContain("java: onRestartAlertShow()", start);
        Assert.DoesNotContain("Reconnection", PlayerRun.Shown(start));
        int[,] board = PlayerRun.Boards(start)[0];
        var (row, col) = PlayerRun.FindGroup(board);
        // The group is found on the plain start's board, and the final assertion expects that same
        // group to be removed after continuing, so the saved-score run must deal the same board.
        string prefs = PlayerRun.NewPrefs();
        File.WriteAllText(prefs, "{\"MaxLevel\":3,\"AllCore\":50,\"ShowAreaGuide\":0}");

        // parts[0] is the opening snapshot with the panel up, parts[1] follows the full sweep of
        // taps and the ContinueBtn click, and parts[2] follows the tap on the group.
        string[] parts = PlayerRun.Shows(PlayerRun.Run(Started + "show\n" + TapAll() + "wait 1\nclick ContinueBtn\nshow\n"
            + $"tap {row} {col}\nwait 1\nshow\n", prefs: prefs));

        Assert.Contains("java: onRestartAlertShow()", parts[0]);
        Assert.Contains("Reconnection", PlayerRun.Shown(parts[0]));
        Assert.Equal("上次游戏获得50分，是否继续？", PlayerRun.Text(parts[0], "DescribeTxt"));
        Assert.DoesNotContain("onClickDisappear", parts[1]);
        Assert.Contains("java: onClickContinueGame()", parts[1]);
        Assert.DoesNotContain("Reconnection", PlayerRun.Shown(parts[1]));
        Assert.Contains($"java: onClickDisappear({PlayerRun.Group(board, row, col).Count})", parts[2]);
    }

    [Fact]
    public void LevelGuideTakesOnlyItsGroup()
    {
        // Turns on the guide level by putting is_guide_level into the status JSON just before its
        // closing brace.
        string script = Started.Replace("120}", "120,\"is_guide_level\":true}") + "show\n";
        string first = PlayerRun.Run(script);
        Assert.Contains("java: onShowChessMatchGuideSuccess()", first);
        Assert.Contains("GuideRoot", PlayerRun.Shown(first));
        Assert.Contains("BlackBG", PlayerRun.Shown(first));
        // The guided group is CheckEnd's: the first tile, row by row from the top-left, with a
        // same-id neighbour.
        int[,] board = PlayerRun.Boards(first)[0];
        int guid = Enumerable.Range(0, 100).First(g => board[g / 10, g % 10] != 0 && PlayerRun.Group(board, g / 10, g % 10).Count > 1);
        List<(int row, int col)> group = PlayerRun.Group(board, guid / 10, guid % 10);

        // parts[1] follows taps on every cell outside the guided group and must leave both the
        // board and the guide unchanged. parts[2] follows a tap on the group's first cell and must
        // remove exactly the group's size.
        string[] parts = PlayerRun.Shows(PlayerRun.Run(script + TapAll(group.ToArray()) + "wait 1\nshow\n"
            + $"tap {group[0].row} {group[0].col}\nwait 1\nshow\n"));

        Assert.DoesNotContain("java: onClick", parts[1]);
        Assert.Equal(board, PlayerRun.Boards(parts[1])[0]);
        Assert.Contains("GuideRoot", PlayerRun.Shown(parts[1]));
        Assert.Contains("java: onClickChessMatchGuide()", parts[2]);
        Assert.Contains($"java: onClickDisappear({group.Count})", parts[2]);
        Assert.DoesNotContain("GuideRoot", PlayerRun.Shown(parts[2]));
        Assert.DoesNotContain("BlackBG", PlayerRun.Shown(parts[2]));

        // A guide shown while the last one's background still fades out keeps its background.
        string next = PlayerRun.Run(script + $"tap {group[0].row} {group[0].col}\nwait 0.2\n"
            + "send OnShowCashRedPacketPropEvent {\"is_need_guide\":true}\nwait 1\nshow\n");
        Assert.Contains("java: onShowRedPacketPropGuideSuccess()", next);
        Assert.Contains("BlackBG", PlayerRun.Shown(next));
    }

    [Fact]
    public void RedPacketGuideTakesOnlyThePrize()
    {
        string script = Started + "send OnShowCashRedPacketPropEvent {\"is_need_guide\":true}\nwait 0.5\nshow\n";
        string first = PlayerRun.Run(script);
        Assert.Contains("java: onShowRedPacketPropGuideSuccess()", first);
        // A prize line reads "prize: row col type", so words 1 and 2 give the cell and word 3 the
        // prize kind. Single requires that the guide placed exactly one prize.
        string[] prize = PlayerRun.Lines(first).Single(line => line.StartsWith("prize: ")).Split(' ');
        Assert.Equal("enRedPacket", prize[3]);
        int row = int.Parse(prize[1]);
        int col = int.Parse(prize[2]);

        // Taps every other cell first, and then the prize cell. Only the last tap may reach the
        // host, and the guide click must come just before the red-packet click.
        string[] parts = PlayerRun.Shows(PlayerRun.Run(script + TapAll((row, col)) + "wait 1\nshow\n" + $"tap {row} {col}\nwait 1\nshow\n"));

        Assert.DoesNotContain("java: onClick", parts[1]);
        Assert.Equal(PlayerRun.Boards(first)[0], PlayerRun.Boards(parts[1])[0]);
        Assert.Contains("java: onClickRedPacketPropGuide()\njava: onClickCashRedPacket(True)", parts[2]);
        Assert.DoesNotContain("GuideRoot", PlayerRun.Shown(parts[2]));
    }

    [Fact]
    public void ButtonGuidesIgnoreTheBoardUntilTheirButton()
    {
        // The withdraw guide comes from the cash_page_guide_needed status flag and the daily-task
        // guide from a sent event. Each one is followed by a full sweep that must remove nothing,
        // and then by its button, so the four parts alternate between guide shown and button
        // clicked.
        string[] parts = PlayerRun.Shows(PlayerRun.Run(Started.Replace("120}", "120,\"cash_page_guide_needed\":true}") + "show\n"
            + TapAll() + "wait 1\nclick ReceiveMoneyBtn\nshow\n"
            + "send OnShowDailyTaskGuideEvent\nwait 0.2\nshow\n" + TapAll() + "wait 1\nclick DailyMissionBtn\nshow\n"));

        Assert.Contains("java: onShowWithdrawGuideSuccess()", parts[0]);
        Assert.Contains("GuideRoot", PlayerRun.Shown(parts[0]));
        Assert.DoesNotContain("onClickDisappear", parts[1]);
        Assert.Contains("java: onClickWithdrawGuide()\njava: onClickCoinValue(True)", parts[1]);
        Assert.DoesNotContain("GuideRoot", PlayerRun.Shown(parts[1]));
        Assert.Contains("java: onShowDailyTaskGuideSuccess()", parts[2]);
        Assert.Contains("GuideRoot", PlayerRun.Shown(parts[2]));
        Assert.DoesNotContain("onClickDisappear", parts[3]);
        Assert.Contains("java: onClickDailyTaskGuide()\njava: goToTaskPage()", parts[3]);
        Assert.DoesNotContain("GuideRoot", PlayerRun.Shown(parts[3]));
    }

    [Fact]
    public void NewUserWelfareGuideClosesOnAnyTap()
    {
        // The tap lands on a real group from the plain start, yet the welfare guide must take it
        // only to close itself, so the board stays the same.
        int[,] board = PlayerRun.Boards(m_Start.Value)[0];
        var (row, col) = PlayerRun.FindGroup(board);

        string[] parts = PlayerRun.Shows(PlayerRun.Run(Started + "send OnShowOrRefreshNewUserWelfareEvent "
            + "{\"is_need_guide\":true,\"new_user_welfare_target\":12.9}\nwait 0.5\nshow\n" + $"tap {row} {col}\nwait 1\nshow\n"));

        Assert.Contains("NewuserWelfareGuideRoot_obj", PlayerRun.Shown(parts[0]));
        Assert.Contains("java: onNewUserWelfareGuideHide()", parts[1]);
        Assert.DoesNotContain("onClickDisappear", parts[1]);
        Assert.Equal(board, PlayerRun.Boards(parts[1])[0]);
        Assert.DoesNotContain("NewuserWelfareGuideRoot_obj", PlayerRun.Shown(parts[1]));
    }

    [Fact]
    public void HandGuideShowsLateAndHidesOnTap()
    {
        // With show_type 1, success is reported at once, but the guide root appears only between
        // 0.1 s and 0.25 s after the event. A tap hides it. A later show_type 5 event must report
        // no success and show no root.
        string[] parts = PlayerRun.Shows(PlayerRun.Run(Started + "send OnShowHandGuideEvent {\"show_type\":1}\nwait 0.1\nshow\nwait 0.15\nshow\n"
            + "tap 0 0\nwait 0.5\nshow\nsend OnShowHandGuideEvent {\"show_type\":5}\nwait 0.5\nshow\n"));

        Assert.Contains("java: onShowHandGuideSuccess(1)", parts[0]);
        Assert.DoesNotContain("WeakGuideRoot_obj", PlayerRun.Shown(parts[0]));
        Assert.Contains("WeakGuideRoot_obj", PlayerRun.Shown(parts[1]));
        Assert.Contains("java: onHideHandGuide()", parts[2]);
        Assert.DoesNotContain("WeakGuideRoot_obj", PlayerRun.Shown(parts[2]));
        Assert.DoesNotContain("onShowHandGuideSuccess", parts[3]);
        Assert.DoesNotContain("WeakGuideRoot_obj", PlayerRun.Shown(parts[3]));
    }

    [Fact]
    public void SuccessHintClosesAfterItsTime()
    {
        // Seed 1 clears the level at the 207th tap of bottom-up sweeps (the 7th of the third).
        StringBuilder script = new StringBuilder("set getBombCondition 100\n" + Started);
        for (int tap = 0; tap < 207; tap++)
        {
            // Rows are counted up from 9. Tap 0 is row 9, column 0. Tap 10 is row 8, column 0. Tap
            // 100 starts the next sweep back at row 9. Tap 206 is row 9, column 6. The one-second
            // waits let each removal settle before the next tap.
            script.Append(tap > 0 ? "wait 1\n" : "").Append($"tap {9 - tap % 100 / 10} {tap % 10}\n");
        }
        // The level ends about 0.25 s after that tap, and the hint shows at once.
        string[] parts = PlayerRun.Shows(PlayerRun.Run(script + "wait 0.3\nshow\nwait 1.1\nshow\nwait 0.2\nshow\n"));

        // The snapshots fall 0.3 s, 1.4 s and 1.6 s after the last tap, so the hint must still be
        // up at 1.4 s and gone by 1.6 s.
        Assert.Contains("java: onGameClickDisappearFinished", parts[0]);
        Assert.Contains("GameSuccess", PlayerRun.Shown(parts[0]));
        Assert.Contains("GameSuccess", PlayerRun.Shown(parts[1]));
        Assert.DoesNotContain("GameSuccess", PlayerRun.Shown(parts[2]));
    }

    [Fact]
    public void LoggedExceptionReachesTheHostWithoutCommas()
    {
        // Sends a status event whose body is not JSON, so handling it in
        // User.OnReceiveGameStatusEvent fails. The run prints the logged message on a "log: " line
        // and reports the crash to the host.
        string[] lines = PlayerRun.Lines(PlayerRun.Run("send OnGetGameStatusSuccessEvent notjson\nwait 0.5\n"));
        string log = lines.Single(line => line.StartsWith("log: ")).Substring(5);
        int first = Array.FindIndex(lines, line => line.StartsWith("java: onUnityCrash("));
        // The crash call can run over several lines because of its stack trace. They are gathered
        // from the onUnityCrash line up to the next "java:" or "log:" line or the next blank line.
        string crash = string.Join("\n", lines.Skip(first).TakeWhile((line, i) => i == 0
            || !(line.StartsWith("java:") || line.StartsWith("log:") || line == "")));

        Assert.Contains(",", log);
        // The host call must carry the logged text with every comma turned into a space. The
        // earlier check that the log contains a comma is what makes this replacement visible.
        Assert.StartsWith("java: onUnityCrash(condition:" + log.Replace(',', ' ') + " stacktrace:", crash);
        Assert.Contains("User.OnReceiveGameStatusEvent", crash);
        Assert.EndsWith(")", crash);
        Assert.DoesNotContain(",", crash);
    }

    [Fact]
    public void NarrowScreenWidensTheCamera()
    {
        // The default screen gives a camera size of 9.6, while a 1080x2400 screen must widen it to
        // 12.
        Assert.Contains("camera: 9.6\n", m_Start.Value);
        Assert.Contains("camera: 12\n", PlayerRun.Run("show\n", screen: "1080x2400"));
    }
}
