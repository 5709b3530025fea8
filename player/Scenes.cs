using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects that the game's two Unity scenes hold, created in code as the scene files would:
/// each object is built inactive with its inspector fields set, then activated in scene order, so
/// Awake sees the fields (GameOptions first, ActiveGameManager before
/// SCMAchievementsManager, EvilConsole before the start of the application).
/// </summary>
public static partial class Scenes {
    public const string Splash = "Splash";
    public const string Main = "MAIN";

    public static void Register() {
        EngineHost.RegisterScene(Splash, () => { Make("SplashLoader", typeof(SplashLoader)); Activate(); });
        EngineHost.RegisterScene(Main, BuildMain);
    }

    // The root objects of the scene being built, activated in this order once all are made.
    static readonly List<GameObject> roots = new List<GameObject>();

    static GameObject Make(string name, params Type[] components) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        foreach (Type t in components) {
            go.AddComponent(t);
        }
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.layer = parent.layer;
        foreach (Type t in components) {
            go.AddComponent(t);
        }
        return go;
    }

    static void Activate() {
        List<GameObject> all = new List<GameObject>(roots);
        roots.Clear();
        foreach (GameObject go in all) {
            go.SetActive(true);
        }
    }

    // The objects of MAIN that each area of the game adds (Scenes.<Area>.cs), made after the
    // managers above and before SCMAchievementsManager raises the start.
    static partial void AddMenus(GameObject guiRoot, GameOptions options);
    static partial void AddOptionsAndControls(GameObject guiRoot, GameOptions options);
    static partial void AddCharacterSelect(GameObject guiRoot, GameOptions options);
    static partial void AddConsoleVideoAndDemo(GameObject guiRoot, GameOptions options);
    static partial void AddGameplay(GameObject guiRoot, GameOptions options);
    static partial void AddOnline(GameObject guiRoot, GameOptions options);
    static partial void AddRpg(GameObject guiRoot, GameOptions options);
    static partial void AddCombat(GameObject guiRoot, GameOptions options);
    static partial void AddLogicAndEditor(GameObject guiRoot, GameOptions options);
    static partial void AddWorld(GameObject guiRoot, GameOptions options);

    static void BuildMain() {
        // The main camera and the audio listener that the menus and the ambient settings use.
        GameObject camera = Make("Main Camera", typeof(Camera), typeof(AudioListener), typeof(AudioReverbZone));
        camera.tag = "MainCamera";

        // The NGUI root with its camera and the panels the game adds its widgets to.
        GameObject guiRoot = Make("GuiRoot");
        GameObject guiCamera = Child(guiRoot, "Camera", typeof(Camera));
        GameObject flying = Child(guiRoot, "FlyingNumbersPanel", typeof(UIPanel));
        GameObject balloons = Child(guiRoot, "InfoBalloonsPanel", typeof(UIPanel));
        GameObject lifeBars = Child(guiRoot, "LifeBarsPanel", typeof(UIPanel));
        GameObject talk = Child(guiRoot, "TalkBalloonsPanel", typeof(UIPanel));

        // The screens the menus find through their Self: saving info and the black curtain.
        GameObject saving = Child(guiRoot, "SavingGui", typeof(SavingGui));
        SavingGui sg = saving.GetComponent<SavingGui>();
        sg.savingImageContainer = Child(saving, "SavingImage", typeof(UISprite));
        sg.savingInfoPanel = Child(saving, "SavingInfoPanel", typeof(UIPanel));
        sg.saveErrorInfoPanel = Child(saving, "SaveErrorInfoPanel", typeof(UIPanel));
        sg.saveErrorLabel = Child(sg.saveErrorInfoPanel, "Label", typeof(UILabel)).GetComponent<UILabel>();
        sg.savingInfoPanel.SetActive(false);
        sg.saveErrorInfoPanel.SetActive(false);
        GameObject curtain = Child(guiRoot, "BlackCurtain", typeof(UITexture), typeof(BlackCurtainManager));
        curtain.GetComponent<BlackCurtainManager>().curtainLabel = Child(curtain, "Label", typeof(UILabel)).GetComponent<UILabel>();

        GameObject optionsObject = Make("GameOptions", typeof(GameOptions));
        GameOptions options = optionsObject.GetComponent<GameOptions>();
        options.GuiRoot = guiRoot;
        options.GuiRootCamera = guiCamera.GetComponent<Camera>();
        options.FlyingNumbersPanel = flying;
        options.InfoBalloonsPanel = balloons;
        options.LifeBarsPanel = lifeBars;
        options.TalkBalloonsPanel = talk;
        options.audioListener = camera.GetComponent<AudioListener>();
        options.newGameUnitsListAsset = Resources.Load<TextAsset>("NewGameUnitListAsset");
        options.newPerksListAsset = Resources.Load<TextAsset>("NewPerkslistAsset");
        options.fallbackLanguage = SystemLanguage.English;

        GameObject input = Make("Rewired Input Manager", typeof(Rewired.InputManager), typeof(Rewired.Data.UserDataStore_PlayerPrefs));
        options.rewiredSaveData = input.GetComponent<Rewired.Data.UserDataStore_PlayerPrefs>();

        GameObject prepool = Make("PrepoolManager", typeof(PrepoolManager));
        options.prePoolManager = prepool.GetComponent<PrepoolManager>();

        GameObject console = Make("EvilConsole", typeof(EvilConsole), typeof(CheatCode), typeof(ConsoleGenericCommands));
        EvilConsole ec = console.GetComponent<EvilConsole>();
        ec.mainPanel = Child(console, "MainPanel", typeof(UIPanel)).GetComponent<UIPanel>();
        ec.buttonsPanel = Child(console, "ButtonsPanel", typeof(UIPanel)).GetComponent<UIPanel>();
        ec.consoleTextPanel = Child(ec.mainPanel.gameObject, "Text", typeof(UILabel)).GetComponent<UILabel>();
        ec.inputText = Child(ec.mainPanel.gameObject, "Input", typeof(UIInput)).GetComponent<UIInput>();
        ec.backgroundBarrier = Child(console, "Barrier");
        ec.buttonsTable = Child(ec.buttonsPanel.gameObject, "Table", typeof(UITable)).GetComponent<UITable>();

        GameObject managers = Make("Managers",
            typeof(EvilFileSystem), typeof(UnityMainThreadDispatcher), typeof(EvilTimer), typeof(TimerSystem),
            typeof(GamePlayManager), typeof(ActiveGameManager), typeof(GlobalVariablesManager), typeof(ResourcesIndexer));
        // One stepped timer per TimerTypes value, in enum order: traps go up and down in two steps.
        TimerSystem timers = managers.GetComponent<TimerSystem>();
        float[] steps = { 3f, 2f, 1f, 10f, 1f, 2f, 0.5f };
        for (int i = 0; i < steps.Length; i++) {
            timers.stepTimers.Add(new TimerSystem.StepTimer {
                timerType = (TimerSystem.StepTimer.TimerTypes)i, timeStep = steps[i], stepsNumber = i == 3 || i == 4 ? 1 : 2 });
        }

        AddMenus(guiRoot, options);
        AddOptionsAndControls(guiRoot, options);
        AddCharacterSelect(guiRoot, options);
        AddConsoleVideoAndDemo(guiRoot, options);
        AddGameplay(guiRoot, options);
        AddOnline(guiRoot, options);
        AddRpg(guiRoot, options);
        AddCombat(guiRoot, options);
        AddLogicAndEditor(guiRoot, options);
        AddWorld(guiRoot, options);

        Make("SCMAchievementsManager", typeof(SCMAchievementsManager));
        Activate();
    }
}
