using UnityEngine;

// The objects of MAIN for the main and play menus, the save slots and the credits.
public static partial class Scenes {
    static partial void AddMenus(GameObject guiRoot, GameOptions options) {
        // Profiles: SavegameUtility saves them (its Start makes the formatter), with rotating backups.
        options.backupSystemEnabled = true;
        options.numberOfBackupSavesPC = 3;
        Make("Savegames", typeof(SavegameUtility), typeof(UnlockableItemsManager));

        // The credits, hidden until State_Credits rolls them.
        GameObject credits = Child(guiRoot, "CreditsScroller", typeof(CreditsScroller));
        CreditsScroller cs = credits.GetComponent<CreditsScroller>();
        cs.backersList = Resources.Load<TextAsset>("BackersList");
        cs.bigLabel = Child(credits, "BigLabel", typeof(UILabel)).GetComponent<UILabel>();
        cs.normalLabel = Child(credits, "NormalLabel", typeof(UILabel)).GetComponent<UILabel>();
        cs.greenBg = Child(credits, "GreenBg", typeof(UITexture));
        cs.bgScroller = Child(credits, "BgScroller", typeof(UITexture));
        cs.skipTexture = Child(credits, "SkipTexture", typeof(UITexture)).GetComponent<UITexture>();
        credits.SetActive(false);
        options.creditsScroller = cs;
    }
}
