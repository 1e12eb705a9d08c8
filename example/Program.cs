/*
 * Drives a loaded scene from the console. Start registers and loads a scene and runs one frame,
 * then Main feeds each typed line to Execute until EngineHost asks to quit or input ends. Command
 * turns the words of a line into simulated pointer, key or button input. After every command,
 * PrintTexts compares each visible Text or TextMesh against shownTexts and prints only the ones
 * whose value changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The start: does the engine's part. Loads a scene, runs frames, turns typed lines into input and
// prints the shown texts that changed.
public static class Program {
    /// <summary>
    /// Last printed value per Text or TextMesh component, null while hidden; emptied for each new
    /// scene and pruned of destroyed components.
    /// </summary>
    static readonly Dictionary<Component, string> shownTexts = new Dictionary<Component, string>();
    /// <summary>
    /// Screen point every tap, swipe and click starts from; swipe offsets are added to it.
    /// </summary>
    static readonly Vector3 pointer = new Vector3(400, 300, 0);

    public static void Main(string[] args) {
        Start(args.Length > 0 ? args[0] : "game");
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) Execute(line);
    }

    public static void Start(string scene) {
        Scenes.Register();
        // Emptying the map makes every visible text of the new scene print once after its first
        // frame.
        shownTexts.Clear();
        EngineHost.Load(scene);
        EngineHost.Run(1);
        PrintTexts();
    }

    public static void Execute(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Bad numbers, unknown keys or commands and missing words all end in the usage line; other
        // exceptions are not caught, and texts are still printed afterwards.
        try {
            Command(words);
        } catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
            EngineHost.Out.WriteLine("commands: wait SECONDS, tap, swipe DX DY, key NAME, click OBJECTNAME, look");
        }
        PrintTexts();
    }

    static void Command(string[] words) {
        // Invariant culture keeps "0.5" valid whatever the system locale; a missing word throws
        // IndexOutOfRangeException, which Execute turns into the usage line.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0]) {
            case "wait": EngineHost.Run(Number(1)); break;
            case "tap": Press(pointer); break;
            case "swipe": Press(pointer + new Vector3(Number(1), Number(2), 0)); break;
            case "key":
                // Key names match case-insensitively; an unknown name throws ArgumentException.
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                EngineHost.Step();
                break;
            case "click": Click(words[1]); break;
            case "look": Look(); break;
            default: throw new ArgumentException(words[0]);
        }
    }

    // Presses at the pointer, moves to the end point over a few frames and lets go. While HideImage, the
    // cover over the whole screen, takes raycasts, the press is on the UI, as the engine sees it.
    static void Press(Vector3 end) {
        var cover = GameObject.Find("HideImage")?.GetComponent<Image>();
        EngineHost.PointerOnUI = cover && cover.enabled && cover.raycastTarget;
        // Four held frames at fractions 0, 1/3, 2/3 and 1 of the way: "swipe 30 0" moves x through
        // 400, 410, 420 and 430, then a fifth frame releases at 430.
        for (int i = 0; i <= 3; i++) {
            Input.SetMouse(true, Vector3.Lerp(pointer, end, i / 3f));
            EngineHost.Step();
        }
        Input.SetMouse(false, end);
        EngineHost.Step();
        // Reset so later input isn't treated as landing on the UI.
        EngineHost.PointerOnUI = false;
    }

    /// <summary>
    /// A zero x or y world scale counts as hidden, as for an element scaled down to nothing.
    /// </summary>
    static bool Shown(Transform t) => t.gameObject.activeInHierarchy && t.lossyScale.x != 0 && t.lossyScale.y != 0;

    static void Click(string name) {
        // FirstOrDefault(b => b) skips matches without a Button, since a missing component
        // converts to false; a button's label shares its name, so this picks the button itself.
        var button = EngineHost.Objects.Where(g => g.name == name && Shown(g.transform)).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b);
        if (!button || !button.interactable) {
            EngineHost.Out.WriteLine("can't click " + name);
            return;
        }
        EngineHost.PointerOnUI = true;
        Input.SetMouse(true, pointer);
        EngineHost.Step();
        Input.SetMouse(false, pointer);
        // The handler is invoked directly between the release and the next frame instead of being
        // found by hit testing.
        button.onClick.Invoke();
        EngineHost.Step();
        EngineHost.PointerOnUI = false;
    }

    static void Look() {
        foreach (var g in EngineHost.Objects.Where(g => g.activeInHierarchy && (g.GetComponent<SpriteRenderer>() || g.GetComponent<TextMesh>() || g.GetComponent<Rigidbody>())).ToList()) {
            var p = g.transform.position;
            EngineHost.Out.WriteLine($"{g.name} at ({p.x:F2}, {p.y:F2}) angle {g.transform.eulerAngles}");
        }
    }

    static void PrintTexts() {
        foreach (var g in EngineHost.Objects.ToList()) {
            var text = g.GetComponent<Text>();
            var mesh = g.GetComponent<TextMesh>();
            // When an object has both, the UI Text wins.
            Component c = text ? text : mesh;
            if (!c) continue;
            // A UI Text must also be enabled; a TextMesh only needs its object shown.
            bool visible = Shown(g.transform) && (!text || text.enabled);
            string value = visible ? (text ? text.text : mesh.text) : null;
            shownTexts.TryGetValue(c, out var before);
            // A text seen for the first time or after being hidden compares against "", so it
            // prints unless empty; an unchanged value prints nothing.
            if (visible && value != (before ?? "")) EngineHost.Out.WriteLine(g.name + ": " + value);
            shownTexts[c] = value;
        }
        // Destroyed components convert to false and are dropped, so the map doesn't keep entries
        // for objects that are gone.
        foreach (var gone in shownTexts.Keys.Where(k => !k).ToList()) shownTexts.Remove(gone);
    }
}
