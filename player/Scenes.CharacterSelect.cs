using UnityEngine;

/// <summary>
/// What MAIN holds for the character select screen (SelectPlayerGui2): four player slots, the DLC list, the skin
/// colours of the four starting characters and the appearance presets the character puppets are dressed from.
/// </summary>
public static partial class Scenes {
    static partial void AddCharacterSelect(GameObject guiRoot, GameOptions options) {
        options.numberOfPlayers = 4;
        Make("DLCManager", typeof(DLCManager));

        // Five skins per starting character; the face texture's last digit is the colour saved with the profile.
        PlayersColorManager colors = Make("PlayersColorManager", typeof(PlayersColorManager)).GetComponent<PlayersColorManager>();
        colors.genericBodies = Skins("body");
        colors.cosoFaces = Skins("coso_face");
        colors.cosaFaces = Skins("cosa_face");
        colors.giancosoFaces = Skins("giancoso_face");
        colors.annacosaFaces = Skins("annacosa_face");

        // One preset per puppet the units name (stat 7/178) and per equipment preset.
        CharacterPresetManager presets = Make("CharacterPresetManager", typeof(CharacterPresetManager)).GetComponent<CharacterPresetManager>();
        foreach (string name in new[] { "Coso", "Cosa", "Giancoso", "Annacosa", "GreenSlime" }) {
            presets.presets.Add(new CharacterPresetManager.Preset { name = name });
        }
    }

    static Texture[] Skins(string name) {
        var skins = new Texture[5];
        for (int i = 0; i < skins.Length; i++) {
            skins[i] = Resources.Load<Texture>("Characters/Skins/" + name + i);
        }
        return skins;
    }
}
