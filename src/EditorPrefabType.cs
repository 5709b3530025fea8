/// <summary>
/// Three editor prefab kinds, GameUnit, GamePrefab and ScenePrefab, numbered 0 to 2.
/// </summary>
public enum EditorPrefabType
{
	GameUnit,
	GamePrefab,
	ScenePrefab
}
