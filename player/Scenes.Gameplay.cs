using System;
using UnityEngine;

/// <summary>
/// What MAIN holds for playing a level (start.md §1.2, §2.4): the gameplay constants of GameOptions, the loading
/// screen, the camera registry, the ambience, the message panel, the flash curves, the spatial grid and the quests.
/// </summary>
public static partial class Scenes {
    static partial void AddGameplay(GameObject guiRoot, GameOptions options) {
        // The gameplay constants of the scene's GameOptions that a level reads.
        options.menuAppearTime = 0.3f;
        options.cameraFixedRotation = new Vector3(60f, 180f, 0f);
        options.tilesPoolingMode = GameOptions.TilesPoolingModes.LevelBakedMesh;
        options.characterMovementMask = LayerMask.GetMask("Map");
        options.rainStartHeight = 10f;

        // The loading screen: a progress bar, a tip, two backgrounds, and the arena variant (title, description,
        // picture, controls, press to continue).
        GameObject loading = Child(guiRoot, "LoadingGui", typeof(UIPanel), typeof(LoadingGui));
        LoadingGui lg = loading.GetComponent<LoadingGui>();
        lg.bar = Child(loading, "Bar", typeof(UISprite)).GetComponent<UISprite>();
        lg.normalBackground1 = Child(loading, "Background1", typeof(UITexture));
        lg.normalBackground2 = Child(loading, "Background2", typeof(UITexture));
        lg.normalOverlay = Child(loading, "Overlay", typeof(UIWidget)).GetComponent<UIWidget>();
        lg.normalLabel = Child(lg.normalOverlay.gameObject, "Tip", typeof(UILabel)).GetComponent<UILabel>();
        lg.arenaBackground = Child(loading, "ArenaBackground", typeof(UITexture));
        lg.arenaOverlay = Child(loading, "ArenaOverlay", typeof(UITexture)).GetComponent<UITexture>();
        GameObject arena = lg.arenaOverlay.gameObject;
        lg.arenaTitleLabel = Child(arena, "Title", typeof(UILabel)).GetComponent<UILabel>();
        lg.arenaDescLabel = Child(arena, "Description", typeof(UILabel)).GetComponent<UILabel>();
        lg.arenaImage = Child(arena, "Image", typeof(UITexture)).GetComponent<UITexture>();
        lg.arenaPressToContinue = Child(arena, "PressToContinue", typeof(UILabel)).GetComponent<UILabel>();
        lg.controlsLabels = new UILabel[9];
        for (int i = 0; i < lg.controlsLabels.Length; i++) {
            lg.controlsLabels[i] = Child(arena, "Control" + i, typeof(UILabel)).GetComponent<UILabel>();
        }
        lg.controlsImage = Child(arena, "Controls", typeof(UITexture)).GetComponent<UITexture>();
        lg.normalBackground1.SetActive(false);
        lg.normalBackground2.SetActive(false);

        // The camera registry of the level logic (the fade plane's manager is the options screens').
        Make("CameraManager", typeof(CameraManager));

        // The level ambience: the sun it turns, the gradients it starts from.
        GameObject ambient = Make("AmbientSettingsManager", typeof(AmbientSettingsManager));
        AmbientSettingsManager asm = ambient.GetComponent<AmbientSettingsManager>();
        asm.mainDirectional = Child(ambient, "Sun", typeof(Light)).GetComponent<Light>();

        // The HUD's message banner: unspent points and other messages.
        GameObject messages = Child(guiRoot, "GuiMessagePanel", typeof(GuiMessagePanel));
        GuiMessagePanel gmp = messages.GetComponent<GuiMessagePanel>();
        gmp.unspentPointsInfo = Child(messages, "UnspentPoints", typeof(UILabel)).GetComponent<UILabel>();
        gmp.otherMessageInfo = Child(messages, "Message", typeof(UILabel)).GetComponent<UILabel>();
        gmp.messageFlameFocuser = Child(messages, "Flame");

        // The named curves of the flashes: hits, grace after a respawn, map alerts, flying numbers, a stunned body's bounce,
        // the throw crosshair.
        EasingManager easings = Make("EasingManager", typeof(EasingManager)).GetComponent<EasingManager>();
        var flash = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        easings.customCurves = Array.ConvertAll(new[] { "HitFeedback", "GraceFlashing", "AlertFlash", "InfoFlashing", "flyingNumber", "BouncingSize",
            "CrosshairFlash" },
            name => new EasingManager.CustomCurve { name = name, curve = flash });

        Make("SpatialPartitioner", typeof(SpatialPartitioner));
        Make("QuestManager", typeof(QuestManager));
    }
}
