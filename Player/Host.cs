// The host's part: runs frames from typed commands and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Prime31;
using UnityEngine;

/// <summary>
/// Turns typed commands into engine frames. Run splits a line into words and Do dispatches them.
/// Each command either drives input for a number of frames through Input.SetHeld and Frames, or
/// acts inside a single frame through the callback given to EngineLoop.Frame. Input errors come up
/// as FormatException, ArgumentException or IndexOutOfRangeException, which Run reports. After
/// every command, failed or not, PrintScreen writes the active GUI layers and the level state.
/// </summary>
public class Host
{
    /// <summary>
    /// Every frame advances the engine by this fixed step, so "wait 60" is one second of game time.
    /// </summary>
    public const float FrameSeconds = 1f / 60f;
    /// <summary>
    /// Fixed touch points that "left" and "right" in a hold command press.
    /// </summary>
    static readonly Vector2 LeftTouch = new Vector2(320f, 360f);
    static readonly Vector2 RightTouch = new Vector2(960f, 360f);

    /// <summary>Builds the scene and runs the first frames, in which the menu level opens.</summary>
    public Host(string prefsFile, bool tv)
    {
        Scene.Build(prefsFile, tv);
        // CGame.Start asks for the menu, and its coroutine opens the menu only a frame later, so
        // two frames pass before the menu shows.
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Frame(FrameSeconds);
    }

    /// <summary>Runs one command and prints the screen; false once the game or the user quits.</summary>
    public bool Run(string line)
    {
        // Runs of spaces collapse, so an empty or all-space line gives no words and returns
        // without running a frame or printing.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        if (words[0] == "quit") return false;
        // Only input errors are caught, for example "wait x" (FormatException) or "tap" with no
        // name (IndexOutOfRangeException); any other exception leaves Run.
        try
        {
            Do(words);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("? " + line + ": " + e.Message);
        }
        PrintScreen();
        // The frames just run may have made the game ask to quit, which ends the read loop just as
        // "quit" does.
        return !Application.quitRequested;
    }

    static void Do(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                UIButton button = FindButton(words[1]);
                if (button == null) throw new ArgumentException("no active button " + words[1]);
                // The button is looked up before the frame, then pressed and released inside one
                // frame's callback, so it sees a whole tap during that frame.
                EngineLoop.Frame(FrameSeconds, () =>
                {
                    button.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.PRESS, targetObj = button });
                    button.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.RELEASE, targetObj = button });
                });
                break;
            case "key":
                Hold(new[] { words[1] }, 1);
                break;
            case "hold":
                // The last word is the frame count and the words before it are inputs. "hold left
                // right 30" holds both touches for 30 frames; "hold 5" runs 5 frames with nothing
                // held; a bare "hold" fails parsing its own name.
                Hold(words.Skip(1).Take(words.Length - 2), int.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
                break;
            case "wait":
                Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "pad":
                // Any word other than "on" removes the pad; the extra frame lets ControlManager
                // notice the change.
                if (words[1] == "on") Input.SetJoysticks("Gamepad");
                else Input.SetJoysticks();
                Frames(1);
                break;
            case "alert":
                bool answered = false;
                // The alert is answered inside a frame; "cancel" passes null, and any other word
                // is passed as the answer.
                EngineLoop.Frame(FrameSeconds, () => answered = EtceteraAndroidManager.Answer(words[1] == "cancel" ? null : words[1]));
                if (!answered) throw new ArgumentException("no open alert with " + words[1]);
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    /// <summary>Holds keys (KeyCode names) and the touches left and right for some frames.</summary>
    static void Hold(IEnumerable<string> inputs, int frames)
    {
        var keys = new List<KeyCode>();
        var touches = new List<Vector2>();
        foreach (string input in inputs)
        {
            // Everything but "left" and "right" must be a KeyCode name (case ignored); a bad name
            // throws here, before anything is held.
            if (input == "left") touches.Add(LeftTouch);
            else if (input == "right") touches.Add(RightTouch);
            else keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), input, true));
        }
        Input.SetHeld(keys, touches);
        Frames(frames);
        // Releasing everything afterwards keeps held input from leaking into the next command.
        Input.SetHeld(new KeyCode[0], new Vector2[0]);
    }

    /// <summary>The active button of that name, in the popup opened last if one is open.</summary>
    static UIButton FindButton(string name)
    {
        var buttons = UnityEngine.Object.FindObjectsOfType(typeof(UIButton)).Cast<UIButton>().Where(b => b.name == name).ToList();
        GUIPopup top = GUIPopup.opened.LastOrDefault(p => p != null);
        // A match under the top popup wins; otherwise the first match found anywhere is used, and
        // null comes back when there is none.
        return buttons.FirstOrDefault(b => top != null && IsUnder(b.transform, top.transform)) ?? buttons.FirstOrDefault();
    }

    static bool IsUnder(Transform t, Transform ancestor)
    {
        // The walk starts at t itself, so a popup's own transform counts as under it.
        for (; t != null; t = t.parent)
            if (t == ancestor) return true;
        return false;
    }

    /// <summary>A block per active GUI layer, then the helicopter while a level runs.</summary>
    public static void PrintScreen()
    {
        foreach (MonoBehaviour layer in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>())
        {
            // GUIPopup derives from GUILayer, so each open popup gets its own block as well.
            if (!(layer is GUILayer) && !(layer is TutorialGUI)) continue;
            var lines = new List<string>();
            Describe(layer.transform, lines);
            Console.WriteLine("[" + layer.GetType().Name + "]");
            foreach (string l in lines) Console.WriteLine("  " + l);
        }
        GameManager gm = CGame.gameManager;
        // A crashed helicopter destroys itself, after which this line is no longer printed.
        if (gm != null && gm.helicopter != null)
        {
            Helicopter h = gm.helicopter;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "[Level] mission {0} {1} x={2:0.0} y={3:0.0} tilt={4:0} timeScale={5:0.###} onboard={6} saved={7}",
                gm.mission.Level, gm.state, h.transform.position.x, h.transform.position.y, h.Tilt, Time.timeScale, gm.onHeli, gm.saved));
        }
        // The "--" line ends each screen, so output can be split per command.
        Console.WriteLine("--");
    }

    static void Describe(Transform t, List<string> lines)
    {
        foreach (Transform child in t)
        {
            GameObject go = child.gameObject;
            // Skipping an inactive child also skips its whole subtree, because the recursion comes
            // after this check.
            if (!go.activeSelf) continue;
            // Each object gets at most one line, from the first component that matches in this
            // order; its children are still described.
            if (go.GetComponent<UIButton>() is UIButton b)
            {
                // An active ControllerGUI(Clone) child marks the button the controller arrow
                // points at; that clone is kept out of the sprite lines below.
                bool arrow = child.Cast<Transform>().Any(c => c.gameObject.activeSelf && c.name == "ControllerGUI(Clone)");
                lines.Add("button " + b.name + (b.controlState != UIButton.CONTROL_STATE.NORMAL ? " (" + b.controlState + ")" : "") + (arrow ? " <- controller" : ""));
            }
            else if (go.GetComponent<SpriteText>() is SpriteText s)
                lines.Add("label " + s.name + " \"" + s.text.Replace("\n", " / ") + "\"");
            else if (go.GetComponent<UIProgressBar>() is UIProgressBar p)
                lines.Add("bar " + p.name + " " + p.Value.ToString("0.##", CultureInfo.InvariantCulture));
            else if (go.GetComponent<PackedSprite>() != null && go.name != "ControllerGUI(Clone)")
                lines.Add("sprite " + go.name);
            else if (go.GetComponent<Animation>() is Animation a)
                lines.Add("dogtag " + go.name + " " + a.clip);
            // Depth-first, so a button's label (placed under it by Scene) is listed straight after
            // the button.
            Describe(child, lines);
        }
    }
}
