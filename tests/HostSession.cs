using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

// Runs the built start (Host.dll, copied next to the tests) as a player would: one command a line on its
// standard input, each answered by the lines it prints up to "ok" (or an "error: ..." line).
public sealed class HostSession : IDisposable
{
    readonly Process process;
    readonly bool ownsDirectory;
    readonly StringBuilder log = new StringBuilder();

    public string Directory { get; }
    public string PrefsPath => Path.Combine(Directory, "player.prefs");
    public string CloudPath => Path.Combine(Directory, "cloud.json");
    // What the game wrote to standard error (Debug.Log) so far.
    public string Log { get { lock (log) return log.ToString(); } }

    public static string NewDirectory()
    {
        string dir = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(dir);
        return dir;
    }

    // A start with the PlayerPrefs and cloud data in `directory` (a fresh one, removed afterwards, when null).
    public HostSession(string directory = null, params string[] options)
    {
        ownsDirectory = directory == null;
        Directory = directory ?? NewDirectory();
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        foreach (var a in new[] { "--prefs", PrefsPath, "--cloud", CloudPath }) info.ArgumentList.Add(a);
        foreach (var o in options) info.ArgumentList.Add(o);
        process = Process.Start(info);
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
        process.BeginErrorReadLine();
    }

    // Sends one command; returns what it printed before "ok". An "error: ..." answer throws.
    public List<string> Send(string command)
    {
        process.StandardInput.WriteLine(command);
        process.StandardInput.Flush();
        var lines = new List<string>();
        while (true)
        {
            var read = process.StandardOutput.ReadLineAsync();
            if (!read.Wait(TimeSpan.FromSeconds(120)) || read.Result == null)
                throw new InvalidOperationException("host gave no answer to '" + command + "'\n" + Log);
            string line = read.Result;
            if (line == "ok") return lines;
            if (line.StartsWith("error: ")) throw new InvalidOperationException(command + " -> " + line);
            lines.Add(line);
        }
    }

    public List<string> Screen() => Send("screen");

    public void Dispose()
    {
        try
        {
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            if (!process.WaitForExit(10000)) process.Kill(true);
        }
        catch (Exception) { if (!process.HasExited) process.Kill(true); }
        process.Dispose();
        if (ownsDirectory) System.IO.Directory.Delete(Directory, true);
    }
}
