/// <summary>
/// Two scene object kinds, GameUnit at 0 and GamePrefab at 1.
/// </summary>
public enum SceneObjectType
{
	GameUnit,
	GamePrefab,
}
