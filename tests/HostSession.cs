using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The host run as a player runs it (commands on stdin; started here as dotnet Host.dll), in its own process
/// with a data folder of its own. Either all commands at once (run), or one at a time (send/show).
/// </summary>
public class HostSession : IDisposable
{
    public readonly string dataDir = Path.Combine(Path.GetTempPath(), "race-test-" + Guid.NewGuid().ToString("N"));
    public readonly StringBuilder output = new StringBuilder();
    private Process process;
    private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

    /// <param name="saved">saved data to start with, as PlayerPrefs keeps it: "key=value" lines</param>
    public HostSession(params string[] saved)
    {
        Directory.CreateDirectory(dataDir);
        if (saved.Length > 0)
            File.WriteAllLines(Path.Combine(dataDir, "PlayerPrefs.txt"), saved);
    }

    /// <summary>A new launch with the same data folder.</summary>
    public HostSession(HostSession before)
    {
        dataDir = before.dataDir;
    }

    private void start()
    {
        if (process != null)
            return;
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["GAME_DATA_DIR"] = dataDir;
        process = Process.Start(info);
        process.ErrorDataReceived += (s, e) => { };
        process.BeginErrorReadLine();
        process.OutputDataReceived += (s, e) =>
        {
            if (e.Data == null)
                lines.CompleteAdding();
            else
            {
                lock (output)
                    output.AppendLine(e.Data);
                lines.Add(e.Data);
            }
        };
        process.BeginOutputReadLine();
    }

    public void send(params string[] commands)
    {
        start();
        foreach (string c in commands)
            process.StandardInput.WriteLine(c);
        process.StandardInput.Flush();
    }

    /// <summary>Sends `show` and gives back the block it printed.</summary>
    public string show()
    {
        send("show");
        StringBuilder block = null;
        foreach (string line in lines.GetConsumingEnumerable())
        {
            if (line == "--- show")
                block = new StringBuilder();
            else if (block != null && line == "---")
                return block.ToString();
            else if (block != null)
                block.AppendLine(line);
        }
        throw new InvalidOperationException("the host ended:\n" + output);
    }

    /// <summary>Sends the commands and quit, and gives back all that the host printed.</summary>
    public string run(params string[] commands)
    {
        send(commands);
        send("quit");
        process.StandardInput.Close();
        process.WaitForExit();
        lock (output)
            return output.ToString();
    }

    public void Dispose()
    {
        if (process != null && !process.HasExited)
            process.Kill();
    }

    /// <summary>The blocks that `show` printed, in order.</summary>
    public static string[] shows(string output)
    {
        return output.Split("--- show\n").Skip(1).Select(s => s.Split("\n---")[0]).ToArray();
    }

    /// <summary>From the main menu to a run: the store for play, Play, the count-in.</summary>
    public static readonly string[] toRun = { "wait 6", "tap btPlay", "wait 2", "tap btPlay_Select_Buy", "wait 3" };

    /// <summary>The number after the text, e.g. number(block, "digits: Score") gives 1106 for "digits: Score 1,106".</summary>
    public static int number(string block, string text)
    {
        Match m = Regex.Match(block, Regex.Escape(text) + " ([0-9,]+)");
        Assert.True(m.Success, "no '" + text + " N' in:\n" + block);
        return int.Parse(m.Groups[1].Value.Replace(",", ""));
    }

    /// <summary>The HUD's score.</summary>
    public static int score(string block)
    {
        return number(block, "digits: Score");
    }

    /// <summary>The value after "prefix " on the first line that starts with it, e.g. value(block, "text: numScore").</summary>
    public static string value(string block, string prefix)
    {
        string line = block.Split('\n').FirstOrDefault(l => l.StartsWith(prefix + " "));
        return line == null ? null : line.Substring(prefix.Length + 1).Trim();
    }
}
