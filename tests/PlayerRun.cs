using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

// The runs are timed by frames while the game's worker threads (loading, saving) run in real time:
// one run at a time keeps them from starving each other.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start program (player) on input lines, in a fresh persistent folder, and returns what it printed.</summary>
public static class PlayerRun {
    /// <summary>From the main menu: Play, a new save slot 1 on Normal, then Campaign (character select).</summary>
    public static readonly string[] ToCampaign = { "Confirm", "wait 3", "Confirm", "wait 3", "key DownArrow", "wait 2",
        "key DownArrow", "wait 2", "key DownArrow", "wait 2", "Confirm", "wait 5", "Confirm" };

    public static string NewPersistentFolder() {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>The lines a run printed that begin with <paramref name="start"/>, trimmed.</summary>
    public static string[] Printed(string output, string start) =>
        output.Split('\n').Where(l => l.StartsWith(start)).Select(l => l.Trim()).ToArray();

    public static string Run(string persistent, params string[] lines) => RunWith("", persistent, lines);

    // As Run, with the player's further arguments after the persistent folder (such as Scenes.AllowCheatCodesArgument).
    public static string RunWith(string arguments, string persistent, params string[] lines) {
        var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "player.dll")}\" \"{persistent}\" {arguments}") {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        using Process p = Process.Start(psi);
        var stderr = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(string.Join("\n", lines) + "\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        if (!p.WaitForExit(120000)) {
            p.Kill(true);
            throw new TimeoutException("player did not stop:\n" + output);
        }
        return output + stderr.Result;
    }
}
