using UnityEngine;

public static partial class Scenes {
    // What the options screens find in MAIN: the build label the Options screen shows, the quality
    // manager the video settings go through, and the camera fade plane that Apply rebuilds.
    static partial void AddOptionsAndControls(GameObject guiRoot, GameOptions options) {
        Child(guiRoot, "VersionLabel", typeof(UILabel), typeof(VersionLabelGui));
        Make("EvilQualityManager", typeof(EvilQualityManager));
        GameObject fade = Make("EvilCameraManager", typeof(EvilCameraManager));
        fade.GetComponent<EvilCameraManager>().fadePlaneCamera = options.GuiRootCamera;
    }
}
