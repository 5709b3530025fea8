using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. It sets data/ as the data path, builds the game's first
/// scenes (Scenes.cs), then runs one frame for each input line read from stdin (see README).
/// </summary>
public static class Program {
    /// <summary>
    /// args: an optional folder for the persistent files (PlayerPrefs, SavesDir/), then options of the scene
    /// (Scenes.AllowCheatCodesArgument) and --editor, which starts the game as the Unity editor hosts it
    /// (Application.isEditor true).
    /// </summary>
    public static int Main(string[] args) {
        EngineHost.IsEditor = Array.IndexOf(args, "--editor") > 0;
        Player.Boot(Player.FindDataPath(), args.Length > 0 ? args[0] : null);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
            Player.Run(line);
        }
        return 0;
    }
}

public static class Player {
    /// <summary>The data/ folder beside the solution, found upward from the working folder or the program.</summary>
    public static string FindDataPath() {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
                if (Directory.Exists(Path.Combine(d.FullName, "data", "Resources"))) {
                    return Path.Combine(d.FullName, "data");
                }
            }
        }
        throw new DirectoryNotFoundException("data/ not found");
    }

    /// <summary>
    /// Starts the engine on dataPath with its persistent files (PlayerPrefs, SavesDir/) in
    /// persistentPath, the working folder of the game, and loads the first scene.
    /// </summary>
    public static void Boot(string dataPath, string persistentPath = null) {
        persistentPath = persistentPath ?? Path.Combine(dataPath, "..", "persistent");
        Directory.CreateDirectory(persistentPath);
        Directory.SetCurrentDirectory(persistentPath);
        EngineHost.Init(dataPath, persistentPath);
        shownState = null;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Splash);
    }

    static string shownState;

    /// <summary>Runs one frame and tells when the game has entered another state.</summary>
    static void Frame() {
        EngineHost.RunFrame();
        // Frames take no real time here, while the game's worker threads (loading, saving) do: a
        // millisecond a frame lets them keep up, as they would with the player's real frame rate.
        System.Threading.Thread.Sleep(1);
        if (StateManager.currentStateName != shownState) {
            shownState = StateManager.currentStateName;
            Console.WriteLine("[state " + shownState + "]");
        }
    }

    // "Menu Vertical -": the negative pole of the axis (down, left), for a player without keys for it; the action's name
    // alone is its positive pole. Leaves the action's name in action.
    static Rewired.Pole SplitPole(ref string action) {
        if (!action.EndsWith(" -")) {
            return Rewired.Pole.Positive;
        }
        action = action.Substring(0, action.Length - 2).Trim();
        return Rewired.Pole.Negative;
    }

    /// <summary>Runs one input line: actions and keys pressed in one frame, typed text, waits, show.</summary>
    public static void Run(string line) {
        line = line.Trim();
        if (line.Length == 0) {
            Frame();
        } else if (line.StartsWith("wait")) {
            int n = line.Length > 4 ? int.Parse(line.Substring(4).Trim()) : 1;
            for (int i = 0; i < n && !EngineHost.QuitRequested; i++) {
                Frame();
            }
        } else if (line == "show") {
            foreach (string text in UILabel.VisibleTexts()) {
                Console.WriteLine("| " + text.Replace("\n", " / "));
            }
        } else if (line.StartsWith("hold ")) {
            // hold <action> N: the action of player 1 held down over N frames, released in the frame after.
            int cut = line.LastIndexOf(' ');
            string action = line.Substring(5, cut - 5).Trim();
            Rewired.ReInput.HostHoldAction(0, action);
            Run("wait " + line.Substring(cut + 1));
            Rewired.ReInput.HostReleaseAction(0, action);
            Frame();
        } else if (line.StartsWith("call ")) {
            // call Assembly Type.Method: runs a public static method of an assembly beside the player, then a
            // frame; tests start this way the jobs that nothing in the game starts.
            string[] words = line.Substring(5).Trim().Split(' ');
            int dot = words[1].LastIndexOf('.');
            System.Reflection.Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, words[0] + ".dll"))
                .GetType(words[1].Substring(0, dot), true).GetMethod(words[1].Substring(dot + 1)).Invoke(null, null);
            Frame();
        } else if (line.StartsWith("state ")) {
            DaldaDexManager.Self.gameStates.changeToState(line.Substring(6).Trim());
            Frame();
        } else if (line.StartsWith("joystick ")) {
            // "joystick connect" plugs a pad in; "joystick N Action" presses the action on pad N (1, 2, ...), with " -"
            // after it the action's negative pole; "joystick N hold Action [-] F" holds the pad's stick toward that pole
            // over F frames, released in the frame after.
            string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w[1] == "connect") {
                Rewired.ReInput.HostConnectJoystick("Gamepad");
            } else {
                Rewired.Joystick pad = Rewired.ReInput.controllers.Joysticks[int.Parse(w[1]) - 1];
                string action = w[2];
                if (action.StartsWith("hold ")) {
                    int cut = action.LastIndexOf(' ');
                    string frames = action.Substring(cut + 1);
                    action = action.Substring(5, cut - 5).Trim();
                    Rewired.Pole pole = SplitPole(ref action);
                    Rewired.ReInput.HostHoldJoystickAction(pad, action, pole, int.Parse(frames));
                    Run("wait " + frames);
                } else {
                    Rewired.Pole pole = SplitPole(ref action);
                    Rewired.ReInput.HostPressJoystickAction(pad, action, pole);
                }
            }
            Frame();
        } else if (line == "gui") {
            // The texts the last IMGUI pass drew (the editor's windows, buttons and labels), each after "# ".
            foreach (string text in EngineHost.GuiLabels()) {
                Console.WriteLine("# " + text.Replace("\n", " / "));
            }
        } else if (line.StartsWith("field ")) {
            // field N: the N-th text field of the IMGUI (0 = the first "[...]" that gui prints) takes the
            // keyboard focus in the next frame, as a click into it would.
            EngineHost.ClickGuiField(int.Parse(line.Substring(6).Trim()));
            Frame();
        } else if (line.StartsWith("mouse ")) {
            // mouse X Y: the mouse moves to screen point (X, Y) (pixels from the bottom left) and its left
            // button is clicked there in that frame.
            string[] xy = line.Substring(6).Trim().Split(' ');
            EngineHost.SetMousePosition(new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0));
            EngineHost.TapKey(KeyCode.Mouse0);
            Frame();
        } else if (line.StartsWith("button ")) {
            // button N: the N-th IMGUI button without a label (0 = the first "()" that gui prints) is clicked
            // in the next frame.
            EngineHost.ClickGuiBlankButton(int.Parse(line.Substring(7).Trim()));
            Frame();
        } else if (line.StartsWith("click ")) {
            // click <label>: the IMGUI button (or toggle, toolbar item) with that text is clicked in the next frame.
            EngineHost.ClickGuiButton(line.Substring(6));
            Frame();
        } else if (line.StartsWith("press ")) {
            // press <label>: the NGUI button that holds a shown label with that text is clicked (UICamera.Click).
            string text = line.Substring(6).Trim();
            UILabel label = Array.Find(UnityEngine.Object.FindObjectsOfType<UILabel>(),
                l => l.isActiveAndEnabled && l.text == text && l.GetComponentInParent<UIButton>() != null);
            if (label == null) {
                Console.WriteLine("No NGUI button labelled " + text);
            } else {
                UICamera.Click(label.GetComponentInParent<UIButton>().gameObject);
            }
            Frame();
        } else if (line.StartsWith("type ")) {
            EngineHost.TypeText(line.Substring(5));
            Frame();
        } else {
            foreach (string item in line.Split(',')) {
                string what = item.Trim();
                if (what.StartsWith("key ")) {
                    EngineHost.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), what.Substring(4).Trim(), true));
                } else if (what.Length > 0) {
                    Rewired.Pole pole = SplitPole(ref what);
                    Rewired.ReInput.HostPressAction(0, what, pole);
                }
            }
            Frame();
        }
    }
}
