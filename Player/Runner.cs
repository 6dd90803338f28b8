// The typed commands: each moves game time, passes input, or prints the screen.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Runner
{
    bool quit;

    /// <summary>
    /// Boots the engine from the assembly that holds Main, then loads the named scene; Program
    /// passes "publishersplash" when no argument is given.
    /// </summary>
    public Runner(string scene)
    {
        Engine.Boot(typeof(Main).Assembly);
        Engine.LoadScene(scene, false);
    }

    public bool Ended { get { return quit || Engine.QuitRequested; } }

    /// <summary>
    /// Turns seconds into 60 frames per second, rounded to the nearest frame: 0.5 gives 30 frames
    /// and 0.005 gives 0. Math.Round rounds halves to even, so 0.025 (1.5 frames) gives 2. The loop
    /// stops early once the game has ended.
    /// </summary>
    public void Wait(float seconds)
    {
        int frames = (int)Math.Round(seconds * 60);
        for (int i = 0; i < frames && !Ended; i++) Engine.Frame();
    }

    /// <summary>
    /// Steps one frame only while the game runs, so click and key sequences do nothing after a
    /// quit.
    /// </summary>
    void Frame() { if (!Ended) Engine.Frame(); }

    /// <summary>
    /// On a miss it prints "not found: name" and returns null; every caller then skips its command.
    /// </summary>
    GameObject Find(string name)
    {
        var g = Engine.FindObject(name);
        if (g == null) Engine.Print("not found: " + name);
        return g;
    }

    /// <summary>
    /// The first word is the command and the trimmed remainder is its argument, so "click  Play"
    /// targets "Play". Blank lines and lines starting with # are ignored. A malformed number or key
    /// name throws out of Execute instead of printing.
    /// </summary>
    public void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        GameObject g;
        switch (command)
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same whatever the machine's locale.
                Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "click":
                if ((g = Find(rest)) == null) break;
                // A click takes two frames: the pointer moves to the object, the button is held
                // for one frame and released on the next.
                Input.mousePosition = Engine.ScreenPointOf(g);
                Input.Press(KeyCode.Mouse0);
                Frame();
                Input.Release(KeyCode.Mouse0);
                Frame();
                break;
            case "hover":
                if ((g = Find(rest)) != null) Input.mousePosition = Engine.ScreenPointOf(g);
                break;
            case "mouse":
                // Splits on single spaces, so "mouse 100 200" sets x 100 and y 200. A doubled
                // space leaves an empty part that fails to parse.
                var xy = rest.Split(' ');
                Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                break;
            case "down":
                // Unity's mouse key codes are consecutive, so "down 1" presses Mouse1. No frame
                // runs until a later command.
                Input.Press(KeyCode.Mouse0 + int.Parse(rest));
                break;
            case "up":
                Input.Release(KeyCode.Mouse0 + int.Parse(rest));
                break;
            case "key":
                var k = Key(rest);
                // The press lands on a frame that runs one fixed step, so FixedUpdate sees it once.
                for (int i = 0; i < 3 && !Engine.NextFrameHasOneFixedStep(); i++) Frame();
                Input.Press(k);
                Frame();
                Input.Release(k);
                Frame();
                break;
            case "hold":
                Input.Press(Key(rest));
                break;
            case "release":
                Input.Release(Key(rest));
                break;
            case "type":
                var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
                var field = selected != null ? selected.GetComponent<InputField>() : null;
                if (field == null) { Engine.Print("no input field selected"); break; }
                // Unity's InputField raises no onValueChanged when assigned its current text, so
                // the event is invoked directly; either way listeners run once with the typed
                // text.
                if (field.text == rest) field.onValueChanged.Invoke(rest); else field.text = rest;
                break;
            case "show":
                foreach (var l in Engine.ScreenLines()) Engine.Print(l);
                break;
            case "quit":
                // Sets Ended, so the read loop in Program stops before the next line.
                quit = true;
                break;
            default:
                Engine.Print("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Case-insensitive, so "space" and "Space" both give KeyCode.Space; an unknown name throws.
    /// </summary>
    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
}
