using System;
using UnityEngine;

/// <summary>
/// What MAIN holds for playing a level: the gameplay constants of GameOptions, the loading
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
        options.cameraCullBoundary = 2f;
        // Pads vibrate at full strength (the gameplay menu's default level, 3 of 3).
        options.vibrationMultiplier = 1f;
        // Objects squash and stretch when they bounce; dropped money lasts 10 s, flashing in its last 3; an item
        // in a liquid sinks in a second.
        options.objectsBouncingTime = 0.3f;
        options.objectsBouncingScale = new Vector2(1.2f, 0.8f);
        options.moneyDisappearTime = 10f;
        options.moneyDisappearFlashTime = 3f;
        options.moneyDisappearFlashPeriod = 0.1f;
        options.itemsDrowningTime = 1f;
        // A dialog line can be skipped after 0.3 s; the speakers' faces change about every 0.15 s.
        options.dialogSkipMinTime = 0.3f;
        options.talkAnimPeriod = 0.15f;

        // The flying texts (FlyingNumbersGui): a damage number lasts a second, flashing big at first and fading
        // in its last 0.3 s, rising and falling aside; a word (onomatopoeia) lasts a second too, tilted and
        // turning; a character's queued info and auxiliary texts rise above its head.
        options.textFadeTime = 0.3f;
        options.sizeFlash = new AnimationCurve(new Keyframe(0f, 1.5f), new Keyframe(0.2f, 1f), new Keyframe(1f, 1f));
        options.damageLifetime = 1f;
        options.damageSizeMult = 1f;
        options.damageCriticalSizeMult = 1.5f;
        options.damageDisplacement = new Vector2(0.2f, 0.5f);
        options.damageAverageSpeed = new Vector2(1f, 2f);
        options.damageDropAccel = 0.1f;
        options.onomLifetime = 1f;
        options.onomSizeMult = 1f;
        options.onomDisplacement = new Vector2(0.3f, 0.7f);
        options.onomAverageSpeed = new Vector2(0.5f, 1f);
        options.onomDropAccel = 0.05f;
        options.onomMinRotationAbsDeg = 5f;
        options.onomMaxRotationAbsDeg = 15f;
        options.onomRotationSpeed = 10f;
        options.infoQueueDelay = 0.4f;
        options.infoSizeMult = 0.8f;
        options.infoQueueSpeed = new Vector2(0f, 0.6f);
        options.infoQueueFixedOffset = new Vector2(0f, 0.2f);
        options.infoQueueRandomOffset = new Vector2(0.1f, 0.05f);
        options.auxLifetime = 1f;
        options.auxQueueDelay = 0.4f;
        options.auxSizeMult = 0.8f;
        options.auxQueueSpeed = new Vector2(0f, 0.6f);
        options.auxQueueFixedOffset = new Vector2(0f, 0.5f);
        options.auxQueueRandomOffset = new Vector2(0.1f, 0.05f);
        options.criticalAuxColor = new Color(1f, 0.3f, 0f);
        options.dodgeAuxColor = new Color(0.6f, 0.8f, 1f);
        options.damageHealingColor = Color.green;
        options.damagePhysicalColor = Color.white;
        options.damageFireColor = new Color(1f, 0.5f, 0f);
        options.damageIceColor = Color.cyan;
        options.damagePoisonColor = new Color(0.6f, 0.2f, 0.8f);
        options.damageEnergyColor = Color.yellow;
        options.damageTrueColor = Color.magenta;
        // A character flashes red when hurt, green when helped, white while spared, red when angry; the players'
        // markers and the items' rarities (gray, green, blue, purple, orange) by colour.
        options.hitFeedbackFlashPeriod = 0.2f;
        options.hitFeedbackFlashColor = Color.red;
        options.goodHitFeedbackFlashColor = Color.green;
        options.graceFeedbackFlashPeriod = 0.1f;
        options.graceFeedbackFlashColor = new Color(1f, 1f, 1f, 0.5f);
        options.angerFlashColor = Color.red;
        options.nonEquipHighlightColor = Color.yellow;
        options.playerColors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
        options.rarityColors = new[] { Color.gray, Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), new Color(1f, 0.5f, 0f) };
        options.rarityTextColors = options.rarityColors;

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
        asm.verticalGradientTex = Resources.Load<Texture2D>("AmbientGradients/white");

        // The HUD's message banner: unspent points and other messages.
        GameObject messages = Child(guiRoot, "GuiMessagePanel", typeof(GuiMessagePanel));
        GuiMessagePanel gmp = messages.GetComponent<GuiMessagePanel>();
        gmp.unspentPointsInfo = Child(messages, "UnspentPoints", typeof(UILabel)).GetComponent<UILabel>();
        gmp.otherMessageInfo = Child(messages, "Message", typeof(UILabel)).GetComponent<UILabel>();
        gmp.messageFlameFocuser = Child(messages, "Flame");

        // The named curves of the flashes and easings: hits, grace after a respawn, map alerts, flying numbers, money about
        // to vanish, the crosshair, bounces and laser sweeps.
        EasingManager easings = Make("EasingManager", typeof(EasingManager)).GetComponent<EasingManager>();
        var flash = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        easings.customCurves = Array.ConvertAll(new[] { "HitFeedback", "GraceFlashing", "AlertFlash", "InfoFlashing", "flyingNumber", "moneyFlash", "CrosshairFlash", "BouncingSize", "LaserSweep" },
            name => new EasingManager.CustomCurve { name = name, curve = flash });

        Make("SpatialPartitioner", typeof(SpatialPartitioner));
        Make("QuestManager", typeof(QuestManager));
    }
}
