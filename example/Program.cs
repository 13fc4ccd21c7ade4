// The start: does Unity's part (scenes, prefabs, frame loop, input, a text "screen") for the game's
// scripts and reads typed commands from standard input; started with -batchmode (a dedicated game
// server) it runs frames in real time by itself.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Runs the game's scripts without a player window. Main drives frames either on a real-time
    /// clock or one typed command at a time, and the static helpers below look through the live
    /// object tree to press buttons and print texts. HasQuit is the one piece of state shared by
    /// the two loops, Run and the quit handler.
    /// </summary>
    public static class Program
    {
        /// <summary>The time of one frame (60 frames a second).</summary>
        public const float Step = 1f / 60f;

        /// <summary>
        /// Printed by the help command. Its command names must stay in step with the cases in Run's
        /// switch, which is where they are actually parsed.
        /// </summary>
        public const string Help =
            "frames N [seconds]          run N frames (of 1/60 s, or the given seconds each)\n" +
            "key <KeyCode>               press a key for one frame, then release it (Up, Down, Left, Right, Escape, Space, Return, A ...)\n" +
            "hold <KeyCode> | release <KeyCode>\n" +
            "touch <phase> <x> <y> [<dx> <dy>]   a touch (Began, Moved, Stationary, Ended, Canceled) for one frame\n" +
            "click <name>                a button's onClick (object name or the text on it)\n" +
            "toggle <name>               flip a toggle (object name or the text on it)\n" +
            "type <name> <text>          set an input field's text and end editing\n" +
            "screen                      the scene's name and every active text\n" +
            "seed N                      seed UnityEngine.Random, so that a session repeats\n" +
            "quit\n";

        /// <summary>True once the game or the player quit.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Start always runs first, so that both modes begin with IntroScene loaded and one frame
        /// already run. After that, batch mode never reads standard input, and interactive mode
        /// runs no frame on its own.
        /// </summary>
        public static void Main(string[] args)
        {
            Start();
            if (Application.isBatchMode)
            {
                // A dedicated game server runs by itself: frames of Step in real time until the game quits.
                Stopwatch clock = Stopwatch.StartNew();
                // Frame numbers start at 1 so that frame N is due N * Step after the clock
                // started.
                for (long frame = 1; !HasQuit; frame++)
                {
                    Engine.Frame(Step);
                    // Sleeps only until the next frame is due. For example, frame 3 is due at
                    // about 50 ms; if 40 ms have passed, it sleeps 10 ms. When frames run late the
                    // difference is negative, Math.Max clamps it to 0, and the loop runs the late
                    // frames back to back until it has caught up.
                    Thread.Sleep(Math.Max(0, (int)(frame * Step * 1000f - clock.ElapsedMilliseconds)));
                }
                return;
            }
            Console.WriteLine("Cubed Snake. Commands: frames, key, hold, release, touch, click, toggle, type, screen, seed, help, quit.");
            string line;
            // Stops on end of input, when ReadLine gives null, or once a command or the game has
            // set HasQuit.
            while (!HasQuit && (line = Console.ReadLine()) != null)
            {
                Console.Write(Run(line));
            }
        }

        /// <summary>Registers the scenes and prefabs, loads IntroScene and runs the first frame.</summary>
        public static void Start()
        {
            // Clears HasQuit so that Start can run again after a quit.
            HasQuit = false;
            // Removing the handler before adding it keeps OnQuit registered once, even when Start
            // is called more than once.
            Application.quitting -= OnQuit;
            Application.quitting += OnQuit;
            // The scene builders must be registered before LoadScene asks for a scene by name.
            Scenes.RegisterAll();
            SceneManager.LoadScene("IntroScene");
            // One frame runs before any command or server frame, so the first command finds
            // whatever that frame made of IntroScene.
            Engine.Frame(Step);
        }

        private static void OnQuit() { HasQuit = true; }

        /// <summary>Runs one command line and gives what it prints.</summary>
        public static string Run(string line)
        {
            // A null separator array splits on any whitespace, and empty entries are dropped, so
            // runs of spaces count as one.
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // rest is everything after the command word, with its inner spacing kept. For example,
            // "click   Red (Snake color)" gives "Red (Snake color)". Trim guarantees that the
            // trimmed line starts with words[0], so the Substring cuts exactly that word.
            string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "frames":
                        // A missing or non-numeric count throws. The catch below turns that into a
                        // printed line instead of ending the session.
                        int count = int.Parse(words[1], CultureInfo.InvariantCulture);
                        float seconds = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : Step;
                        // "frames 3 0.5" runs three frames of half a second each. The loop stops
                        // early if the game quits during it.
                        for (int i = 0; i < count && !HasQuit; i++) Engine.Frame(seconds);
                        return "";
                    // The press gets one frame with the key down and one with it up, so scripts
                    // see both the key going down and the key coming up.
                    case "key":
                        UnityEngine.Input.SetKey(Key(rest), true);
                        Engine.Frame(Step);
                        UnityEngine.Input.SetKey(Key(rest), false);
                        Engine.Frame(Step);
                        return "";
                    case "hold":
                    case "release":
                        // Unlike key, the state set here lasts across later commands until the
                        // opposite command changes it; only one frame runs now.
                        UnityEngine.Input.SetKey(Key(rest), words[0].ToLowerInvariant() == "hold");
                        Engine.Frame(Step);
                        return "";
                    case "touch":
                        // The phase name is matched ignoring case, and a missing dx or dy becomes
                        // 0 through Number.
                        UnityEngine.Input.SetTouches(new Touch
                        {
                            phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[1], true),
                            position = new Vector2(Number(words, 2), Number(words, 3)),
                            deltaPosition = new Vector2(Number(words, 4), Number(words, 5))
                        });
                        Engine.Frame(Step);
                        return "";
                    case "click":
                        // Finds the button by object name or by the text of its Label child (see
                        // Find). Inactive buttons are never found.
                        Button button = Find<Button>(rest);
                        if (button == null) return "no active button \"" + rest + "\"\n";
                        // Invokes the listeners directly, with no pointer event, then runs a frame
                        // so their effects show up in the next screen.
                        button.onClick.Invoke();
                        Engine.Frame(Step);
                        return "";
                    case "toggle":
                        Toggle toggle = Find<Toggle>(rest);
                        if (toggle == null) return "no active toggle \"" + rest + "\"\n";
                        // Flips the current value; no value is passed with the command.
                        toggle.isOn = !toggle.isOn;
                        Engine.Frame(Step);
                        return "";
                    case "type":
                        // Only the second word names the field, so the field's name cannot contain
                        // spaces, and everything after it is the text.
                        InputField field = Find<InputField>(words.Length > 1 ? words[1] : "");
                        if (field == null) return "no active input field \"" + (words.Length > 1 ? words[1] : "") + "\"\n";
                        // "type PlayerNameInputField New player" sets the text "New player": rest
                        // starts with the field name, and cutting that name off leaves the text.
                        string text = rest.Substring(words[1].Length).Trim();
                        field.text = text;
                        // Invokes end-edit with the same text it stored, as finishing an edit
                        // would, so the listeners read the new value.
                        field.onEndEdit.Invoke(text);
                        Engine.Frame(Step);
                        return "";
                    case "seed":
                        // Only seeds the random generator; no frame runs.
                        UnityEngine.Random.InitState(int.Parse(words[1], CultureInfo.InvariantCulture));
                        return "";
                    case "screen":
                        return Screen();
                    case "help":
                        return Help;
                    case "quit":
                        // Main's loop and the frames loop both check HasQuit, so input stops being
                        // read after this command.
                        HasQuit = true;
                        return "";
                    default:
                        // Compares the lower-cased word, but prints the word as it was typed.
                        return "unknown command \"" + words[0] + "\"; type help\n";
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown inside reflective calls arrive wrapped in
                // TargetInvocationException. Unwrapping reports the exception the game script
                // itself threw.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // Every failure becomes one output line naming the exception type, and the session
                // goes on.
                return e.GetType().Name + ": " + e.Message + "\n";
            }
        }

        /// <summary>
        /// Short names for the arrow keys and Enter are checked first. Any other name goes to
        /// Enum.Parse with case ignored, so "a" gives KeyCode.A, and an unknown name throws, which
        /// Run then reports.
        /// </summary>
        private static KeyCode Key(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.Return;
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        /// <summary>
        /// A word missing at index gives 0. A word that is present but not a number still throws.
        /// </summary>
        private static float Number(string[] words, int index)
        {
            return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
        }

        /// <summary>The root objects in hierarchy order (kept ones first, then the scene's).</summary>
        private static GameObject[] Roots()
        {
            // Keeps only transforms with no parent, so each object tree is walked once from its
            // top.
            return Array.ConvertAll(Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.parent == null), t => t.gameObject);
        }

        /// <summary>The first active T on an object of that name, else the first whose texts show that name, else one
        /// whose texts start with it ("Red" finds "Red (Snake color)").</summary>
        public static T Find<T>(string name) where T : Component
        {
            // Three full passes over every root, in this order: exact object name, then exact
            // text, then text prefix. An exact match anywhere wins over a prefix match that comes
            // earlier in the hierarchy.
            for (int match = 0; match < 3; match++)
                foreach (GameObject root in Roots())
                {
                    T found = Find<T>(root.transform, name, match);
                    if (found != null) return found;
                }
            return null;
        }

        /// <summary>
        /// Walks depth-first, checking a node before its children, and returns the first T whose
        /// node passes the test for this pass.
        /// </summary>
        private static T Find<T>(Transform node, string name, int match) where T : Component
        {
            // activeSelf alone is checked, so one inactive object hides its whole subtree: the
            // walk never goes below it.
            if (!node.gameObject.activeSelf) return null;
            T component = node.GetComponent<T>();
            // Pass 0 compares the object's name. Passes 1 and 2 look at every Text on the node and
            // below it, which is how a button is found by its child Label. Pass 2 uses an ordinal
            // prefix test.
            if (component != null && (match == 0 ? node.name == name
                : Array.Exists(node.GetComponentsInChildren<Text>(), t => match == 1 ? t.text == name : t.text.StartsWith(name, StringComparison.Ordinal))))
                return component;
            for (int i = 0; i < node.childCount; i++)
            {
                T found = Find<T>(node.GetChild(i), name, match);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The active scene's name, then every active non-empty Text in hierarchy order; a toggle's first text
        /// shows its checkmark as [x] or [ ], an input field shows its text in brackets.</summary>
        public static string Screen()
        {
            // The scene name comes first, then one line per printed text.
            var screen = new StringBuilder(SceneManager.GetActiveScene().name + "\n");
            // pending is passed by ref across all roots and nodes: a toggle set here marks the
            // next text printed after it in walk order.
            Toggle pending = null;
            foreach (GameObject root in Roots()) Print(root.transform, screen, ref pending);
            return screen.ToString();
        }

        private static void Print(Transform node, StringBuilder screen, ref Toggle pending)
        {
            // As in Find, an inactive node and everything under it are skipped.
            if (!node.gameObject.activeSelf) return;
            Toggle toggle = node.GetComponent<Toggle>();
            // A toggle waits for the first non-empty enabled text in its own subtree. Options'
            // VirtualDPadToggle, for example, prints "[ ] Virtual D-pad" from its Label child.
            if (toggle != null) pending = toggle;
            Text text = node.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0)
            {
                screen.Append(pending != null ? (pending.isOn ? "[x] " : "[ ] ") : "").Append(text.text).Append('\n');
                // Only that first text gets the checkmark; later texts under the same toggle print
                // plain.
                pending = null;
            }
            InputField field = node.GetComponent<InputField>();
            // The field's text goes on its own bracketed line, after the node's own text and
            // before its children.
            if (field != null) screen.Append('[').Append(field.text).Append("]\n");
            for (int i = 0; i < node.childCount; i++) Print(node.GetChild(i), screen, ref pending);
            // Clearing once the subtree is done stops a toggle with no printable text from marking
            // a later sibling's text.
            if (toggle != null) pending = null;
        }
    }
}
