// The start: registers the scene builders by build index, opens the first scene and plays the device
// from the input commands read on standard input (README lists them).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;

/// <summary>
/// Registers the scene builders, loads the first scene and then drives the program from standard
/// input, one command per line, until the input ends or a quit arrives. Execute handles the
/// commands that need no object first, then looks up the named object for tap, hold and type. Show
/// reports one object's state. Main registers the builders before it loads, and tap, hold and type
/// each step the host once so their effect lands before the next line is read.
/// </summary>
public static class Program
{
    public static void RegisterScenes()
    {
        // Indices 0 and 4 both build the menu and 1 and 3 the flight; only the tutorial flag
        // differs.
        Host.RegisterScene(0, () => MenuScene.Build(false));
        Host.RegisterScene(1, () => FlightScene.Build(false));
        Host.RegisterScene(3, () => FlightScene.Build(true));
        Host.RegisterScene(4, () => MenuScene.Build(true));
    }

    /// <summary>The index given as the only argument; else the level saved under levelToLoad; else the flight tutorial.</summary>
    public static int FirstScene(string[] args)
    {
        // A single numeric argument wins, so "1" opens the flight; a non-number falls through to
        // the saved level.
        if (args.Length == 1 && int.TryParse(args[0], out int index)) return index;
        if (ES2.Exists(ExtensionsClass.Exists("levelToLoad")))
            return ES2.Load<int>(ExtensionsClass.ToFile("levelToLoad", PlayerPrefs.GetString("gravy")));
        // 3 is the flight tutorial, as registered above.
        return 3;
    }

    public static void Main(string[] args)
    {
        RegisterScenes();
        Host.Load(FirstScene(args));
        Host.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Execute(line, Console.Out)) return;
        // Reached only at the end of input; "quit" calls Host.Quit itself and returns before this
        // line.
        Host.Quit();
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one input command; false when the program ends.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // Runs of spaces collapse, so a blank line has no words and is ignored.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // With no second word the name is "", so "wait" alone makes Number throw a
        // FormatException, reported below as "cannot read".
        string command = words[0], name = words.Length > 1 ? words[1] : "";
        try
        {
            switch (command)
            {
                case "quit": Host.Quit(); return false;
                case "wait": Host.Run(Number(name)); return true;
                case "tilt": Host.Tilt(Number(name)); return true;
                case "pause": Host.Pause(true); return true;
                case "resume": Host.Pause(false); return true;
                case "screen":
                    foreach (UILabel l in Host.VisibleLabels()) output.WriteLine(l.name + ": " + NGUIText.StripSymbols(l.text).Replace("\n", " "));
                    return true;
                case "show": Show(name, output); return true;
            }
            GameObject target = Host.Find(name);
            if (target == null && (command == "tap" || command == "hold" || command == "type"))
            {
                output.WriteLine("no active object named " + name);
                return true;
            }
            switch (command)
            {
                case "tap": UICamera.Tap(target); Host.Step(); return true;
                case "hold":
                    UICamera.Press(target, true);
                    Host.Run(Number(words[2]));
                    UICamera.Press(target, false);
                    Host.Step();
                    return true;
                case "type":
                    // The typed text is every word after the name, rejoined with single spaces.
                    string text = string.Join(" ", words.Skip(2));
                    if (!UIInput.Type(target, text)) output.WriteLine(name + " has no text input");
                    Host.Step();
                    return true;
            }
            output.WriteLine("unknown command: " + command);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            output.WriteLine("cannot read: " + line);
        }
        return true;
    }

    static void Show(string name, TextWriter output)
    {
        GameObject g = Host.FindAny(name);
        if (g == null) { output.WriteLine("no object named " + name); return; }
        Vector3 p = g.transform.position;
        // Takes the first of label text, sprite name or tk2d sprite name that is present, else "".
        string what = g.GetComponent<UILabel>()?.text ?? g.GetComponent<UISprite>()?.spriteName
            ?? g.GetComponent<tk2dBaseSprite>()?.CurrentSprite?.name ?? "";
        // TrimEnd drops the trailing space when there is no text, e.g. "Ship: active at (240,
        // 12.5, 0)".
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} at ({2:0.#}, {3:0.#}, {4:0.#}) {5}",
            name, g.activeInHierarchy ? "active" : "inactive", p.x, p.y, p.z, what.Replace("\n", " ")).TrimEnd());
    }
}
