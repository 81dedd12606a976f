using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the Player (built beside the tests) in a fresh process with typed lines, as a user runs it,
/// and reads what it prints. The game keeps static state, so every run is a new start.
/// </summary>
public static class PlayerRun
{
    public const string Status = "send OnGetGameStatusSuccessEvent {\"highest_level\":1,\"color_count_type\":4,\"coin_value\":120}";

    /// <summary>
    /// A fresh PlayerPrefs file path (no file yet), for runs that read or keep the saved state.
    /// </summary>
    public static string NewPrefs()
    {
        return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
    }

    public static string Run(string lines, int seed = 1, string prefs = null, string screen = null)
    {
        string script = Path.GetTempFileName();
        string ownPrefs = prefs == null ? NewPrefs() : null;
        File.WriteAllText(script, lines);
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        info.ArgumentList.Add("--seed");
        info.ArgumentList.Add(seed.ToString());
        info.ArgumentList.Add("--prefs");
        info.ArgumentList.Add(prefs ?? ownPrefs);
        if (screen != null)
        {
            info.ArgumentList.Add("--screen");
            info.ArgumentList.Add(screen);
        }
        info.ArgumentList.Add(script);
        using (Process process = Process.Start(info))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            File.Delete(script);
            if (ownPrefs != null)
            {
                File.Delete(ownPrefs);
            }
            return output.Replace("\r", "");
        }
    }

    public static string[] Lines(string output)
    {
        return output.Split('\n');
    }

    /// <summary>
    /// The boards that `show` printed, in order: each a 10 x 10 array of blocker ids, 0 for an
    /// empty tile.
    /// </summary>
    public static List<int[,]> Boards(string output)
    {
        List<int[,]> boards = new List<int[,]>();
        string[] lines = Lines(output);
        for (int i = 0; i + 10 <= lines.Length; i++)
        {
            if (!IsRow(lines[i]))
            {
                continue;
            }
            int[,] board = new int[10, 10];
            for (int row = 0; row < 10; row++)
            {
                string[] ids = lines[i + row].Split(' ');
                for (int col = 0; col < 10; col++)
                {
                    board[row, col] = ids[col] == "." ? 0 : int.Parse(ids[col]);
                }
            }
            boards.Add(board);
            i += 9;
        }
        return boards;
    }

    private static bool IsRow(string line)
    {
        string[] ids = line.Split(' ');
        return ids.Length == 10 && ids.All(id => id == "." || id.All(char.IsDigit));
    }

    /// <summary>
    /// The output cut after each `show`: part i holds what came before show i and what it printed.
    /// </summary>
    public static string[] Shows(string output)
    {
        return Regex.Split(output, "(?m)^camera: .*$");
    }

    /// <summary>
    /// The words of the last `shown:` line in a part of the output.
    /// </summary>
    public static string[] Shown(string part)
    {
        return Lines(part).Last(line => line.StartsWith("shown:")).Split(' ');
    }

    /// <summary>
    /// The value `show` printed last for a Text of that name, or null.
    /// </summary>
    public static string Text(string output, string name)
    {
        return Lines(output).LastOrDefault(line => line.StartsWith(name + ": "))?.Substring(name.Length + 2);
    }

    /// <summary>
    /// The tiles of the group that a tap on (row, col) clears: four-way neighbours of one id.
    /// </summary>
    public static List<(int row, int col)> Group(int[,] board, int row, int col)
    {
        List<(int, int)> group = new List<(int, int)>();
        Stack<(int row, int col)> open = new Stack<(int, int)>();
        open.Push((row, col));
        while (open.Count > 0)
        {
            var (r, c) = open.Pop();
            if (r < 0 || r > 9 || c < 0 || c > 9 || board[r, c] != board[row, col] || group.Contains((r, c)))
            {
                continue;
            }
            group.Add((r, c));
            open.Push((r - 1, c));
            open.Push((r + 1, c));
            open.Push((r, c - 1));
            open.Push((r, c + 1));
        }
        return group;
    }

    /// <summary>
    /// The first tile, scanning rows from the bottom, whose group has at least min tiles.
    /// </summary>
    public static (int row, int col) FindGroup(int[,] board, int min = 2)
    {
        for (int row = 9; row >= 0; row--)
        {
            for (int col = 0; col < 10; col++)
            {
                if (board[row, col] != 0 && Group(board, row, col).Count >= min)
                {
                    return (row, col);
                }
            }
        }
        throw new InvalidOperationException("no group of " + min);
    }
}
