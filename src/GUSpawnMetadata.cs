/*
 * Spawn-point records for game units. A shared base holds placement, tier, the force and boss
 * flags and the spawn percentage. One subclass fills it for a single unit chosen by categories,
 * and the other for a pack named by a preset.
 */
using UnityEngine;

public class GUSpawnMetadata {
    public enum SpawnType { Single, Pack }
    public SpawnType spawnType;
    public MasterTag masterTag;
    public Vector3 position;
    public float rotation;
    public int tierOverride;

    public bool forceSpawn;
    public bool boss;
    /// <summary>
    /// loadMetadata fills this from the ".spawnPercentual" key and uses 100 when the key is
    /// missing.
    /// </summary>
    public float spawnPercentage;
}

public class GUSingleSpawnMetadata : GUSpawnMetadata {
    public enum Mode { union, intersection, @override };
    public string[] categories = null;
    public Mode mode = Mode.union;

    public GUSingleSpawnMetadata(Vector3 _position, float _rotation, Mode _mode, bool _forceSpawn, bool _boss, float _spawnPercentage, string _categories, int _tierModifier) {
        spawnType = SpawnType.Single;
        position = _position;
        rotation = _rotation;
        // The constructor's tier modifier is stored as tierOverride.
        tierOverride = _tierModifier;

        mode = _mode;
        if (_categories == null) { _categories = string.Empty; }
        // Split on commas with empty entries dropped, and a null list gives an empty array; the
        // master tag is then derived from that array.
        categories = _categories.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        masterTag = GameUnitCategorizer.getMasterTag(categories);

        forceSpawn = _forceSpawn;
        boss = _boss;
        spawnPercentage = _spawnPercentage;
    }
}

public class GUPackSpawnMetadata : GUSpawnMetadata {
    public static float minSpawnRadius = 0.5f;
    public float spawnRadius;
    public string packPreset;

    public GUPackSpawnMetadata(Vector3 _position, float _rotation, float _spawnRadius, bool _forceSpawn, bool _boss, float _spawnPercentage, string _packPreset, int _tierOverride) {
        spawnType = SpawnType.Pack;
        position = _position;
        rotation = _rotation;
        spawnRadius = _spawnRadius;
        tierOverride = _tierOverride;
        packPreset = _packPreset;

        // Packs are always tagged npc, whatever preset they name.
        masterTag = MasterTag.npc;

        forceSpawn = _forceSpawn;
        boss = _boss;
        spawnPercentage = _spawnPercentage;
    }
}
