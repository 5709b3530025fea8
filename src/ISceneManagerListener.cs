/// <summary>
/// Receives scene events: game prefabs and units added or removed, objects parented to a prefab or
/// unit or unparented, and scene completion.
/// </summary>
public interface ISceneManagerListener
{
	// Creation/Deletion
	void addGamePrefab(GamePrefab gamePrefab);
	void removeGamePrefab(GamePrefab gamePrefab);

	void addGameUnit(GameUnit gameUnit);
	void removeGameUnit(GameUnit gameUnit);

	// Parenting
	void parentTo(SceneObject obj, GamePrefab parent);
	void parentTo(SceneObject obj, GameUnit parent);
	void unparent(SceneObject obj);

	// Post-processing
	void sceneComplete();
}
