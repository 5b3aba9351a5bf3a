// The player's commands, one a line on standard input. Each command's output ends with a line "ok",
// or with a line "error: ..." when it failed; nothing else is written to standard output.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Commands
{
    public static void Loop(TextReader input, TextWriter output)
    {
        for (string line; (line = input.ReadLine()) != null;)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            if (cmd == "quit") { output.WriteLine("ok"); output.Flush(); return; }
            try
            {
                output.Write(Run(cmd, arg));
                output.WriteLine("ok");
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                output.WriteLine("error: " + e.GetType().Name + ": " + e.Message.Replace('\n', ' ').Replace('\r', ' '));
            }
            output.Flush();
        }
    }

    static string Run(string cmd, string arg)
    {
        switch (cmd)
        {
            case "frames": Frames(int.Parse(arg, CultureInfo.InvariantCulture)); return "";
            case "seconds": Frames((int)Math.Ceiling(float.Parse(arg, CultureInfo.InvariantCulture) / EngineHost.FrameStep - 1e-4)); return "";
            case "wait": Wait(); return "";
            case "click": Click(arg); return "";
            case "press": EngineHost.Press(Find(arg)); return "";
            case "release": EngineHost.Release(); return "";
            case "screen": return Screen();
            case "type": Type(arg); return "";
            case "pick": Pick(arg); return "";
            default: throw new ArgumentException("unknown command " + cmd);
        }
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

    // WWW finishes in real time: run frames until no request is in flight (at most 10 real seconds).
    static void Wait()
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        do { EngineHost.Frame(); Thread.Sleep(2); } while (EngineHost.PendingRequests > 0 && DateTime.UtcNow < until);
        Frames(2);   // coroutines waiting on a finished request resume on the next frame
    }

    // `TARGET#N`: the Nth (from 1) of several objects or instances, in the order `screen` lists them; n is 0 without it.
    static string Nth(string target, out int n)
    {
        int hash = target.LastIndexOf('#');
        if (hash > 0 && int.TryParse(target.Substring(hash + 1), out n) && n > 0) return target.Substring(0, hash);
        n = 0;
        return target;
    }

    // The named active object (a path `a/b`; `NAME#N` the Nth so named, else the first), where a tap reaches it (see Buttons).
    static GameObject Find(string name)
    {
        name = Nth(name, out int n);
        var parts = name.Split(new[] { '/' }, 2);
        var found = EngineHost.AllSceneObjects().Where(o => o.name == parts[0])
            .Select(o => parts.Length == 1 ? o : o.transform.Find(parts[1])?.gameObject).Where(o => o != null && o.activeInHierarchy).ToList();
        if (found.Count < Math.Max(n, 1)) throw new ArgumentException("no active object " + name + (n > 0 ? " #" + n : ""));
        var g = found[Math.Max(n, 1) - 1];
        if (!Buttons.Reachable(g)) throw new ArgumentException(name + " is under the open popup " + Buttons.TopPopup().name);
        return g;
    }

    // `click NAME`: the press NGUI sends to a widget; `click Class.Method [arg]`: the handler a button calls.
    static void Click(string arg)
    {
        int sp = arg.IndexOf(' ');
        string target = Nth(sp < 0 ? arg : arg.Substring(0, sp), out int n), value = sp < 0 ? null : arg.Substring(sp + 1).Trim();
        int dot = target.LastIndexOf('.');
        Type type = dot > 0 ? typeof(UIController).Assembly.GetType(target.Substring(0, dot)) : null;
        if (type == null)
        {
            var g = Find(arg);
            g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            var button = g.GetComponent<UIButton>();
            if (button != null && button.enabled) EventDelegate.Execute(button.onClick);
            return;
        }
        string name = target.Substring(dot + 1), handler = type.Name + "." + name;
        if (!Buttons.Calls(handler)) throw new ArgumentException("no button calls " + handler);
        // Of several (a list's panels), the tap lands on the Nth, else on the one in view: nearest the centre.
        var shown = Object.FindObjectsOfType(type).OfType<Behaviour>().Where(b => b.isActiveAndEnabled && Buttons.Shown(b, handler)).ToList();
        var instance = n > 0 ? shown.Skip(n - 1).FirstOrDefault() : shown.OrderBy(b => b.transform.position.sqrMagnitude).FirstOrDefault();
        if (instance == null) throw new ArgumentException("no button for " + handler + " on the screen" + (n > 0 ? " #" + n : ""));
        int given = value == null ? 0 : 1;
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name == name && m.GetParameters().Length >= given && m.GetParameters().Skip(given).All(p => p.IsOptional))
            .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        if (method == null) throw new ArgumentException(type.Name + " has no public " + name + (given > 0 ? " taking an argument" : ""));
        var ps = method.GetParameters();
        var args = ps.Select((p, i) => i < given ? Convert(value, p.ParameterType) : p.DefaultValue).ToArray();
        method.Invoke(instance, args);
    }

    // `type NAME TEXT`: what the player types into an input field; NAME is the field's label, which shows it.
    static void Type(string arg)
    {
        int sp = arg.IndexOf(' ');
        var label = Find(sp < 0 ? arg : arg.Substring(0, sp)).GetComponent<UILabel>();
        if (label == null) throw new ArgumentException("no label " + arg);
        label.text = sp < 0 ? "" : arg.Substring(sp + 1);
    }

    // `pick NAME R G B`: a touch on the colour picker NAME at the colour R G B (0 to 1 each).
    static void Pick(string arg)
    {
        var p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var picker = Find(p[0]).GetComponent<ColorPickerUnityUI>();
        if (picker == null) throw new ArgumentException("no colour picker " + p[0]);
        var c = p.Skip(1).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        picker.value = new Color(c[0], c[1], c[2], 1f);
    }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    // The active screens (UIController.screens) and the text of every active label.
    static string Screen()
    {
        var sb = new StringBuilder();
        var ui = UIController.Instance;
        if (ui != null && ui.screens != null)
        {
            foreach (var s in ui.screens.Where(s => s != null && s.activeInHierarchy)) sb.Append("screen ").AppendLine(s.name);
            foreach (var p in Scene.Hidden.Select(h => ui.transform.Find(h)).Where(p => p != null && p.gameObject.activeInHierarchy))
                sb.Append("panel ").AppendLine(p.name);
            // What the player hears: the menu music, and sound (off while the sound setting or a pause mutes it).
            sb.Append("audio music ").Append(ui.backgroundMusic != null && ui.backgroundMusic.isPlaying ? "on" : "off")
                .Append(", sound ").AppendLine(AudioListener.pause ? "off" : "on");
            // The paint of the car on show: the body shop's, else the garage's current car.
            var shop = BodyShop.Instance != null ? BodyShop.Instance.currentBodyShopVehicle : null;
            var car = shop != null && shop.activeInHierarchy ? shop : ui.GetGarageVehicle();
            var paint = car != null && car.activeInHierarchy ? car.GetComponent<ApplyVehicleStyle>().Color : (Color?)null;
            if (paint is Color c) sb.AppendLine(FormattableString.Invariant($"car paint {c.r:0.00} {c.g:0.00} {c.b:0.00}"));
        }
        var tree = UnityEngine.Object.FindObjectsOfType<UITree>().FirstOrDefault(t => t.isActiveAndEnabled);
        if (tree != null)
        {
            int mine = RaceTiming.Instance != null ? RaceTiming.Instance.playerLaneIndex : -1;   // the lane the player's car is in
            sb.Append(mine == 0 ? "tree left (you):" : "tree left:").AppendLine(Bulbs(tree.leftStagedLightsOn, tree.leftLightsOn));
            sb.Append(mine == 1 ? "tree right (you):" : "tree right:").AppendLine(Bulbs(tree.rightStagedLightsOn, tree.rightLightsOn));
            // Where the player's car and the test and tune ghost are down the track (z, metres).
            var you = RaceTiming.Instance != null ? RaceTiming.Instance.playerCarController : null;
            var ghost = UnityEngine.Object.FindObjectOfType<RaceSetup>()?.ghostCar;
            if (you != null) sb.Append("car you at z ").AppendLine(you.transform.position.z.ToString("0.0", CultureInfo.InvariantCulture));
            if (ghost != null && ghost.activeInHierarchy) sb.Append("car ghost at z ").AppendLine(ghost.transform.position.z.ToString("0.0", CultureInfo.InvariantCulture));
        }
        // Needle gauges (tachometer, tyre temperature, boost/bottle): the value the needle points at.
        foreach (var g in UnityEngine.Object.FindObjectsOfType<CircularGauage>().Where(c => c.isActiveAndEnabled))
            sb.Append("gauge ").Append(Path(g.transform)).Append(": ").AppendLine(g.value.ToString("0", CultureInfo.InvariantCulture));
        foreach (var g in EngineHost.AllSceneObjects().Where(g => g.activeInHierarchy && !Clipped(g.transform)))
            foreach (var l in g.GetComponents<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text)))
                sb.Append("label ").Append(Path(g.transform)).Append(": ").AppendLine(l.text.Replace("\r", "").Replace("\n", "\\n"));
        // Stat bars: the filled width of the bar's width.
        foreach (var b in EngineHost.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BarMeter>()))
            if (b.enabled && b.fill != null && b.background != null)
                sb.Append("bar ").Append(Path(b.transform)).Append(": ").Append(b.fill.width).Append('/').Append(b.background.width).AppendLine();
        return sb.ToString();
    }

    // Outside its panel's clip window (a slot reel row scrolled out of view), a widget is not on the screen.
    static bool Clipped(Transform t)
    {
        var panel = t.GetComponentInParent<UIPanel>();
        if (panel == null || panel.clipRange.z <= 0 || panel.clipRange.w <= 0) return false;
        var p = panel.transform.InverseTransformPoint(t.position);
        return Math.Abs(p.x - panel.clipRange.x) * 2 >= panel.clipRange.z || Math.Abs(p.y - panel.clipRange.y) * 2 >= panel.clipRange.w;
    }

    // The lit bulbs of one lane of the Play screen's tree (UITree: staging bulbs 0-1 pre-stage, 2-3 stage;
    // tree bulbs 0-2 amber, 3 green, 4 red).
    static string Bulbs(GameObject[] staging, GameObject[] tree)
    {
        string[] names = { " prestage", " stage", " amber1", " amber2", " amber3", " green", " red" };
        var lit = new[] { staging[0], staging[2], tree[0], tree[1], tree[2], tree[3], tree[4] };
        string s = string.Concat(names.Where((n, i) => lit[i].activeSelf));
        return s.Length > 0 ? s : " dark";
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
