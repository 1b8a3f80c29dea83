// The host: does the engine's part for a console player. Registers the scene builders, loads the menu,
// and runs one command at a time (tap, click, wait, show, focus, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives a console run of the game: Start builds and loads scene 0, then each Command parses one
/// line, acts on objects found under Engine.Roots and returns any text meant for the console.
/// </summary>
public static class Host
{
    /// <summary>
    /// Set only by Start, from its amazon argument; being static, it keeps that value until Start
    /// runs again.
    /// </summary>
    public static bool Amazon;

    /// <summary>
    /// Returned for an unknown verb, and for a known verb whose argument is missing or not
    /// accepted.
    /// </summary>
    const string Usage = "usage: tap NAME | click PATH | wait SECONDS | show PATH | focus on|off | quit";

    public static void Start(string dataDir, bool amazon)
    {
        // Engine.Reset runs before anything else is set, and the data directory is created before
        // it becomes Engine.DataPath.
        Engine.Reset();
        Directory.CreateDirectory(dataDir);
        Engine.DataPath = dataDir;
        Amazon = amazon;
        // Build index 0 is the menu and index N + 1 builds level N, so scenes 1 and 2 call
        // LevelScene.Build with 0 and 1.
        Engine.RegisterScene(0, MenuScene.Build);
        Engine.RegisterScene(1, () => LevelScene.Build(0));
        Engine.RegisterScene(2, () => LevelScene.Build(1));
        // Loading comes last, once every scene builder is registered.
        Engine.LoadScene(0);
    }

    /// <summary>Runs one command line and returns what it printed (game log lines go to stdout directly).</summary>
    public static string Command(string line)
    {
        // A null line counts as empty. Blank lines and lines starting with "#" return "" without
        // running anything, so command scripts can carry comments.
        line = (line ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#")) { return ""; }
        // Once the game has quit, every later command gets this message instead of running.
        if (Engine.HasQuit) { return "the game has quit"; }

        // An exception thrown by any command becomes an "error: " line, so one failing command
        // does not end a scripted session.
        try
        {
            return Run(line);
        }
        catch (Exception e)
        {
            return "error: " + e.Message;
        }
    }

    static string Run(string line)
    {
        // The verb is the text before the first space and the argument is the trimmed rest: "wait
        // 0.5" gives verb "wait" and argument "0.5".
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();

        switch (verb)
        {
            case "tap":
                if (arg.Length > 0) { return Tap(arg); }
                break;
            case "click":
                if (arg.Length > 0) { return Click(arg); }
                break;
            case "wait":
                float seconds;
                // The invariant culture reads "0.5" the same under every locale; negative or
                // unparsable values fall through to Usage.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f)
                {
                    Engine.Wait(seconds);
                    return "";
                }
                break;
            case "show":
                if (arg.Length > 0) { return Show(arg); }
                break;
            case "focus":
                // Only the exact words "on" and "off" are accepted.
                if (arg == "on" || arg == "off")
                {
                    Engine.Focus(arg == "on");
                    return "";
                }
                break;
            case "quit":
                // quit takes no argument, so "quit now" gets the usage line.
                if (arg.Length == 0)
                {
                    Application.Quit();
                    // Engine.Frame follows the quit call, just as Tap and Click call it after
                    // their action.
                    Engine.Frame();
                    return "";
                }
                break;
        }
        return Usage;
    }

    /// <summary>
    /// An object by slash-separated names from a root, active or not; null if none. Among siblings of one
    /// name a segment picks the first active one, else the first; "Name[i]" picks the i-th (0-based) of that name.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Outer spaces and slashes are dropped, so "/Canvas/Hud/" and "Canvas/Hud" name the same
        // object.
        string[] parts = path.Trim().Trim('/').Split('/');
        List<Transform> roots = new List<Transform>();
        foreach (GameObject root in Engine.Roots)
        {
            // Roots that compare equal to null are skipped; Unity's overloaded == is also true for
            // destroyed objects.
            if (root != null) { roots.Add(root.transform); }
        }
        // The first segment is matched among the roots and each later one among the children of
        // the previous match; the loop stops as soon as a segment matches nothing.
        Transform t = Pick(roots, parts[0]);
        for (int i = 1; i < parts.Length && t != null; i++)
        {
            List<Transform> children = new List<Transform>();
            for (int k = 0; k < t.childCount; k++) { children.Add(t.GetChild(k)); }
            t = Pick(children, parts[i]);
        }
        return t != null ? t.gameObject : null;
    }

    static Transform Pick(List<Transform> candidates, string segment)
    {
        string name = segment;
        int index = -1;
        int open = segment.LastIndexOf('[');
        // open > 0 keeps a non-empty name before the bracket. For "Row[1]", open is 3 and the
        // substring is one character from index 4, "1", so index is 1 and name is "Row".
        if (open > 0 && segment.EndsWith("]") && int.TryParse(segment.Substring(open + 1, segment.Length - open - 2), out index))
        {
            name = segment.Substring(0, open);
        }
        else
        {
            // int.TryParse leaves index at 0 when it fails, so it is reset here to mean "no
            // index"; a segment such as "Row[x]" is then matched as a whole name.
            index = -1;
        }
        List<Transform> named = candidates.FindAll(x => x.name == name);
        // An explicit index counts every sibling of that name, active or not; an index past the
        // end gives null.
        if (index >= 0) { return index < named.Count ? named[index] : null; }
        Transform active = named.Find(x => x.gameObject.activeInHierarchy);
        return active != null ? active : (named.Count > 0 ? named[0] : null);
    }

    static string Tap(string name)
    {
        GameObject target = null;
        foreach (GameObject root in Engine.Roots)
        {
            if (root == null) { continue; }
            target = FindActive(root.transform, name);
            if (target != null) { break; }
        }
        // Roots are searched in order and each one depth first, so among several active objects of
        // one name the first one found wins.
        if (target == null) { return name + ": no active object of that name"; }
        // Unlike Click, a tap goes through Engine.Touch at the object's screen point instead of
        // invoking a listener.
        Engine.Touch(Engine.ScreenPointOf(target));
        Engine.Frame();
        return "";
    }

    static GameObject FindActive(Transform t, string name)
    {
        // An inactive object hides its whole subtree, because activeInHierarchy is false for all
        // of its descendants too.
        if (!t.gameObject.activeInHierarchy) { return null; }
        if (t.name == name) { return t.gameObject; }
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = FindActive(t.GetChild(i), name);
            if (found != null) { return found; }
        }
        return null;
    }

    static string Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) { return path + ": not found"; }
        // The checks run in this order, and each failure returns its own message without clicking.
        if (!go.activeInHierarchy) { return path + ": not active"; }
        Button button = go.GetComponent<Button>();
        if (button == null) { return path + ": not a button"; }
        if (!button.interactable) { return path + ": not interactable"; }
        // Listeners are called directly, with no screen point or raycast involved.
        button.onClick.Invoke();
        Engine.Frame();
        return "";
    }

    static string Show(string path)
    {
        GameObject go = Find(path);
        if (go == null) { return path + ": not found"; }
        if (!go.activeInHierarchy) { return path + ": not active"; }
        StringBuilder sb = new StringBuilder();
        // The given path, without outer slashes, prefixes every printed line, as in
        // "Canvas/Hud/FPS: text".
        ShowTexts(go.transform, path.Trim('/'), sb);
        // The last newline is dropped; a subtree with no active Text prints "".
        return sb.ToString().TrimEnd('\n');
    }

    static void ShowTexts(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) { return; }
        Text text = t.GetComponent<Text>();
        if (text != null) { sb.Append(path).Append(": ").Append(text.text).Append('\n'); }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            // Child segments come from Segment, so any printed path can be passed back to click or
            // show.
            ShowTexts(c, path + "/" + Segment(t, i), sb);
        }
    }

    /// <summary>The child's name, with "[i]" when siblings share it, so that printed paths can be clicked.</summary>
    static string Segment(Transform parent, int index)
    {
        // For children A, B, A and index 2, same ends at 2 and before at 1, giving "A[1]", which
        // Pick resolves to the second A; a unique name gets no suffix.
        string name = parent.GetChild(index).name;
        int same = 0, before = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name != name) { continue; }
            same++;
            if (i < index) { before++; }
        }
        return same > 1 ? name + "[" + before + "]" : name;
    }
}
