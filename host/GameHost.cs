// The engine host's part: scenes, frames at a fixed step, and the typed commands (look, click, choose, set, wait).
// Program.cs reads the commands from standard input; tests call the same methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameHost
{
    /// <summary>
    /// The fixed frame length, 1/30 s. Every command that changes the game ticks once by it, and
    /// Wait turns seconds into whole frames of it.
    /// </summary>
    public const float Step = 1f / 30f;
    public const string Usage = "commands: look [PATH] | click PATH | choose PATH N | set PATH VALUE | wait SECONDS | quit";

    // A fresh engine with the scene builders registered; log lines go to log.
    public GameHost(string dataPath, Action<LogType, string> log = null)
    {
        // Engine and server state are reset first, so a new host in the same process starts from
        // empty state rather than inheriting the last one's.
        EngineLoop.Reset();
        GameSparks.Core.GS.Reset();
        Directory.CreateDirectory(dataPath);
        // The directory is created before its full path is stored, so the game always finds an
        // existing folder for persistent data.
        EngineLoop.PersistentDataPath = Path.GetFullPath(dataPath);
        EngineLoop.LogSink = log;
        EngineLoop.RegisterScene("Menu", MenuScene.Build);
        EngineLoop.RegisterScene("Game", GameScene.Build);
        EngineLoop.RegisterScene("Admin", AdminScene.Build);
        // Runs after every scene build, so placeholder filling applies to Menu, Game and Admin
        // alike.
        EngineLoop.AfterSceneBuilt = Placeholders.Fill;
    }

    public bool QuitRequested => EngineLoop.QuitRequested;

    // Loads the first scene, hands its offline server to the GameSparks stand-in as the backend, and runs one frame.
    public void Start()
    {
        EngineLoop.LoadSceneNow("Menu");
        // Read after LoadSceneNow, so it takes the instance present once Menu is built. The Tick
        // that follows runs that scene's first frame.
        GameSparks.Core.GS.Backend = ApplicationManager.instance.localServer;
        EngineLoop.Tick(Step);
    }

    // One typed command; returns what it prints.
    public string Execute(string line)
    {
        // Only the first space splits off the command, so the rest (for example "A B 2") stays
        // whole for the path handling below. Commands are case-sensitive.
        line = line.Trim();
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "": return "";
            case "look": return Look(rest.Length > 0 ? rest : null);
            case "click" when rest.Length > 0: return Click(rest);
            // Guarded cases fall through to Usage when arguments are missing or malformed. "choose
            // Panel/List 2" gives path "Panel/List" and index 2, while "choose Panel/List x"
            // prints the usage.
            case "choose" when TrySplitLast(rest, out string path, out string n) && int.TryParse(n, out int index): return Choose(path, index);
            case "set" when rest.Length > 0: return SetCommand(rest);
            // Parses with the invariant culture, so "0.5" means the same on every machine locale.
            case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds): return Wait(seconds);
            default: return Usage;
        }
    }

    public string Look(string path = null)
    {
        EngineLoop.RunStarts();   // what the last frame made has started before the player sees or touches it
        IEnumerable<GameObject> tops;
        // Without a path, every root is listed; Describe drops the inactive ones.
        if (path == null) tops = EngineLoop.Roots;
        else
        {
            GameObject found = Resolve(path, out string error);
            if (found == null) return error;
            tops = new[] { found };
        }
        var sb = new StringBuilder();
        foreach (GameObject go in tops) Describe(go, PathOf(go), sb);
        return sb.Length == 0 ? "(nothing to show)" : sb.ToString().TrimEnd('\n');
    }

    public string Click(string path)
    {
        EngineLoop.RunStarts();
        GameObject go = Resolve(path, out string error);
        if (go == null) return error;
        string where = PathOf(go);   // before the frame: a click may load another scene
        // Takes the first Button or Toggle on the object, so toggles are clicked like buttons.
        // Objects with only a slider or dropdown are refused.
        Selectable control = go.GetComponents<Selectable>().FirstOrDefault(s => s is Button || s is Toggle);
        if (control == null) return $"{where} is not a button";
        string why = Usable(control);
        if (why != null) return $"cannot click {where}: {why}";
        // One frame follows the click, so its effects, including a scene load, happen before the
        // reply.
        EngineLoop.Click(control);
        EngineLoop.Tick(Step);
        return $"clicked {where}";
    }

    public string Choose(string path, int n)
    {
        EngineLoop.RunStarts();
        GameObject go = Resolve(path, out string error);
        if (go == null) return error;
        var dropdown = go.GetComponent<TMP_Dropdown>();
        if (dropdown == null) return $"{PathOf(go)} is not a dropdown";
        string why = Usable(dropdown);
        if (why != null) return $"cannot choose on {PathOf(go)}: {why}";
        // Option texts are captured before the frame runs, so the reply still shows the chosen
        // text if that frame rebuilds the options.
        List<string> options = dropdown.options.Select(o => o.text).ToList();
        // Checked before anything changes: a dropdown with 3 options accepts 0 to 2.
        if (n < 0 || n >= options.Count) return $"{PathOf(go)} has no option {n} (it has {options.Count})";
        string where = PathOf(go);
        dropdown.value = n;
        EngineLoop.Tick(Step);
        return $"{where} = {n} \"{options[n]}\"";
    }

    public string Set(string path, string value)
    {
        EngineLoop.RunStarts();
        GameObject go = Resolve(path, out string error);
        if (go == null) return error;
        string where = PathOf(go);
        var slider = go.GetComponent<Slider>();
        var toggle = go.GetComponent<Toggle>();
        if (slider != null || toggle != null)
        {
            // Sliders and toggles need the full Usable check, while texts only need to be active.
            // If an object has both a slider and a toggle, the slider is checked and set.
            string why = Usable((Selectable)slider ?? toggle);
            if (why != null) return $"cannot set {where}: {why}";
        }
        else if (!go.activeInHierarchy) return $"cannot set {where}: it is not active";
        string result;
        if (slider != null)
        {
            if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return $"{where} takes a number";
            slider.value = f;
            // Reads the value back from the slider, so any clamping or rounding the slider applies
            // shows in the reply.
            result = $"{where} = {Number(slider.value)}";
        }
        else if (toggle != null)
        {
            // Case-insensitive: "ON", "true" and "1" all switch on. Anything else is refused
            // without running a frame.
            bool? on = value.ToLowerInvariant() switch { "on" or "true" or "1" => true, "off" or "false" or "0" => false, _ => null };
            if (on == null) return $"{where} takes on or off";
            toggle.isOn = on.Value;
            result = $"{where} = {(toggle.isOn ? "on" : "off")}";
        }
        else if (go.GetComponent<TMP_Text>() is TMP_Text tmpText) { tmpText.text = value; result = $"{where} = \"{value}\""; }
        else if (go.GetComponent<Text>() is Text text) { text.text = value; result = $"{where} = \"{value}\""; }
        else return $"{where} is not a slider, toggle or text";
        // A frame runs only after a successful change; every refusal above returns without
        // ticking.
        EngineLoop.Tick(Step);
        return result;
    }

    // Runs frames for that many seconds of step time.
    public string Wait(float seconds)
    {
        // Rounds to whole frames. "wait 2" runs 60 ticks, but "wait 0.01" gives 0.3, which rounds
        // to 0 ticks and still reports 0.01 s. A quit request stops the loop early.
        int frames = (int)Math.Round(seconds / Step);
        for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++) EngineLoop.Tick(Step);
        return $"waited {Number(seconds)} s";
    }

    // "set PATH VALUE": PATH may hold spaces, so the longest prefix that names an object wins.
    string SetCommand(string rest)
    {
        // Tries split points from the last space backwards. For "Panel/Name Bob Smith" it first
        // tests "Panel/Name Bob", then "Panel/Name"; if that resolves, "Bob Smith" becomes the
        // value. The i > 0 bound keeps the path non-empty.
        for (int i = rest.LastIndexOf(' '); i > 0; i = rest.LastIndexOf(' ', i - 1))
            if (Resolve(rest.Substring(0, i), out _) != null) return Set(rest.Substring(0, i), rest.Substring(i + 1));
        return Usage;
    }

    static bool TrySplitLast(string s, out string head, out string last)
    {
        int i = s.LastIndexOf(' ');
        // Execute has already trimmed the text, so i > 0 means both a path and a last word exist.
        // The head is trimmed of any extra spaces between them.
        head = i > 0 ? s.Substring(0, i).Trim() : null;
        last = i > 0 ? s.Substring(i + 1) : null;
        return head != null;
    }

    /// <summary>
    /// Returns the first reason the control can't be used, or null. Inactive is reported before
    /// disabled, and disabled before not interactable.
    /// </summary>
    static string Usable(Selectable s)
    {
        if (!s.gameObject.activeInHierarchy) return "it is not active";
        if (!s.enabled) return "it is disabled";
        if (!s.IsInteractable()) return "it is not interactable";
        return null;
    }

    // --- paths: names from the root; a name repeated among siblings gets "#2", "#3"... from its second use on.

    static List<(GameObject go, string segment)> Named(IEnumerable<GameObject> siblings)
    {
        var seen = new Dictionary<string, int>();
        var list = new List<(GameObject, string)>();
        foreach (GameObject s in siblings)
        {
            // Counts each name as it is met, so siblings A, B, A become "A", "B", "A#2". Sibling
            // order decides which one gets the suffix.
            seen.TryGetValue(s.name, out int n);
            seen[s.name] = ++n;
            list.Add((s, n == 1 ? s.name : $"{s.name}#{n}"));
        }
        return list;
    }

    static IEnumerable<GameObject> ChildrenOf(GameObject go) => go.transform.Cast<Transform>().Select(t => t.gameObject);

    public static string PathOf(GameObject go)
    {
        Transform parent = go.transform.parent;
        // Recurses up to the root, numbering siblings at every level the same way Resolve does, so
        // PathOf and Resolve always agree.
        string segment = Named(parent == null ? EngineLoop.Roots : ChildrenOf(parent.gameObject)).First(p => p.go == go).segment;
        return parent == null ? segment : PathOf(parent.gameObject) + "/" + segment;
    }

    // An object by its path from the root, or by its bare name where that is unique among active objects.
    public static GameObject Resolve(string path, out string error)
    {
        error = null;
        IEnumerable<GameObject> level = EngineLoop.Roots;
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            // A segment that matches nothing yields the default tuple, whose go is null, and that
            // ends the walk. The walk does not skip inactive objects.
            found = Named(level).FirstOrDefault(p => p.segment == part).go;
            if (found == null) break;
            level = ChildrenOf(found);
        }
        if (found != null) return found;
        // The fallback compares the whole input with object names and counts only active objects,
        // so a failed path like "Panel/Name" matches only an object literally named that.
        List<GameObject> named = EngineLoop.Objects.Where(o => o.name == path && o.activeInHierarchy).ToList();
        if (named.Count == 1) return named[0];
        error = named.Count == 0
            ? $"nothing is called {path}"
            : $"{path} is ambiguous: " + string.Join(", ", named.Select(PathOf));
        return null;
    }

    // --- look

    static void Describe(GameObject go, string path, StringBuilder sb)
    {
        // Inactive objects and everything under them are left out.
        if (!go.activeInHierarchy) return;
        foreach (Component c in go.GetComponents<Component>())
        {
            // Disabled behaviours are skipped. Other components on the same object may each add
            // their own line.
            if (c is Behaviour b && !b.enabled) continue;
            switch (c)
            {
                case Button button:
                    string label = string.Join(" | ", go.GetComponentsInChildren<Graphic>().Select(TextOf).Where(t => !string.IsNullOrEmpty(t)));
                    sb.Append(path).Append(button.interactable ? " [button]" : " [button, disabled]");
                    if (label.Length > 0) sb.Append(" \"").Append(label).Append('"');
                    sb.Append('\n');
                    return;   // the button's texts are its label
                case Slider slider:
                    sb.Append($"{path} [slider{State(slider)}] {Number(slider.value)} ({Number(slider.minValue)}..{Number(slider.maxValue)})\n");
                    break;
                case Toggle toggle:
                    sb.Append($"{path} [toggle{State(toggle)}] {(toggle.isOn ? "on" : "off")}\n");
                    break;
                case TMP_Dropdown dd:
                    sb.Append(DropdownLine(path, dd, dd.value, dd.options.Select(o => o.text).ToList()));
                    break;
                // Any other graphic with text prints as path: "text". Empty or disabled text
                // prints nothing.
                case Graphic g when !string.IsNullOrEmpty(TextOf(g)):
                    sb.Append($"{path}: \"{TextOf(g)}\"\n");
                    break;
            }
        }
        foreach (var (child, segment) in Named(ChildrenOf(go))) Describe(child, path + "/" + segment, sb);
    }

    static string TextOf(Graphic g)
        => !g.enabled ? null : g is TMP_Text t ? t.text : g is Text x ? x.text : null;

    static string State(Selectable s) => s.interactable ? "" : ", disabled";

    /// <summary>
    /// Value 1 of English and French gives "Lang [dropdown] 1 "French" of (0 English, 1 French)". A
    /// value past the end of the list omits the quoted text.
    /// </summary>
    static string DropdownLine(string path, Selectable s, int value, List<string> options)
        => $"{path} [dropdown{State(s)}] {value}" + (value < options.Count ? $" \"{options[value]}\"" : "")
           + $" of ({string.Join(", ", options.Select((o, i) => $"{i} {o}"))})\n";

    /// <summary>
    /// Up to three decimals with trailing zeros dropped: 2 prints as 2, and 1/3 as 0.333.
    /// </summary>
    static string Number(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
}
