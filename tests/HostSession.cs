using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the host as a player does (its own process, a data folder of its own) with typed commands,
/// and gives back what it printed.
/// </summary>
public class HostSession
{
    public readonly string dataDir = Path.Combine(Path.GetTempPath(), "race-test-" + Guid.NewGuid().ToString("N"));

    public string run(params string[] commands)
    {
        string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        var info = new ProcessStartInfo("dotnet", "\"" + host + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["GAME_DATA_DIR"] = dataDir;
        using (Process p = Process.Start(info))
        {
            var err = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(string.Join("\n", commands.Concat(new[] { "quit" })) + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            err.Wait();
            return output;
        }
    }

    /// <summary>The blocks that `show` printed, in order.</summary>
    public static string[] shows(string output)
    {
        return output.Split("--- show").Skip(1).Select(s => s.Split("\n---")[0]).ToArray();
    }
}
