using UnityEngine;

/// <summary>
/// What MAIN holds for the world map, the arena and the minimap: the "game over" screen an arena match shows
/// before its podium.
/// </summary>
public static partial class Scenes {
    static partial void AddWorld(GameObject guiRoot, GameOptions options) {
        GameObject caneOver = Child(guiRoot, "CaneOverScreen", typeof(UITexture));
        caneOver.SetActive(false);
        options.caneOverScreen = caneOver;
    }
}
