using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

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
    public static string RunWith(string arguments, string persistent, params string[] lines) => Play(arguments, persistent, null, lines);

    // As Run, in the culture that the system's locale (here "de_DE.UTF-8") gives the player.
    public static string RunIn(string locale, string persistent, params string[] lines) => Play("", persistent, locale, lines);

    static string Play(string arguments, string persistent, string locale, string[] lines) {
        var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "player.dll")}\" \"{persistent}\" {arguments}") {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        if (locale != null) psi.Environment["LC_ALL"] = locale;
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

    // A program beside the tests (the player, the stand-in servers) with its input open and its output gathered.
    public sealed class Started : IDisposable {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        int read;   // where NextLine looks from

        public Started(string dll, string arguments) {
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, dll)}\" {arguments}") {
                RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory });
            process.OutputDataReceived += (sender, e) => { lock (output) output.Append(e.Data).Append('\n'); };
            process.BeginOutputReadLine();
        }

        public string Output { get { lock (output) return output.ToString(); } }

        public void Write(IEnumerable<string> lines) {
            foreach (string line in lines) process.StandardInput.WriteLine(line);
        }

        // The first line of the output after the one NextLine gave last that starts with start, waited for up to two minutes.
        public string NextLine(string start) {
            for (int i = 0; i < 1200; i++) {
                string[] lines = Output.Substring(read).Split('\n');
                for (int l = 0, at = read; l < lines.Length - 1; at += lines[l].Length + 1, l++) {
                    if (lines[l].StartsWith(start)) {
                        read = at + lines[l].Length + 1;
                        return lines[l];
                    }
                }
                if (process.HasExited) break;
                Thread.Sleep(10);
            }
            throw new Exception("no " + start + " in:\n" + Output);
        }

        // Waits up to two minutes for the output to hold text.
        public void WaitFor(string text) {
            for (int i = 0; i < 1200 && !Output.Contains(text) && !process.HasExited; i++) Thread.Sleep(100);
            Assert.True(Output.Contains(text), "no \"" + text + "\" in:\n" + Output);
        }

        // Ends the input and waits for the program to quit, or stops it.
        public string End(bool stop = false) {
            if (stop) process.Kill(); else process.StandardInput.Close();
            if (!process.WaitForExit(120000)) process.Kill();
            process.WaitForExit();
            return Output;
        }

        public void Dispose() {
            if (!process.HasExited) process.Kill();
            process.Dispose();
        }
    }
}
