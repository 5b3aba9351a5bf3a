using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

// Runs the built start (Host.dll, copied next to the tests) as a player would: one command a line on its
// standard input, each answered by the lines it prints up to "ok" (or an "error: ..." line).
public sealed class HostSession : IDisposable
{
    readonly Process process;
    readonly StringBuilder log = new StringBuilder();

    public string Directory { get; }
    public string PrefsPath => Path.Combine(Directory, "player.prefs");
    public string CloudPath => Path.Combine(Directory, "cloud.json");
    // What the game wrote to standard error (Debug.Log) so far.
    public string Log { get { lock (log) return log.ToString(); } }

    // The test run's directories, removed when the run ends.
    static readonly string Root = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"))).FullName;
    static HostSession() { AppDomain.CurrentDomain.ProcessExit += (s, e) => System.IO.Directory.Delete(Root, true); }

    // A fresh directory for a save and its cloud data.
    public static string NewDirectory() => System.IO.Directory.CreateDirectory(Path.Combine(Root, Guid.NewGuid().ToString("N"))).FullName;

    // A start with the PlayerPrefs and cloud data in `directory` (a fresh one when null).
    public HostSession(string directory = null, params string[] options)
    {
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

    // The saved PlayerPrefs of a start in `directory`, read as JSON.
    public static JObject Prefs(string directory) => JObject.Parse(File.ReadAllText(Path.Combine(directory, "player.prefs")));
    public JObject Prefs() => Prefs(Directory);

    // Changes the saved PlayerPrefs in `directory` (between starts).
    public static void EditPrefs(string directory, Action<JObject> change)
    {
        var prefs = Prefs(directory);
        change(prefs);
        File.WriteAllText(Path.Combine(directory, "player.prefs"), prefs.ToString());
    }

    // A fresh directory holding the save of a started player (home territory North) who owns `owned` ('|'-separated), with
    // `current` the car in use and the keys of `more` besides.
    public static string NewSave(string current, string owned, JObject more = null)
    {
        string directory = NewDirectory();
        var prefs = new JObject { ["FirstLoad"] = 0, ["TerritorySet"] = 1, ["HomeTerritory"] = 1, ["CurrentVehicleKey"] = current, ["OwnedVehicles"] = owned };
        if (more != null) prefs.Merge(more);
        File.WriteAllText(Path.Combine(directory, "player.prefs"), prefs.ToString());
        return directory;
    }

    // The text of the label at `path` under UI Root, or null when none is shown; `first`: the first of several (rows of a
    // list share their path), else there must be one at most.
    public static string Label(List<string> screen, string path, bool first = false)
    {
        string head = "label UI Root/" + path + ": ";
        var texts = screen.Where(l => l.StartsWith(head)).Select(l => l.Substring(head.Length));
        return first ? texts.FirstOrDefault() : texts.SingleOrDefault();
    }

    // A sum of money as the screen shows it ("$25,000").
    public static long Amount(string money) => long.Parse(money.Replace("$", "").Replace(",", ""), CultureInfo.InvariantCulture);

    // The player's lane of the christmas tree, e.g. "tree left (you): prestage".
    public static string MyTree(List<string> screen) => screen.Single(l => l.StartsWith("tree ") && l.Contains("(you)"));

    // The timing board over the player's lane.
    public static string MyTimingBoard(List<string> screen) => MyTree(screen).StartsWith("tree left") ? "Play/leftTimingBoard" : "Play/rightTimingBoard";

    // The rpm the tach shows.
    public static float Tach(List<string> screen)
    {
        string line = screen.Single(l => l.StartsWith("gauge UI Root/Play/normalTach/tachometer: "));
        return float.Parse(line.Substring(line.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture);
    }

    // Runs `step` frames at a time until the screen passes `done` (at most `seconds` of game time), showing each screen
    // read to `seen`; returns that screen.
    public List<string> Until(Func<List<string>, bool> done, float seconds, int step = 1, Action<List<string>> seen = null)
    {
        for (int frames = 0; frames < seconds * 50; frames += step)
        {
            var screen = Screen();
            seen?.Invoke(screen);
            if (done(screen)) return screen;
            Send("frames " + step);
        }
        throw new TimeoutException("screen never showed what was waited for:\n" + string.Join("\n", Screen()));
    }

    // From a screen with the header: its garage button, then the garage's button to `handler` (a UIController handler).
    public void FromGarage(string handler)
    {
        Send("click UIController.MainScreen");
        Send("click UIController." + handler);
    }

    // The Settings screen's account part (from a screen with the header): the racer's name, password and team typed in, then
    // `handler` (LogIn or CreateAccount), run until the cloud has answered.
    public void Account(string handler, string racer, string password, string team = "")
    {
        foreach (var c in new[] { "click UIController.ShowSettings", "type racerName " + racer, "type password " + password, "type teamName " + team,
            "click AccountScreen." + handler, "wait", "wait" })
            Send(c);
    }

    // A first start: the game comes up and the home territory is picked; `frames` run after the pick, then the welcome
    // awards are closed.
    public void FirstStart(string territory = "North", int frames = 5)
    {
        Send("frames 30");
        Send("click UIController.Pick" + territory);
        if (frames > 0) Send("frames " + frames);
        CloseAwards();
    }

    // Buys for cash the car the dealership shows first in a class list (`classButton`, the UIController handler; null: the
    // list the dealership opens on), `shown` frames after the list opens; `after` frames run after the buy.
    public void BuyCar(string classButton = null, int shown = 10, int after = 60)
    {
        FromGarage("ShowDealership");
        if (classButton != null)
        {
            Send("frames 10");
            Send("click UIController." + classButton);
        }
        Send("frames " + shown);
        Send("click UIController.BuyVehicleWithCash");
        Send("frames " + after);
        CloseAwards();
    }

    // A first start in the north, then a first car bought for cash out of the $25,000 granted (see BuyCar).
    public void BuyFirstCar()
    {
        FirstStart();
        BuyCar();
    }

    // From the garage to the career races of the first race group, `frames` after the group opens.
    public void ShowCareerRaces(int frames)
    {
        FromGarage("TestRunNow");
        foreach (var c in new[] { "frames 10", "click RaceScreen.ShowScreen raceGroups", "frames 10", "click RaceGroupDisplay.GoRacing" })
            Send(c);
        Send("frames " + frames);
    }

    // From the garage to the upgrade shop, its parts of one type (`filter`, e.g. "ForcedInduction") listed.
    public void ShowUpgrades(string filter)
    {
        FromGarage("ShowUpgrade");
        foreach (var c in new[] { "frames 10", "click UpgradeListHandler.Apply" + filter + "Filter", "frames 10" })
            Send(c);
    }

    // From the garage to a test-and-tune run: the race screen, then Test and tune.
    public void StartTestAndTune()
    {
        FromGarage("TestRunNow");
        foreach (var c in new[] { "frames 10", "click RaceScreen.TestAndTune", "frames 10" })
            Send(c);
    }

    // From the garage to the race of the event map's first tag (for a fresh player's car, the licence test).
    public void RaceFirstEvent()
    {
        FromGarage("LoadEventMap");
        Send("frames 10");
        CloseAwards();   // the map's hint, the first time
        foreach (var c in new[] { "click raceTagPrefab(Clone)", "frames 10", "click RaceInfoScreen.RaceNow", "frames 10" })
            Send(c);
    }

    // Races with `race` (which returns the results screen) until the race is won, at most `tries` times, as a player retries
    // a race that the draw of the opponent's car lost: `again` brings the same race back. Returns the last results screen.
    public List<string> UntilWon(Func<List<string>> race, Action again, int tries = 8)
    {
        var screen = race();
        for (int i = 1; i < tries && Label(screen, "RaceOver/wonLost") != "You won!"; i++)
        {
            CloseAwards();
            again();
            screen = race();
        }
        return screen;
    }

    // The results screen's retry: the same race again.
    public void Retry()
    {
        Send("click DisplayResults.RetryRace");
        Send("frames 10");
    }

    // From the garage to the multiplayer lobby on the event map.
    public void ShowMultiplayer()
    {
        FromGarage("LoadEventMap");
        Send("frames 10");
        CloseAwards();
        foreach (var c in new[] { "click EventMap.ShowMultiplayer", "frames 60" })
            Send(c);
    }

    // A touch on a race control for a frame, then a frame after it.
    public void Tap(string control)
    {
        Send("press " + control);
        Send("frames 1");
        Send("release");
        Send("frames 1");
    }

    // The start of a run as a player drives it: the burnout (Shift held 3.4 s: tyres at about 50, where the grip is best),
    // the roll to pre-stage (looked for every `prestagePoll` frames), a creep into stage with Shift held (pro street staging),
    // launch control held until the player's tree shows `releaseAt` (the green; an amber jumps the start). `stage` is told
    // "burnout", "prestaged", "staged" and "launched" as the car gets there; `seen` is shown each screen read on the way.
    public void Launch(string releaseAt = "green", int prestagePoll = 10, Action<string> stage = null, Action<List<string>> seen = null)
    {
        stage = stage ?? (s => { });
        Send("press Shift");
        Send("seconds 3.4");
        Send("release");
        stage("burnout");
        Until(s => MyTree(s).Contains("prestage"), 40, prestagePoll, seen);
        stage("prestaged");
        if (Screen().Contains("panel messageScreen")) Send("click UIController.HideMessage");   // the licence test's word on the burnout
        Send("press Shift");
        Until(s => Label(s, "Play/shiftLabel") == "Shift", 10, seen: seen);
        Send("release");
        stage("staged");
        Send("press LaunchControl");
        Until(s => MyTree(s).Contains(releaseAt), 30, seen: seen);
        Send("release");
        stage("launched");
    }

    // A race as a player drives it (DriveRace), then frames until the race screen gives way to the results; returns that screen.
    public List<string> Race(float shiftRpm = 7500, string releaseAt = "green", Action<string> stage = null, Action<List<string>> seen = null)
    {
        DriveRace(shiftRpm, releaseAt, stage, seen);
        return Until(s => !s.Contains("screen Play"), 60, 5, seen);
    }

    // A run: Launch, then a tap on Shift once the tach reaches `shiftRpm`, in each of five gears.
    public void DriveRace(float shiftRpm, string releaseAt = "green", Action<string> stage = null, Action<List<string>> seen = null)
    {
        Launch(releaseAt, 10, stage, seen);
        for (int gear = 0; gear < 5; gear++)
        {
            Until(s => Tach(s) >= shiftRpm, 10, seen: seen);
            Tap("Shift");
        }
    }

    // Taps through the award messages shown; returns them in order.
    public List<string> CloseAwards()
    {
        var seen = new List<string>();
        for (var screen = Screen(); screen.Contains("panel awardWindow"); screen = Screen())
        {
            seen.Add(screen.Single(l => l.StartsWith("label UI Root/awardWindow/awardMessage: ")).Split(": ", 2)[1]);
            Send("click UIController.CloseAward");
        }
        return seen;
    }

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
    }
}
