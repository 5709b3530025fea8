using UnityEngine;

/// <summary>
/// What MAIN holds for playing a level (start.md §1.2, §2.4): the loading screen, the cameras, the ambience, the
/// message panel, the spatial grid and the unlockable items a savegame loads.
/// </summary>
public static partial class Scenes {
    static partial void AddGameplay(GameObject guiRoot, GameOptions options) {
        // The savegame writer and the unlockable items a savegame loads (the load menu needs them too).
        Make("Savegames", typeof(SavegameUtility), typeof(UnlockableItemsManager));
    }
}
