using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// The host run as a player runs it (README: dotnet Host.dll, commands on stdin), in its own process
/// with a data folder of its own. Either all commands at once (run), or one at a time (send/show).
/// </summary>
public class HostSession : IDisposable
{
    public readonly string dataDir = Path.Combine(Path.GetTempPath(), "race-test-" + Guid.NewGuid().ToString("N"));
    public readonly StringBuilder output = new StringBuilder();
    private Process process;
    private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

    /// <param name="saved">saved data to start with, as PlayerPrefs1 keeps it: "key=value" lines</param>
    public HostSession(params string[] saved)
    {
        Directory.CreateDirectory(dataDir);
        if (saved.Length > 0)
            File.WriteAllLines(Path.Combine(dataDir, "PlayerPrefs1.txt"), saved);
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

    /// <summary>The value after "prefix " on the first line that starts with it, e.g. value(block, "text: numScore").</summary>
    public static string value(string block, string prefix)
    {
        string line = block.Split('\n').FirstOrDefault(l => l.StartsWith(prefix + " "));
        return line == null ? null : line.Substring(prefix.Length + 1).Trim();
    }
}
