/// <summary>
/// Three render timer sources, with UnityUpdate at 0 as the default.
/// </summary>
public enum RenderTimerType
{
	UnityUpdate,
	DaldaDexplay,
	EvilInterface
}
