using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Playables;

/// <summary>
/// The objects of MAIN for the developer console, the secret codes and the video player.
/// </summary>
public static partial class Scenes {
    // GameOptions.allowCheatCodesActivation stays at its default (off) unless the player is started with this
    // argument after the persistent folder: the scene as a build with cheat codes allowed holds it.
    public const string AllowCheatCodesArgument = "--allowCheatCodesActivation";

    static partial void AddConsoleVideoAndDemo(GameObject guiRoot, GameOptions options) {
        options.allowCheatCodesActivation = Array.IndexOf(Environment.GetCommandLineArgs(), AllowCheatCodesArgument) > 0;

        // The console (made in Scenes.cs): its toggle key, the typed cheat code that enables it, and its input
        // line, which shows what is typed and hands it to onCommand on Return.
        GameObject console = roots.Find(r => r.name == "EvilConsole");
        EvilConsole ec = console.GetComponent<EvilConsole>();
        ec.showConsole = true;
        ec.toggleKey = KeyCode.BackQuote;
        console.GetComponent<CheatCode>().cheatCode = "cheat";
        ec.inputText.label = Child(ec.inputText.gameObject, "Label", typeof(UILabel)).GetComponent<UILabel>();
        ec.inputText.onSubmit.Add(new EventDelegate { target = ec, methodName = "onCommand" });

        // The menu combos State_MainMenu hooks up: demo mode anywhere, the cheats menu from the options.
        Make("KonamiCodeManager", typeof(KonamiCodeManager));
        Make("SecretCode demoMode", typeof(SecretCode)).GetComponent<SecretCode>().id = "demoMode";
        SecretCode cheatMenu = Make("SecretCode cheatMenu", typeof(SecretCode)).GetComponent<SecretCode>();
        cheatMenu.id = "cheatMenu";
        cheatMenu.optionsMenuOnly = true;

        // The video player: a timeline director, the cutscene audio source and the video screen with its
        // subtitles and skip gauge, shown only while a video plays.
        GameObject video = Make("TorletraVideoPlayer", typeof(PlayableDirector), typeof(AudioSource), typeof(TorletraVideoPlayer));
        TorletraVideoPlayer player = video.GetComponent<TorletraVideoPlayer>();
        PlayableDirector director = video.GetComponent<PlayableDirector>();
        director.playOnAwake = false;
        player.fakeVideoCam = Child(video, "VideoCamera", typeof(Camera)).GetComponent<Camera>();
        player.cutsceneAudioSource = video.GetComponent<AudioSource>();
        player.masterMixer = Resources.Load<AudioMixer>("Audio/MasterMixer");
        player.cutsceneVolumes = new float[6];
        player.playables = new PlayableAsset[6];
        for (int i = 0; i < 6; i++) {
            player.playables[i] = Resources.Load<PlayableAsset>("Video/Cutscene" + (i + 1));
        }
        director.playableAsset = Resources.Load<PlayableAsset>("Video/AttractVideo");
        GameObject screen = Child(guiRoot, "VideoScreen", typeof(UIPanel));
        player.videoTexture = Child(screen, "Video", typeof(UITexture)).GetComponent<UITexture>();
        player.subtitlesPanel = Child(screen, "Subtitles", typeof(UILabel)).GetComponent<UILabel>();
        player.skipTexture = Child(screen, "Skip", typeof(UITexture)).GetComponent<UITexture>();
        player.childrenToEnable = new[] { screen.transform };
        screen.SetActive(false);
    }
}
