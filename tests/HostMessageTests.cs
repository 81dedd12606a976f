/*
 * Runs the Player on scripts of host messages, taps and button clicks, and checks both the host
 * calls it prints and the texts and objects its show snapshots report. Two helpers,
 * InterceptableEnumerator and TimeUtils.GetFormatCountDownStr, are called directly instead. Most
 * tests pass a whole script to PlayerRun.Run. Tests that must tap wherever a random prize landed
 * use Live instead: one Player process fed step by step, so each step can read the output of the
 * one before. Host calls are compared as ordered "java: " lines picked out by Java, and prize
 * positions are read by PrizeLines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Issue 8: the Android app's messages and the game screen's buttons, run through the Player.
/// </summary>
public class HostMessageTests
{
    /// <summary>
    /// One send line for each prize kind. The red-packet and coin events carry JSON with the guide
    /// turned off, and the daily chest event has the plain body x.
    /// </summary>
    private const string Prizes = "send OnShowCashRedPacketPropEvent {\"is_need_guide\":false}\nsend OnShowCoinPropEvent {\"is_need_guide\":false}\nsend OnShowDailyChestEvent x";

    /// <summary>
    /// Maps each prize type on a prize line to the host call that a tap on that prize must produce.
    /// Here the red packet reports False, unlike the guided tap, which reports True.
    /// </summary>
    private static readonly Dictionary<string, string> m_Taken = new Dictionary<string, string>
    {
        { "enRedPacket", "java: onClickCashRedPacket(False)" }, { "enCoin", "java: onClickCoinProp()" }, { "enDailyChest", "java: onClickDailyChest()" }
    };

    /// <summary>
    /// The Player in one process fed line by line, for scripts that tap where the last `show` put a prize.
    /// </summary>
    private sealed class Live : IDisposable
    {
        private Process m_Process;

        /// <summary>
        /// Starts Player.dll under dotnet with seed 1 and fresh prefs, redirecting both standard
        /// streams. It then runs the opening lines at once and discards their output, so the
        /// caller's first Do sees the state they leave behind.
        /// </summary>
        public Live(params string[] lines)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--seed", "1", "--prefs", PlayerRun.NewPrefs() })
            {
                info.ArgumentList.Add(arg);
            }
            m_Process = Process.Start(info);
            Do(lines);
        }

        /// <summary>
        /// Types the lines and a `show`; returns what they printed.
        /// </summary>
        public string Do(params string[] lines)
        {
            // All the lines and a closing show go out in one write. The show is what prints the
            // "camera: " line that the loop below waits for.
            m_Process.StandardInput.WriteLine(string.Join("\n", lines) + "\nshow");
            List<string> output = new List<string>();
            string line;
            // Reading stops at the first "camera: " line, which ends this call's show, so each
            // call returns only its own output. If the process ends first, ReadLine returns null
            // and the lines gathered so far are returned.
            while ((line = m_Process.StandardOutput.ReadLine()) != null && !line.StartsWith("camera: "))
            {
                output.Add(line);
            }
            return string.Join("\n", output);
        }

        public void Dispose()
        {
            // Closing standard input first gives the process end of input before the test waits
            // for it to exit and releases it.
            m_Process.StandardInput.Close();
            m_Process.WaitForExit();
            m_Process.Dispose();
        }
    }

    private static List<(int row, int col, string type)> PrizeLines(string output)
    {
        // Parses each "prize: row col type" line into a tuple. For example, "prize: 3 7 enCoin"
        // gives (3, 7, "enCoin"). A word that is not a number makes int.Parse throw.
        return PlayerRun.Lines(output).Where(l => l.StartsWith("prize: ")).Select(l => l.Split(' ')).Select(w => (int.Parse(w[1]), int.Parse(w[2]), w[3])).ToList();
    }

    private static string Flat(int[,] board)
    {
        // Cast<int> walks the 2-D array row by row, so a 2 x 2 board {{1,2},{3,4}} gives
        // "1,2,3,4". Two boards compare equal as strings only when every cell matches in place.
        return string.Join(",", board.Cast<int>());
    }

    /// <summary>
    /// The calls to the host that contain part, leaving out the idle-time call.
    /// </summary>
    private static string[] Java(string output, string part)
    {
        // An empty part keeps every host call except the idle one.
        return PlayerRun.Lines(output).Where(l => l.StartsWith("java: ") && l.Contains(part) && !l.Contains("noTouch")).ToArray();
    }

    private static string Script(params string[] lines)
    {
        // Uses the same start as GuideTests' Started and joins the given lines after it. Callers
        // add their own show lines.
        return PlayerRun.Status + "\nwait 2\n" + string.Join("\n", lines);
    }

    [Fact]
    public void PrizesGoOnDifferentPlainPiecesOnceAndATapTakesThem()
    {
        using (Live player = new Live(PlayerRun.Status, "wait 2"))
        {
            string board = Flat(PlayerRun.Boards(player.Do())[0]);
            // Each round places three prizes at random (sent twice: the second time adds none),
            // so a placement that ignores a prize already there shows fewer than three tiles.
            for (int round = 0; round < 100; round++)
            {
                List<(int row, int col, string type)> prizes = PrizeLines(player.Do(Prizes, Prizes));
                // Whichever cells the prizes land on, exactly one of each kind must be listed, so
                // a doubled prize or a missing placement fails here.
                Assert.Equal(new[] { "enCoin", "enDailyChest", "enRedPacket" }, prizes.Select(p => p.type).OrderBy(t => t));
                string taken = player.Do(prizes.Select(p => $"tap {p.row} {p.col}").ToArray());
                // Taps follow the listed prize order, and each must give its own host call in that
                // order. Afterwards no prize remains and the board equals the first snapshot, so
                // taking a prize never removes the piece under it.
                Assert.Equal(prizes.Select(p => m_Taken[p.type]), Java(taken, "onClick"));
                Assert.Empty(PrizeLines(taken));
                Assert.Equal(board, Flat(PlayerRun.Boards(taken)[0]));
            }
        }
    }

    [Fact]
    public void BlastOverACoinPrizeReportsItInBombClick()
    {
        using (Live player = new Live("set getBombCondition 2", PlayerRun.Status, "wait 2"))
        {
            var (row, col) = PlayerRun.FindGroup(PlayerRun.Boards(player.Do())[0]);
            int[,] board = PlayerRun.Boards(player.Do($"tap {row} {col}", "wait 2"))[0];
            // With getBombCondition set to 2, tapping the group must leave 101 at the tapped cell,
            // which the later taps treat as the bomb.
            Assert.Equal(101, board[row, col]);
            // The first tap closes the bomb guide; then coins are taken and sent again until one
            // lands in the bomb's 3 x 3 square.
            string tap = $"tap {row} {col}";
            (int row, int col, string type) coin;
            int tries = 0;
            do
            {
                // Each try takes the previous coin and sends a new one, giving up after 300 tries.
                // For example, with the bomb at (4, 4), a coin at (5, 3) ends the loop but one at
                // (6, 4) does not.
                Assert.True(tries++ < 300);
                coin = PrizeLines(player.Do(tap, "send OnShowCoinPropEvent {\"is_need_guide\":false}")).Single();
                tap = $"tap {coin.row} {coin.col}";
            }
            while (Math.Abs(coin.row - row) > 1 || Math.Abs(coin.col - col) > 1);
            string blast = player.Do($"tap {row} {col}", "wait 2");
            // Blasting must take the coin before it reports onBombClick(1). Joining the two
            // filtered lists fixes that order, and no prize may remain afterwards.
            Assert.Equal(new[] { "java: onClickCoinProp()", "java: onBombClick(1)" }, Java(blast, "onClickCoin").Concat(Java(blast, "onBomb")));
            Assert.Empty(PrizeLines(blast));
        }
    }

    [Fact]
    public void CollectAnimFliesThenTheBoxShowsTheValue()
    {
        string[] shows = PlayerRun.Shows(PlayerRun.Run(Script("send OnShowCollectAnimEvent {\"type\":2,\"totalCoin\":5000}",
            "send OnShowCollectAnimEvent {\"type\":1,\"totalCoin\":3.5}", "wait 0.5", "show", "wait 1", "show")));
        // At 0.5 s both boxes still show their old values. After 1.5 s the type 2 event has set
        // the coin box to 5000 and the type 1 event the red-packet box to 3.50, with two decimals.
        Assert.Equal(("120", ""), (PlayerRun.Text(shows[0], "Coin_Text"), PlayerRun.Text(shows[0], "RedPacket_Text")));
        Assert.Equal(("5000", "3.50"), (PlayerRun.Text(shows[1], "Coin_Text"), PlayerRun.Text(shows[1], "RedPacket_Text")));
    }

    [Fact]
    public void CoinRedPacketTaskAndWelfareMessagesSetTheTopBar()
    {
        string[] shows = PlayerRun.Shows(PlayerRun.Run(Script("send OnRefreshCoinValueEvent {\"coin_value\":123456789}",
            "send OnShowCashRedPacketEnterEvent {\"enabled\":true,\"total\":3.5}", "send OnRefreshTaskCountEvent {\"task_count\":4}",
            "send OnShowOrRefreshNewUserWelfareEvent {\"new_user_welfare_target\":12.9,\"is_start_take_task\":true,\"tip_msg\":\"abc\",\"could_take_tasks_count\":1}",
            "show", "send OnShowCashRedPacketEnterEvent {\"enabled\":false,\"total\":3.5}", "send OnRefreshTaskCountEvent {\"task_count\":0}",
            "send OnRemoveNewUserWelfareEvent x", "show")));
        // A welfare target of 12.9 is shown as "12", so its fraction is dropped, while a
        // red-packet total of 3.5 becomes "3.50".
        Assert.Equal(new[] { "123456789", "3.50", "4", "12", "abc" },
            new[] { "Coin_Text", "RedPacket_Text", "DailyMissionCorner_txt", "NewuserWelfareNum_txt", "NewuserWelfareTargetTips_txt" }.Select(n => PlayerRun.Text(shows[0], n)));
        Assert.Subset(new HashSet<string>(PlayerRun.Shown(shows[0])), new HashSet<string> { "NewuserWelfareRoot", "NewuerWelfareCanReceiveRoot_obj", "DailyMissionCorner_obj" });
        Assert.Equal("123456789", PlayerRun.Text(shows[1], "Coin_Text"));
        // Disabling the red-packet entry and setting the task count to 0 leave those texts absent
        // (Text gives null), while the coin value stays.
        Assert.Null(PlayerRun.Text(shows[1], "RedPacket_Text"));
        Assert.Null(PlayerRun.Text(shows[1], "DailyMissionCorner_txt"));
        Assert.DoesNotContain("NewuserWelfareRoot", PlayerRun.Shown(shows[1]));
    }

    [Fact]
    public void EntriesShowHideAndCallTheHost()
    {
        string output = PlayerRun.Run(Script("send OnShowFloatTreasureBoxEvent x", "send OnShowAdTaskEnterEvent x",
            "send OnShowDailyChestEntryEvent x", "send OnShowLotteryEvent x", "send OnShowOrRefreshBonusDogEnterEvent {\"today_bonus_value\":2.5}",
            "send OnShowBonusDogCollectAnimEvent {\"bonus_dog_progress\":0.4567}",
            "send OnRefreshUpgradeLuckyBagEvent {\"isShow\":true,\"isShowProgress\":true,\"currentLevel\":2,\"targetLevel\":5}", "show",
            "click TreasureBox", "click ReceiveCoin_btn", "click LuckyBox_btn", "click Lottery_Click_btn", "click BonusDogsEntrance_btn",
            "click LuckyBag_btn", "send OnRemoveAdTaskEnterEvent x", "send OnHideLotteryEvent x", "send OnHideDailyChestEntryEvent x",
            "send OnHideBonusDogEnterEvent x", "send OnRefreshUpgradeLuckyBagEvent {\"isShow\":true,\"isShowProgress\":false,\"currentLevel\":2,\"targetLevel\":5}",
            "wait 2.9", "show", "wait 0.2", "show", "send OnShowBonusDogCollectAnimEvent {\"bonus_dog_progress\":0.1}", "key escape", "show"));
        // shows[0] follows the entry events. shows[1] follows the clicks, the hide events and a
        // 2.9 s wait. shows[2] comes 0.2 s later. shows[3] follows a new progress event and the
        // escape key.
        string[] shows = PlayerRun.Shows(output);
        string[] entries = { "TreasureBox", "ReceiveCoin_Root_obj", "LuckyBox_obj", "Lottery_Root_obj", "BonusDogsEntrance_obj", "BonusDogsCollectAni_obj", "LuckyBag_obj" };
        Assert.Subset(new HashSet<string>(PlayerRun.Shown(shows[0])), new HashSet<string>(entries));
        // A progress of 0.4567 is printed as a percentage with two decimals, 45.67%, and the later
        // 0.1 gives 10.00%.
        Assert.Equal(("2.5", "45.67%", "第2/5关"), (PlayerRun.Text(shows[0], "BonusDogsEntranceValue_txt"),
            PlayerRun.Text(shows[0], "BonusDogsCollectAniProgress_txt"), PlayerRun.Text(shows[0], "LuckyBag_txt")));
        Assert.Equal(new[] { "java: onClickFloatTreasureBox()", "java: onAdTaskEnterClick()", "java: onClickDailyChestEntry()",
            "java: onLotteryClick()", "java: gotoBonusDog()", "java: UpgradeLuckyBagClick()" }, Java(shows[1], ""));
        // After the hide events only the collect animation and the lucky bag remain, and the bag's
        // refresh with the progress off changes its text.
        Assert.Equal(new[] { "BonusDogsCollectAni_obj", "LuckyBag_obj" }, PlayerRun.Shown(shows[1]).Intersect(entries));
        Assert.Equal("明日继续", PlayerRun.Text(shows[1], "LuckyBag_txt"));
        Assert.Contains("playing: BonusDogsCollectAni_ani Anim_bonusdogs_open", PlayerRun.Lines(shows[1]));
        // The open clip is still playing at 2.9 s and the close clip by 3.1 s. After the new
        // progress event and escape, the close clip is playing again.
        Assert.Contains("playing: BonusDogsCollectAni_ani Anim_bonusdogs_close", PlayerRun.Lines(shows[2]));
        Assert.Equal("10.00%", PlayerRun.Text(shows[3], "BonusDogsCollectAniProgress_txt"));
        Assert.Contains("playing: BonusDogsCollectAni_ani Anim_bonusdogs_close", PlayerRun.Lines(shows[3]));
    }

    [Fact]
    public void RedPacketRainCountsDownThenCompletes()
    {
        string output = PlayerRun.Run(Script("send OnShowRedPacketRainEvent {\"count_down_sec\":65}", "wait 0.01", "show",
            "click RedPackageRain_Click_btn", "wait 64.9", "show", "wait 0.2", "show", "click RedPackageRain_Click_btn",
            "send OnShowRedPacketRainEvent {\"count_down_sec\":65}", "send OnShowRedPacketRainEvent {\"count_down_sec\":0}", "click RedPackageRain_Click_btn", "show"));
        // A 65-second countdown prints 01:05, and a click before it ends reports False. At 65.1 s
        // the text reads 00:00, the rain completes and a click reports True. A new 65 s event
        // followed by a 0 s event completes at once, so the last click also reports True.
        Assert.Equal(new[] { "RedPackageRain_TimeCount_txt: 01:05", "java: onRedPacketRainClick(False)", "RedPackageRain_TimeCount_txt: 00:00",
            "java: onRedPacketRainComplete()", "java: onRedPacketRainClick(True)", "java: onRedPacketRainComplete()", "java: onRedPacketRainClick(True)" },
            PlayerRun.Lines(output).Where(l => l.Contains("RedPacketRain") || l.Contains("RedPackageRain_TimeCount")));
        Assert.Contains("RedPackageRain_Root_obj", PlayerRun.Shown(PlayerRun.Shows(output)[3]));
    }

    [Fact]
    public void BubblesShowAsTheHostAllowsAndAClickSendsTheValue()
    {
        string[] shows = PlayerRun.Shows(PlayerRun.Run(Script("send OnAddBubbleEvent {\"value\":30}", "show", "click Bubbles0", "show",
            "set isBubbleShowValue false", "send OnAddBubbleEvent {\"value\":40}", "show", "click Bubbles0",
            "set isBubbleShowValue true", "set getBubbleShowCount 0", "send OnAddBubbleEvent {\"value\":50}", "show", "click Bubbles0")));
        // A 30 bubble shows its value, and clicking it sends 30 and removes it. With
        // isBubbleShowValue false, a 40 bubble shows no value, yet its click still sends 40. With
        // getBubbleShowCount 0, the 50 bubble gets no value and clicking Bubbles0 sends nothing.
        Assert.Equal("30", PlayerRun.Text(shows[0], "BubbleValues0"));
        Assert.Equal(new[] { "java: onBubbleClick(30)" }, Java(shows[1], "onBubble"));
        Assert.Null(PlayerRun.Text(shows[1], "BubbleValues0"));
        Assert.Null(PlayerRun.Text(shows[2], "BubbleValues0"));
        Assert.Equal(new[] { "java: onBubbleClick(40)" }, Java(shows[3], "onBubble"));
        Assert.Null(PlayerRun.Text(shows[3], "BubbleValues0"));
        Assert.Empty(Java(shows[4], "onBubble"));
    }

    [Fact]
    public void TopButtonsOpenTheHostPages()
    {
        string output = PlayerRun.Run(Script("send OnShowOrRefreshNewUserWelfareEvent {\"new_user_welfare_target\":1}", "show",
            "click Head", "click RedPacket", "click NewuserWelfare", "click Task", "click Coin"));
        // Each top-bar click must give exactly one host call, in click order. Last() is the output
        // after the final show, where the clicks are printed.
        Assert.Equal(new[] { "java: goToProfilePage()", "java: goToCashRedPacketPage()", "java: goToNewUserWelfarePage()",
            "java: goToTaskPage()", "java: onClickCoinValue(False)" }, Java(PlayerRun.Shows(output).Last(), ""));
    }

    /// <summary>
    /// Yields 1 and 2, then throws on the third MoveNext, so the wrapper meets a failure after it
    /// has already handed out values.
    /// </summary>
    private static IEnumerator Failing()
    {
        yield return 1;
        yield return 2;
        throw new InvalidOperationException("lost");
    }

    [Fact]
    public void InterceptedExceptionGoesToEveryCatchBlockAndEnds()
    {
        InterceptableEnumerator enumerator = new InterceptableEnumerator(Failing());
        List<string> caught = new List<string>();
        enumerator.RegisterCatchBlock(e => caught.Add("a " + e.Message));
        enumerator.RegisterCatchBlock(e => caught.Add("b " + e.Message));
        List<object> values = new List<object>();
        // The wrapper must pass the thrown exception's message to both catch blocks in the order
        // they were registered and then end the loop, with no exception reaching the test.
        while (enumerator.MoveNext())
        {
            values.Add(enumerator.Current);
        }
        Assert.Equal(new object[] { 1, 2 }, values);
        Assert.Equal(new[] { "a lost", "b lost" }, caught);
    }

    [Fact]
    public void CountDownIsWholeMinutesAndSeconds()
    {
        // The fraction is dropped, so 59.9 gives 00:59 rather than 01:00, and 600 gives 10:00.
        Assert.Equal(new[] { "00:00", "01:05", "00:59", "10:00" }, new[] { 0, 65, 59.9, 600 }.Select(TimeUtils.GetFormatCountDownStr));
    }
}
